/*
 * Handles the login screen: Facebook or guest sign-in, registration with the server, and a name
 * form shown when the server says a name must be chosen. Both login buttons lead to a register
 * request whose reply goes to OnRegisterCompleted. That method either hands the reply straight to
 * GameManager or keeps it in Data and shows the form. SubmitButton checks the entered name and
 * then passes the same stored reply on, so the form path depends on OnRegisterCompleted having run
 * first.
 */
using UnityEngine;
using Firebase.Analytics;

public class LoginPanel : MonoBehaviour
{
    public GameObject FacebookLoginButton;
    public GameObject SpliterSprite;
    public GameObject GuestLoginButton;
    public GameObject FormContainer;
    public UIInput Input;
    private SimpleJSON.JSONNode Data;

    /// <summary>
    /// Stretches this panel to the object tagged "SizeReference": left and right edges follow its
    /// first child, top and bottom follow the object itself.
    /// </summary>
    void Awake()
    {
        var panel = gameObject.GetComponent<UIPanel>();
        var sizeRef = GameObject.FindGameObjectWithTag("SizeReference").transform;
        var sizeRefChild = sizeRef.GetChild(0);
        panel.leftAnchor.Set(sizeRefChild, 0f, 0f);
        panel.rightAnchor.Set(sizeRefChild, 1f, 0f);
        panel.bottomAnchor.Set(sizeRef, 0f, 0f);
        panel.topAnchor.Set(sizeRef, 1f, 0f);
    }

    void Start()
    {
        SoundManager.BGM.Play(SoundManager.BGM.Intro);
        Utils.Hide(FormContainer);
        // The loading overlay is hidden one frame later rather than at once.
        Utils.DoNextFrame(LoadingPanel.instance.Hide);
    }

    void Update()
    {
        // Escape only acts while the name form is visible, and returns to the login buttons.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && FormContainer.activeInHierarchy) BackFromGuestLogin();
    }

    // Login button onClick.
    public void FacebookLogin()
    {
        // Logs out before logging in, so the login flow starts from a signed-out state each time.
        Facebook.Unity.FB.LogOut();
        LoadingPanel.instance.ShowSmall(false);
        Utils.FbLogin(FacebookLoginCompleted);
    }

    // Facebook login callback.
    void FacebookLoginCompleted(Facebook.Unity.ILoginResult result)
    {
        LoadingPanel.instance.Hide();

        // The register URL carries the stored register time, the access token and the user ID as
        // path segments.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            ConfigGame.instance.LoginType = "facebook";
            GameManager.instance.FBUID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            GameManager.instance.FBAccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
            FirebaseAnalytics.LogEvent("login", "sign_up_method", PlayerPrefs.GetString("LoginType"));

            LoadingPanel.instance.Show(0f);
            LoadingPanel.instance.LabelSet(Localization.Get("registering") + " ..");
            RequestHelper.sendRequest(ConfigUrl.register + "/" + ConfigGame.instance.RegisterTime + "/" + GameManager.instance.FBAccessToken + "/" + GameManager.instance.FBUID, OnRegisterCompleted);
        }
        else if (!result.Cancelled)
        {
            Utils.SendErrorToServer("Facebook Login Error (CODE 02) : " + result.RawResult);
            MessageBoxPanel.instance.Show(
                Localization.Get("error_facebook_login_error_code_02"),
                Localization.Get("please_restart_the_application"),
                MessageBoxPanel.Type.OK,
                () => { SceneController.instance.LoadLevel("Restart"); }
            );
        }
    }

    // Guest login button onClick.
    public void GuestLogin()
    {
        ConfigGame.instance.LoginType = "guest";
        LoadingPanel.instance.Show(0f);
        LoadingPanel.instance.LabelSet(Localization.Get("registering") + " ..");
        FirebaseAnalytics.LogEvent("login", "sign_up_method", PlayerPrefs.GetString("LoginType"));
        // Guest registration calls the bare register URL with no extra segments.
        RequestHelper.sendRequest(ConfigUrl.register, OnRegisterCompleted);
    }

    // Guest back button onClick.
    public void BackFromGuestLogin()
    {
        Utils.Show(new GameObject[] { FacebookLoginButton, SpliterSprite, GuestLoginButton });
        Utils.Hide(FormContainer);
    }

    // Register complete callback.
    void OnRegisterCompleted(SimpleJSON.JSONNode data)
    {
        // Guests keep the register time sent by the server, Facebook logins store "0", and any
        // other stored login type leaves RegisterTime unchanged.
        switch (PlayerPrefs.GetString("LoginType"))
        {
            case "guest":
                ConfigGame.instance.RegisterTime = data["register_time"].AsString;
                break;
            case "facebook":
                ConfigGame.instance.RegisterTime = "0";
                break;
        }

        // If must change name.
        if (data["must_change_name"].AsBool)
        {
            // The preference is set to 1 when the name form is required and to 2 once a valid name
            // is submitted.
            PlayerPrefs.SetInt("name_create_Nobody", 1);

            // The reply is held here until SubmitButton passes it to GameManager.
            Data = data;
            LoadingPanel.instance.Show(1f);
            Utils.DoNextFrame(() =>
            {
                LoadingPanel.instance.Hide();
                ShowForm();
            });
        }
        else
        {
            LoadingPanel.instance.Hide();
            GameManager.instance.OnRegisterCompleted(data);
        }
    }

    // Show form.
    private void ShowForm()
    {
        Utils.Hide(new GameObject[] { FacebookLoginButton, SpliterSprite, GuestLoginButton });
        Utils.Show(FormContainer);
    }

    // Reset button onClick.
    public void ResetButton()
    {
        Input.value = "";
    }

    // Submit button onClick.
    public void SubmitButton()
    {
        bool isFireEvent = false;

        // Accepts names of 4 to 24 characters inclusive; punctuation is reported before digits
        // when both appear.
        if (Input.value.Length < 4)
        {
            MessageBoxPanel.instance.Show(Localization.Get("name_length_cannot_less_than_4"));
        }
        else if (Input.value.Length > 24)
        {
            MessageBoxPanel.instance.Show(Localization.Get("name_length_cannot_more_than_24"));
        }
        else
        {
            bool hasPunctuation = false, hasNumber = false;

            for (int i = 0; i < Input.value.Length; i++)
            {
                // char.IsPunctuation flags characters such as '-' or '.', but not symbols such as
                // '+' or '$', and not spaces, so those pass this check.
                hasPunctuation = hasPunctuation || char.IsPunctuation(Input.value[i]);
                // char.IsNumber counts any Unicode numeric character, not only 0 to 9.
                hasNumber = hasNumber || char.IsNumber(Input.value[i]);
            }

            if (hasPunctuation)
            {
                MessageBoxPanel.instance.Show(Localization.Get("name_cannot_use_punctuation_character"));
            }
            else if (hasNumber)
            {
                MessageBoxPanel.instance.Show(Localization.Get("name_cannot_use_number"));
            }
            else
            {
                PlayerPrefs.SetInt("name_create_Nobody", 2);
                isFireEvent = true;
                FirebaseAnalytics.LogEvent("name_create_complete");
                GameManager.instance.GuestName = Input.value;
                GameManager.instance.OnRegisterCompleted(Data);
            }
        }

        // Every rejected submission, whatever the reason, logs the same error event.
        if (!isFireEvent)
        {
            FirebaseAnalytics.LogEvent("name_create_error");
        }
    }
}
