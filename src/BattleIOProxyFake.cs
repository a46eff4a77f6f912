using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

public partial class BattleIOProxyFake : IBattleIOProxy
{
	/// <summary>
	/// Coroutine that waits half a second, then hands a canned battle setup to BattleInitUpdate,
	/// chosen by GameManager.instance.BattleMode; the delay only takes effect when it is run as a
	/// Unity coroutine.
	/// </summary>
	public IEnumerator BattleDataGet(Action<JSONNode> BattleInitUpdate)
	{
		yield return new WaitForSeconds(0.5f);
		// Any mode not listed here leaves BattleInitUpdate uncalled, though the tutorial check
		// below still runs.
		switch (GameManager.instance.BattleMode)
		{
		case "darklord":
			// Fixed darklord setup with one player unit against a single boss in the sixth enemy
			// slot, which matches boss_index 5.
			BattleInitUpdate(JSONNode.Parse("{\"p1\":{\"character_position\":\"0\",\"army\":[{\"name\":\"Male Human Novice\",\"gender\":\"male\",\"level\":1,\"active_skill\":[{\"id\":1,\"target\":\"one\",\"damage_percent\":150}],\"passive_skill\":[{\"condition\":{\"type\":\"always\"},\"id\":8,\"type\":\"exp\",\"target\":\"none\",\"percent\":15}],\"skill_level\":1,\"race_id\":1,\"element\":\"none\",\"job_id\":1,\"height\":\"5\",\"shadow\":\"mid\",\"atk\":441,\"def\":441,\"rec\":441,\"hp\":1324,\"crt\":\"10\",\"hate\":\"50\",\"hate_skill\":\"300\",\"rarity\":\"1\",\"mp_max\":1323},[],[],[],[],[]],\"reserve\":[[],[]],\"leader_skill\":{\"description\":\"Increase EXP 15%\",\"effect\":[{\"condition\":{\"type\":\"always\"},\"id\":8,\"type\":\"exp\",\"target\":\"none\",\"percent\":15}]}},\"background\":\"village\",\"exp\":3047,\"money\":{\"min\":\"30\",\"max\":70},\"star_dust\":{\"min\":\"45\",\"max\":105},\"wave\":[{\"boss_index\":\"5\",\"army\":[[],[],[],[],[],{\"unit_id\":\"272\",\"name\":\"Darklord\",\"level\":\"1\",\"focus\":\"balance\",\"element\":\"none\",\"hit_per_turn\":\"0\",\"passive_skill\":[{\"condition\":{\"type\":\"turn\"},\"id\":99,\"target\":\"self\",\"active\":{\"effect\":[{\"id\":1,\"target\":\"all\",\"damage_percent\":999}],\"count\":1,\"particle\":\"crack_lv3\",\"cutscene\":true}}],\"skill_level\":1,\"size\":\"1\",\"drop\":[{\"type\":\"star_dust\",\"data\":134},{\"type\":\"item\",\"data\":133}],\"height\":\"5\",\"shadow\":\"mid\",\"family_id\":\"106\",\"atk\":99999,\"def\":5555,\"rec\":4444,\"hp\":100000,\"crt\":0.1,\"hate\":\"50\",\"hate_skill\":\"375\",\"rarity\":\"0\",\"mp_max\":0}]}],\"inventory\":[{\"id\":\"1\",\"count\":\"9\"}],\"dungeon_enter_id\":0,\"team_id\":1}"));
			break;
		case "arena":
		case "friend":
		case "quest":
		case "event":
		case "event_sp":
		case "unit_quest":
			// The six listed modes share one path: the tutorial test mode gets the tutorial JSON,
			// and every other test mode gets the quest JSON.
			if (BattleTestMode == GlobalEnum.BattleTestModeType.TUTORIAL)
			{
				BattleInitUpdate(JSONNode.Parse(TutorialFakeInput));
			}
			else
			{
				BattleInitUpdate(JSONNode.Parse(QuestFakeInput));
			}
			break;
		}
		// Runs after the callback, so the tutorial step is shown once the battle data has been
		// handed over, whatever the battle mode.
		if (BattleTestMode == GlobalEnum.BattleTestModeType.TUTORIAL)
		{
			BattleManager.instance.BattleTutorial.Show(1);
		}
	}

	/// <summary>
	/// Saves the new version and script into both the fields and PlayerPrefs, writing only the
	/// values that differ from the current ones.
	/// </summary>
	public void UpdateLuaVersion(int _luaVersion, string _luaString)
	{
		if (_luaVersion != LuaVersion)
		{
			LuaVersion = _luaVersion;
			PlayerPrefs.SetInt("lua_version", _luaVersion);
		}
		// LoadLuaComplete fires only when the script text changes, so a new version number with
		// identical text is saved but triggers no reload.
		if (_luaString != LuaString)
		{
			LuaString = _luaString;
			PlayerPrefs.SetString("lua_string", _luaString);
			LoadLuaComplete();
		}
	}
}
