using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIAdsLoading : UIDefaultWindow {

	// Use this for initialization
	void Awake () {
		gameController=GameObject.Find("GameController").GetComponent<GameController>();
	}
	
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}

public class UIAdsNoChoice : UIDefaultWindow {

	Text timerText;
	GameObject timerBox;
	
	void Awake(){
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		
		timerBox=transform.Find("TimerText").gameObject;
		timerText=timerBox.GetComponent<Text>();
		
		// SetReady runs first and the status check after it, so the window opens on the text that
		// matches the ad's status; with no callback it shows the ready text.
		mainText.text=gameController.GetText("ads_life_restore");
		
		SetReady();
		CheckStatus();
		
	}

	public void HideTimer(){
		timerBox.SetActive(false);
	}

	public void ShowTimer(){
		timerBox.SetActive(true);
	}

	public void SetLoading(){
		
		// Every "3" in the localized text becomes the max lives. For example, with 5 lives "3"
		// becomes "5".
		sbyte maxLive=gameController.GetCurrentMaxLives();

		string txt=gameController.GetText("ads_life_restore_no_net");
		txt=txt.Replace("3",maxLive.ToString());
		
		mainText.text=txt;
		
		base.SetLoading();
	}
	
	public void SetReady(){
		
		sbyte maxLive=gameController.GetCurrentMaxLives();
		
		string txt=gameController.GetText("ads_life_restore");
		txt=txt.Replace("3",maxLive.ToString());
		
		mainText.text=txt;
		
		base.SetReady();
	}

	void CheckStatus(){
		
		// Without a callback, the current text stays as it is.
		if(OnStatusChangeCallback==null){return;}

		bool stat=OnStatusChangeCallback();

		if(stat){
			
			SetReady();
			
		}else{
			
			SetLoading();
			
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Negative values leave the text unchanged. The time is rounded to whole seconds first, so
		// 125.4 s is shown as "02:05" and 119.6 s as "02:00".
		if(gameController.lifeRestoreTimeCurrent>=0){
			
			int total= (int)Mathf.Round(gameController.lifeRestoreTimeCurrent);
			int sec= total%60;
			int mi= total/60;
			
			timerText.text=mi.ToString("00")+":"+sec.ToString("00");
			
		}
		
		// Ad readiness is re-polled every refreshTimeStart seconds of unscaled time.
		refreshTimeCurrent-=Time.unscaledDeltaTime;
		if(refreshTimeCurrent<=0){
			
			refreshTimeCurrent=refreshTimeStart;
			
			CheckStatus();
		}
		
		
	}
}
