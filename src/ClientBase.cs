/*
 * Holds the defaults that every client configuration starts from. These are feature flags for ads,
 * in-app purchases, leaderboards, rating and quit confirmation, plus store identifiers, language,
 * life settings and three Hashtable lookups. The constructor builds these values; a derived
 * constructor runs after it and overwrites fields or single table entries, which works only
 * because the tables already exist by then. Every getter returns its field as it stands, with no
 * checks or copies.
 */
using System.Collections;
using UnityEngine;

public class ClientBase
{
    /// <summary>
    /// Fields not assigned here keep their type defaults. A subclass that leaves them alone gets
    /// false flags, zero for lifeRestoreTime and the level-2 life values, and null for clientName
    /// and sdk.
    /// </summary>
    public ClientBase()
    {
        this.upgradeCheck = true;
        this.defaultLanguage = "en";
        this.adsPublisherId = string.Empty;
        this.quitConfirm = true;
        this.socialLinkIos = string.Empty;
        this.socialLinkAndroid = string.Empty;
        this.iosPublisherId = string.Empty;
        this.androidPublisherId = string.Empty;
        this.enableRating = true;
        // Each leaderboard key maps to a string array; these defaults hold platform names until a
        // subclass replaces the arrays.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("topBouncers", new string[] { "android", "ios" });
        hashtable.Add("topFlags", new string[] { "android", "ios" });
        this.lbItems = hashtable;
        // Starts empty, so GetSocialLink returns null for every key unless a subclass adds
        // entries.
        this.socialLinks = new Hashtable();
        // Every product key starts mapped to itself, so GetBundleMapping("iap.item3") yields
        // "iap.item3" unless a subclass reassigns that entry.
        hashtable = new Hashtable();
        hashtable.Add("iap.levelbundleall", "iap.levelbundleall");
        hashtable.Add("iap.item1", "iap.item1");
        hashtable.Add("iap.item2", "iap.item2");
        hashtable.Add("iap.item3", "iap.item3");
        hashtable.Add("iap.item4", "iap.item4");
        hashtable.Add("iap.item5", "iap.item5");
        this.bundleMappings = hashtable;
    }

    public bool GetAndroidGp()
    {
        return this.androidGP;
    }

    public string[] GetLbItems(string key)
    {
        // For a missing key the Hashtable indexer returns null, and casting null gives a null
        // array; an entry of another type would throw InvalidCastException.
        return (string[])this.lbItems[key];
    }

    public Hashtable GetBundleMappings()
    {
        // Hands out the live table, so changes a caller makes show up in every later
        // GetBundleMapping call.
        return this.bundleMappings;
    }

    public string GetBundleMapping(string key)
    {
        // Returns null for a key that has no entry.
        return (string)this.bundleMappings[key];
    }

    public string GetName()
    {
        return this.clientName;
    }

    public string GetLanguage()
    {
        return this.defaultLanguage;
    }

    public string GetAdsPublisherId()
    {
        return this.adsPublisherId;
    }

    public bool GetAdsEnabledCheckpoint()
    {
        return this.adsEnabledCheckpoint;
    }

    public bool GetAdsEnabledLives()
    {
        return this.adsEnabledLives;
    }

    public bool GetAdsEnabledRestoreSingleLife()
    {
        return this.adsEnabledRestoreSingleLife;
    }

    public bool GetIAPEnabled()
    {
        return this.iapEnabled;
    }

    public bool GetIAPOnly()
    {
        return this.iapOnly;
    }

    public bool GetLeaderboardEnabled()
    {
        return this.leaderboardEnabled;
    }

    public bool GetQuitConfirm()
    {
        return this.quitConfirm;
    }

    public bool GetStatsBouncesEnabled()
    {
        return this.statsBouncesEnabled;
    }

    public string GetSocialLinkAndroid()
    {
        return this.socialLinkAndroid;
    }

    public string GetSocialLinkIos()
    {
        return this.socialLinkIos;
    }

    public string GetSocialLink(string key)
    {
        return (string)this.socialLinks[key];
    }

    /// <summary>
    /// Passes the code through unchanged. Subclasses that declare their own FilterLanguage do so
    /// without override, so a call through a ClientBase-typed reference still lands here.
    /// </summary>
    public string FilterLanguage(string lang)
    {
        return lang;
    }

    public string GetIosPublisherId()
    {
        return this.iosPublisherId;
    }

    public string GetAndroidPublisherId()
    {
        return this.androidPublisherId;
    }

    public float GetLifeRestoreTime()
    {
        return this.lifeRestoreTime;
    }

    public sbyte GetMaxLivesLevel2()
    {
        return this.maxLivesLevel2;
    }

    public int GetMaxLivesLevel2LevelId()
    {
        return this.maxLivesLevel2LevelId;
    }

    public bool GetAdsRewardRestoresMaxLives()
    {
        return this.adsRewardRestoresMaxLives;
    }

    public bool UpgradeCheck()
    {
        return this.upgradeCheck;
    }

    public string GetSDK()
    {
        return this.sdk;
    }

    public bool GetIsUnlockableDemo()
    {
        return this.isUnlockableDemo;
    }

    public bool GetEnableRating()
    {
        return this.enableRating;
    }
   

    protected string clientName;
    protected bool upgradeCheck;
    protected bool androidGP;
    protected string defaultLanguage;
    protected string adsPublisherId;
    protected bool adsEnabledLives;
    protected bool adsEnabledRestoreSingleLife;
    protected bool adsEnabledCheckpoint;
    protected bool iapEnabled;
    protected bool iapOnly;
    protected bool leaderboardEnabled;
    protected bool statsBouncesEnabled;
    protected bool quitConfirm;
    protected string socialLinkIos;
    protected string socialLinkAndroid;
    protected string iosPublisherId;
    protected string androidPublisherId;
    protected float lifeRestoreTime;
    protected sbyte maxLivesLevel2;
    protected int maxLivesLevel2LevelId;
    protected bool adsRewardRestoresMaxLives;
    protected string sdk;
    protected bool isUnlockableDemo;
    protected bool enableRating;
    protected Hashtable lbItems;
    protected Hashtable socialLinks;
    protected Hashtable bundleMappings;
}
