using UnityEngine;

/// <summary>
/// Shared part of every block: the controller, the collider, the floor it stands on, its touch
/// count and the touched mark. The first touch of the block that carries the level's flag is the
/// checkpoint.
/// </summary>
public class BlockBase : MonoBehaviour {

	public GameController gController;
	public Collider2D selfColl;
	public float floorposition;
	public int numberOfTouched;
	private bool touched;

	public void SetBasics(){
		gController = GameObject.Find("GameController").GetComponent<GameController>();
	}

	public void LoadComponents(){
		touched = false;
		floorposition = GameObject.Find("BlockMachine").GetComponent<BlockMachine>().defaultFloorPosition;
		foreach (SwitchCollision sc in GetComponentsInChildren<SwitchCollision>(true)){
			sc.SetParent((IBlock)this);
		}
	}

	public virtual void SetScale(Vector2 scale){
	}

	public Collider2D GetCollider(){
		return selfColl;
	}

	public bool GetTouched(){
		return touched;
	}

	public void SetTouched(bool isTouched){
		touched = isTouched;
		Flag flag = GetComponentInChildren<Flag>();
		if (!isTouched || flag == null){
			return;
		}
		gController.SetLastTouchedFlag(flag);
		flag.PlayLight();
		gController.IncFlagCount();
		gController.LevelAnalytics();
	}

	public GameObject GetRootGO(){
		return gameObject;
	}
}
