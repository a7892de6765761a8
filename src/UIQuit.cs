/*
 * Quit confirmation window: Awake finds the label and the GameController, Start fills the label
 * from GameController.GetText, Show pauses the game, Hide unpauses and closes it, and Confirm
 * closes it and quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuit : UIDefaultWindow {
	
	GameObject textGO;
	
	protected Text quitText;
	
	#region Setup
	
	void Awake () {
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		textGO = transform.Find("QuitBackText").gameObject;
		quitText = textGO.GetComponent<Text>();
	}
		
	#endregion
	
	#region Init
	
	void Start () {
		quitText.text = gameController.GetText("quit");
	}
	
	#endregion
	
	#region Show
	
	/// <summary>
	/// Declared without override, so this pausing Show runs only when called through a UIQuit
	/// reference.
	/// </summary>
	public void Show() {
		gameController.PauseGame( true);
		base.Show();
	}
	
	IEnumerator HideWithDelay(float delay) {
		
		// Counts real time, so Time.timeScale does not stretch the delay.
		yield return new WaitForSecondsRealtime(delay);
		base.Hide();
		
		gameController.SetBlockPause(false);
		gameController.PauseGame(false);
		
		if (OnCloseCallback != null)
		{
			OnCloseCallback();
		}
	}
		
	#endregion
		
	#region Actions
	
	public void Confirm() {
		
		base.Hide();
		
		Application.Quit();
	}
	
	public void Hide() {
		gameController.PauseGame(false);
		base.Hide();
	}
	
	#endregion
	
}
