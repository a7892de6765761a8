using UnityEngine;

/// <summary>
/// The bird-control button; the scene wires its click to Sun.StartBirdControl.
/// </summary>
public class ControlButton : MonoBehaviour {

	public void Enable(){
		gameObject.SetActive(true);
	}

	public void Disable(){
		gameObject.SetActive(false);
	}
}
