using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// What a battle gave, by id with a count (units or items).
/// </summary>
public class MyList
{
    public class Entry
    {
        public int ID;
        public int Count;
    }

    public List<Entry> List = new List<Entry>();

    /// <summary>
    /// One more of the id: its entry counts up, or a new entry starts at 1.
    /// </summary>
    public void Add(int id)
    {
        Entry entry = List.Find(e => e.ID == id);
        if (entry == null)
            List.Add(new Entry { ID = id, Count = 1 });
        else
            entry.Count++;
    }

    public int Total
    {
        get
        {
            int total = 0;
            foreach (Entry entry in List) total += entry.Count;
            return total;
        }
    }

    /// <summary>
    /// The ids, each as often as its count.
    /// </summary>
    public JSONArray ToJSON()
    {
        JSONArray ids = new JSONArray();
        foreach (Entry entry in List)
            for (int i = 0; i < entry.Count; i++) ids.Add(new JSONData(entry.ID));
        return ids;
    }
}
