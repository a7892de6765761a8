using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of every block prefab, the flag and the ghost-carrying block. The block
/// machine takes them out by prefab name and gives them back; a kind that runs out gets a new copy.
/// </summary>
public class BlockPool : MonoBehaviour {

	public GameObject[] blockPrefabs;
	public GameObject flagPrefab;
	public GameObject ghostBlockPrefab;
	public int copies = 6;
	public ParticleSystem takeGhostParticle;

	private GameController gameController;
	private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	private Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();

	public void InstantLoad(){
		foreach (GameObject prefab in blockPrefabs){
			Load(prefab);
		}
		Load(ghostBlockPrefab);
		Load(flagPrefab);
	}

	private void Load(GameObject prefab){
		prefabs[prefab.name] = prefab;
		free[prefab.name] = new List<GameObject>();
		for (int i = 0; i < copies; i++){
			MakeCopy(prefab);
		}
	}

	private GameObject MakeCopy(GameObject prefab){
		GameObject copy = (GameObject)Instantiate(prefab);
		Give(copy);
		if (gameController != null){
			Link(copy);
		}
		return copy;
	}

	public void LinkGc(GameController gc){
		gameController = gc;
		Link(gameObject);
	}

	private void Link(GameObject root){
		foreach (Flag flag in root.GetComponentsInChildren<Flag>(true)){
			flag.gameController = gameController;
		}
		foreach (BlackGhost ghost in root.GetComponentsInChildren<BlackGhost>(true)){
			ghost.gameController = gameController;
		}
	}

	public void LinkTakeGhostParticle(){
		takeGhostParticle = GameObject.Find("GhostParticles").GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Takes a copy of that kind out of the pool, the preferred one when it is free, as a root object.
	/// </summary>
	public GameObject Take(string kind, GameObject preferred){
		List<GameObject> list = free[kind];
		GameObject go;
		if (preferred != null && list.Contains(preferred)){
			go = preferred;
		} else if (list.Count > 0){
			go = list[0];
		} else {
			go = MakeCopy(prefabs[kind]);
		}
		list.Remove(go);
		go.transform.SetParent(null);
		go.SetActive(true);
		return go;
	}

	public void Give(GameObject go){
		go.SetActive(false);
		go.transform.SetParent(transform);
		List<GameObject> list = free[go.name.Replace("(Clone)", "")];
		if (!list.Contains(go)){
			list.Add(go);
		}
	}
}
