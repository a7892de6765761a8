/*
 * Shows a door block built on a child named Main, scaled to the given width and height and seated
 * on the inherited floor position. Each collision raises the inherited touch counter and plays a
 * random sound. The first hit from an object named DoorSwitch also plays the OpenDoor animation
 * and a church sound. The Open flag stops that from repeating until ResetAnim or Initialize clears
 * it.
 */
using UnityEngine;

public class DoorBlock : BlockBase, IBlock {
	private bool Open = false;
	public Vector3 position;
	Animator animator;
	GameObject TriangleGrass;
	GameObject goMain;
	[HideInInspector] public Transform MainTransform;
	public int height = 1;

	void Awake () {
		SetBasics ();
		// A child named Main must exist, because the collider and the position logic all come from
		// it.
		goMain = transform.Find ("Main").gameObject;
		selfColl = goMain.GetComponent<Collider2D> ();
		MainTransform = goMain.transform;
		animator= transform.GetComponent<Animator> ();
	}

	public void Initialize (float width, float height, int blockState) {
		LoadComponents ();
		goMain.transform.localScale = new Vector2 (width, height);
        Open = false;
        numberOfTouched = blockState;

        switch ( numberOfTouched )
        {
        case 0:
            break;
        case 1:
            break;
        case 2:
            break;
        case 3:
            break;
        default:
            break;
        }
	}

	public void ResetAnim() {
		Open = false;
	}

	public void SetPos(float x,float y) {
		transform.position = position = new Vector2(x,y);

		// Main's y becomes the floor position plus its y scale over 200, so a scale of 100 lifts
		// it by 0.5.
		goMain.transform.position =new Vector2 (goMain.transform.position.x, floorposition + goMain.transform.localScale.y /200f);  
	}

	public Vector3 GetSize(){
		return selfColl.bounds.size;

	}
	public GameObject GetGameObject (){
		return goMain;
	}
	public Transform GetTransform(){
		return MainTransform;
	}

    public void touchMe(Collision2D coll)
    {
		numberOfTouched++;
        if ( coll.gameObject.name == "DoorSwitch" && !Open )
		{
			Open = true;
			animator.Play ("OpenDoor",-1, 0F);   
			gController.soundManager.PlayChurchSound();
		}

		gController.soundManager.PlayRandomSound ();
    }
}
