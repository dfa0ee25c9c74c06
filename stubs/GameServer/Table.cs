// A data table of the server stand-in, read from <name>.txt in the data folder: UTF-8,
// tab-separated, a first line of column names (the first is "key"), arrays '|'-separated.
// Column names are matched without regard to case; a missing table, row or cell reads as empty.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public class Table
    {
        readonly Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Row keys in the file's order.</summary>
        public readonly List<string> Keys = new List<string>();

        public Table(string file)
        {
            if (!File.Exists(file))
            {
                Program.Log("no table " + file);
                return;
            }
            string[] lines = File.ReadAllLines(file);
            if (lines.Length == 0) return;
            string[] columns = lines[0].TrimStart('\uFEFF').Split('\t');
            for (int l = 1; l < lines.Length; l++)
            {
                if (lines[l].Trim().Length == 0) continue;
                string[] cells = lines[l].Split('\t');
                var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int c = 0; c < columns.Length && c < cells.Length; c++) row[columns[c].Trim()] = cells[c].Trim();
                string key = cells[0].Trim();
                if (!rows.ContainsKey(key)) Keys.Add(key);
                rows[key] = row;
            }
        }

        public bool Has(string key)
        {
            return key != null && rows.ContainsKey(key);
        }

        public string S(string key, string column)
        {
            return key != null && rows.TryGetValue(key, out var row) && row.TryGetValue(column, out string v) ? v.Trim('"') : "";
        }

        public int I(string key, string column)
        {
            return int.TryParse(S(key, column), out int n) ? n : 0;
        }

        public string[] A(string key, string column)
        {
            string s = S(key, column);
            return s.Length == 0 ? new string[0] : s.Split('|');
        }

        public int[] IA(string key, string column)
        {
            string[] a = A(key, column);
            var n = new int[a.Length];
            for (int i = 0; i < a.Length; i++) int.TryParse(a[i], out n[i]);
            return n;
        }
    }
}
