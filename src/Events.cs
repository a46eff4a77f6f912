/*
 * Holds the unlock and complete arrays read from a JSON node.
 */
using UnityEngine;
using SimpleJSON;

public class Events
{
	public JSONArray Unlock;
	public JSONArray Complete;

	public Events (JSONNode data)
	{
		Unlock = data["unlock"].AsArray;
		Complete = data["complete"].AsArray;
	}
}
