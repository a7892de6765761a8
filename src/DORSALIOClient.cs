/*
 * Configures one client variant by overwriting the base defaults: it permutes the product mappings
 * and fills in social links, leaderboard id arrays and store ids. It turns on checkpoint and lives
 * ads together with purchases and leaderboards, and turns off the upgrade check. Its
 * FilterLanguage narrows any language code to a small accepted set, with "zh-CHS" as the fallback.
 */
using System;
using UnityEngine;

public class DORSALIOClient : ClientBase, GameClient
{
    public DORSALIOClient()
    {
        this.clientName = "dorsalio";
        // The five entries form a permutation, e.g. GetBundleMapping("iap.item1") returns
        // "iap.item4" and "iap.item4" returns "iap.item1"; "iap.levelbundleall" keeps its identity
        // mapping from the base.
        this.bundleMappings["iap.item1"] = "iap.item4";
        this.bundleMappings["iap.item2"] = "iap.item5";
        this.bundleMappings["iap.item3"] = "iap.item2";
        this.bundleMappings["iap.item4"] = "iap.item1";
        this.bundleMappings["iap.item5"] = "iap.item3";
        this.socialLinks["twitter"] = "https://publisher.example/twitter";
        this.socialLinks["facebook"] = "https://publisher.example/facebook";
        this.socialLinks["instagram"] = "https://publisher.example/instagram";
        this.lbItems["topBouncers"] = new string[] { "PUBLISHER_LEADERBOARD_ID_TOP_BOUNCERS", "topBouncersSunpolis" };
        this.lbItems["topFlags"] = new string[] { "PUBLISHER_LEADERBOARD_ID_TOP_FLAGS", "topFlagsSunpolis" };
        this.defaultLanguage = "zh-CN";
        this.maxLivesLevel2 = 3;
        this.maxLivesLevel2LevelId = 3;
        this.lifeRestoreTime = 600f;
        this.androidGP = true;
        this.adsEnabledCheckpoint = true;
        this.adsEnabledLives = true;
        this.adsEnabledRestoreSingleLife = false;
        this.adsRewardRestoresMaxLives = true;
        this.iapEnabled = true;
        this.iapOnly = false;
        this.leaderboardEnabled = true;
        this.statsBouncesEnabled = true;
        this.adsPublisherId = "PUBLISHER_ADS_PUBLISHER_ID";
        this.socialLinkIos = "https://publisher.example/apps";
        this.socialLinkAndroid = string.Empty;
        this.iosPublisherId = "PUBLISHER_IOS_APP_ID";
        this.androidPublisherId = "com.example.publisher.sunpolis";
        this.upgradeCheck = false;
        this.enableRating = true;
        this.sdk = "dorsalio";
    }

    public string FilterLanguage(string lang)
    {
        // Matching uses the lower-cased code, but an accepted code comes back with the caller's
        // casing, so "EN" stays "EN". "zh-CN" lower-cases to "zh-cn", matches no case and becomes
        // "zh-CHS"; a null code throws before the switch.
        switch (lang.ToLower())
        {
            case "zh-cht":
            case "zh-chs":
            case "en":
                break;
            default:
                lang = "zh-CHS";
                break;
        }
        return lang;
    }

    public string GetPromo1BundleCode()
    {
        return string.Empty;
    }

    public string[] GetPromo1HiddenItems()
    {
        return new string[0];
    }
}
