using UnityEngine;

/// <summary>
/// The light of a ghost's home flag.
/// </summary>
public class LineLight : MonoBehaviour {

	public void setblock(){
		GetComponent<Animator>().Play("LineLightOn", -1, 0f);
	}
}
