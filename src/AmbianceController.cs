using UnityEngine;

/// <summary>
/// Switches the level's environment: only the one of envId is shown. Change fades the new one in,
/// ChangeInstant switches at once.
/// </summary>
public class AmbianceController : MonoBehaviour {

	public GameObject[] environments;
	public float fadeTime = 1.5f;

	private int current = -1;

	public void Change(int envId){
		if (envId == current){
			return;
		}
		GameObject previous = current >= 0 ? environments[current] : null;
		GameObject next = environments[envId];
		current = envId;
		next.SetActive(true);
		SpriteRenderer sr = next.GetComponent<SpriteRenderer>();
		Color c = sr.color;
		sr.color = new Color(c.r, c.g, c.b, 0f);
		LeanTween.color(next, new Color(c.r, c.g, c.b, 1f), fadeTime).setOnComplete(() => {
			if (previous != null && previous != environments[current]){
				previous.SetActive(false);
			}
		});
	}

	public void ChangeInstant(int envId){
		current = envId;
		for (int i = 0; i < environments.Length; i++){
			environments[i].SetActive(i == envId);
		}
	}
}
