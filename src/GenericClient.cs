/*
 * Configures the default client from the base values. It keeps the identity product mappings, the
 * "en" language, the empty social store links and the pass-through FilterLanguage, and leaves sdk
 * null. It adds its own leaderboard ids, social links and store ids, and enables lives ads,
 * purchases, leaderboards, rating and the upgrade check. A promo bundle suffix is chosen from the
 * device manufacturer.
 */
using UnityEngine;

public class GenericClient : ClientBase, GameClient
{
    public GenericClient()
    {
        this.clientName = "generic";
        this.lbItems["topBouncers"] = new string[] { "STUDIO_LEADERBOARD_ID_TOP_BOUNCERS", "topBouncersSunpolis" };
        this.lbItems["topFlags"] = new string[] { "STUDIO_LEADERBOARD_ID_TOP_FLAGS", "topFlagsSunpolis" };
        this.socialLinks["twitter"] = "https://studio.example/twitter";
        this.socialLinks["facebook"] = "https://studio.example/facebook";
        this.socialLinks["instagram"] = "https://studio.example/instagram";
        this.maxLivesLevel2 = 3;
        this.maxLivesLevel2LevelId = 3;
        this.lifeRestoreTime = 600f;
        this.androidGP = true;
        this.adsEnabledCheckpoint = false;
        this.adsEnabledLives = true;
        this.adsEnabledRestoreSingleLife = false;
        this.adsRewardRestoresMaxLives = true;
        this.iapEnabled = true;
        this.iapOnly = false;
        this.leaderboardEnabled = true;
        this.statsBouncesEnabled = true;
        this.adsPublisherId = "STUDIO_ADS_PUBLISHER_ID";
        this.iosPublisherId = "STUDIO_IOS_APP_ID";
        this.androidPublisherId = "com.example.studio.sunpolis";
        this.upgradeCheck = true;
        this.enableRating = true;
    }

    public string GetPromo1BundleCode()
    {
        // Only the exact strings "sony" and "Sony" give ".promo1"; "SONY" or any other value,
        // including null, gives an empty string.
        string manufacturer = Helpers.GetManufacturer();
        if (manufacturer == "sony" || manufacturer == "Sony")
        {
            return ".promo1";
        }
        return string.Empty;
    }

    public string[] GetPromo1HiddenItems()
    {
        // Always one entry, the string "1"; the other clients return an empty array.
        return new string[] { "1" };
    }
}
