using UnityEngine;

/// <summary>
/// The water floor: its top stands at the floor position plus the level's death floor height.
/// </summary>
public class DeathFloor : MonoBehaviour {

	public float fixTime = 2f;

	private float floorPosition;

	public void SetFloorPosition(float y){
		floorPosition = y;
	}

	public void Fix(float height){
		Vector3 p = transform.position;
		LeanTween.move(gameObject, new Vector3(p.x, floorPosition + height, p.z), fixTime).setEase(LeanTweenType.easeOutQuad);
	}

	public void InstantFix(float height){
		Vector3 p = transform.position;
		transform.position = new Vector3(p.x, floorPosition + height, p.z);
	}
}
