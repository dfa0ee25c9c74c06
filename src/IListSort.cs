using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// 多字段排序: sorts by the named fields or properties in turn, directions[i] true 降序, false 升序.
/// The sort is stable, so equal items keep their order.
/// </summary>
public class IListSort<T>
{
    private List<T> list;
    private string[] fields;
    private bool[] directions;

    public IListSort(List<T> list, string[] fields, bool[] directions)
    {
        this.list = list;
        this.fields = fields;
        this.directions = directions;
    }

    public IEnumerable<T> SortByField()
    {
        IOrderedEnumerable<T> sorted = null;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = typeof(T).GetField(fields[i]);
            PropertyInfo property = typeof(T).GetProperty(fields[i]);
            Func<T, object> key = item => field != null ? field.GetValue(item) : property.GetValue(item);
            if (sorted == null)
                sorted = directions[i] ? list.OrderByDescending(key) : list.OrderBy(key);
            else
                sorted = directions[i] ? sorted.ThenByDescending(key) : sorted.ThenBy(key);
        }
        return sorted ?? (IEnumerable<T>)list;
    }
}
