using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One row of the event group table: the group's name and its stage bars, by event key and then
/// by stage id.
/// </summary>
public class EventGroupData
{
    public string Name;
    public Dictionary<string, Dictionary<string, EventBarData>> Data = new Dictionary<string, Dictionary<string, EventBarData>>();

    public EventGroupData(JSONNode data)
    {
        Name = data["name"].AsString;
        if (data["data"].AsObject == null)
            return;
        foreach (string key in data["data"].AsObject.Keys)
        {
            Data[key] = new Dictionary<string, EventBarData>();
            foreach (string stage in data["data"][key].AsObject.Keys)
                Data[key][stage] = new EventBarData(data["data"][key][stage]);
        }
    }
}
