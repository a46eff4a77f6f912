// Issue 2: ConfigGame's device id, servers and settings, and ConfigUrl's path rules.
using System;
using UnityEngine;
using Xunit;

public class ConfigTests : GameTest
{
    [Fact]
    public void DeviceIdIsAnMd5MadeOnceAndKept()
    {
        // After a fresh host start the device id must be 32 lowercase hex digits.
        Host.Start();
        string id = ConfigGame.deviceID;
        Assert.Matches("^[0-9a-f]{32}$", id);
        Assert.NotEqual("cd9e459ea708a948d5c2f5a6ca8838cf", id);
        // The same id is stored in PlayerPrefs under the myDeviceUniqueIdentifier key.
        Assert.Equal(id, PlayerPrefs.GetString("myDeviceUniqueIdentifier"));
        // A second start must give back the stored id, not a new one.
        Host.Start();
        Assert.Equal(id, ConfigGame.deviceID);
    }

    [Fact]
    public void SwitchServerBuildsTheUrlsOfEachServer()
    {
        Host.Start();
        Assert.Equal("https://s1.game-server.example/test/index.php/", ConfigGame.SiteUrl);
        // Server must be set before switchServer, which rebuilds SiteUrl, ImageUrl and AssetUrl
        // from it.
        ConfigGame.instance.Server = ConfigGame.SERVER.ProductionGlobal;
        ConfigGame.instance.switchServer();
        Assert.Equal("https://global.game-server.example/maingame/index.php/", ConfigGame.SiteUrl);
        Assert.Equal("https://global.game-server.example/maingame/assets/images/default/android/", ConfigGame.ImageUrl);
        Assert.Equal("https://global.game-server.example/maingame/assets/images/English/", ConfigGame.AssetUrl);
        // A server value cast from 9 leaves SiteUrl with only the relative path and no host.
        ConfigGame.instance.Server = (ConfigGame.SERVER)9;
        ConfigGame.instance.switchServer();
        Assert.Equal("index.php/", ConfigGame.SiteUrl);
    }

    [Fact]
    public void SettingsKeepTheirStatedRules()
    {
        Host.Start();
        ConfigGame config = ConfigGame.instance;
        Assert.Equal(1, config.NotificationAPFull);
        // Assigning 5 must not reach PlayerPrefs, where the stored value stays 1.
        config.NotificationAPFull = 5;
        Assert.Equal(1, PlayerPrefs.GetInt("NotificationAPFull"));
        // Negative values clamp up to zero, but SFXVolume keeps 3, so there is no upper cap.
        config.ShowDropItem = -2;
        Assert.Equal(0, config.ShowDropItem);
        config.BGMVolume = -0.5f;
        Assert.Equal(0f, config.BGMVolume);
        config.SFXVolume = 3f;
        Assert.Equal(3f, config.SFXVolume);
        // By default DoNotShowAd holds one empty string and RegisterTime is the string 0.
        Assert.Equal(new[] { "" }, config.DoNotShowAd.ToArray());
        Assert.Equal("0", config.RegisterTime);

        // The test sets SystemInfo.systemMemorySize itself; after a read at 1536 gives low, a read
        // at 4096 must still give low.
        SystemInfo.systemMemorySize = 1536;
        Assert.Equal("low", config.ParticleQuality);
        SystemInfo.systemMemorySize = 4096;
        Assert.Equal("low", config.ParticleQuality);
        // The setter ignores case and stores lowercase; medium throws and leaves off in place.
        config.ParticleQuality = "OFF";
        Assert.Equal("off", config.ParticleQuality);
        Assert.Throws<Exception>(() => config.ParticleQuality = "medium");
        Assert.Equal("off", config.ParticleQuality);
        // Sets the static memory size to 2048 so the sizes used here do not stay for later tests.
        SystemInfo.systemMemorySize = 2048;
    }

    [Fact]
    public void ConfigUrlPathsFollowTheirComments()
    {
        Host.Start();
        Assert.Equal("user/init_load/android", ConfigUrl.init_load);
        Assert.Equal("arena/ranking/weekly/pvp", ConfigUrl.ArenaRanking("Weekly", "PVP"));
        Assert.Equal("main/detail/event_sp", ConfigUrl.Detail(GlobalEnum.GamePopupFullState.EVENT_SP_DETAIL));
        Assert.Throws<Exception>(() => ConfigUrl.Detail(GlobalEnum.GamePopupFullState.LUCKY_ANNIVERSARY_DETAIL));
        Assert.EndsWith("7", ConfigUrl.enter(PreparePanel.DungeonType.EVENT_SP, 7));
        Assert.NotEqual(ConfigUrl.summon_honor(1), ConfigUrl.summon_honor(2));
        // Two summons use the one-summon path with _many appended.
        Assert.Equal(ConfigUrl.summon_honor(1) + "_many", ConfigUrl.summon_honor(2));
        GameManager.instance.BattleMode = "event_damage_contest";
        Assert.Equal(ConfigUrl.EventLost, ConfigUrl.GiveUP);
        GameManager.instance.BattleMode = "arena";
        GameManager.instance.LastBattleResult = null;
        // In arena mode with no result, GiveUP throws a UnityException but records lose first.
        Assert.Throws<UnityException>(() => ConfigUrl.GiveUP);
        Assert.Equal("lose", GameManager.instance.LastBattleResult);
        // register ends with the platform, the language and the copy buffer's text, and the buffer
        // is emptied afterwards.
        GUIUtility.systemCopyBuffer = "5501";
        Assert.EndsWith("/android/English/5501", ConfigUrl.register);
        GUIUtility.systemCopyBuffer = "";
    }
}
