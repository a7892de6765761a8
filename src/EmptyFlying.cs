/*
 * Holds a block that does nothing when touched. Initialize returns its Main child to the parent's
 * origin, and Main is drawn at 90 percent of the requested scale.
 */
using UnityEngine;

public class EmptyFlying : BlockBase, IBlock {
	private GameObject goMain;
    private Vector2 originalSize;

    void Awake()
    {
        SetBasics();
        goMain = transform.Find("Main").gameObject;
		selfColl = goMain.GetComponent<Collider2D> ();
    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
		// Stored at setup, but the scale used for drawing comes through SetScale.
		originalSize = new Vector2( width, height );
        goMain.transform.localPosition = new Vector2(0,0);
    }

    public override void SetScale(Vector2 scale)
    {

        // A scale of (100, 50) becomes (90, 45).
        goMain.transform.localScale = new Vector2(scale.x * 0.9f, scale.y * 0.9f);
    }

    void Start () {
		
	}

	public Vector3 GetSize(){
		return selfColl.bounds.size;
	}
	public Transform GetTransform(){
		return goMain.transform;
	}

	public GameObject GetGameObject(){
		return base.gameObject;
	}

	public void SetPos(float x, float y){
		transform.position = new Vector2 (x, y);
	}

    public void touchMe(Collision2D coll)
    {
    }
}
