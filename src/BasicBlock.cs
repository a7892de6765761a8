/*
 * Sets up a basic block. Awake caches the "Main", "Drawings" and "Canvas" children. Initialize
 * sizes Main and shows the grass or the top text from the saved touch state. SetPos seats Main on
 * the floor and lines Drawings and the text up with Main's sprite bounds. Each touch only raises
 * the count and plays a random sound.
 */
using UnityEngine;

public class BasicBlock : BlockBase, IBlock
{

    public Vector3 position;

    private GameObject TriangleGrass;
    private float Iniy;

    public int height = 1;
    public float speedForce = 0.0001f;
    public float bounceEdgeHeight = 0.11f;
    private GameObject goMain;
    public GameObject TopText;
    public Transform MainTransform;
    private GameObject Drawings;
    private SpriteRenderer DrawingsSR;

    private void Awake()
    {
        this.SetBasics();

        goMain = transform.Find("Main").gameObject;
        selfColl = goMain.GetComponent<Collider2D>();
        MainTransform = goMain.transform;
        Drawings = transform.Find("Drawings").gameObject;
        // Reads the SpriteRenderer on Main, not on Drawings; SetPos uses its bounds.
        DrawingsSR = goMain.GetComponent<SpriteRenderer>();
        TriangleGrass = goMain.transform.Find("TriangleGrass").gameObject;
        TopText = transform.Find("Canvas").gameObject;
    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
        goMain.transform.localScale = new Vector2(width, height);

        // Both start hidden, so any state but 1 leaves the grass off and any state but 3 leaves
        // the text off.
        TopText.SetActive(false);
        TriangleGrass.SetActive(false);
        numberOfTouched = blockState;

        switch (numberOfTouched)
        {
            case 0:
                TriangleGrass.SetActive(false);
                break;
            case 1:
                TriangleGrass.SetActive(true);
                break;
            case 3:
                TriangleGrass.SetActive(false);
                // For state 3 the text shows only when the user's target level is also 3.
                if (gController.userTargetLevel == 3)
                {
                    TopText.SetActive(true);
                }

                break;

            default:
                break;
        }
    }

    public void SetPos(float x, float y)
    {
        transform.position = position = new Vector2(x, y);
        goMain.transform.position = new Vector2(goMain.transform.position.x, floorposition + goMain.transform.localScale.y / 200f);
        // Bounds are read after Main has moved, so their centre reflects the new floor position.
        Bounds DrawingsBounds = this.DrawingsSR.bounds;
        // A width of 200 gives Drawings a scale of 1; the y offset below then subtracts that scale
        // from the bounds centre.
        Drawings.transform.localScale = new Vector2(goMain.transform.localScale.x / 200f, goMain.transform.localScale.x / 200f);
        Drawings.transform.localPosition = new Vector2(goMain.transform.localPosition.x, DrawingsBounds.center.y - Drawings.transform.localScale.y);
        TopText.transform.localPosition = new Vector2(0, DrawingsBounds.center.y);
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
