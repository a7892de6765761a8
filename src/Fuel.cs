using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bird's fuel gauge: one child per whole unit and an "Inbetween" marker for the part unit.
/// </summary>
public class Fuel : MonoBehaviour {

	private List<GameObject> units = new List<GameObject>();
	private Transform inbetween;

	void Awake(){
		inbetween = transform.Find("Inbetween");
		foreach (Transform child in transform){
			if (child != inbetween){
				units.Add(child.gameObject);
			}
		}
	}

	public void SetUnits(int count){
		for (int i = 0; i < units.Count; i++){
			units[i].SetActive(i < count);
		}
	}

	public void SetInbetweenPos(float part){
		inbetween.localPosition = new Vector3(part, 0f, 0f);
		inbetween.gameObject.SetActive(part > 0f);
	}

	public void DisableAll(){
		SetUnits(0);
		inbetween.gameObject.SetActive(false);
	}
}
