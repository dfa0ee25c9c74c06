// Stand-in for the framework's data tables. A table class XxxGenerate (deriving from
// DataGenerateBase) is read from Resources/Data/Xxx.txt: UTF-8, tab-separated, a first line of
// column names that are the class's field names without "m_" ("key" is the row key), then one
// row a line. Arrays are '|'-separated; an empty cell leaves the field's default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public abstract class DataGenerateBase
{
    public string m_key;
}

public static class DataGenerateManager<T> where T : DataGenerateBase, new()
{
    static Dictionary<string, T> s_Rows;

    static string TableName
    {
        get
        {
            string n = typeof(T).Name;
            return n.EndsWith("Generate") ? n.Substring(0, n.Length - "Generate".Length) : n;
        }
    }

    static Dictionary<string, T> Rows
    {
        get
        {
            if (s_Rows != null) return s_Rows;
            s_Rows = new Dictionary<string, T>();
            string file = Path.Combine(Manifest.ResourcesFolder, "Data", TableName + ".txt");
            string[] lines = File.ReadAllLines(file);
            string[] columns = lines[0].Split('\t');
            var fields = new FieldInfo[columns.Length];
            for (int c = 0; c < columns.Length; c++)
                fields[c] = typeof(T).GetField("m_" + columns[c].Trim(), BindingFlags.Instance | BindingFlags.Public);
            for (int l = 1; l < lines.Length; l++)
            {
                if (lines[l].Trim().Length == 0) continue;
                string[] cells = lines[l].Split('\t');
                var row = new T();
                for (int c = 0; c < columns.Length && c < cells.Length; c++)
                    if (fields[c] != null && cells[c].Length > 0) fields[c].SetValue(row, Parse(cells[c], fields[c].FieldType));
                s_Rows[row.m_key] = row;
            }
            return s_Rows;
        }
    }

    static object Parse(string cell, Type type)
    {
        if (type.IsArray)
        {
            string[] parts = cell.Split('|');
            Array a = Array.CreateInstance(type.GetElementType(), parts.Length);
            for (int i = 0; i < parts.Length; i++) a.SetValue(Parse(parts[i], type.GetElementType()), i);
            return a;
        }
        if (type == typeof(string)) return cell.Replace("\\n", "\n");
        if (type.IsEnum) return Enum.Parse(type, cell);
        return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The row of that key; for an unknown key a row whose fields are null or zero.</summary>
    public static T GetData(string key)
    {
        return key != null && Rows.TryGetValue(key, out T row) ? row : new T();
    }

    /// <summary>Every row by its key, in the file's order.</summary>
    public static Dictionary<string, T> GetAllData()
    {
        return Rows;
    }
}
