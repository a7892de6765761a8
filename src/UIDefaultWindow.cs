using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the game's windows. Show activates the window and, when modal (the default), marks the
/// game modal; Hide deactivates it, clears that mark and runs OnCloseCallback. A window the scene
/// holds active hides itself on Start unless it was shown. ConfirmAndHide, once the window is ready,
/// runs OnConfirmCallback with the window's name as tag, then hides it.
/// </summary>
public class UIDefaultWindow : MonoBehaviour, IUIBasic {

	public GameController gameController;
	public Text mainText;
	public Callback OnCloseCallback;
	public VideoCallback OnConfirmCallback;
	public Func<bool> OnStatusChangeCallback;
	public float showDelay = 0.5f;

	protected float refreshTimeStart = 5f;
	protected float refreshTimeCurrent = 5f;

	private bool modal = true;
	private bool ready;
	private bool shown;

	protected void Awake(){
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		mainText = transform.Find("MainText").GetComponent<Text>();
	}

	void Start(){
		if (!shown){
			gameObject.SetActive(false);
		}
	}

	public void Show(){
		shown = true;
		gameObject.SetActive(true);
		if (modal){
			gameController.SetModal(true);
		}
	}

	public void Hide(){
		if (!gameObject.activeSelf){
			return;
		}
		gameObject.SetActive(false);
		if (modal){
			gameController.SetModal(false);
		}
		if (OnCloseCallback != null){
			OnCloseCallback();
		}
	}

	public void ShowDelayed(){
		gameController.StartCoroutine(ShowAfterDelay());
	}

	private IEnumerator ShowAfterDelay(){
		yield return new WaitForSecondsRealtime(showDelay);
		Show();
	}

	public void SetModal(bool state){
		modal = state;
	}

	public bool IsShowing(){
		return gameObject.activeSelf;
	}

	public bool isEnabled(){
		return gameObject.activeSelf;
	}

	public void SetLoading(){
		ready = false;
	}

	public void SetReady(){
		ready = true;
	}

	public void ConfirmAndHide(){
		if (!ready){
			return;
		}
		if (OnConfirmCallback != null){
			OnConfirmCallback(gameObject.name);
		}
		Hide();
	}
}
