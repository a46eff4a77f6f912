// Issue 2: the login scene and the classes it runs through.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the login scene from its first frame through guest and Facebook sign-in, the name
/// form, and the error boxes. The constructor only starts the host, so each test queues its own
/// main/register reply or Facebook settings before clicking. Tests that queue no register reply
/// still get the name form after guest login, which the name-form tests rely on. Checks read the
/// posts in Server.GameServer.Log, PlayerPrefs keys, values held by GameManager and ConfigGame,
/// analytics events, and which objects are visible.
/// </summary>
public class LoginTests : GameTest
{
    public LoginTests()
    {
        Host.Start();
    }

    [Fact]
    public void LoginScreenPlaysIntroAndHidesLoadingAndForm()
    {
        // The intro music is already playing when the scene loads. One tenth of a second later the
        // loading panel and the name form are hidden and only the login buttons show.
        Assert.Equal("Login", Engine.LoadedScene);
        AudioSource bgm = Find("GameManager/BGMSource").GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);
        Assert.Equal("Sound/BGM/Intro", bgm.clip.name);
        Run("wait 0.1");
        Assert.False(LoadingPanel.instance.isShowing);
        Assert.False(Visible("FormContainer"));
        Assert.True(Visible("GuestLoginButton"));
    }

    [Fact]
    public void GuestLoginWithoutNameChangeRegistersAndLoadsMain()
    {
        // With must_change_name false, guest login skips the name form and goes straight on to
        // init_load and Main.
        Reply("main/register", "{\"user_id\":\"7\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        Run("click GuestLoginButton", "wait 0.5");
        string register = Server.GameServer.Log[0];
        // The first post is register, with the device id, android and English as path segments,
        // then an empty segment before the final slash.
        Assert.Equal("POST main/register/" + ConfigGame.deviceID + "/android/English/ json={}", register);
        Assert.Equal("guest", PlayerPrefs.GetString("LoginType"));
        Assert.Equal("1765000000", ConfigGame.instance.RegisterTime);
        // The second post is init_load, and Main is loaded only after it.
        Assert.StartsWith("POST user/init_load/android", Server.GameServer.Log[1]);
        Assert.Equal("Main", Engine.LoadedScene);
        Assert.Equal("7", GameManager.instance.UserID);
    }

    [Fact]
    public void MustChangeNameOpensTheFormAFrameLater()
    {
        // One tenth of a second is enough for the form to replace the guest button, and the scene
        // stays on Login.
        Run("click GuestLoginButton", "wait 0.1");
        Assert.True(Visible("FormContainer"));
        Assert.False(Visible("GuestLoginButton"));
        // The name_create_Nobody counter is 1 once the form opens, and a valid submit raises it to
        // 2.
        Assert.Equal(1, PlayerPrefs.GetInt("name_create_Nobody"));
        Assert.Equal("Login", Engine.LoadedScene);
    }

    [Theory]
    [InlineData("abc", "name_length_cannot_less_than_4")]
    [InlineData("abcdefghijklmnopqrstuvwxy", "name_length_cannot_more_than_24")]
    [InlineData("ab1.cd", "name_cannot_use_punctuation_character")]
    [InlineData("abcd1", "name_cannot_use_number")]
    public void NameFormRefusesBadNamesAndStaysOpen(string name, string key)
    {
        // Each bad name opens a message box titled with the matching localization key and logs
        // name_create_error, and the form stays up. The four cases are 3 letters (under 4), 25
        // letters (over 24), a dot, and a digit. OK closes only the box.
        Run("click GuestLoginButton", "wait 0.1", "type Input " + name, "click SubmitButton");
        Assert.True(Visible("MessageBoxPanel"));
        Assert.Equal(Localization.Get(key), Text("MessageBoxPanel/Title"));
        Assert.True(Visible("FormContainer"));
        Assert.Contains("name_create_error", Firebase.Analytics.FirebaseAnalytics.Events);
        Run("click OKButton");
        Assert.False(Visible("MessageBoxPanel"));
    }

    [Fact]
    public void ValidNameSendsItAndLoadsMain()
    {
        // Reset empties the input before the real name is typed.
        Run("click GuestLoginButton", "wait 0.1", "type Input Hero", "click ResetButton");
        Assert.Equal("", Find("Input").GetComponent<UIInput>().value);
        Run("type Input Heroine", "click SubmitButton", "wait 0.5");
        Assert.Equal(2, PlayerPrefs.GetInt("name_create_Nobody"));
        Assert.Equal("Heroine", GameManager.instance.GuestName);
        // The chosen name is sent to user/change_name and stored as the guest name before Main
        // loads.
        Assert.Contains("POST user/change_name json={\"name\":\"Heroine\"}", Server.GameServer.Log);
        Assert.Equal("Main", Engine.LoadedScene);
    }

    [Fact]
    public void BackAndEscapeCloseTheFormOnlyWhileItShows()
    {
        // Escape does nothing while the form is hidden.
        Run("key Escape");
        Assert.True(Visible("GuestLoginButton"));
        Assert.False(Visible("FormContainer"));
        // Once the form is open, Escape closes it and brings back the Facebook button, the spliter
        // sprite and the guest button. BackButton does the same on the next open.
        Run("click GuestLoginButton", "wait 0.1", "key Escape");
        Assert.False(Visible("FormContainer"));
        Assert.True(Visible("FacebookLoginButton") && Visible("SpliterSprite") && Visible("GuestLoginButton"));
        Run("click GuestLoginButton", "wait 0.1", "click BackButton");
        Assert.False(Visible("FormContainer"));
    }

    [Fact]
    public void FacebookLoginRegistersWithTimeTokenAndUserId()
    {
        // The Facebook user id and token are set before the click so the login reads them.
        Facebook.Unity.FB.SettingUserId = "fb42";
        Facebook.Unity.FB.SettingToken = "tok";
        Reply("main/register", "{\"user_id\":\"8\",\"register_time\":\"99\",\"must_change_name\":false}");
        Run("click FacebookLoginButton", "wait 0.5");
        Assert.Equal("facebook", PlayerPrefs.GetString("LoginType"));
        Assert.Equal("fb42", GameManager.instance.FBUID);
        // The register path carries 0, the token and the Facebook user id after the language. The
        // stored register time is 0 rather than the 99 in the reply.
        Assert.EndsWith("/android/English//0/tok/fb42 json={}", Server.GameServer.Log[0]);
        Assert.Equal("0", ConfigGame.instance.RegisterTime);
        Assert.Contains("login sign_up_method=facebook", Firebase.Analytics.FirebaseAnalytics.Events);
        Assert.Equal("Main", Engine.LoadedScene);
    }

    [Fact]
    public void FacebookErrorShowsBoxWhoseOkRestarts()
    {
        // With an error set, the box is titled with code 02 and a unity_log is posted. Pressing OK
        // reloads Login under a new GameManager instance.
        Facebook.Unity.FB.SettingError = "denied";
        Run("click FacebookLoginButton");
        Assert.Equal(Localization.Get("error_facebook_login_error_code_02"), Text("MessageBoxPanel/Title"));
        Assert.Contains(Server.GameServer.Log, l => l.StartsWith("POST main/unity_log"));
        GameManager before = GameManager.instance;
        Run("click OKButton", "wait 0.1");
        Assert.Equal("Login", Engine.LoadedScene);
        Assert.NotSame(before, GameManager.instance);
    }

    [Fact]
    public void FacebookCancelDoesNothingMore()
    {
        // With no user id, token or error set, the login posts nothing, shows no box, and leaves
        // the loading panel hidden and the guest button shown.
        Run("click FacebookLoginButton", "wait 0.2");
        Assert.Empty(Server.GameServer.Log);
        Assert.False(Visible("MessageBoxPanel"));
        Assert.False(LoadingPanel.instance.isShowing);
        Assert.True(Visible("GuestLoginButton"));
    }

    [Fact]
    public void ServerErrorShowsTheMessageBox()
    {
        // A reply carrying an error field puts its text in the message box, hides loading, and
        // keeps the Login scene.
        Reply("main/register", "{\"error\":\"maintenance\"}");
        Run("click GuestLoginButton", "wait 0.1");
        Assert.Equal("maintenance", Text("MessageBoxPanel/Text"));
        Assert.False(LoadingPanel.instance.isShowing);
        Assert.Equal("Login", Engine.LoadedScene);
    }
}
