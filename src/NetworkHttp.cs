using UnityEngine;

/// <summary>
/// The game's debug log.
/// </summary>
public class NetworkHttp : MonoBehaviour {

	public void SendData(string text){
		Debug.Log(text);
	}
}
