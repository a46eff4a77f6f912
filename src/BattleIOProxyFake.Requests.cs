using SimpleJSON;
using System;

public partial class BattleIOProxyFake : IBattleIOProxy
{
    /// <summary>
    /// Callers must handle a null result node, since the drop, bag, battle and survivor data are
    /// discarded.
    /// </summary>
    public void SendWinRequest(string DungeonEnterID, JSONClass aDrop, JSONArray aBag, JSONArray aBattle, JSONNode survivedArmy, Action<JSONNode> cb)
    {
        cb(null);
    }
        
    /// <summary>
    /// Passes a null node and an empty string, so callers checking either value see an empty
    /// result.
    /// </summary>
    public void SendLoseRequest(Action<JSONNode, string> cb)
    {
        cb(null, string.Empty);
    }

    /// <summary>
    /// DungeonLoseID is ignored and the callback runs before this method returns.
    /// </summary>
    public void SendReviveRequest(string DungeonLoseID, Action cb)
    {
        cb();
    }

    public void ResetBattle(Action<JSONNode, bool> BattleInitUpdate)
    {
        // Parsing inside the call gives each reset a fresh node tree, so edits by one receiver do
        // not carry into the next reset; the flag is always false.
        BattleInitUpdate(JSONNode.Parse(QuestFakeInput), false);
    }

    /// <summary>
    /// Shaped like a full server reply: a header block plus a data block whose sections are almost
    /// all empty objects or arrays. Only the header and the notification counters carry values.
    /// Quotes are doubled because this is a verbatim string.
    /// </summary>
    string QuestFakeInput = 
      @"{
""header"": {
    ""verDataString"": ""3.31.2"",
    ""verDataNumber"": 6987768335715058,
    ""verClient"": ""14540"",
    ""serverTime"": 1465980623,
    ""notice"": {
      ""countGuild"": 3,
      ""countMail"": 0,
      ""contentId"": 0,
      ""noticeId"": 0
    },
    ""nextPingTimeSec"": 180,
    ""isError"": 0,
   ""errorCode"": 0,
    ""errorString"": "" "",
    ""transactionId"": 0
  },
  ""data"": {
    ""dataUpdateNotice"": {},
    ""user"": {},
    ""squad"": {},
    ""army"": {},
    ""questClear"": {},
    ""tutorial"": {},
    ""inventory"": {},
    ""item"": [],
    ""currency"": {},
    ""raid"": {
      ""owner"": {},
      ""list"": {}
    },
    ""gift"": {},
    ""vip"": {},
    ""measurement"": {
      ""timeTill"": []
    },
    ""mixin"": {},
    ""aLastSell"": [],
    ""aLastBuy"": [],
    ""marketInventory"": [],
    ""marketInventorySettings"": {},
    ""guildMemberManagement"": {
      ""appAccpetList"": [],
      ""autoAppMaxLv"": {},
      ""autoAccept"": {},
      ""autoAcceptStatus"": {}
    },
    ""allHelper"": {
      ""need"": [],
      ""new"": [],
      ""worldlast"": [],
      ""guildChat"": [],
      ""guildRequest"": []
    },
    ""chat"": {
      ""world"": {
        ""worldlast"": []
      },
      ""guild"": {
        ""guildRequest"": []
      },
      ""private"": {
        ""newAlarm"": {},
        ""idle"": [],
        ""new"": [],
        ""need"": []
      },
      ""guildChat"": [],
      ""action"": {
        ""smile"": [],
        ""guildUserMove"": [],
        ""guildMove"": [],
        ""guildGift"": [],
        ""guildSendUser"": [],
        ""item"": [],
        ""ItemE"": {
          ""goldcoin"": [],
          ""bluecoin"": [],
          ""bluepot"": [],
          ""bluebomb"": []
        }
      }
    },
    ""charm"": {
      ""unit"": {},
      ""guild"": {},
      ""war"": {}
    },
    ""charmTrade"": {
      ""charmUnit"": {},
      ""charmGuild"": {},
      ""tradeKey"": []
    },
    ""eventDice"": {
      ""master"": [],
      ""rooms"": []
    },
    ""eventTeam"": {
      ""myTeams"": {
        ""list"": {}
      },
      ""state"": {
        ""rank"": 0
      },
      ""evQuest"": [],
      ""friends"": [],
      ""weekly"": {
        ""dungeons"": []
      },
      ""raids"": []
    },
    ""guild"": {
      ""me"": {},
      ""manage"": {},
      ""state"": [],
      ""reward"": [],
      ""achievement"": {},
      ""recommend"": {},
      ""community"": {},
      ""guildinfo"": [],
      ""guildAppList"": [],
      ""userInfo"": []
    },
    ""guildBossRaid"": {
      ""time"": {},
      ""status"": [],
      ""masterList"": {},
      ""userStatus"": {}
    },
    ""haunt"": {
      ""listUpdate"": []
    },
    ""notification"": {
      ""guild"": {
        ""MEMBER_REGISTER"": 0
      },
      ""my"": {
        ""MAIL"": 0,
        ""GUILD_ACCEPT"": 0,
        ""MEMBER_GIVE_HP"": 0,
        ""HP_RECOVERY"": 0,
        ""ARMY_TRAIN"": 0,
        ""HELPER_NEED"": 0,
        ""ARMY_CHANGE"": 0,
        ""ARMY_TRAIN_COMPLETE"": 1465980623
      }
    }
  }
}";

}
