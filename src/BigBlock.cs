/*
 * Sets up the plainest block. Awake caches the "Main" child and its collider, Initialize sizes
 * Main and restores the touch count, SetPos seats Main on the floor, and each touch counts up and
 * plays a random sound.
 */
using UnityEngine;

public class BigBlock : BlockBase, IBlock
{

    public Vector3 position;

    private GameObject TriangleGrass;
    private float Iniy;

    public int height = 1;
    public float speedForce = 0.0001f;
    public float bounceEdgeHeight = 0.11f;
    private GameObject goMain;
    public Transform MainTransform;

    private void Awake()
    {
        this.SetBasics();
        goMain = transform.Find("Main").gameObject;
        MainTransform = goMain.transform;
        selfColl = goMain.GetComponent<Collider2D>();


    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
        goMain.transform.localScale = new Vector2(width, height);
        numberOfTouched = blockState;

    }

    public void SetPos(float x, float y)
    {
        transform.position = position = new Vector2(x, y);
        // Main's centre sits localScale.y / 200 above floorposition, so a height of 300 gives 1.5,
        // while its x stays as it was.
        goMain.transform.position = new Vector2(goMain.transform.position.x, floorposition + goMain.transform.localScale.y / 200f);



    }

    public Vector3 GetSize()
    {
        return selfColl.bounds.size;
    }

    public GameObject GetGameObject()
    {
        return goMain;
    }

    public Transform GetTransform()
    {
        return MainTransform;
    }

    public void touchMe(Collision2D coll)
    {
        numberOfTouched++;
        gController.soundManager.PlayRandomSound();
    }
}
