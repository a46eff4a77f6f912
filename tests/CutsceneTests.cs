// Issue 10: the story and event cutscene player (PlotPanel) and its tutorial pointer steps.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CutsceneTests : GameTest
{
    /// <summary>
    /// Completed cutscene ids as the sample init_load lists them; Login swaps this text for the
    /// list a test wants.
    /// </summary>
    const string AllDone = "[1,2,3,4,5,6,148]";
    /// <summary>
    /// Units on stage in every scripted line: arin on the left, me on the right, and the center
    /// given as the string null.
    /// </summary>
    const string Cast = "\"unit\":{\"left\":\"arin\",\"center\":\"null\",\"right\":\"me\"}";

    public CutsceneTests()
    {
        Host.Start();
    }

    /// <summary>
    /// Builds one chat line spoken by arin from the left; cg and emotion default to null and
    /// normal.
    /// </summary>
    static string Chat(string text, string cg = "null", string emotion = "normal")
    {
        return "{\"Type\":\"chat\",\"BG\":\"town\",\"CG\":\"" + cg + "\",\"BGM\":\"normal\",\"speaker\":[{\"name\":\"arin\",\"position\":\"left\",\"emotion\":\""
            + emotion + "\"}]," + Cast + ",\"text\":\"" + text + "\"}";
    }

    /// <summary>
    /// Builds one script command line with the same stage and cast but no speaker or text.
    /// </summary>
    static string Sc(string command)
    {
        return "{\"Type\":\"sc\",\"BG\":\"town\",\"CG\":\"null\",\"BGM\":\"normal\"," + Cast + ",\"command\":\"" + command + "\"}";
    }

    /// <summary>
    /// Queues the lines as a JSON array reply for the given server path.
    /// </summary>
    void Script(string path, params string[] lines)
    {
        Reply(path, "[" + string.Join(",", lines) + "]");
    }

    // The home screen shows the character alone: a second home load (after cutscene 148) reloads
    // no unit figures.
    void Login(string complete, int honor = 120, string angry = null)
    {
        // Edits the sample reply by plain text replacement, so each searched string must appear in
        // the file exactly as written, or Replace leaves the text unchanged and the edit does
        // nothing.
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies/user/init_load.json"))
            .Replace("\"complete_cutscene\":" + AllDone, "\"complete_cutscene\":" + complete)
            .Replace("\"honor_point\":120", "\"honor_point\":" + honor)
            .Replace("[\"null\",1,2,3,\"null\"", "[\"null\",\"null\",\"null\",\"null\",\"null\"");
        // angry, when given, is a JSON array added after the entry that ends in face_smile.
        if (angry != null)
            json = json.Replace("\"face_smile\"]", "\"face_smile\"],\"angry\":" + angry);
        Reply("user/init_load", json);
        // Logs in as a guest and submits a name; the two seconds let the home load and any first
        // cutscene start.
        Run("click GuestLoginButton", "wait 0.2", "type Input Heroine", "click SubmitButton", "wait 2");
    }

    // A cutscene over the main scene, as the town, the quest and the event stage start one.
    void Play(int id, bool isEvent = false)
    {
        // The script starts in the loader's callback, so Init or InitEvent runs on the new panel
        // instance.
        Loader.plotPanel(HeaderFooterPanel.instance.gameObject, () =>
        {
            if (isEvent) PlotPanel.instance.InitEvent(id);
            else PlotPanel.instance.Init(id);
        });
        Run("wait 2");
    }

    /// <summary>
    /// Opens the cutscene test scene, types the id and presses the play or play-event button.
    /// </summary>
    void TestScene(string id, string button = "PlayButton")
    {
        Run("scene CutSceneTest", "type Input " + id, "click " + button, "wait 2");
    }

    /// <summary>
    /// Text of the console message label of the open cutscene panel.
    /// </summary>
    string Message { get { return Text("PlotPanel(Clone)/Console/Message"); } }

    [Fact]
    public void NewPlayerSeesCutscene1FirstLineWithNextArrowAndSkip()
    {
        Script("dungeon/get_cutscene/1", Chat("Hello, [name]."), Chat("Second."), Chat("Third."));
        // An empty completed list makes the login fetch cutscene 1 by itself.
        Login("[]");
        Assert.Contains("POST dungeon/get_cutscene/1 json={}", Server.GameServer.Log);
        // The [name] token is replaced with the player's name from the sample data.
        Assert.Equal("Hello, Nobody.", Message);
        Assert.Equal("Arin", Text("SpeakerLabel"));
        // Sprite names follow the pattern ui/ plus the asset name, then .unity3d/, then the name
        // again.
        Assert.Equal("ui/arin_icon.unity3d/arin_icon", Find("SpeakerImage").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("ui/arin-face_normal.unity3d/arin-face_normal", Find("left/Part2").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("ui/town.unity3d/town", Find("PlotPanel(Clone)/BG").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.True(Visible("LogoNext") && Visible("ButtonSkip") && Visible("BGBlack"));
        // The BGM value normal plays the Menu clip.
        Assert.Equal("Sound/BGM/Menu", Find("GameManager/BGMSource").GetComponent<AudioSource>().clip.name);

        // The second tap comes while the line renders and is ignored.
        Run("click PlotPanel(Clone)", "click PlotPanel(Clone)", "wait 0.5");
        Assert.Equal("Second.", Message);
        Run("click PlotPanel(Clone)", "wait 0.5");
        Assert.Equal("Third.", Message);
    }

    [Fact]
    public void SkipPostsCompletionThenCutscene1StartsTheFirstQuestBattle()
    {
        Script("dungeon/get_cutscene/1", Chat("One."), Chat("Two."));
        Login("[]");
        // Skipping posts completion of cutscene 1; then dungeon 1 becomes current, battle mode is
        // quest and the Battle scene loads.
        Run("click ButtonSkip", "wait 0.2");
        Assert.Contains("POST dungeon/complete_cutscene/1 json={}", Server.GameServer.Log);
        Assert.Equal(1, GameManager.instance.UserObj.CurrentDungeonID);
        Assert.Equal("quest", GameManager.instance.BattleMode);
        Assert.Equal("Battle", Engine.LoadedScene);
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(5, false)]
    [InlineData(6, false)]
    [InlineData(148, false)]
    public void TutorialIds5And6And148HideBackdropAndSkip(int id, bool shown)
    {
        // Cutscene 3 is the control case, with backdrop and skip shown. Only 5 fades the
        // navigation bar to zero alpha, and only 148 turns clicks off while its first line shows.
        Script("dungeon/get_cutscene/" + id, Chat("Line."), Chat("Last."));
        Login(AllDone);
        Navigation.instance.Show();
        Play(id);
        Assert.Equal("Line.", Message);
        Assert.Equal(shown, Visible("BGBlack"));
        Assert.Equal(shown, Visible("ButtonSkip"));
        Assert.Equal(id != 5, Find("Navigation/Container").GetComponent<UIWidget>().alpha > 0);
        Assert.Equal(id != 148, PlotPanel.instance.CanClick);
    }

    [Theory]
    [InlineData(2, 2)]
    [InlineData(3, 0)]
    public void OnlyCutscene2WritesNewUserFirstTime(int id, int flag)
    {
        Script("dungeon/get_cutscene/" + id, Chat("Line."));
        Login(AllDone);
        // Started from the test scene, the cutscene ends without a completion post; only id 2 sets
        // NewUserFirstTime, to 2.
        TestScene(id.ToString());
        Assert.Equal("Line.", Message);
        Assert.Equal(flag, PlayerPrefs.GetInt("NewUserFirstTime"));
        Run("click PlotPanel(Clone)", "wait 0.5");
        Assert.Null(PlotPanel.instance);
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("complete_cutscene"));
    }

    [Fact]
    public void EventCutscenePlaysAndPostsTheEventCompletion()
    {
        Script("event_sp/get_cutscene/7", Chat("Event line."), Chat("Event end."));
        Login(AllDone);
        // The event button fetches the script from the event_sp path.
        TestScene("7", "PlayEventButton");
        Assert.Contains("POST event_sp/get_cutscene/7 json={}", Server.GameServer.Log);
        Assert.Equal("Event line.", Message);
        Run("scene Main", "wait 1");
        // Back in the main scene with event_sp battle mode, playing through both lines posts the
        // event completion and closes the panel.
        GameManager.instance.BattleMode = "event_sp";
        Play(7, true);
        Run("click PlotPanel(Clone)", "wait 0.5", "click PlotPanel(Clone)", "wait 0.5");
        Assert.Contains("POST event_sp/complete_cutscene/7 json={}", Server.GameServer.Log);
        Assert.Null(PlotPanel.instance);
    }

    [Theory]
    [InlineData("shake screen")]
    [InlineData("White screen")]
    [InlineData("Warp gate Animate")]
    [InlineData("sound : [boom]")]
    [InlineData("you get honor point")]
    [InlineData("move scene")]
    [InlineData("left atk right")]
    [InlineData("unknown thing")]
    public void EachCommandRestoresClicksWhenDone(string command)
    {
        // The command sits between two chat lines, and the first click reaches it.
        Script("dungeon/get_cutscene/3", Chat("Before."), Sc(command), Chat("After."), Chat("Last."));
        Login(AllDone);
        Play(3);
        Run("click PlotPanel(Clone)", "wait 0.1");
        // Right after the command starts, clicks are off; for the unknown command this check holds
        // either way, so only the later check applies to it.
        Assert.False(PlotPanel.instance.CanClick && command != "unknown thing");
        // Three seconds cover every command, after which clicks must be back on.
        Run("wait 3");
        Assert.True(PlotPanel.instance.CanClick);
    }

    [Fact]
    public void LastLineOnFull13PlaysTheEyeFadeBeforeTheEnd()
    {
        Script("dungeon/get_cutscene/3", Chat("Before."), Chat("To be continued.", "full_13"));
        Login(AllDone);
        TestScene("3");
        // Reaching the full_13 line hides the console; the next click starts the ending, where the
        // backdrop goes first and the panel closes about two and a half seconds later.
        Run("click PlotPanel(Clone)", "wait 0.2");
        Assert.False(Visible("Console"));
        Run("wait 1.5", "click PlotPanel(Clone)", "wait 2");
        Assert.NotNull(PlotPanel.instance);
        Assert.False(Visible("PlotPanel(Clone)/BG"));
        Run("wait 2.5");
        Assert.Null(PlotPanel.instance);
    }

    [Fact]
    public void AnEmotionOfFourPartsShowsTheFirstThree()
    {
        // The added angry entry has four parts, and the third, hair, goes to Part3.
        Script("dungeon/get_cutscene/3", Chat("Four parts.", "null", "angry"));
        Login(AllDone, 120, "[\"body\",\"face_angry\",\"hair\",\"hat\"]");
        Play(3);
        Assert.Equal("Four parts.", Message);
        Assert.Equal("ui/arin-hair.unity3d/arin-hair", Find("left/Part3").GetComponent<UI2DSprite>().sprite2D.name);
    }

    [Fact]
    public void TheHotCaveShowsThePlainCaveUnderTheHotOverlay()
    {
        // A background named cave_ice_hot shows cave_ice as the background and cave_ice_hot in the
        // CG slot.
        Script("dungeon/get_cutscene/3", Chat("Hot.").Replace("\"BG\":\"town\"", "\"BG\":\"cave_ice_hot\""));
        Login(AllDone);
        Play(3);
        Assert.Equal("ui/cave_ice.unity3d/cave_ice", Find("PlotPanel(Clone)/BG").GetComponent<UI2DSprite>().sprite2D.name);
        Assert.Equal("ui/cave_ice_hot.unity3d/cave_ice_hot", Find("PlotPanel(Clone)/CG").GetComponent<UI2DSprite>().sprite2D.name);
    }

    // The figure in the right slot plays arin (the game's table names her for its first emotion
    // entry); she speaks there, and a narrator's line after hers leaves her parts.
    [Fact]
    public void ASpeakerFollowedByAnotherKeepsHerParts()
    {
        Script("dungeon/get_cutscene/3", "{\"Type\":\"chat\",\"BG\":\"town\",\"CG\":\"null\",\"BGM\":\"normal\",\"speaker\":[{\"name\":\"arin\",\"position\":\"right\",\"emotion\":\"smile\"},"
            + "{\"name\":\"null\",\"position\":\"center\",\"emotion\":\"normal\"}]," + Cast + ",\"text\":\"Two voices.\"}");
        Login(AllDone);
        // The entry is set after Login has loaded the data and before Play starts the cutscene.
        GameManager.instance.GameData.ActorID["2"] = new GameStruct.ActorInfo() { Codename = "arin" };
        Play(3);
        // With the narrator speaking after her, her face part still shows the smile.
        Assert.Equal("ui/arin-face_smile.unity3d/arin-face_smile", Find("right/Part2").GetComponent<UI2DSprite>().sprite2D.name);
    }

    [Theory]
    [InlineData(99)]
    [InlineData(100)]
    public void Cutscene6GoesOnTo148OnlyWith100HonorPoints(int honor)
    {
        // Honor of 99 and 100 sit either side of the limit: at 100 cutscene 148 is fetched and
        // stays open, and at 99 its completion is posted instead and the panel closes.
        Script("dungeon/get_cutscene/6", Chat("Six."));
        Script("dungeon/get_cutscene/148", Chat("Summon time."));
        Login(AllDone, honor);
        Play(6);
        Run("click PlotPanel(Clone)", "wait 1");
        Assert.Equal(honor < 100, Server.GameServer.Log.Contains("POST dungeon/complete_cutscene/148 json={}"));
        Assert.Equal(honor >= 100, Server.GameServer.Log.Contains("POST dungeon/get_cutscene/148 json={}"));
        Assert.Equal(honor >= 100, PlotPanel.instance != null);
    }

    [Fact]
    public void FromTheMenuCutscenesChainWithoutPostingCompletion()
    {
        Script("dungeon/get_cutscene/1", Chat("One."));
        Script("dungeon/get_cutscene/2", Chat("Two."));
        Login(AllDone);
        // With the Menu page as current, finishing 1 plays 2 next, and neither posts completion.
        Navigation.instance.Current = Navigation.GamePage.Menu;
        Play(1);
        Run("click PlotPanel(Clone)", "wait 2");
        Assert.Equal("Two.", Message);
        Run("click PlotPanel(Clone)", "wait 1");
        Assert.Null(PlotPanel.instance);
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("complete_cutscene"));
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(10)]
    public void CompletionRoutesByIdOnceTheServerConfirms(int id)
    {
        // After each completion post, 3 sets darklord battle mode, 4 fetches and shows 5, and 10
        // does neither.
        Script("dungeon/get_cutscene/" + id, Chat("Only."));
        Login(AllDone);
        Play(id);
        Run("click PlotPanel(Clone)", "wait 0.5");
        Assert.Contains("POST dungeon/complete_cutscene/" + id + " json={}", Server.GameServer.Log);
        Assert.Equal(id == 3 ? "darklord" : null, GameManager.instance.BattleMode);
        Assert.Equal(id == 4, Server.GameServer.Log.Contains("POST dungeon/get_cutscene/5 json={}"));
        Assert.Equal(id == 4, PlotPanel.instance != null);
    }

    [Fact]
    public void SummonPointerWaitsForTheHomeScreenWhenItIsNotLoaded()
    {
        Script("dungeon/get_cutscene/148", Sc("ลูกศรชี้ที่เมนูsummon"), Chat("Summon here."));
        Login(AllDone);
        // Opening Summon leaves no home panel; playing 148 must bring it back before its pointer,
        // which then leads to the summon panel.
        Run("click Summon", "wait 1");
        Assert.Null(HomePanel.instance);
        Play(148);
        Assert.NotNull(HomePanel.instance);
        Run("click TutorialCursor(Clone)", "wait 1");
        Assert.NotNull(SummonPanel.instance);
        Assert.Equal("Summon here.", Message);
    }

    [Fact]
    public void Cutscene148PointerDrivesTheSummonsThenHomeWithTheBeginnerBonus()
    {
        // Command lines between the chat lines; in the test, each is followed by a cursor click
        // that leads one step on: summon page, honor summon, rare button, rare summon.
        Script("dungeon/get_cutscene/148", Sc("ลูกศรชี้ที่เมนูsummon"), Chat("Summon here."), Sc("ลูกศรชี้ที่ปุ่ม Honor Summon x1"),
            Sc("ลูกศรชี้ที่ปุ่ม ลูกศรไปหน้า Rare Summon"), Sc("ลูกศรชี้ที่ปุ่ม Rare Summon x1"), Chat("Done."));
        // The completion reply adds 148 to the completed list.
        Reply("dungeon/complete_cutscene/148", "{\"user\":{\"complete_cutscene\":" + AllDone + "}}");
        // 148 is missing from the list, so the login itself starts the cutscene, which opens on a
        // pointer with no console.
        Login("[1,2,3,4,5,6]");
        Run("wait 1");
        Assert.False(Visible("Console"));
        Run("click TutorialCursor(Clone)", "wait 1");
        Assert.NotNull(SummonPanel.instance);
        Assert.Equal("Summon here.", Message);
        Run("click PlotPanel(Clone)", "wait 0.5", "click TutorialCursor(Clone)", "wait 0.5");
        Assert.Contains("POST unit/summon_honor json={}", Server.GameServer.Log);
        Assert.Equal("Sparkler", Text("ResultLabel"));
        Run("click TutorialCursor(Clone)", "wait 0.5");
        Assert.True(Visible("ButtonRareX1"));
        Run("click TutorialCursor(Clone)", "wait 0.5");
        Assert.Contains("POST unit/summon_rare json={}", Server.GameServer.Log);
        Assert.Equal("Done.", Message);
        Run("click PlotPanel(Clone)", "wait 1");
        Assert.Contains("POST dungeon/complete_cutscene/148 json={}", Server.GameServer.Log);
        // After the completion the daily bonus type is beginner and the home screen is back.
        Assert.Equal("beginner", GameManager.instance.UserObj.DailyBonus.Type);
        Assert.NotNull(HomePanel.instance);
        Assert.Null(PlotPanel.instance);
        // The script was fetched only once through the whole flow.
        Assert.Single(Server.GameServer.Log, l => l.Contains("get_cutscene/148"));
    }
}
