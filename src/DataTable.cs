using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A game data table read from the server: its entries by id (the JSON object's keys).
/// </summary>
public class DataTable<T>
{
    public Dictionary<string, T> ByID = new Dictionary<string, T>();

    public DataTable(JSONNode data, Func<JSONNode, T> read)
    {
        if (data.AsObject == null)
            return;
        foreach (string key in data.AsObject.Keys)
            ByID[key] = read(data[key]);
    }

    public T this[int id]
    {
        get { return get(id); }
    }

    public T get(int id)
    {
        return get(id.ToString());
    }

    /// <summary>
    /// A missing id throws, naming the table and the id.
    /// </summary>
    public T get(string id)
    {
        T entry;
        if (id == null || !ByID.TryGetValue(id, out entry))
            throw new KeyNotFoundException("No " + typeof(T).Name + " with id " + id);
        return entry;
    }
}
