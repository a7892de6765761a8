/*
 * Configures a client variant that sells only through in-app purchases: iapOnly is set, while
 * checkpoint and lives ads, leaderboards, rating and the quit confirmation are switched off. The
 * product permutation, social links, leaderboard ids and store ids are filled in as in
 * DORSALIOClient, and sdk is "dorsalio". FilterLanguage keeps three accepted codes and turns
 * anything else into "zh-CHS".
 */
using UnityEngine;

using System;

public class DORSALIOClientOthers : ClientBase, GameClient
{
    public DORSALIOClientOthers()
    {
        this.clientName = "dorsalio-others";
        // Permutes the product keys, e.g. "iap.item2" looks up as "iap.item5" and "iap.item5" as
        // "iap.item3"; "iap.levelbundleall" keeps mapping to itself.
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
        this.adsEnabledCheckpoint = false;
        this.adsEnabledLives = false;
        this.adsEnabledRestoreSingleLife = false;
        this.adsRewardRestoresMaxLives = true;
        this.iapEnabled = true;
        this.iapOnly = true;
        // Overrides the base default of true.
        this.quitConfirm = false;
        this.leaderboardEnabled = false;
        this.statsBouncesEnabled = true;
        this.adsPublisherId = "PUBLISHER_ADS_PUBLISHER_ID";
        this.socialLinkIos = "https://publisher.example/apps";
        this.socialLinkAndroid = string.Empty;
        this.iosPublisherId = "PUBLISHER_IOS_APP_ID";
        this.androidPublisherId = "com.example.publisher.sunpolis";
        this.upgradeCheck = false;
        this.enableRating = false;
        this.sdk = "dorsalio";
    }

    public string FilterLanguage(string lang)
    {
        // Compares in lower case but returns an accepted code in the caller's casing; "fr", for
        // example, comes back as "zh-CHS", and a null code throws.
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
