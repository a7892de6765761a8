/*
 * Shows an in-house ad through an AdsSystemCustom component and reports completion through a
 * callback. Show stores the tag, and when no show is queued, ShowVideo marks a request pending,
 * starts an 8-second realtime timer that clears it, and asks the ad system to show. OnShowSuccess
 * clears the pending flag, runs OnCompleteCallback and drops it. SetAdSystem must be called before
 * any show, since the ad system reference starts unset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdsManagerCustom : MonoBehaviour
{
    public string adsHeyZapPublisherId;

#pragma warning disable 0649
    private string lastState;
#pragma warning restore 0649

    public Callback OnCompleteCallback;
    public Callback OnShowFailedCallback;
    public Callback OnCannotShowCallback;
    public Callback OnAudioStartedCallback;
    public Callback OnAudioFinishedCallback;

    private float refreshTimeStart = 5.0f;
    private float refreshTimeCurrent;
    private float retryCount = 1.0f;
    private string lastTag;
    private bool showInQueue;
    private bool showRequested;
    private bool pauseFetch;

    private GameClient gameClient;
    private AdsSystemCustom adsSystem;

    void Awake()
    {
        // Persistent must sit on the same GameObject; its gameClient supplies the ads-enabled
        // check used by Start and Show.
        gameClient = this.GetComponent<Persistent>().gameClient;
        refreshTimeCurrent = refreshTimeStart;
    }

    public void SetAdSystem(AdsSystemCustom adsys) {
        adsSystem = adsys;
    }

    // Use this for initialization
    void Start()
    {
        if (!gameClient.GetAdsEnabledLives()) return;
        retryCount = 1.0f;
    }

    /// <summary>
    /// The manager counts as available when no show is queued, or while a request is already
    /// pending.
    /// </summary>
    public bool IsAvailable() => !showInQueue || showRequested == true;

    IEnumerator PauseFetchTimeout()
    {
        yield return new WaitForSecondsRealtime(180f);
        pauseFetch = false;
    }

    IEnumerator ShowRequestTimeout()
    {
        // Realtime seconds keep this timer running when Time.timeScale is zero. After 8 seconds a
        // pending request is cleared even if no completion arrived, so ShowVideo can start
        // another.
        yield return new WaitForSecondsRealtime(8f);
        showRequested = false;
    }

    void ShowVideo()
    {
        // The pending flag blocks a second show while one is on screen or inside the 8-second
        // window.
        if (!showRequested)
        {
            if (showRequested)
            {
                print("SHOW ALREADY REQUESTED!!!");
                return;
            }
            showRequested = true;
            StartCoroutine(ShowRequestTimeout());
            ShowCustom();
        }
    }

    /// <summary>
    /// Hides the ad panel and reports completion, which runs and clears OnCompleteCallback.
    /// </summary>
    public void AdsSystemHide() {
        adsSystem.Hide();
        OnShowSuccess();
    }

    void ShowCustom() {
        print("Show custom!!");
        adsSystem.Show();
    }

    public void Show(string lt)
    {

        if (!IsConnected())
        {
            if (OnCannotShowCallback != null)
            {
                OnCannotShowCallback();
            }
        }

        // When ads are disabled, the method returns before storing the tag, so nothing is shown.
        if (!gameClient.GetAdsEnabledLives()) return;

        lastTag = lt;
        if (!showInQueue)
            ShowVideo();
    }


    public void UnqueueVideo()
    {
        showInQueue = false;
    }

    /// <summary>
    /// The callback is nulled after it runs so a later completion cannot run it again. Callers must
    /// assign it again before each show.
    /// </summary>
    public void OnShowSuccess()
    {
        showRequested = false;
        if (OnCompleteCallback != null)
        {
            OnCompleteCallback();
        }
        OnCompleteCallback = null;        
    }

    public bool IsConnected() => true;
}
