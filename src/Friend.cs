/*
 * Turns the friend section of a server JSON response into one object: slot and invite counters,
 * accepted friends in a dictionary keyed by their id string, and lists of random guests, incoming
 * requests, sent invites and gifts. Nested classes parse each entry kind, with Guest, Accepted and
 * Request sharing the profile fields of Data. The constructor builds Friends before gifts because
 * gift loading keeps only gifts whose sender is already in Friends. The gift and avatar getters
 * resolve IDs through the GameManager.instance tables, and the Set and Update methods each replace
 * a whole collection with a freshly parsed one.
 */
using System;
using System.Collections.Generic;

/// <summary>Friend.</summary>
public class Friend {
    /// <summary>
    /// Profile fields common to every entry kind; each subclass constructor runs this one first on
    /// the same node.
    /// </summary>
    public class Data {
        /// <summary>ID.</summary>
        public long ID;
        /// <summary>Nick name.</summary>
        public string NickName;
        /// <summary>Level.</summary>
        public int Level;
        /// <summary>Country code.</summary>
        public string CountryCode;
        /// <summary>Avatar.</summary>
        public Avatar Avatar;
        public int WeaponID;
        public int ArmorID;

        /// <summary>
        /// The equipment IDs here come from the nested equipment object, separate from the nullable
        /// weapon and armor IDs that Avatar reads from the avatar object.
        /// </summary>
        public Data(SimpleJSON.JSONNode data) {
            ID = data["id"].AsLong;
            NickName = data["nick"];
            Level = data["level"].AsInt;
            CountryCode = data["country"];
            Avatar = new Avatar(data["avatar"]);
            WeaponID = data["equipment"]["weapon_id"].AsInt;
            ArmorID = data["equipment"]["armor_id"].AsInt;
        }
    }

    /// <summary>
    /// A player's look built from the avatar node; the Race, Job and CodeName getters look up their
    /// IDs in GameManager.instance tables on every access.
    /// </summary>
    public class Avatar {
        public GlobalEnum.Gender Gender;
        public int RaceID;
        public int JobID;
        public int JobLevel;
        public int JobSkillLevel;
        /// <summary>
        /// Null when the JSON value is the text null, as handled in the constructor below.
        /// </summary>
        public int? WeaponID;
        public int? ArmorID;
        public int? PetID;
        public int EnhanceLevel;
        public int WeaponEnhanceLevel;
        public int ArmorEnhanceLevel;
        public int LastRankBorder;

        public Avatar(SimpleJSON.JSONNode data){
            Gender = GlobalEnum.GenderExtensions.Parse(data["gender"]);
            RaceID = data["race_id"].AsInt;
            JobID = data["job_id"].AsInt;
            JobLevel = data["level"].AsInt;
            JobSkillLevel = data["skill_level"].AsInt;
            EnhanceLevel = data["enhance_level"].AsInt;
            WeaponEnhanceLevel = data["weapon_enhance_level"].AsInt;
            ArmorEnhanceLevel = data["armor_enhance_level"].AsInt;
            LastRankBorder = data["border"].AsInt;

            // ToString gives the node as JSON text, so a string value null equals the quoted
            // literal; any other value is read with AsInt.
            if (data["weapon"].ToString() == "\"null\"") {
                WeaponID = null;
            } else {
                WeaponID = data["weapon"].AsInt;
            }

            if (data["armor"].ToString() == "\"null\"") {
                ArmorID = null;
            } else {
                ArmorID = data["armor"].AsInt;
            }

            if (data["pet"].ToString() == "\"null\"") {
                PetID = null;
            } else {
                PetID = data["pet"].AsInt;
            }
        }

        /// <summary>
        /// Copies only gender, race, job and job level; equipment, pet, enhance and rank border
        /// fields stay at their defaults of 0 or null.
        /// </summary>
        public Avatar(Avatar data) {
            Gender = data.Gender;
            RaceID = data.RaceID;
            JobID = data.JobID;
            JobLevel = data.JobLevel;
        }

        public string CodeName {
            get {
                return GameManager.instance.JobData.get(JobID).GetSpriteName(Gender);
            }
        }

        /// <summary>
        /// Sets the border from the avatar's race and writes the localized lv text, a space and the
        /// job level, so level 12 ends in a space and 12.
        /// </summary>
        public void Render(UISprite Border, UILabel Level) {
            Race.SetBorder(Border);
            Level.text = Localization.Get("lv") + " " + JobLevel.ToString();
        }

        public void Render(UISprite Border ,UISprite RankBorder, UILabel Level) {
            Race.SetBorder(Border);
            // The arena data picks the rank border sprite from LastRankBorder.
            RankBorder.spriteName = GameManager.instance.GameData.Arena.GetRankBorderSpriteName(this.LastRankBorder);
            Level.text = Localization.Get("lv") + " " + JobLevel.ToString();
        }

        /// <summary>
        /// Unlike Render, this makes the label visible first and puts no space between the prefix
        /// and the level.
        /// </summary>
        public void SetLevel(UILabel label) {
            Utils.Show(label.gameObject);
            label.text = Localization.Get("lv") + JobLevel.ToString();
        }

        public RaceData Race {
            get {
                return GameManager.instance.RaceData.get(RaceID);
            }
        }

        public JobData Job {
            get {
                return GameManager.instance.JobData.get(JobID);
            }
        }
    }

    /// <summary>
    /// Random player entry; DateTime.Parse throws on a missing or unparseable time_lastaccess,
    /// which stops parsing of that entry.
    /// </summary>
    public class Guest : Data {
        /// <summary>Last access time.</summary>
        public DateTime LastAccessTime;

        public Guest(SimpleJSON.JSONNode data) : base(data) {
            LastAccessTime = DateTime.Parse((string)data["time_lastaccess"]);
        }
    }

    /// <summary>
    /// A confirmed friend, with the per-friend action flags and wish list.
    /// </summary>
    public class Accepted : Data {
        public string FacebookID;
        public bool Favorite;
        public int Relation;
        public int MaxDungeonID;
        public DateTime LastAccessTime;
        public bool CanGift;
        public bool CanFight;
        public bool CanHelp;
        /// <summary>
        /// List of Race ID
        /// </summary>
        public List<int> WishList;

        public Accepted(SimpleJSON.JSONNode data) : base (data) {
            FacebookID = data["fbuid"];
            // Only the exact string Y sets Favorite; any other value, including y or a missing
            // key, leaves it false.
            if ((string)data["favorite"] == "Y") {
                Favorite = true;
            } else {
                Favorite = false;
            }
            LastAccessTime = DateTime.Parse((string)data["time_lastaccess"]);
            Relation = data["relation"].AsInt;
            MaxDungeonID = data["max_dungeon_id"].AsInt;
            CanGift = data["can_do_action"]["gift"].AsBool;
            // The attack flag of can_do_action is stored as CanFight.
            CanFight = data["can_do_action"]["attack"].AsBool;
            CanHelp = data ["can_do_action"] ["help"].AsBool;
            WishList = Utils.ParseJSONToListInt(data["wish_list"].AsArray);
        }
    }

    /// <summary>
    /// Used for both incoming friend requests and sent invites; Invite holds the parsed
    /// invited_time.
    /// </summary>
    public class Request : Data {
        public string FacebookID;
        public DateTime Invite;
        public Request(SimpleJSON.JSONNode data) : base(data) {
            FacebookID = data["fbuid"];
            Invite = DateTime.Parse((string)data["invited_time"]);
        }
    }

    /// <summary>
    /// A free gift from a friend; SenderID is a long and matches the string-keyed Friends
    /// dictionary only after conversion to text.
    /// </summary>
    public class Gift {
        public string ID;
        public int FreeGiftID;
        public long SenderID;
        public Gift(SimpleJSON.JSONNode data) {
            ID = (string)data["id"];
            SenderID = data["sender_id"].AsLong;
            FreeGiftID = data["freegift_id"].AsInt;
        }

        /// <summary>
        /// Resolves through GetFriend, so this throws when the sender is not in Friends.
        /// </summary>
        public string SenderName {
            get {
                return GameManager.instance.UserObj.OFriend.GetFriend(SenderID).NickName;
            }
        }

        public Avatar SenderAvatar {
            get {
                return GameManager.instance.UserObj.OFriend.GetFriend(SenderID).Avatar;
            }

        }

        /// <summary>
        /// Gift details come from the free gift table by FreeGiftID.
        /// </summary>
        public FreeGiftData GiftData {
            get {
                return GameManager.instance.FreeGiftData.get(FreeGiftID);
            }
        }
    }

    /// <summary>Max.</summary>
    public int SlotMax;
    /// <summary>Invited.</summary>
    public int Invited;
    /// <summary>Invite unlocked.</summary>
    public int InviteUnlocked;
    /// <summary>Friends.</summary>
    public Dictionary<string, Accepted> Friends;
    /// <summary>Requests.</summary>
    public List<Request> Requests;
    /// <summary>Invites.</summary>
    public List<Request> Invites;
    /// <summary>Randoms.</summary>
    public List<Guest> Randoms;
    /// <summary>Gifts.</summary>
    public List<Gift> Gifts;

    /// <summary>
    /// Friends must be set before InitGift, which looks up each gift sender in it; with Friends
    /// still null that lookup would throw.
    /// </summary>
    public Friend(SimpleJSON.JSONNode data) {
        SlotMax = data["i_slot_max"].AsInt;
        Invited = data["i_friend_invited"].AsInt;
        InviteUnlocked = data["i_friend_invited_unlock"].AsInt;
        Friends = InitAccept(data["a_friend"]);
        Randoms = InitGuest(data["a_random"]);
        Gifts = InitGift(data["a_gift"]);
        SetRequests(data["a_request"]);
        SetInvites(data["a_invite"]);
    }

    /// <summary>hasInvited.</summary>
    /// <returns><c>true</c>, if invited was hased, <c>false</c> otherwise.</returns>
    public bool hasInvited(long id) {
        // Linear scan of sent invites by player ID; an empty list gives false.
        for (int i = 0; i < Invites.Count; i++) {
            if (Invites[i].ID == id)
                return true;
        }

        return false;
    }

    public Friend.Accepted GetFriend(long id) {
        // Keys are the id strings from JSON, so a numeric id is looked up by its decimal text,
        // e.g. 1042 as the key 1042.
        return GetFriend(id.ToString());
    }

    public Friend.Accepted GetFriend(string id) {
        // Throws a UnityException rather than returning null for an unknown id; callers that may
        // miss can check Friends.ContainsKey first.
        if (Friends.ContainsKey(id))
            return Friends[id];
        else
            throw new UnityEngine.UnityException("Cannot find friend id:" + id);
    }

    /// <summary>Inits the accept.</summary>
    /// <returns>The accept.</returns>
    /// <param name="data">Data.</param>
    Dictionary<string, Accepted> InitAccept(SimpleJSON.JSONNode data) {
        // Entries that fail to parse or repeat an id already added are dropped by the empty catch,
        // so one bad entry does not stop the rest; a node with no entries gives an empty
        // dictionary.
        Dictionary<string, Accepted> ret = new Dictionary<string, Accepted>();

        // Like the other builders, this one takes an array or an object of keyed entries.
        for (int i = 0; i < data.Count; i++) {
            try {
                Accepted friend = new Accepted(data[i]);
                ret.Add(data[i]["id"], friend);
            } catch {

            }
        }

        return ret;
    }

    /// <summary>Inits the guest.</summary>
    /// <returns>The guest.</returns>
    /// <param name="data">Data.</param>
    List<Guest> InitGuest(SimpleJSON.JSONNode data) {
        List<Guest> ret = new List<Guest>();

        // AsArray is null unless the node is an array, so an object is tried next and any other
        // node gives an empty list.
        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray)
                ret.Add(new Guest(d));
        } else if (data.AsObject != null) {
            foreach (SimpleJSON.JSONNode d in data.AsObject)
                ret.Add(new Guest(d));
        }
        
        return ret;
    }

    /// <summary>Sets the requests.</summary>
    public void SetRequests(SimpleJSON.JSONNode data) {
        // Replaces the list outright; if a Request constructor throws, the list keeps only the
        // entries added before it.
        Requests = new List<Request>();

        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray)
                Requests.Add(new Request(d));
        } else if (data.AsObject != null) {
            foreach (SimpleJSON.JSONNode d in data.AsObject)
                Requests.Add(new Request(d));
        }
    }

    /// <summary>Sets the invites.</summary>
    public void SetInvites(SimpleJSON.JSONNode data) {
        // Same array-or-object handling as SetRequests, filling the list that hasInvited searches.
        Invites = new List<Request>();

        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray)
                Invites.Add(new Request(d));
        } else if (data.AsObject != null) {
            foreach (SimpleJSON.JSONNode d in data.AsObject)
                Invites.Add(new Request(d));
        }
    }

    /// <summary>Inits the gift.</summary>
    /// <returns>The gift.</returns>
    /// <param name="data">Data.</param>
    List<Gift> InitGift(SimpleJSON.JSONNode data) {
        List<Gift> ret = new List<Gift>();

        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray) {
                // Gifts whose sender_id is not a current key in Friends are left out, so at load
                // time the sender getters can find every kept gift's sender.
                if (Friends.ContainsKey(d["sender_id"].AsString))
                    ret.Add(new Gift(d));
            }
        } else if (data.AsObject != null) {
            foreach (SimpleJSON.JSONNode d in data.AsObject) {
                if (Friends.ContainsKey(d["sender_id"].AsString))
                    ret.Add(new Gift(d));
            }
        }


        return ret;
    }

    public void UpdateFriends(SimpleJSON.JSONNode data) {
        // Unlike InitAccept, a parse failure or a duplicate id throws out of this method, leaving
        // Friends with only the entries added so far; existing gifts are not checked again.
        Friends = new Dictionary<string, Accepted>();

        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray)
                Friends.Add(d["id"], new Accepted(d));
        } else if (data.AsObject != null) {
            foreach (SimpleJSON.JSONNode d in data.AsObject)
                Friends.Add(d["id"], new Accepted(d));
        }
    }

    public void UpdateRandoms(SimpleJSON.JSONNode data) {
        Randoms = new List<Guest>();

        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray)
                Randoms.Add(new Guest(d));
        } else if (data.AsObject != null) {
            // For an object it walks the keys and reads each value by its key.
            foreach(SimpleJSON.JSONNode key in data.AsObject.Keys)
                Randoms.Add(new Guest(data[(string)key]));
        }
    }

    public void UpdateGift(SimpleJSON.JSONNode data) {
        // No sender check here, unlike InitGift, so a gift from someone outside Friends makes
        // SenderName and SenderAvatar throw.
        Gifts = new List<Gift>();

        if (data.AsArray != null) {
            foreach (SimpleJSON.JSONNode d in data.AsArray)
                Gifts.Add(new Gift(d));
        } else if (data.AsObject != null) {
            foreach (SimpleJSON.JSONNode d in data.AsObject)
                Gifts.Add(new Gift(d));
        }
    }
}
