/*
 * Shows the daily, weekly and monthly mission lists as tabs. Each tab method records the current
 * type in current, disables its own button, rebuilds the grid from the user's mission JSON and
 * repositions it a frame later. Refresh reuses the existing grid children in order, so it needs a
 * tab to have been built first.
 */
using SimpleJSON;
using UnityEngine;

public class MissionContainer : MonoBehaviour {

	public GameObject			Container;
	public UILabel				Title;
	public UIScrollView			ScrollView;
	public UIGrid				Grid;

	public UIButton				DailyButton;
	public GameObject			DailyNotification;
	public UIButton				WeeklyButton;
	public GameObject			WeeklyNotification;
	public UIButton				MonthlyButton;
	public GameObject			MonthlyNotification;

	public GameObject			MissionItemPrototype;

	private string					current;

	/// <summary>
	/// Anchored to the object tagged ContainerExcludeMenu, and opens on the daily tab. It stamps
	/// today's date and hides the home mission badge, so it needs HomePanel.instance.
	/// </summary>
	public void Show()
	{
		Utils.Show(Container);
		Transform	containerExcludeMenu	= GameObject.FindGameObjectWithTag("ContainerExcludeMenu").transform;
		Container.GetComponent<UIWidget>().topAnchor.Set	(containerExcludeMenu, 1.0f, 0.0f);
		Container.GetComponent<UIWidget>().bottomAnchor.Set	(containerExcludeMenu, 0.0f, 0.0f);
		DailyButtonClick();


		UpdateNotification();
		PlayerPrefs.SetString("lastSeenMissionNotification", Utils.DateTimeNow().ToString());
		Utils.Hide(HomePanel.instance.MissionNotification);
	}

	/// <summary>
	/// Each tab dot shows when that type has at least one completed mission that is not yet
	/// received; each loop stops at the first match.
	/// </summary>
	public void UpdateNotification()
	{
		bool notification = false;
		foreach (JSONClass mission in GameManager.instance.UserObj.Mission["daily"].Children)
		{
			if (!mission["recieve"].AsBool && mission["complete"].AsBool)
			{
				notification = true;
				break;
			}
		}

		DailyNotification.SetActive(notification);

		notification = false;
		foreach (JSONClass mission in GameManager.instance.UserObj.Mission["weekly"].Children)
		{
			if (!mission["recieve"].AsBool && mission["complete"].AsBool)
			{
				notification = true;
				break;
			}
		}

		WeeklyNotification.SetActive(notification);

		notification = false;
		foreach (JSONClass mission in GameManager.instance.UserObj.Mission["monthly"].Children)
		{
			if (!mission["recieve"].AsBool && mission["complete"].AsBool)
			{
				notification = true;
				break;
			}
		}

		MonthlyNotification.SetActive(notification);
	}

	public void Hide() {
		Utils.Hide(Container);
	}

	public void DailyButtonClick() {
		current						= "daily";
		Title.text					= Localization.Get("daily_mission_title");
		DailyButton.isEnabled		= false;
		WeeklyButton.isEnabled	= true;
		MonthlyButton.isEnabled	= true;

		// The grid is cleared and rebuilt with one item per mission key in key order;
		// Grid.Reposition and ScrollView.ResetPosition run a frame later.
		Utils.ClearGrid(Grid);
		foreach (string missionID in GameManager.instance.UserObj.Mission["daily"].AsObject.Keys)
		{
			GameObject newItem			= Instantiate(MissionItemPrototype);

			Grid.AddChild(newItem.transform);
			newItem.GetComponent<MissionItem>().Init("daily", missionID);
		}
		Utils.DoNextFrame(delegate {
			Grid.Reposition();
			ScrollView.ResetPosition();
		});
	}

	public void WeeklyButtonClick() {
		current						= "weekly";
		Title.text					= Localization.Get("weekly_mission_title");
		DailyButton.isEnabled		= true;
		WeeklyButton.isEnabled	= false;
		MonthlyButton.isEnabled	= true;

		Utils.ClearGrid(Grid);
		foreach (string missionID in GameManager.instance.UserObj.Mission["weekly"].AsObject.Keys)
		{
			GameObject newItem			= Instantiate(MissionItemPrototype);

			Grid.AddChild(newItem.transform);
			newItem.GetComponent<MissionItem>().Init("weekly", missionID);
		}
		Utils.DoNextFrame(delegate {
			Grid.Reposition();
			ScrollView.ResetPosition();
		});
	}

	public void MonthlyButtonClick() {
		current						= "monthly";
		Title.text					= Localization.Get("monthly_mission_title");
		DailyButton.isEnabled		= true;
		WeeklyButton.isEnabled	= true;
		MonthlyButton.isEnabled	= false;

		Utils.ClearGrid(Grid);
		foreach (string missionID in GameManager.instance.UserObj.Mission["monthly"].AsObject.Keys)
		{
			GameObject newItem			= Instantiate(MissionItemPrototype);

			Grid.AddChild(newItem.transform);
			newItem.GetComponent<MissionItem>().Init("monthly", missionID);
		}
		Utils.DoNextFrame(delegate {
			Grid.Reposition();
			ScrollView.ResetPosition();
		});
	}

	public void Refresh()
	{
		int count = 0;
		// Child i is re-initialized with the i-th key of current, so the grid must still hold one
		// child per mission from the last tab build.
		foreach (string missionID in GameManager.instance.UserObj.Mission[current].AsObject.Keys)
		{
			Transform child = Grid.GetChild(count++);

			child.GetComponent<MissionItem>().Init(current, missionID);
		}
	}

}
