/*
 * Holds game-wide client settings in a singleton that survives scene loads. On Awake it loads or
 * creates a device identifier, then builds the server base address and the site, image and asset
 * addresses from the chosen SERVER value. Player preferences are properties that read and write
 * PlayerPrefs on every access, so this object caches none of them. The static addresses are shared
 * with other classes. InitAssetUrl can later point the image and asset addresses at whichever
 * mirror answered fastest.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class ConfigGame : MonoBehaviour {

   public enum LOGLEVEL {
       Error,
       Warning,
       Info,
       Verbose
   }

   public enum SERVER {
       Development,
       ProductionGlobal,
       ProductionSeldeRio
   }

    /// <summary>
    /// Set in Awake and OnValidate and cleared in OnDestroy; the static address fields keep their
    /// values regardless.
    /// </summary>
    public static ConfigGame instance = null;
    /// <summary>
    /// Filled by switchDevice during Awake, so it reads as null until then.
    /// </summary>
    public static string deviceID;
    public static string deviceType;

    public SERVER Server;
    public LOGLEVEL LogLevel;

    public string AppVersion;   
    public string StoreBundleVersion;  
    [HideInInspector] public string DBVersion;
    [HideInInspector] public static string BaseUrl;     
    [HideInInspector] public static string SiteUrl;     
    [HideInInspector] public static string ImageUrl;
    [HideInInspector] public static string AssetUrl;

	[HideInInspector] public static List<string> FacebookScope;

    /// <summary>
    /// Stored as 0 or 1 and defaulting to 1 when never set: any positive value is saved as 1, and
    /// zero or a negative value as 0. The other on/off settings below clamp the same way.
    /// </summary>
    public int NotificationAPFull {
        get {
            return PlayerPrefs.GetInt("NotificationAPFull", 1);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetInt("NotificationAPFull", 1);
            else
                PlayerPrefs.SetInt("NotificationAPFull", 0);
        }
    }

    public int NotificationArenaOrbFull {
        get {
            return PlayerPrefs.GetInt("NotificationArenaOrbFull", 1);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetInt("NotificationArenaOrbFull", 1);
            else
                PlayerPrefs.SetInt("NotificationArenaOrbFull", 0);
        }
    }

    public int NotificationEvent {
        get {
            return PlayerPrefs.GetInt("NotificationEvent", 1);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetInt("NotificationEvent", 1);
            else
                PlayerPrefs.SetInt("NotificationEvent", 0);
        }
    }

    public int NotificationLoginBonus {
        get {
            return PlayerPrefs.GetInt("NotificationLoginBonus", 1);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetInt("NotificationLoginBonus", 1);
            else
                PlayerPrefs.SetInt("NotificationLoginBonus", 0);
        }
    }

    /// <summary>
    /// Defaults to 1.0. A negative value is saved as 0, while a positive one is saved as given with
    /// no upper limit, so 1.5 stays 1.5; SFXVolume follows the same rule.
    /// </summary>
    public float BGMVolume {
        get {
            return PlayerPrefs.GetFloat("BGMVolume", 1.0f);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetFloat("BGMVolume", value);
            else
                PlayerPrefs.SetFloat("BGMVolume", 0);
        }
    }

    public float SFXVolume {
        get {
            return PlayerPrefs.GetFloat("SFXVolume", 1.0f);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetFloat("SFXVolume", value);
            else
                PlayerPrefs.SetFloat("SFXVolume", 0);
        }
    }

    public int ShowDropItem {
        get {
            return PlayerPrefs.GetInt("ShowDropItem", 1);
        }
        set {
            if(value > 0)
                PlayerPrefs.SetInt("ShowDropItem", 1);
            else
                PlayerPrefs.SetInt("ShowDropItem", 0);
        }
    }

    /// <summary>
    /// Reads as an empty string when nothing has been stored, since that is GetString's default.
    /// </summary>
    public string LoginType {
        get { 
            return PlayerPrefs.GetString("LoginType"); 
        }
        set { 
            PlayerPrefs.SetString("LoginType", value); 
        }
    }

    /// <summary>
    /// Stored as one comma-joined string. When nothing is stored, the getter returns a list holding
    /// one empty string, and an entry that contains a comma comes back split in two. Each read
    /// builds a new list, so changes to it are lost unless the list is assigned back.
    /// </summary>
    public List<string> DoNotShowAd {
        get { 
            return new List<string>(PlayerPrefs.GetString("DoNotShowAD").Split(',')); 
        }
        set { 
            PlayerPrefs.SetString("DoNotShowAD", string.Join(",", value.ToArray())); 
        }
    }

	
	/// <summary>
	/// Unlike the other string settings, defaults to "0" when unset.
	/// </summary>
	public string RegisterTime {
		get { 
			return PlayerPrefs.GetString("RegisterTime","0"); 
		}
		set { 
			PlayerPrefs.SetString("RegisterTime", value); 
		}
	}

	/// <summary>
	/// On the first read the quality is chosen and saved: system memory in megabytes, doubled when
	/// deviceType is "ios", must exceed LowMemorySizeForTexture to get "high". With 1536, a 2048 MB
	/// Android device gets "high" and a 1536 MB one gets "low". A 1024 MB iOS device counts as 2048
	/// and gets "high".
	/// </summary>
	public string ParticleQuality {
		get {
			string QualitySetting = PlayerPrefs.GetString("ParticleQuality", string.Empty);

			if(QualitySetting == string.Empty){
				int CalcSystemMemorySize = SystemInfo.systemMemorySize * (ConfigGame.deviceType == "ios" ? 2 : 1);
                if(CalcSystemMemorySize > LowMemorySizeForTexture)
				    QualitySetting = "high";
                else
                    QualitySetting = "low";
                PlayerPrefs.SetString("ParticleQuality", QualitySetting);
			}

			return QualitySetting;
		}
		set {
			// Case is ignored and the lower-case form is saved, so "High" stores "high"; any other
			// value throws, and null throws from ToLower.
			switch(value.ToLower()){
			case "high":
			case "low":
			case "off":
				PlayerPrefs.SetString("ParticleQuality",value.ToLower());
				break;
			default:
				throw new Exception("Undefined setting ParticleQuality " + value);
			}
		}
	}

    /// <summary>
    /// Threshold in megabytes, read by the ParticleQuality getter only when no quality has been
    /// stored yet.
    /// </summary>
    public int LowMemorySizeForTexture = 1536;

    void Awake() {
        instance = this;

        // switchDevice must run first, because switchServer puts deviceType into ImageUrl; in the
        // other order that segment would be empty.
        switchDevice();
        switchServer();

		// init facebook request permission
		FacebookScope = new List<string>();
		// A new list is created before these adds, so a second Awake still leaves three entries.
		FacebookScope.Add("public_profile");
		FacebookScope.Add("email");
		FacebookScope.Add("user_friends");

        // Keeps this object across scene loads so instance and the static settings stay available.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Gets the current Android activity from UnityPlayer and passes it to the static
    /// launchActivity method of a Java class; it needs the Android runtime where these classes
    /// exist.
    /// </summary>
    void FabricInit() {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass rootActivityClass = new AndroidJavaClass("com.brarenix.warriortalesfantasy.RootActivity");
		rootActivityClass.CallStatic("launchActivity", activity);
    }

    /// <summary>
    /// Also sets instance when the component is edited in the Unity Editor, outside Play mode.
    /// </summary>
    void OnValidate() {
        instance = this;
    }

    /// <summary>
    /// Returns 32 lower-case hex characters, two per digest byte through "x2"; an empty input
    /// returns empty without hashing. Bytes come from Encoding.Default, so the platform's default
    /// encoding decides the hash of non-ASCII text.
    /// </summary>
    string getMd5Hash(string input) {
        if(input == String.Empty){
            return string.Empty;
        }
        
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        sb.Append(data[i].ToString("x2"));

        return sb.ToString();
    }

    /// <summary>
    /// Tries identifier sources in turn, then hashes the result. With oldBehavior true, ANDROID_ID
    /// is read only when getDeviceId returned null or empty without throwing; with false, only when
    /// it threw. If the value is still empty, the first line of the wlan0 address file is used with
    /// its colons removed, or a string of 32 zeros if the file can't be read.
    /// </summary>
    string generateDeviceUniqueIdentifier(bool oldBehavior) {
        string identifier = string.Empty;

        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
        string TELEPHONY_SERVICE = contextClass.GetStatic<string>("TELEPHONY_SERVICE");
        AndroidJavaObject telephonyManager = activity.Call<AndroidJavaObject>("getSystemService",TELEPHONY_SERVICE);

        bool exceptionOccurred = false;
        // The catch only records the failure so the branch below can choose a fallback.
        try {
            identifier = telephonyManager.Call<string>("getDeviceId");
        }catch (Exception) {
            exceptionOccurred = true;
        }

        if(identifier == null) {
            identifier = string.Empty;
        }

        // && binds tighter than ||, so this reads as (threw and not oldBehavior) or (no throw,
        // empty result and oldBehavior). With oldBehavior true and an exception, ANDROID_ID is
        // skipped and the address file below is used.
        if(exceptionOccurred && oldBehavior == false || !exceptionOccurred && identifier == string.Empty && oldBehavior == true) {
            AndroidJavaClass SettingSecure_javaClass = new AndroidJavaClass("android.provider.Settings$Secure");
            string ANDROID_ID = SettingSecure_javaClass.GetStatic<string>("ANDROID_ID");
            AndroidJavaObject ContentResolver = activity.Call<AndroidJavaObject>("getContentResolver");
            identifier = SettingSecure_javaClass.CallStatic<string>("getString",ContentResolver,ANDROID_ID);

            if(identifier == null) {
                identifier = string.Empty;
            }
        }

        if(identifier == string.Empty) {
            string macAddress = "00000000000000000000000000000000";
            try{
                StreamReader streamReader = new StreamReader("/sys/class/net/wlan0/address");
                macAddress = streamReader.ReadLine();
                streamReader.Close();
            }catch (Exception){
            }
            identifier = macAddress.Replace(":",string.Empty);
        }
    
        identifier = getMd5Hash(identifier);

        // If the hash equals either of these two fixed values, a random 33-character string is
        // hashed instead, so the result keeps the same 32-character form.
        if(identifier == "00000000000000000000000000000000" || identifier == "cd9e459ea708a948d5c2f5a6ca8838cf"){
            identifier = getMd5Hash(getRandomString(33));
        }

        return identifier;
    }

    /// <summary>
    /// Builds charAmount characters from lower-case letters and digits; Range with int bounds
    /// excludes the upper bound, so indexes run from 0 to 35.
    /// </summary>
    string getRandomString(int charAmount) {
        string allowedChars = "abcdefghijklmnopqrstuvwxyz0123456789";

        string rString = string.Empty;
        for (int i = 0; i < charAmount; i++){
            rString += allowedChars[UnityEngine.Random.Range(0,allowedChars.Length)];
        }
        return rString;
    }

    /// <summary>
    /// The identifier is generated once and kept in PlayerPrefs for later launches; deviceType is
    /// always set to "android" here.
    /// </summary>
    void switchDevice() {
        string identifier = PlayerPrefs.GetString("myDeviceUniqueIdentifier",string.Empty);

        if(string.IsNullOrEmpty(identifier)) {
            identifier = generateDeviceUniqueIdentifier(true);
            PlayerPrefs.SetString("myDeviceUniqueIdentifier",identifier);
        }

        deviceID = identifier;
        deviceType = "android";
    }

    /// <summary>
    /// Builds all four static addresses from Server; an unmatched value leaves BaseUrl empty, so
    /// the others become bare relative paths. AssetUrl uses Localization.language at call time, so
    /// a language change shows up only after this runs again.
    /// </summary>
    public void switchServer() {
        switch(Server) {
        case SERVER.Development:
            BaseUrl = "https://s1.game-server.example/test/";
            break;
        case SERVER.ProductionGlobal:
            BaseUrl = "https://global.game-server.example/maingame/";
            break;
        case SERVER.ProductionSeldeRio:
            BaseUrl = "https://s1.game-server.example/maingame/";
            break;
        default:
            BaseUrl = string.Empty;
            break;
        }

        SiteUrl = BaseUrl + "index.php/";
        ImageUrl = BaseUrl + "assets/images/default/" + ConfigGame.deviceType + "/";
		AssetUrl = BaseUrl + "assets/images/" + Localization.language + "/";
    }

    /// <summary>
    /// In Development no coroutine starts and cb is never invoked.
    /// </summary>
    public void InitAssetUrl(Action cb){
        if(Server != SERVER.Development){
            StartCoroutine(initAssetUrl(cb));
        }
    }

    /// <summary>
    /// Probes each mirror in turn and keeps the one whose request finished soonest; if every probe
    /// fails, assetUrl stays BaseUrl. Time.time is frame-based and scaled, so durations have only
    /// frame resolution. For example, replies after 0.8 s and 0.5 s select the second mirror.
    /// </summary>
    IEnumerator initAssetUrl(Action cb){
        List<string> aBase = new List<string>(){
            "https://global.game-server.example/maingame/",  
            "https://s1.game-server.example/maingame/",
        };
        string assetUrl = BaseUrl;
        
        float fastestTime = 999999f;
        foreach (string baseUrl in aBase) {
            float startTime = Time.time;
            WWW www = new WWW(baseUrl+"index.php/cron/notice_number12");
            yield return www;


            // A strict comparison keeps the earlier mirror when two take the same time; a mirror
            // whose request failed is never kept.
            if(string.IsNullOrEmpty(www.error) && Time.time - startTime < fastestTime){
                fastestTime = Time.time - startTime;
                assetUrl = baseUrl;
            }
            // Each request is disposed before the next probe starts.
            www.Dispose();

            // Waits one frame between probes.
            yield return null;
        }

        // Only ImageUrl and AssetUrl move to the chosen mirror; BaseUrl and SiteUrl keep the
        // values set by switchServer.
        ImageUrl = assetUrl + "assets/images/default/" + ConfigGame.deviceType + "/";
        AssetUrl = assetUrl + "assets/images/" + Localization.language + "/";

        // cb runs after the addresses are updated, so it sees the new values.
        cb();
    }

    void OnDestroy() {
        instance = null;
    }
}
