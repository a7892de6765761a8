/*
 * Shows one-time tutorial panels that are children of the "tutorial" UI object, and chains them
 * over time. Each Show method pauses play through GameController and hides HUD parts. It then
 * turns on one panel, stores that panel in currentTextBox and, unless forced, sets that panel's
 * done flag. Delay methods put a target in delayMethod and start a coroutine that calls it later;
 * HideBox also calls delayMethod after closing, so one slide can lead to the next. ResetTimer
 * starts a countdown, run in Update on unscaled time, that keeps HideBox from closing a box too
 * early. TutorialTextBox ends the intro when its animation finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Gates each slide on isEnabled and its done flag. Passing force=true skips both checks and leaves
/// the flag unchanged, which is how the slideshow replays slides.
/// </summary>
public class Tutorial : MonoBehaviour {

	GameController gameController;
	GameObject TutorialUI;
	public bool isEnabled=false;
	bool timerEnabled=false;
	/// <summary>
	/// Minimum display time in seconds that ResetTimer copies into timeLeft. The back/forward and
	/// shrink/grow slides overwrite it with 3 seconds right after.
	/// </summary>
	public float timer=5.0f;
	/// <summary>
	/// Counts down in Update by Time.unscaledDeltaTime, so it keeps running while the game is
	/// paused. timerEnabled turns off once it reaches 0 or below.
	/// </summary>
	float timeLeft=1.0f;

	/// <summary>
	/// While isEnabled, Update sets this to the world point at 95% of the viewport width on its
	/// bottom edge. The depth used is the camera's negated z, so a camera at z = -10 looking along
	/// +z gives a point on the z = 0 plane.
	/// </summary>
	public Vector2 positionTrigger=Vector2.zero;

	/// <summary>
	/// Lets ShowFirstGhostDelay tell its first call apart from later calls.
	/// </summary>
	int ghostCount=0;

	/// <summary>
	/// Filled in Start by child index of the container, so the order of the panels in the hierarchy
	/// must match the indices used there.
	/// </summary>
	Transform tutorialSunPolis,tutorialBounce,tutorialControls,tutorialCheckpoints,tutorialFirstGhost,tutorialFirstLight,tutorialFirstDeath,tutorialFirstDeathStop,tutorialMissed,tutorialSeeFlag,tutorialLightUp,tutorialShowBirdControl,tutorialShowPowerFlame,tutorialBackForward,tutorialShrinkGrow;
	public Transform tutorialPause;
	Transform tutorialContainer;

	/// <summary>
	/// Panel shown last. The hide methods turn it off, and Update compares it with the power flame
	/// panel.
	/// </summary>
	public GameObject currentTextBox;
	
	/// <summary>
	/// Each flag is set only when its slide is shown without force, so forced or slideshow viewings
	/// don't use up the one-time slide.
	/// </summary>
	bool
	controlsDone,
	bounceDone,
	firstGhostDone,
	firstLightDone,
	firstDeathDone,
	firstDeathStopDone,
	checkpointsDone,
	pauseDone,
	missedDone,
	seeFlagDone;
	
	bool lightUpDone;
	
	public bool birdControlDone;

	public bool powerFlameDone;

	public bool backForwardDone;
	public bool shrinkGrowDone;

	/// <summary>
	/// Holds a single pending slide. Each Delay method overwrites it and PreShow clears it, and a
	/// coroutine calls whatever it holds when its wait ends, not what it held when started.
	/// </summary>
	public delegate void DelayDelegate(bool force);
	public DelayDelegate delayMethod=null;

	/// <summary>
	/// Position in slideshowItems; Update moves it forward on each mouse press while
	/// slideshowEnabled.
	/// </summary>
	int slideshowIndex=0;
	bool slideshowEnabled=false;
	public delegate void InstantDelegate(bool force);
	InstantDelegate[] slideshowItems;

	/// <summary>
	/// Set by the back/forward and shrink/grow slides; only HideBoxEverywhere clears it.
	/// </summary>
	public bool canHideEverywhere=false;
	/// <summary>
	/// Set by ShowIntro. Update then does nothing until TutorialTextBox.OnAnimDone clears it.
	/// </summary>
	public bool blocked=false;
	/// <summary>
	/// Turned off by the bird, power flame, back/forward and shrink/grow slides. While it is off
	/// and isEnabled is false, HideBox ignores the call.
	/// </summary>
	public bool canHide = true;

	/// <summary>
	/// Read only in Start, so SetClient must run before this component's Start to take effect.
	/// </summary>
	bool isForClient=false;

	// Use this for initialization
	void Start () {
		
		// GameObject.Find returns null when no object has that name, so the GetComponent call
		// would throw if "GameController" is missing.
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		TutorialUI = GameObject.Find("tutorial");
		
		tutorialContainer = TutorialUI.transform.GetChild(0);
		tutorialSunPolis = tutorialContainer.GetChild(0);
		tutorialBounce = tutorialContainer.GetChild(1);
		tutorialControls = tutorialContainer.GetChild(2);
		tutorialCheckpoints = tutorialContainer.GetChild(3);
		tutorialFirstGhost = tutorialContainer.GetChild(4);
		tutorialFirstLight = tutorialContainer.GetChild(5);
		tutorialFirstDeath = tutorialContainer.GetChild(6);
		tutorialPause = tutorialContainer.GetChild(7);
		tutorialFirstDeathStop = tutorialContainer.GetChild(8);
		tutorialMissed = tutorialContainer.GetChild(9);
		tutorialSeeFlag = tutorialContainer.GetChild(11);
		tutorialLightUp = tutorialContainer.GetChild(12);	
		tutorialShowBirdControl=tutorialContainer.GetChild(13);

		// For a client, the default intro panel is hidden and child 14 becomes the intro panel
		// that ShowIntro uses.
		if(isForClient){
			tutorialSunPolis.gameObject.SetActive(false);
			tutorialSunPolis=tutorialContainer.GetChild(14);
		}

		tutorialShowPowerFlame = tutorialContainer.GetChild(15);
		tutorialBackForward = tutorialContainer.GetChild(16);
		tutorialShrinkGrow = tutorialContainer.GetChild(17);

		// Order in which the slideshow plays the slides; every entry is called with force=true.
		slideshowItems = new InstantDelegate[]{
			ShowControls,
			ShowBackForward,
			ShowBounce,
			ShowFirstDeathMain,
			ShowFirstDeathStopMain,
			ShowCheckpoints,
			ShowFirstGhostMain,
			ShowLightUp,
			ShowSeeFlag,
			ShowFirstLightMain,
			ShowMissed,
			ShowPause,
			ShowBirdControl,
			ShowPowerFlame,
			ShowShrinkGrow
		};	

		// Must run after the panel fields above are set, since it writes into their children.
		LoadTexts();

	}

	public void SetClient(){
		isForClient=true;
	}

	/// <summary>
	/// Child 1 and child 2 of each panel are taken as Text components filled from
	/// GameController.GetText keys. The back/forward panel only fills child 3, and the shrink/grow
	/// panel only fills child 1.
	/// </summary>
	void LoadTexts(){
		tutorialBounce.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_bounce_1");
		tutorialBounce.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_bounce_2_no3dtouch");
		
		tutorialControls.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_controls_1");
		tutorialControls.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_controls_2");

		tutorialCheckpoints.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_checkpoints_1");
		tutorialCheckpoints.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_checkpoints_2");

		tutorialFirstLight.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_firstlight_1");
		tutorialFirstLight.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_firstlight_2");

		tutorialFirstGhost.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_firstghost_1");
		tutorialFirstGhost.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_firstghost_2");
		
		tutorialFirstDeath.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_firstdeath_1");
		tutorialFirstDeath.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_firstdeath_2");

		tutorialFirstDeathStop.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_firstdeathstop_1");
		tutorialFirstDeathStop.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_firstdeathstop_2");

		tutorialPause.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_pause_1");
		tutorialPause.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_pause_2");

		tutorialMissed.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_missed_1");
		tutorialMissed.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_missed_2");
		
		tutorialSeeFlag.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_see_flag_1");
		tutorialSeeFlag.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_see_flag_2");

		tutorialLightUp.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_light_up_1");
		tutorialLightUp.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_light_up_2");

		tutorialShowBirdControl.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_birdcontrol_1");
		tutorialShowBirdControl.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_birdcontrol_2");

		tutorialBackForward.GetChild(3).GetComponent<Text>().text=gameController.GetText("tuto_back_forward_2");
		tutorialShrinkGrow.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_shrink_grow_1");
		
		tutorialShowPowerFlame.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_powerflame_1");
		tutorialShowPowerFlame.GetChild(2).GetComponent<Text>().text=gameController.GetText("tuto_powerflame_2_no3dtouch");
	}

	/// <summary>
	/// Clears the pending delay, the ghost count and the flags named here. Flags not named, such as
	/// firstDeathStopDone, backForwardDone and shrinkGrowDone, keep their values.
	/// </summary>
	public void Reset () {
		delayMethod=null;
		controlsDone=bounceDone=firstGhostDone=firstLightDone=firstDeathDone=checkpointsDone=pauseDone=missedDone=seeFlagDone=false;
		lightUpDone = false;
		birdControlDone=false;
		powerFlameDone=false;
		ghostCount = 0;
	}

	/// <summary>
	/// Starts the minimum display time that HideBox respects.
	/// </summary>
	void ResetTimer(){
		timeLeft=timer;
		timerEnabled=true;
	}

	/// <summary>
	/// Forces the first slide now; after that, each mouse press in Update closes the current slide
	/// and forces the next one.
	/// </summary>
	public void StartSlideshow(){
	
		gameController.deletePlayerPrefsNO();

		slideshowEnabled=true;
		slideshowIndex=0;
		slideshowItems[slideshowIndex](true);
	}

	/// <summary>
	/// Skipped when the tutorial is disabled, unless forced. Otherwise it is shown once, or again
	/// whenever forced.
	/// </summary>
	public void ShowBounce(bool force){      
		if(!isEnabled && !force){
			return;
		}
		if(force || !bounceDone){
			PreShow();

			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialBounce.gameObject.SetActive(true);
			currentTextBox = tutorialBounce.gameObject;

                if (!force)
                {
                    bounceDone = true;
                }
		}

	}

	/// <summary>
	/// Does not use PreShow, so HUD elements other than the score stay visible, and the options
	/// button is turned on.
	/// </summary>
	public void ShowPause(bool force){
		
		if(!isEnabled && !force){
			return;
		}
		if(force || !pauseDone){

			gameController.HideHudScore();

			delayMethod=null;
			gameController.PauseGame(true);
			gameController.soundManager.PlayTutoShowSlide();      
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialPause.gameObject.SetActive(true);
			currentTextBox = tutorialPause.gameObject;
                if (!force)
                {
                    pauseDone = true;
                }
                gameController.btnOptionsEnabled = true;

		}

	}

	/// <summary>
	/// Shared start of most slides. It clears delayMethod, so HideBox only chains onward when a
	/// Show method sets delayMethod again after this call.
	/// </summary>
	void PreShow(){

		gameController.HideHudElements();

		gameController.PauseGame(true);
		gameController.soundManager.PlayTutoShowSlide();

		delayMethod=null;
	}

	/// <summary>
	/// Does not pause the game. It sets blocked so Update is suspended until the intro animation
	/// reports done.
	/// </summary>
	public void ShowIntro(){
		delayMethod=null;

		gameController.HideHudElements();
		
		ResetTimer();
		blocked=true;
		tutorialContainer.gameObject.SetActive(true);
		tutorialSunPolis.gameObject.SetActive(true);
		currentTextBox = tutorialSunPolis.gameObject;
	}

	/// <summary>
	/// An unforced first showing also schedules the back/forward slide, forced, 0.3 s later.
	/// </summary>
	public void ShowControls(bool force){
		
		if(!isEnabled && !force){
			return;
		}
		if(force || !controlsDone){
			PreShow();

			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialControls.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialControls.gameObject;
                if (!force)
                {
                    controlsDone = true;
                    ShowBackForwardDelay();
                }
		}

	}

	/// <summary>
	/// Unforced, this needs both isEnabled and bounceDone, so checkpoints never come before the
	/// bounce slide.
	/// </summary>
	public void ShowCheckpoints(bool force){
		
		if(!isEnabled || !bounceDone){
			if(!force){
				return;
			}
		}
		if(force || !checkpointsDone){
			PreShow();

			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialCheckpoints.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialCheckpoints.gameObject;
                if (!force)
                {
                    checkpointsDone = true;
                }
		}

	}

	/// <summary>
	/// Checks activeSelf, so a panel counts as showing even if a parent is inactive.
	/// </summary>
	public bool IsCurrentShowingSlide(){
		if(currentTextBox != null && currentTextBox.activeSelf){
				return true;
		}
		return false;
	}





	/// <summary>
	/// Brings the HUD back after PreShow hides it, keeping only the score hidden. It schedules
	/// ShowPauseDelay 1 s later even when forced.
	/// </summary>
	public void ShowMissed(bool force){
		
		if(!isEnabled && !force){
			return;
		}
		if(force || !missedDone){
			PreShow();

			gameController.ShowHudElements();
			gameController.HideHudScore();

			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialMissed.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialMissed.gameObject;
                if (!force)
                {
                    missedDone = true;
                }
			Invoke("ShowPauseDelay",1.0f);
		}

	}

	public void ShowLightUp(bool force){
		
		if(!isEnabled && !force){
			return;
		}
		if(force || !lightUpDone){
			
			PreShow();

			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialLightUp.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialLightUp.gameObject;
                if (!force)
                {
                    lightUpDone = true;
                }
		}
		
	}

	/// <summary>
	/// Has no isEnabled check, so an unforced call still shows the slide once while the tutorial is
	/// disabled.
	/// </summary>
	public void ShowBirdControl(bool force){
		
		if(force || !birdControlDone){
			
			PreShow();
			
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialShowBirdControl.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialShowBirdControl.gameObject;
			canHide=false;
                if (!force)
                {
                    birdControlDone = true;
                }
		}
		
	}

	/// <summary>
	/// delayMethod is called with force=false after 3 s, so the slide still appears only once.
	/// </summary>
	public void ShowBirdControlDelay(){
		delayMethod=ShowBirdControl;
		StartCoroutine(Show(3.0f));
	}

	public void ShowPowerFlame(bool force){
		
		if(force || !powerFlameDone){
			
			PreShow();
			
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialShowPowerFlame.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialShowPowerFlame.gameObject;
			canHide=false;
                if (!force)
                {
                    powerFlameDone = true;
                }
		}
		
	}

	/// <summary>
	/// Behaves the same as ShowShrinkGrow. Unforced, it marks the slide done and saves the tutorial
	/// prefs right away.
	/// </summary>
	public void ShowShrinkGrowToOldUsers(bool force){
		if(force || !shrinkGrowDone){
			
			canHideEverywhere=true;
			
			PreShow();
			
			ResetTimer();
			// Overrides the timer ResetTimer just set, so this box can be closed after 3 s.
			timeLeft=3.0f;
			tutorialShrinkGrow.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_shrink_grow_1");
			
			tutorialContainer.gameObject.SetActive(true);
			tutorialShrinkGrow.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialShrinkGrow.gameObject;
			canHide=false;
				if(!force){
					shrinkGrowDone=true;
					gameController.SaveTutorialPrefs();
				}
		}
		// Runs even when nothing was shown, dropping any pending slide.
		delayMethod=null;
	}


	public void ShowShrinkGrow(bool force = false){
		if(force || !shrinkGrowDone){
			
			canHideEverywhere=true;
			
			PreShow();
			
			ResetTimer();
			timeLeft=3.0f;
			tutorialShrinkGrow.GetChild(1).GetComponent<Text>().text=gameController.GetText("tuto_shrink_grow_1");
			
			tutorialContainer.gameObject.SetActive(true);
			tutorialShrinkGrow.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialShrinkGrow.gameObject;
			canHide=false;
				if(!force){
					shrinkGrowDone=true;
					gameController.SaveTutorialPrefs();
				}
		}
		delayMethod=null;
	}

	/// <summary>
	/// Passes force=true through Show, so this replays the slide even if shrinkGrowDone is set.
	/// </summary>
	public void ShowShrinkGrowDelay(){
		delayMethod=ShowShrinkGrow;
		StartCoroutine(Show(0.3f,true));
	}


	/// <summary>
	/// Writes the "new" text variant into child 3; ShowBackForward writes the standard text back.
	/// </summary>
	public void ShowBackForwardToOldUsers(bool force){
		if(force || !backForwardDone){
			
			canHideEverywhere=true;

			PreShow();

			ResetTimer();
			timeLeft=3.0f;
			tutorialBackForward.GetChild(3).GetComponent<Text>().text=gameController.GetText("tuto_back_forward_new_2");
			
			tutorialContainer.gameObject.SetActive(true);
			tutorialBackForward.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialBackForward.gameObject;
			canHide=false;
				if(!force){
					backForwardDone=true;
					gameController.SaveTutorialPrefs();
				}
		}
		delayMethod=null;
	}


	/// <summary>
	/// Unlike most slides, this marks itself done and saves prefs even when forced.
	/// </summary>
	public void ShowBackForward(bool force){
		if(force || !backForwardDone){
			
			canHideEverywhere=true;
			
			PreShow();
			
			ResetTimer();
			timeLeft=3.0f;
			tutorialBackForward.GetChild(3).GetComponent<Text>().text=gameController.GetText("tuto_back_forward_2");
			
			tutorialContainer.gameObject.SetActive(true);
			tutorialBackForward.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialBackForward.gameObject;
			canHide=false;
                backForwardDone = true;
                gameController.SaveTutorialPrefs();
		}
		delayMethod=null;
	}

	/// <summary>
	/// Calls ShowBackForward directly without going through delayMethod, so a later Delay call
	/// can't replace it.
	/// </summary>
	public void ShowBackForwardDelay(){
		StartCoroutine(ShowForce(0.3f));
	}

	public void ShowBirdPowerFlameDelay(){
		delayMethod=ShowPowerFlame;
		StartCoroutine(Show(3.0f));
	}

	public void ShowSeeFlag(bool force){
		if(!isEnabled && !force){
			return;
		}
		if(force || !seeFlagDone){
			
			PreShow();
			
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialSeeFlag.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialSeeFlag.gameObject;
                if (!force)
                {
                    seeFlagDone = true;
                }
		}
	}

	/// <summary>
	/// Checks once per second, on WaitForSeconds, which follows Time.timeScale, until the
	/// controller is not hard paused. It then calls delayMethod once with force=false and stops.
	/// </summary>
	IEnumerator ShowAsap(){
		while(true){
			yield return new WaitForSeconds(1.0f);
			if(!gameController.IsHardPaused()){
				if(delayMethod!=null){
					delayMethod(false);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Reads delayMethod only after the wait, so a target set or cleared in the meantime decides
	/// what runs.
	/// </summary>
	IEnumerator Show(float time, bool force=false){
		yield return new WaitForSeconds(time);
		if(delayMethod!=null){
			delayMethod(force);
		}
	}

	IEnumerator ShowForce(float time){
		yield return new WaitForSeconds(time);
		ShowBackForward(true);
	}

	public void ShowMissedDelay(){
		delayMethod=ShowMissed;
		StartCoroutine(Show(0.5f));
	}

	/// <summary>
	/// First call queues the first-ghost slide and raises ghostCount to 1; every later call queues
	/// the light-up slide instead.
	/// </summary>
	public void ShowFirstGhostDelay(){
		
		if(ghostCount==0){
			ghostCount++;
			delayMethod=ShowFirstGhostMain;
		}else{
			delayMethod=ShowLightUp;
		}

		StartCoroutine(Show(0.5f));
	}
	
	public void ShowPauseDelay(){
		delayMethod=ShowPause;
		StartCoroutine(ShowAsap());
	}

	/// <summary>
	/// Private, and reached through ShowFirstGhostDelay or the slideshow.
	/// </summary>
	void ShowFirstGhostMain(bool force){
		
		if(!isEnabled && !force){
			return;
		}
		if(force || !firstGhostDone){
			
			PreShow();
			
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialFirstGhost.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialFirstGhost.gameObject;
                if (!force)
                {
                    firstGhostDone = true;
                }
		}
	}

	public void ShowFirstLightDelay(){
		delayMethod=ShowFirstLightMain;
		StartCoroutine(Show(1f));
	}

	/// <summary>
	/// Plays LevelChange[3], shows the HUD without the score and turns off the options button. It
	/// then queues the missed slide 0.5 s later, which in turn schedules the pause slide.
	/// </summary>
	void ShowFirstLightMain(bool force){

		if(!isEnabled && !force){
			return;
		}
		if(force || !firstLightDone){
			
			PreShow();

			gameController.soundManager.PlayGameSound( gameController.soundManager.LevelChange[3] ,true);     
			
			ResetTimer();

			gameController.ShowHudElements();
			gameController.btnOptionsEnabled=false;
			gameController.HideHudScore();

			tutorialContainer.gameObject.SetActive(true);
			tutorialFirstLight.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialFirstLight.gameObject;
                if (!force)
                {
                    firstLightDone = true;
                }
			ShowMissedDelay();
		}

	}

	/// <summary>
	/// Lets callers check before starting the 1.5 s delay.
	/// </summary>
	public bool CanShowFirstDeath(){
		return isEnabled && !firstDeathDone;
	}

	public bool CanShowFirstDeathStop(){
		return isEnabled && !firstDeathStopDone;
	}
	

	public void ShowFirstDeathDelay(){
		delayMethod=ShowFirstDeathMain;
		StartCoroutine(Show(1.5f));
	}

	public void ShowFirstDeathStopDelay(){
		delayMethod=ShowFirstDeathStopMain;
		StartCoroutine(Show(1.5f));
	}

	/// <summary>
	/// Sets delayMethod after PreShow, so the HideBox that closes this panel calls
	/// ShowFirstDeathOnClose.
	/// </summary>
	public void ShowFirstDeathMain(bool force){
		
		if(!isEnabled && !force){
			return;
		}
		if(force || !firstDeathDone){
			
			PreShow();
			
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialFirstDeath.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialFirstDeath.gameObject;
                if (!force)
                {
                    firstDeathDone = true;
                }

			delayMethod=ShowFirstDeathOnClose;

		}
	}

	/// <summary>
	/// Ignores force. It clears delayMethod so the reload is requested once, then calls reloadScene
	/// with 3.0.
	/// </summary>
	public void ShowFirstDeathOnClose(bool force){
		delayMethod=null;
		gameController.reloadScene(3.0f);
	}

	/// <summary>
	/// Chains into the same close handler as ShowFirstDeathMain, so closing this slide also reloads
	/// the scene.
	/// </summary>
	public void ShowFirstDeathStopMain(bool force){
		

		if(!isEnabled && !force){
			return;
		}
		if(force || !firstDeathStopDone){
			
			PreShow();
			
			ResetTimer();
			tutorialContainer.gameObject.SetActive(true);
			tutorialFirstDeathStop.gameObject.SetActive(true);
			tutorialSunPolis.gameObject.SetActive(false);
			currentTextBox = tutorialFirstDeathStop.gameObject;
                    if (!force)
                    {
                        firstDeathStopDone = true;
                    }

			delayMethod=ShowFirstDeathOnClose;

		}
	}

	public void Launch(){

	}

	public bool IsTimerEnabled(){
		return timerEnabled;
	}

	/// <summary>
	/// Closes with no timer or canHide check and does not run delayMethod. canHideEverywhere is
	/// left unchanged.
	/// </summary>
	public void HideBoxForce(){

		canHide=true;

		gameController.PauseGame(false);
		gameController.ShowHudElements();
		
		if(currentTextBox!=null){
			currentTextBox.SetActive(false);
		}
		
		tutorialContainer.gameObject.SetActive(false);

	}

	/// <summary>
	/// Does nothing while the slideshow runs, so the slideshow's own press handling stays in
	/// control.
	/// </summary>
	public void HideBoxEverywhere(){

		if(!slideshowEnabled){
			canHideEverywhere=false;
			
			canHide=true;
			
			gameController.PauseGame(false);
			gameController.ShowHudElements();
			
			if(currentTextBox!=null){
				currentTextBox.SetActive(false);
			}
			
			tutorialContainer.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Refused while the timer runs, or when the tutorial is disabled and canHide is off. After
	/// closing, it calls delayMethod(false); that is how the first-death slides reach the scene
	/// reload.
	/// </summary>
	public void HideBox(){

		if(timerEnabled || (!isEnabled && !canHide)){
			return;
		}

		canHide=true;

		gameController.PauseGame(false);
		gameController.ShowHudElements();

		if(currentTextBox!=null){
			currentTextBox.SetActive(false);
		}

		tutorialContainer.gameObject.SetActive(false);

		if(delayMethod!=null){
			delayMethod(false);
		}

	}

	// Update is called once per frame
	void Update () {

		// Suspended during the intro until TutorialTextBox.OnAnimDone clears blocked.
		if(blocked){
			return;
		}

		// While the power flame slide is up, holding the mouse with the sun's extra force on
		// closes it at once, ignoring the timer.
		if(currentTextBox == tutorialShowPowerFlame.gameObject){
			if(Input.GetMouseButton(0)){
				if(gameController.sun.ExtraForceIsOn()){
					HideBoxForce();
				}
			}
		}

		if(timerEnabled){
			timeLeft-=Time.unscaledDeltaTime;
			if(timeLeft<=0){
				timerEnabled=false;
			}
		}      

		if(isEnabled){
			positionTrigger=Camera.main.ViewportToWorldPoint(new Vector3(0.95f,0,-Camera.main.transform.position.z));
		}

		// With 15 items the index stops at 14, and the press after that only closes the last slide
		// and ends the slideshow.
		if(slideshowEnabled && Input.GetMouseButtonDown(0)){
			HideBoxForce();
			if(slideshowIndex<(slideshowItems.Length-1)){
				slideshowIndex++;
				slideshowItems[slideshowIndex](true);
			}else{
				slideshowEnabled=false;
			}
		}

	}
		
	void WatchGO(Transform go){

	}

	void TutoSteps(int steps){
		
		switch(steps){
			case 0:
				
				break;
			
			case 1:
				
				break;
			
			case 2:
				
				break;
			
			case 3:

				break;
			
			default:
				
				break;
				
		}
		
	}


}

/// <summary>
/// Linked to the intro animation. It closes the intro box and hands control back to the controller.
/// </summary>
public class TutorialTextBox : MonoBehaviour,IPointerDownHandler {

	public Tutorial tutorial;
	Text text;

	GameController gc;
	
	// Use this for initialization
	void Awake () {
		// Set in Awake so gc is ready before any Start calls into this object.
		gc = GameObject.Find("GameController").GetComponent<GameController>();
	}

	void Start () {
		text = GetComponent<Text>();
		tutorial = GameObject.Find("tutorial").GetComponent<Tutorial>();
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Order matters: the box is closed and the game unpaused, this object is turned off,
	/// Tutorial.Update resumes, and then the controller is told the intro is done.
	/// </summary>
	public void OnAnimDone () {
		tutorial.HideBoxForce();
		gameObject.SetActive(false);
		tutorial.blocked=false;
		gc.OnIntroDone();
	}

	/// <summary>
	/// text is assigned in Start, so calling this earlier throws.
	/// </summary>
	public void SetText(string txt){
		text.text=txt;
	}

	#region IPointerDownHandler implementation
	
	public void OnPointerDown (PointerEventData eventData)
	{

	}

	#endregion

}
