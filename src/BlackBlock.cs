/*
 * Drives a black block whose root Animator shows a base pose or a triangle pose. The touch count
 * picks the pose: Initialize restores it from saved state, and touchMe raises a triangle either by
 * chance or on the fifth touch.
 */
using UnityEngine;

public class BlackBlock : BlockBase, IBlock
{
    private float maxScale = 0;
    private float speedscaleBlock = 0;

    private Animator animator;

    private Transform WindowBlock;

    private GameObject WindowBlockOB;

    public Vector3 position;
    private GameObject goMain;
    public Transform MainTransform;
    private void Awake()
    {
        this.SetBasics();
        goMain = transform.Find("block").gameObject;
        MainTransform = goMain.transform;
        // The Animator is on the root object, while sizing and collision use the "block" child.
        animator = gameObject.GetComponent<Animator>();
        selfColl = goMain.GetComponent<Collider2D>();
    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
        goMain.transform.localScale = new Vector2(width, height);
        numberOfTouched = blockState;

        switch (numberOfTouched)
        {
            case 0:
                animator.Play("BaseBlackBlock", -1, 0f);
                break;
            case 1:
                animator.Play("UpTriangle", -1, 0f);
                // Setting the count to 6 puts it past 5, so later touches only play a random
                // sound.
                numberOfTouched = 6;
                break;
            case 2:
                animator.Play("BigTriangleUp", -1, 0f);
                numberOfTouched = 6;
                break;
            default:
                break;
        }
    }

    public void SetPos(float x, float y)
    {
        transform.position = position = new Vector2(x, y);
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


        // Range(0, 3) returns 0, 1 or 2, so each of the first four touches has a one in three
        // chance. The count then jumps to 10, which keeps it out of both triangle paths
        // afterwards, and the default case still plays a random sound.
        if (Random.Range(0, 3) == 0 && numberOfTouched < 5)
        {
            animator.Play("UpTriangle", -1, 0f);
            gController.soundManager.PlayBlackBlock(0);
            numberOfTouched = 10;
        }
        switch (numberOfTouched)
        {
            // Reached only by counting up, when no earlier random roll hit.
            case 5:
                {
                    animator.Play("UpTriangle", -1, 0f);
                    gController.soundManager.PlayRandomSound();
                    gController.soundManager.PlayBlackBlock(0);
                    break;
                }

            default:
                {
                    gController.soundManager.PlayRandomSound();
                    break;
                }
        }
    }
}
