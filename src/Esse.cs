/*
 * Acts like the door block without a switch. Main is scaled to the given width and height, and the
 * touch counter starts from the saved block state. Every collision raises that counter and plays a
 * random sound.
 */
using UnityEngine;

public class Esse : BlockBase, IBlock {

    private GameObject goMain;
	[HideInInspector] public Transform MainTransform;
	public Vector3 position;

    GameObject Drawings;
    bool On = false;

    void Awake()
    {
		SetBasics ();
        goMain = transform.Find("Main").gameObject;
		MainTransform = goMain.transform;
		selfColl = goMain.GetComponent<Collider2D> ();
    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
        goMain.transform.localScale = new Vector2(width, height);
		numberOfTouched = blockState;
    }

    public void SetPos(float x,float y)
    {
		transform.position = position = new Vector2 (x, y);
		// Seats Main on the floor, raised by half of its y scale over 100; a scale of 80 lifts it
		// by 0.4.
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
		gController.soundManager.PlayRandomSound ();
    }
}
