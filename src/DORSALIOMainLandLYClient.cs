/*
 * Configures a client variant with ads, purchases, leaderboards and rating switched off, sdk set
 * to "ly", and the unlockable-demo flag set. The product permutation, social links, leaderboard
 * ids and store ids are filled in as in the other publisher variants. FilterLanguage keeps three
 * accepted codes and maps the rest to "zh-CHS".
 */
using UnityEngine;

using System;

public class DORSALIOMainLandLYClient : ClientBase, GameClient
{
    public DORSALIOMainLandLYClient()
    {
        this.clientName = "dorsalio-ly";
        // Permutes the product keys, e.g. "iap.item4" looks up as "iap.item1";
        // "iap.levelbundleall" keeps mapping to itself.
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
        // Among the clients in this document, only this one sets the flag; the others keep the
        // false default.
        this.isUnlockableDemo = true;
        this.lifeRestoreTime = 600f;
        this.androidGP = true;
        this.adsEnabledCheckpoint = false;
        this.adsEnabledLives = false;
        this.adsEnabledRestoreSingleLife = false;
        this.adsRewardRestoresMaxLives = true;
        this.iapEnabled = false;
        this.iapOnly = false;
        this.leaderboardEnabled = false;
        this.statsBouncesEnabled = true;
        this.adsPublisherId = "PUBLISHER_ADS_PUBLISHER_ID";
        this.socialLinkIos = "https://publisher.example/apps";
        this.socialLinkAndroid = string.Empty;
        this.iosPublisherId = "PUBLISHER_IOS_APP_ID";
        this.androidPublisherId = "com.example.publisher.sunpolis";
        this.upgradeCheck = false;
        this.sdk = "ly";
        this.enableRating = false;
    }

    public string FilterLanguage(string lang)
    {
        // Compares in lower case but returns an accepted code in the caller's casing; any other
        // code, e.g. "de", becomes "zh-CHS", and a null code throws.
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
