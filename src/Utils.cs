/*
 * Static helpers: formatting second counts as clock, Chinese or localized text, parsing hex color
 * strings into Colors, shortening large numbers, depth-first child lookup by name, and spelling
 * small integers in Chinese numerals. The methods are independent, except that the GameObject and
 * component lookups both route through the Transform search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Utils
{
    public static List<T> MultiSortByFields<T>(List<T> list, string[] fields, bool[] directions)
    {
        IListSort<T> sorter = new IListSort<T>(list, fields, directions); // 将需要排序的原始集合放到排序对象中
        // The ordering by the named fields and directions is done by IListSort; the result is
        // copied into a new List.
        return sorter.SortByField().ToList<T>();
    }

    public static string ChangeSecondsToMinutes(int totalSeconds)
    {
        string str = string.Empty;
        int minutes, seconds;

        // 秒数转化为分钟，下面是秒数计算成00：00模式
        minutes = totalSeconds / 60;
        seconds = totalSeconds % 60;
        str = string.Format("{0:D2}:{1:D2}", minutes, seconds);

        return str;
    }

    public static string ChangeSecondsToHours(int totalSeconds)
    {
        string str = string.Empty;
        int hours, minutes, seconds;

        hours = totalSeconds / 3600;
        // 3725 seconds gives 1 hour, (3725 % 3600) / 60 = 2 minutes, and 3725 % 60 = 5 seconds.
        minutes = (totalSeconds % 3600) / 60;
        seconds = totalSeconds % 60;
        str = string.Format("{0}时{1}分{2}秒", hours, minutes, seconds);

        return str;
    }

    public static string SetTimeDayHourMinuteSecondToLabel(float timeDiff)
    {
        string str = "{0,2:D2}天{1,2:D2}小时{2,2:D2}分钟{3,2:D2}秒";

        // Zero or negative input prints all fields as 00, so a finished countdown never shows
        // negative parts.
        if(timeDiff <= 0f)
        {
            str = string.Format(str, 0, 0, 0, 0);
        }
        else
        {
            // Each part is truncated toward zero: 90061 gives 1 day, 3661/3600 = 1 hour, 61/60 = 1
            // minute and 1 second.
            str = string.Format(str, (int)(timeDiff / 3600f / 24f), (int)(timeDiff % 86400f / 3600f), (int)(timeDiff % 3600f / 60f), (int)(timeDiff % 60f));
        }
        return str;
    }

    public static string GetStringByMinutes(long second)
    {
        string result = "";
        // Despite the name, the input is seconds. Each branch picks the largest unit and floors,
        // so exactly 86400 falls into the hours branch as 24, and 90000 shows 1 day.
        if (second > 604800)
        {
            result = GameManager.GetLanguageByString("Utils_0");  //"大于一周";
        }
        else if (second <= 604800 && second > 86400)
        {
            result = string.Format(GameManager.GetLanguageByString("Utils_1"), second / 86400);
        }
        else if (second <= 86400 && second > 3600)
        {
            result = string.Format(GameManager.GetLanguageByString("Utils_2"), second / 3600);
        }
        else if (second <= 3600 && second > 60)
        {
            result = string.Format(GameManager.GetLanguageByString("Utils_3"), second / 60);
        }
        else if (second <= 60)
        {
            result = string.Format(GameManager.GetLanguageByString("Utils_4"), second);
        }

        return result;
    }

    public static Color GetColorByString(string strColor)
    {
        // "[RRGGBB]" gives an opaque color; otherwise "[RRGGBBAA]" or bare "RRGGBBAA" gives one
        // with alpha.
        if (strColor.Length == 8 && strColor.IndexOf("[") == 0)
        {
            int R = 0;
            int G = 0;
            int B = 0;
            if (strColor.Length == 8 && strColor.IndexOf("[") == 0 && strColor.IndexOf("]") == 7) 
            {
                strColor = strColor.Substring(1, 6);
            }

            // Any other 8-character input starting with "[" keeps its length, skips parsing and
            // returns black with alpha 1. Example: "[FF8000]" gives 255, 128, 0, that is (1,
            // 0.502, 0).
            if (strColor.Length == 6)
            {
                string r = strColor[0] + "" + strColor[1];
                string g = strColor[2] + "" + strColor[3];
                string b = strColor[4] + "" + strColor[5];
                R = Convert.ToInt32(r, 16);
                G = Convert.ToInt32(g, 16);
                B = Convert.ToInt32(b, 16);
            }
            return new Color(R / 255f, G / 255f, B / 255f);
        }
        else
        {
            int R = 0;
            int G = 0;
            int B = 0;
            int A = 0;
            if (strColor.Length == 10 && strColor.IndexOf("[") == 0 && strColor.IndexOf("]") == 9) {
                strColor = strColor.Substring(1, 8);
            }

            // Inputs of any other length skip parsing, leaving every channel, alpha included, at
            // zero.
            if (strColor.Length == 8)
            {
                string r = strColor[0] + "" + strColor[1];
                string g = strColor[2] + "" + strColor[3];
                string b = strColor[4] + "" + strColor[5];
                string a = strColor[6] + "" + strColor[7];

                R = Convert.ToInt32(r, 16);
                G = Convert.ToInt32(g, 16);
                B = Convert.ToInt32(b, 16);
                A = Convert.ToInt32(a, 16);
            }
            return new Color(R / 255f, G / 255f, B / 255f, A / 255f);
        }
    }

    public static string ConvertLargeNumToString(int num)
    {
        // Only values of one million or more are divided, and the division truncates: 1234567
        // gives "123".
        if (num >= 1000000)
        {
            return (num / 10000).ToString();
        }
        else
        {
            return num.ToString();
        }
    }
    public static string ConvertLargeNumToStr_10w(long num)
    {
        // Here the threshold is 100000: 250000 gives "25", while 99999 is returned unchanged.
        if (num >= 100000)
        {
            return (num / 10000).ToString();
        }
        else
        {
            return num.ToString();
        }
    }
    public static Transform FindRecursively (Transform root, string name)
    {
        // The search is depth-first in pre-order: a node is checked before its children. The first
        // match in child order wins, and null is returned if nothing matches.
        if (root.name == name) return root;
        foreach (Transform child in root)
        {
            Transform found = FindRecursively(child, name);
            if (found != null) return found;
        }
        return null;
    }

    public static GameObject FindRecursively(GameObject root, string name)
    {
        Transform found = FindRecursively(root.transform, name);
        return found == null ? null : found.gameObject;
    }

    public static T FindBehaviour<T>(Transform root, string name) where T : MonoBehaviour
    {
        Transform found = FindRecursively(root, name);
        if(found == null)
        {
            // If the object is found but lacks a T, GetComponent returns null as well.
            return null;
        }
        return found.GetComponent<T>();
    }

    public static string IntToStringCount(int num)
    {
        Dictionary<int, string> dict = new Dictionary<int, string>();
        dict.Add(0, "零");
        dict.Add(1, "一");
        dict.Add(2, "二");
        dict.Add(3, "三");
        dict.Add(4, "四");
        dict.Add(5, "五");
        dict.Add(6, "六");
        dict.Add(7, "七");
        dict.Add(8, "八");
        dict.Add(9, "九");
        dict.Add(10, "十");

        // The lookup covers tens digits up to 10. A tens digit of 1 writes only "十", so 15 gives
        // "十五", 23 gives "二十三" and 20 gives "二十".
        int tenValue = num / 10;
        int uniValue = num % 10;

        string str = string.Empty;
        if(tenValue > 1)
        {
            str += dict[tenValue];
            str += dict[10];
        }
        else if(tenValue == 1)
        {
            str += dict[10];
        }
        if (uniValue > 0)
        {
            str += dict[uniValue];
        }

        return str;
    }
}
