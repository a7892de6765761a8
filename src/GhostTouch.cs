using UnityEngine;

/// <summary>
/// On the ghost's collider: the live sun touching a ghost that is not yet home sends it home,
/// scores a point, queues the first-ghost hint and plays the ghost-catch particles there.
/// </summary>
public class GhostTouch : MonoBehaviour {

	private BlackGhost ghost;
	private GameObject arrived;

	void Awake(){
		ghost = GetComponent<BlackGhost>();
		arrived = transform.GetChild(1).gameObject;
	}

	void OnTriggerEnter2D(Collider2D other){
		GameController gc = ghost.gameController;
		if (other.transform.root != gc.sun.transform || !gc.sun.alive || arrived.activeSelf){
			return;
		}
		ghost.Onflag(1);
		gc.AddPoints(1);
		gc.tutorial.ShowFirstGhostDelay();
		ParticleSystem particles = gc.blockPool.takeGhostParticle;
		particles.transform.position = transform.position;
		particles.Play();
	}
}
