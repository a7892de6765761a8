using UnityEngine;

/// <summary>
/// Follows the sun's x smoothly and answers the size of the view at a distance.
/// </summary>
public class MainCamera : MonoBehaviour {

	public float followSpeed = 3f;

	private Camera cam;
	private Transform sun;

	void Awake(){
		cam = GetComponent<Camera>();
		sun = GameObject.Find("CircleSun").transform;
	}

	void LateUpdate(){
		Vector3 p = transform.position;
		p.x += (sun.position.x - p.x) * Mathf.Min(1f, followSpeed * Time.deltaTime);
		transform.position = p;
	}

	public void InstantTrack(){
		transform.position = new Vector3(sun.position.x, transform.position.y, transform.position.z);
	}

	public Vector2 GetFrustumSize(float distance){
		float height = 2f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		return new Vector2(height * cam.aspect, height);
	}

	public float GetMaxFrustumWidth(){
		return GetFrustumSize(Mathf.Abs(transform.position.z)).x;
	}
}
