using UnityEngine;

/// <summary>
/// Lives on GlobalGO and keeps the distribution channel's client across reloads. This build is the
/// generic channel; the other channel clients belong to other builds.
/// </summary>
public class Persistent : MonoBehaviour {

	public GameClient gameClient;
	public bool clientSpecific;

	void Awake(){
		gameClient = new GenericClient();
		DontDestroyOnLoad(gameObject);
	}
}
