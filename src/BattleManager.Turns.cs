using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using SLua;
using UnityEngine;

/// <summary>
/// The battle's turns: loading the battle through the IOProxy, the player's commands, the turn the
/// battle script computes and its log played on screen, waves, drops, and the win, loss and revive.
/// </summary>
public partial class BattleManager
{
    /// <summary>
    /// turnstate_wait: a turn is over and the next one may start (auto mode starts it); READY: the
    /// attack button is back and the player gives commands; PLAYING: a turn is being played.
    /// </summary>
    public enum TurnState
    {
        turnstate_wait,
        READY,
        PLAYING
    }

    /// <summary>
    /// Colour values of the label themes are 0 to 255; dividing by this gives Unity's 0 to 1.
    /// </summary>
    public const float ColorFraction = 255f;

    static readonly SpriteSheet UnitSheet = new SpriteSheet { Idle = "idle", Atk = "attack", Charge = "charge", Dash = "dash", Hit = "hit", Lose = "lose", Win = "win" };

    private string DungeonLoseID = "";

    /// <summary>
    /// Starts the battle over: makes the IOProxy (the server's, or the fake one for the darklord
    /// battle, which the server does not serve), fetches the battle script when none is cached,
    /// then asks the IOProxy for the battle data.
    /// </summary>
    public void Reset()
    {
        if (IOProxy == null)
        {
            IOProxy = GameManager.instance.BattleMode == "darklord" ? (IBattleIOProxy)new BattleIOProxyFake() : new BattleIOProxyServer();
        }
        if (IOProxy.LuaVersion == 0)
        {
            RequestHelper.sendRequest(ConfigUrl.GetLua, (JSONNode data) =>
            {
                IOProxy.UpdateLuaVersion(data["lua_version"].AsInt, data["lua_string"].AsString);
                StartCoroutine(IOProxy.BattleDataGet(BattleInitUpdate));
            });
        }
        else
        {
            StartCoroutine(IOProxy.BattleDataGet(BattleInitUpdate));
        }
    }

    /// <summary>
    /// Loads the battle script into the main Lua state, making the state on first use.
    /// </summary>
    public static void LoadLua(string script)
    {
        if (LuaSvr.mainState == null)
            new LuaSvr().init(null, null);
        LuaSvr.mainState.doString(script);
    }

    /// <summary>
    /// Sets the battle up from the server's data: p1's army (six slots, empty ones {}), reserve and
    /// leader skill, the waves with their boss index, the rewards, the battle inventory and the
    /// enter id. isFirstTime keeps a copy of both sides as the battle began; a test's reset passes
    /// false. Data without these parts gives an empty battle.
    /// </summary>
    public void BattleInitUpdate(JSONNode data, bool isFirstTime)
    {
        battleMode = GameManager.instance.BattleMode;
        if (data["lua_string"] != null)
            IOProxy.UpdateLuaVersion(data["lua_version"].AsInt, data["lua_string"].AsString);
        playerData = new JSONClass() { { "army", Army(data["p1"]["army"], 6) }, { "reserve", Army(data["p1"]["reserve"], data["p1"]["reserve"].Count) }, { "leader_skill", data["p1"]["leader_skill"].AsObject ?? new JSONClass() } };
        aWaveData = data["wave"].AsArray ?? new JSONArray();
        Inventory = data["inventory"].AsArray ?? new JSONArray();
        MoneyDrop = data["money"].AsObject;
        StardustDrop = data["star_dust"].AsObject;
        ExpDrop = data["exp"].AsInt;
        BackgroundName = data["background"].AsString;
        DungeonEnterKey = "dungeon_enter_id";
        if (data.AsObject != null)
            foreach (string key in data.AsObject.Keys)
                if (key.EndsWith("_enter_id")) DungeonEnterKey = key;
        DungeonEnterID = data[DungeonEnterKey].AsString;
        isReviveProhibited = battleMode == "arena" || battleMode == "friend";
        CurrentTurn = 1;
        CurrentWave = 1;
        CurrentMoney = 0;
        CurrentStarDust = 0;
        CurrentItems = new MyList();
        CurrentUnits = new MyList();
        aBattle = new JSONArray();
        aAction = NewAction();
        isMemberKO = false;
        LoadWave();
        if (isFirstTime)
        {
            playerDataFirstTime = JSONNode.Parse(playerData.ToString()).AsObject;
            enemyDataFirstTime = JSONNode.Parse(enemyData.ToString()).AsObject;
        }
        StartCoroutine(LoadBattle());
    }

    static JSONArray Army(JSONNode army, int size)
    {
        JSONArray result = new JSONArray();
        for (int i = 0; i < size; i++)
            result.Add(i < army.Count ? Fighter(army[i]) : new JSONClass());
        return result;
    }

    /// <summary>
    /// A unit as the battle keeps it: hp and mp as {current, max} (mp starts empty) and its
    /// statuses; an empty slot stays {}.
    /// </summary>
    static JSONClass Fighter(JSONNode unit)
    {
        JSONClass u = unit.AsObject;
        if (u == null || u.Count == 0) return new JSONClass();
        if (u["hp"].AsObject == null)
        {
            u["hp"] = new JSONClass() { { "current", u["hp"].AsInt }, { "max", u["hp"].AsInt } };
            u["mp"] = new JSONClass() { { "current", 0 }, { "max", u["mp_max"].AsInt } };
            u["aStatus"] = new JSONClass();
        }
        return u;
    }

    static JSONClass NewAction()
    {
        return new JSONClass() { { "item", new JSONArray() }, { "skill", new JSONArray() } };
    }

    void LoadWave()
    {
        JSONNode wave = CurrentWave <= aWaveData.Count ? aWaveData[CurrentWave - 1] : new JSONClass();
        enemyData = new JSONClass() { { "army", Army(wave["army"], 6) } };
        // An arena opponent's wave names the slot of their own character (the arena result's guest).
        if (wave["character_position"] != null) enemyData.Add("character_position", wave["character_position"]);
        BossIndex = wave["boss_index"] != null ? wave["boss_index"].AsInt : -1;
        CurrentTargetPosition = -1;
    }

    IEnumerator LoadBattle()
    {
        isBundleLoaded = false;
        _currentLoad = _maxLoad = 0;
        foreach (string side in new[] { "p1", "p2" })
        {
            aSpriteHelper[side] = new List<SpriteHelper>();
            for (int i = 0; i < 6; i++)
                aSpriteHelper[side].Add((side == "p1" ? AllyUnits[i].transform : EnemyUnits[i].transform).GetComponentInChildren<SpriteHelper>(true));
        }
        for (int i = 0; i < 6; i++)
            StartCoroutine(LoadUnit("p1", i));
        yield return LoadEnemies();
        List<Item> items = new List<Item>();
        foreach (JSONNode entry in Inventory.Children)
            items.Add(new Item(0, entry["id"].AsInt, entry["count"].AsInt));
        bool loaded = items.Count == 0;
        inventorySprites = new Dictionary<string, Sprite>();
        if (!loaded)
            ItemHelper.LoadImage(items.ToArray(), (Dictionary<string, Sprite> sprites) => { inventorySprites = sprites; loaded = true; });
        while (!loaded) yield return null;

        BackgroundNormal.sprite2D = Resources.Load<Sprite>("Battle/Background/" + BackgroundName);
        SpecialLabel.text = playerData["leader_skill"]["description"].AsString;
        MoneyLabel.text = "0";
        StarDustLabel.text = "0";
        ItemDropLabel.text = "0";
        UnitDropLabel.text = "0";
        RefreshUnits();
        LoadingPanel.instance.Hide();
        isBundleLoaded = true;
        AttackButton.KeepVariableValue();
        AttackButton.Show();
        ShowMenuButton();
        CurrentTurnState = TurnState.READY;
    }

    IEnumerator LoadEnemies()
    {
        WaveLabel.text = Localization.Get("wave") + " " + CurrentWave + "/" + aWaveData.Count;
        Utils.SetActive(BossHPContainer, BossIndex >= 0);
        SoundManager.BGM.Play(BossIndex >= 0 ? SoundManager.BGM.BattleBoss : SoundManager.BGM.BattleStage, true, true);
        for (int i = 0; i < 6; i++)
            StartCoroutine(LoadUnit("p2", i));
        while (_currentLoad < _maxLoad) yield return null;
        for (int i = 0; i < 6; i++)
            EnemyHP[i].GetComponent<UIProgressBar>().value = 1f;
    }

    /// <summary>
    /// Loads the unit of a slot (its sprites from its bundle); the units of a side load side by
    /// side, counted in _currentLoad of _maxLoad.
    /// </summary>
    IEnumerator LoadUnit(string side, int i)
    {
        _maxLoad++;
        JSONNode u = (side == "p1" ? playerData : enemyData)["army"][i];
        bool filled = u.AsObject != null && u.AsObject.Count > 0;
        Utils.SetActive(side == "p1" ? AllyUnits[i].gameObject : EnemyUnits[i].gameObject, filled);
        Utils.SetActive(side == "p1" ? DragableUnits[i].gameObject : EnemyHP[i], filled);
        if (filled)
        {
            string shadow = u["shadow"] != null ? u["shadow"].AsString : "mid";
            if (side == "p1")
            {
                AllyUnits[i].Height = u["height"].AsFloat;
                AllyUnits[i].SetShadow(shadow);
            }
            else
            {
                EnemyUnits[i].SetShadow(shadow);
            }
            yield return LoadSprites(aSpriteHelper[side][i], side, u);
        }
        _currentLoad++;
        LoadingProgress = LoadingProgressMax * _currentLoad / _maxLoad;
    }

    /// <summary>
    /// Loads a unit's sprites from its bundle into its sprite, as the battle's units load.
    /// </summary>
    public IEnumerator LoadSprites(SpriteHelper sprite, string side, JSONNode unit)
    {
        yield return sprite.DownloadAndCache(BundleUrl(side, unit), UnitSheet, side == "p1", false, DamageClip, DeathClip, () => { });
    }

    /// <summary>
    /// The player's character (p1 without unit_id) comes from the character bundle; units from
    /// their codename, the unit table's, or their name.
    /// </summary>
    static string BundleUrl(string side, JSONNode unit)
    {
        if (side == "p1" && unit["unit_id"] == null)
            return "character/" + GameManager.instance.UserObj.Character.CodeName + ".unity3d";
        string codename = unit["codename"].AsString;
        if (string.IsNullOrEmpty(codename))
            codename = GameManager.instance.UnitData.ByID.ContainsKey(unit["unit_id"].AsString)
                ? GameManager.instance.UnitData.get(unit["unit_id"].AsString).CodeName
                : unit["name"].AsString.ToLower().Replace(' ', '_');
        return "unit/" + codename + ".unity3d";
    }

    /// <summary>
    /// Bars, charge borders, status icons and card states from the army data: a charged unit (mp
    /// full) pulses, a fallen one stays knocked out and blocked, a status that ran out loses its icon.
    /// </summary>
    void RefreshUnits()
    {
        for (int i = 0; i < 6; i++)
        {
            JSONNode u = playerData["army"][i];
            if (u.AsObject == null || u.AsObject.Count == 0) continue;
            for (int s = AllyUnits[i].StatusGrid.transform.childCount - 1; s >= 0; s--)
            {
                string status = AllyUnits[i].StatusGrid.transform.GetChild(s).name;
                if (u["aStatus"][status].Count == 0) AllyUnits[i].StatusRemove(status);
            }
            DragableUnits[i].HPProgressBar.value = u["hp"]["current"].AsFloat / u["hp"]["max"].AsFloat;
            DragableUnits[i].SkillProgressBar.value = u["mp"]["max"].AsInt > 0 ? u["mp"]["current"].AsFloat / u["mp"]["max"].AsFloat : 0f;
            Utils.SetActive(ChargeBorders[i].gameObject, Charged(i));
            if (u["hp"]["current"].AsInt <= 0)
            {
                DragableUnits[i].SetState(GlobalEnum.BattleState.KO);
            }
            else
            {
                DragableUnits[i].ResetState(true);
                aSpriteHelper["p1"][i].isDef = false;
            }
        }
    }

    bool Charged(int position)
    {
        JSONNode mp = playerData["army"][position]["mp"];
        return mp["max"].AsInt > 0 && mp["current"].AsInt >= mp["max"].AsInt && playerData["army"][position]["hp"]["current"].AsInt > 0;
    }

    /// <summary>
    /// A tap on a fighter's card while the turn is open: with an item picked in the item panel the
    /// item is used on it, unless the panel covers the card (the item can't go to it); a charged
    /// fighter orders (or cancels) its skill; another fighter guards (or stops guarding) while its
    /// slot has a guard quota left.
    /// </summary>
    public void UnitCommand(int position)
    {
        if (CurrentTurnState != TurnState.READY || DragableUnits[position].battleState == GlobalEnum.BattleState.KO) return;
        if (itemContainer.gameObject.activeSelf)
        {
            if (itemContainer.CurrentIndex != -1 && !DragableUnits[position].transform.FindChild("Overlay").gameObject.activeSelf) itemContainer.Use(position);
            return;
        }
        JSONArray skills = aAction["skill"].AsArray;
        if (Charged(position))
        {
            for (int i = 0; i < skills.Count; i++)
            {
                if (skills[i].AsInt == position)
                {
                    skills.Remove(i);
                    currentSkillOrder--;
                    SoundManager.SFX.Play(SoundManager.SFX.Cancel);
                    return;
                }
            }
            skills.Add(new JSONData(position));
            currentSkillOrder++;
            DragableUnits[position].ResetState(true);
            aSpriteHelper["p1"][position].setAction("charge");
            SoundManager.SFX.Play(SoundManager.SFX.OK);
        }
        else if (DragableUnits[position].battleState == GlobalEnum.BattleState.GUARD)
        {
            DragableUnits[position].ResetState(true);
        }
        else if (position < GuardQuota.Length && GuardQuota[position] > 0)
        {
            DragableUnits[position].SetState(GlobalEnum.BattleState.GUARD);
        }
    }

    /// <summary>
    /// A tap on an enemy makes it the target of the allies' attacks.
    /// </summary>
    public void TargetSet(int position)
    {
        if (enemyData["army"][position]["hp"]["current"].AsInt > 0)
            CurrentTargetPosition = position;
    }

    /// <summary>
    /// Auto mode plays turns one after another without the attack button; switched off during a
    /// turn, the button comes back when the turn ends.
    /// </summary>
    public void AutoButtonClick()
    {
        isInAutoMode = !isInAutoMode;
        AutoButton.spriteName = isInAutoMode ? "battle_auto_on" : "battle_auto_off";
        if (isInAutoMode && CurrentTurnState == TurnState.READY)
        {
            AttackButton.Hide();
            HideMenuButton();
            CurrentTurnState = TurnState.turnstate_wait;
        }
        else if (!isInAutoMode && CurrentTurnState != TurnState.READY)
        {
            isOuttingAutoMode = true;
        }
    }

    /// <summary>
    /// Plays the turn the player has set up: the battle script computes it from the battle state
    /// and the commands (guards, skills, target; items are already applied), its log is played,
    /// then the next wave, the result, or the next turn follows.
    /// </summary>
    public void OnCommence()
    {
        CurrentTurnState = TurnState.PLAYING;
        StartCoroutine(PlayTurn());
    }

    IEnumerator PlayTurn()
    {
        JSONArray guards = new JSONArray();
        for (int i = 0; i < 6; i++)
            if (DragableUnits[i].battleState == GlobalEnum.BattleState.GUARD) guards.Add(new JSONData(i));
        aAction["guard"] = guards;
        aAction["target"] = new JSONData(CurrentTargetPosition);
        LuaObject = new JSONClass() { { "turn", CurrentTurn }, { "p1", playerData }, { "p2", enemyData }, { "action", aAction } }.ToString();
        if (LogBattleLuaInput) Debug.Log(LuaObject);
        LuaResultJsonString = (string)LuaSvr.mainState.getFunction("battle").call(LuaObject);
        LuaResult = JSONNode.Parse(LuaResultJsonString).AsObject;
        log = LuaResult["log"].AsArray ?? new JSONArray();
        aBattle.Add(new JSONClass() { { "turn", CurrentTurn }, { "action", aAction }, { "log", log } });
        isLogEnded = false;
        for (currentLogIndex = 0; currentLogIndex < log.Count; currentLogIndex++)
            yield return PlayLog(log[currentLogIndex]);
        isLogEnded = true;
        playerData = LuaResult["p1"].AsObject;
        enemyData = LuaResult["p2"].AsObject;
        CurrentTurn++;
        aAction = NewAction();
        currentSkillOrder = 1;
        itemContainer.UsedCountClear();
        RefreshUnits();
        yield return new WaitForSeconds(0.5f);
        switch (LuaResult["result"].AsString)
        {
            case "win":
                if (CurrentWave < aWaveData.Count)
                {
                    CurrentWave++;
                    LoadWave();
                    yield return LoadEnemies();
                    EndTurn();
                }
                else
                {
                    Win();
                }
                break;
            case "lose":
                Lose();
                break;
            default:
                EndTurn();
                break;
        }
    }

    void EndTurn()
    {
        CurrentTurnState = TurnState.turnstate_wait;
        if (!isInAutoMode) AttackButton.FadeIn();
    }

    IEnumerator PlayLog(JSONNode entry)
    {
        string side = entry["side"].AsString;
        string other = side == "p1" ? "p2" : "p1";
        int from = entry["from"].AsInt;
        int to = entry["to"].AsInt;
        switch (entry["type"].AsString)
        {
            case "guard":
                aSpriteHelper["p1"][from].isDef = true;
                AllyUnits[from].ShowGuard();
                GuardQuota[from]--;
                yield return new WaitForSeconds(0.2f);
                break;
            case "attack":
            case "skill":
                SpriteHelper attacker = aSpriteHelper[side][from];
                SpriteHelper target = aSpriteHelper[other][to];
                if (entry["type"].AsString == "skill" && lastUnitSkill != side + from)
                {
                    lastUnitSkill = side + from;
                    ScreenContainer.transform.FindChild("CutSceneContainer").GetComponent<CutScene>().Show(attacker.Textures["skill_1"], attacker.Textures["skill_2"], 1, 0, side == "p2");
                    yield return new WaitForSeconds(0.55f);
                }
                attacker.setAction("attack");
                yield return new WaitForSeconds(0.25f);
                int damage = entry["damage"].AsInt;
                target.isDef = entry["guard"].AsBool;
                target.setAction("hit");
                JSONNode hp = (other == "p1" ? playerData : enemyData)["army"][to]["hp"];
                hp["current"].AsInt = Mathf.Max(0, hp["current"].AsInt - damage);
                float rest = hp["current"].AsFloat / hp["max"].AsFloat;
                if (other == "p1")
                {
                    DragableUnits[to].HPProgressBar.value = rest;
                    totalDamaged[to] += damage;
                }
                else
                {
                    EnemyHP[to].GetComponent<UIProgressBar>().value = rest;
                    if (to == BossIndex)
                    {
                        TotalDamageToBoss += damage;
                        MaxDamageToBoss = Mathf.Max(MaxDamageToBoss, damage);
                    }
                }
                LabelSet(target.transform.parent, damage.ToString(), "damage_normal_" + (entry["critical"].AsBool ? "critical" : "normal"));
                yield return new WaitForSeconds(0.35f);
                break;
            case "dead":
                aSpriteHelper[side][to].setAction("lose");
                Messenger.Broadcast(side == "p1" ? "P1Dead" : "P2Dead", to);
                if (side == "p1")
                {
                    isMemberKO = true;
                    DragableUnits[to].SetState(GlobalEnum.BattleState.KO);
                }
                else if (to == BossIndex)
                {
                    killBossInVarTurn = CurrentTurn;
                }
                yield return new WaitForSeconds(0.3f);
                break;
            case "drop":
                Drop(entry["drop"]);
                break;
            case "reserve":
                waitReserve = true;
                playerData["army"][to] = LuaResult["p1"]["army"][to];
                yield return LoadUnit("p1", to);
                DragableUnits[to].ResetState(true);
                DragableUnits[to].HPProgressBar.value = 1f;
                Messenger.Broadcast("P1ReserveJoined", to);
                waitReserve = false;
                break;
        }
    }

    /// <summary>
    /// What a fallen enemy drops: money and stardust add to their labels, items and units are
    /// counted.
    /// </summary>
    void Drop(JSONNode drop)
    {
        SoundManager.SFX.Play(PickUpClip);
        switch (drop["type"].AsString)
        {
            case "money":
                CurrentMoney += drop["data"].AsInt;
                MoneyLabel.text = CurrentMoney.ToString();
                break;
            case "star_dust":
                CurrentStarDust += drop["data"].AsInt;
                StarDustLabel.text = CurrentStarDust.ToString();
                break;
            case "item":
                CurrentItems.Add(drop["data"].AsInt);
                ItemDropLabel.text = CurrentItems.Total.ToString();
                break;
            case "unit":
                CurrentUnits.Add(drop["data"].AsInt);
                UnitDropLabel.text = CurrentUnits.Total.ToString();
                break;
        }
    }

    /// <summary>
    /// A floating number over a unit, in one of the label themes.
    /// </summary>
    public void LabelSet(Transform unit, string text, string theme)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Battle/DamageLabel"));
        go.transform.parent = unit;
        go.transform.localPosition = new Vector3(0f, 60f);
        UILabel label = go.GetComponent<UILabel>();
        LabelTheme look = LabelThemes[theme];
        label.text = text;
        label.color = look.Color;
        label.applyGradient = true;
        label.gradientTop = look.GradientTop;
        label.gradientBottom = look.GradientBottom;
        label.fontSize = look.FontSize;
        TweenPosition.Begin(go, 0.5f, new Vector3(0f, 120f));
        Destroy(go, 0.75f);
    }

    /// <summary>
    /// The win: the allies cheer, the drops and the battle log go to the server through the
    /// IOProxy, then the result panel shows (a special event's with the win's score; an arena fight
    /// reports through its own result).
    /// </summary>
    void Win()
    {
        SoundManager.BGM.Play(SoundManager.BGM.Victory);
        for (int i = 0; i < 6; i++)
            if (AllyUnits[i].gameObject.activeSelf && playerData["army"][i]["hp"]["current"].AsInt > 0)
                aSpriteHelper["p1"][i].setAction("win");
        DropOutput = new JSONClass() { { "money", CurrentMoney }, { "star_dust", CurrentStarDust }, { "item", CurrentItems.ToJSON() }, { "unit", CurrentUnits.ToJSON() } };
        if (battleMode == "arena")
        {
            ArenaResultContainer.instance.Show("win");
            return;
        }
        LoadingPanel.instance.ShowSmall(false);
        IOProxy.SendWinRequest(DungeonEnterID, DropOutput, Inventory, aBattle, playerData["army"], (JSONNode reply) =>
        {
            RequestSent = true;
            LoadingPanel.instance.Hide();
            HideChildsByName(new[] { "ActionButtonContainer", "ItemContainer" });
            if (battleMode == "event_sp")
                SpecialEventResultPanel.instance.RenderEventPoint(reply);
            (battleMode == "event_sp" ? (ParentResultPanel)SpecialEventResultPanel.instance : ResultPanel.instance).Show(reply);
        });
    }

    /// <summary>
    /// The loss goes to the server through the IOProxy; then the game-over prompt offers a revive,
    /// unless this battle has none (arena, friend), where the lose animation plays at once.
    /// </summary>
    void Lose()
    {
        IOProxy.SendLoseRequest((JSONNode reply, string loseId) =>
        {
            DungeonLoseID = loseId;
            if (isReviveProhibited) PlayLose();
            else GameOverPanel.instance.Show();
        });
    }

    /// <summary>
    /// The battle menu's give-up: the loss goes to the server through the IOProxy as a lost fight's
    /// does, and the battle ends as a loss, with no revive offered.
    /// </summary>
    public void GiveUp()
    {
        IOProxy.SendLoseRequest((JSONNode reply, string loseId) => PlayLose());
    }

    public void PlayLose()
    {
        GameManager.instance.LastBattleResult = "lose";
        HideChildsByName(new[] { "ActionButtonContainer", "ItemContainer" });
        MyObjectPool.instance.Spawn(Resources.Load<GameObject>("Battle/LoseAnimation"), ScreenContainer.transform);
    }

    /// <summary>
    /// Revives through the IOProxy: every ally stands again at full hp, and the next turn opens.
    /// </summary>
    public void Revive()
    {
        IOProxy.SendReviveRequest(DungeonLoseID, () =>
        {
            for (int i = 0; i < 6; i++)
            {
                JSONNode hp = playerData["army"][i]["hp"];
                if (hp.AsObject == null) continue;
                hp["current"].AsInt = hp["max"].AsInt;
                aSpriteHelper["p1"][i].setAction("idle");
            }
            RefreshUnits();
            EndTurn();
        });
    }

    /// <summary>
    /// The item panel opens only while the player gives commands, not while a turn plays.
    /// </summary>
    public void ShowItemContainer()
    {
        if (CurrentTurnState == TurnState.READY)
            itemContainer.Show();
    }

    /// <summary>
    /// Hides the named containers of the battle screen, e.g. at the end of a fight.
    /// </summary>
    public void HideChildsByName(string[] names)
    {
        foreach (string name in names)
        {
            Transform child = ScreenContainer.transform.FindChild(name);
            if (child == null) continue;
            Utils.Hide(child.gameObject);
            Utils.AddIfNotExist(HiddenNames, name);
        }
    }

    public void ShowMenuButton()
    {
        Utils.Show(MenuButton.gameObject);
    }

    public void HideMenuButton()
    {
        Utils.Hide(MenuButton.gameObject);
    }

    /// <summary>
    /// The Resources path of a battle particle, by its name.
    /// </summary>
    public string getParticlePath(string name)
    {
        return "Battle/Particles/" + name;
    }
}
