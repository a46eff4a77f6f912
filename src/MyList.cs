using System.Collections.Generic;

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
}
