using UnityEngine;

/// <summary>
/// Sits on the sun's collider (CircleSun/BounceTrigger) and hands its contacts to the Sun on the
/// parent body, which gets OnCollisionStay2D itself as the body's owner.
/// </summary>
public class SunCollisionRelay : MonoBehaviour {

	private Sun sun;

	void Awake(){
		sun = transform.parent.GetComponent<Sun>();
	}

	void OnCollisionEnter2D(Collision2D coll){
		sun.OnCollisionEnter2D_root(coll);
	}

	void OnCollisionExit2D(Collision2D coll){
		sun.OnCollisionExit2D_root(coll);
	}

	void OnTriggerEnter2D(Collider2D coll){
		sun.OnTriggerEnter2D_root(coll);
	}

	void OnTriggerExit2D(Collider2D coll){
		sun.OnTriggerExit2D_root(coll);
	}
}
