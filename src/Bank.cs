/*
 * Sets up a bank block from its "Main" and "Drawings" children and seats both over the floor. On
 * each touch it counts the hit, and unless the "Bank" animation is already playing it also plays a
 * roar, grows the sun and restarts that animation. Awake must run before Initialize and SetPos,
 * which use the children it caches.
 */
using UnityEngine;

public class Bank : BlockBase, IBlock
{
    private Animator animator;
    private GameObject goMain;
    private GameObject Drawings;

    public Transform MainTransform;
    public Vector3 position;

    public Bank() { }

    private void Awake()
    {
        this.SetBasics();

        goMain = transform.Find("Main").gameObject;
        MainTransform = goMain.transform;
        selfColl = goMain.GetComponent<Collider2D>();

        Drawings = transform.Find("Drawings").gameObject;
        animator = Drawings.GetComponent<Animator>();
    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
        goMain.transform.localScale = new Vector2(width, height);
        numberOfTouched = blockState;
        // Normalized time 1 starts the reset clip at its end, so the block shows the clip's final
        // pose at once.
        animator.Play("BankReset", 0, 1f);

    }

    public void SetPos(float x, float y)
    {
        transform.position = position = new Vector2(x, y);
        goMain.transform.position = new Vector2(goMain.transform.position.x, floorposition + goMain.transform.localScale.y / 200f);

        // Scales Drawings uniformly from Main's width; a width of 120 gives 100 on both axes.
        Drawings.transform.localScale = new Vector2(goMain.transform.localScale.x / 1.2f, goMain.transform.localScale.x / 1.2f);
        Drawings.transform.position = new Vector2(transform.position.x, goMain.transform.position.y + (selfColl.bounds.size.y / 2 - Drawings.transform.localScale.y / 200f) - selfColl.bounds.size.x / 12);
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
        // Only starts when layer 0 isn't already in "Bank", so touches during the animation just
        // count and play a random sound.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Bank"))
        {
            gController.soundManager.PlayGameSound(gController.soundManager.Roar, true);
            gController.sun.StartSize();
            animator.Play("Bank", 0, 0);
        }

    }

}
