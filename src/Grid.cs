/*
 * A block holding three animated squares, each driven through an animator float named "RotSpeed".
 * Initialize gives each square a random speed, scales the main part and seeds the touch count from
 * the saved state; SetPos then stands the main part on the floor using that scale. Every touch is
 * counted and plays a sound. A hit on the Switch child toggles the squares between stopped and a
 * fresh set of random speeds, with On tracking which state they are in.
 */
using System;
using UnityEngine;

public class Grid : BlockBase, IBlock
{
    private void Awake()
    {
        base.SetBasics();
        this.goMain = base.transform.Find("Main").gameObject;
        this.MainTransform = this.goMain.transform;
        this.selfColl = this.goMain.GetComponent<Collider2D>();
        this.childSwitch = base.transform.Find("Main/Switch");
        this.Square1 = base.transform.Find("Main/Square1").gameObject.GetComponent<Animator>();
        this.Square2 = base.transform.Find("Main/Square2").gameObject.GetComponent<Animator>();
        this.Square3 = base.transform.Find("Main/Square3").gameObject.GetComponent<Animator>();
        this.animator = base.gameObject.GetComponent<Animator>();
        // With complete culling, the squares' animators stop updating entirely while off screen.
        this.Square1.cullingMode = AnimatorCullingMode.CullCompletely;
        this.Square2.cullingMode = AnimatorCullingMode.CullCompletely;
        this.Square3.cullingMode = AnimatorCullingMode.CullCompletely;
    }

    public void Initialize(float width, float height, int blockState)
    {
        this.RandomSpeed();
        this.LoadComponents();
        this.goMain.transform.localScale = new Vector2(width, height);
        // Counting resumes from the stored state rather than zero, e.g. blockState 4 makes the
        // next touch the fifth.
        this.numberOfTouched = blockState;
    }

    public void SetPos(float x, float y)
    {
        base.transform.position = this.position = new Vector2(x, y);
        // The main part keeps its x and sits localScale.y / 200 above floorposition, e.g. a height
        // of 100 lifts it by 0.5. Called before Initialize, it would use the prefab's scale
        // instead.
        this.goMain.transform.position = new Vector2(this.goMain.transform.position.x, this.floorposition + this.goMain.transform.localScale.y / 200f);
    }

    public Vector3 GetSize()
    {
        return this.selfColl.bounds.size;
    }

    public GameObject GetGameObject()
    {
        return this.goMain;
    }

    public Transform GetTransform()
    {
        return this.MainTransform;
    }

    private void RandomSpeed()
    {
        // Each square draws its own value between -1.5 and 1.5 inclusive, so the three can differ
        // and may be negative. The root "Grid" animation is restarted from its first frame.
        this.RotSpeed = UnityEngine.Random.Range(-1.5f, 1.5f);
        this.Square1.SetFloat("RotSpeed", this.RotSpeed);
        this.animator.Play("Grid", -1, 0f);
        this.RotSpeed = UnityEngine.Random.Range(-1.5f, 1.5f);
        this.Square2.SetFloat("RotSpeed", this.RotSpeed);
        this.animator.Play("Grid", -1, 0f);
        this.RotSpeed = UnityEngine.Random.Range(-1.5f, 1.5f);
        this.Square3.SetFloat("RotSpeed", this.RotSpeed);
        this.On = true;
    }

    public void touchMe(Collision2D coll)
    {
        this.numberOfTouched += 1;
        this.gController.soundManager.PlayRandomSound();
        // Only a hit whose transform is the Switch child toggles the squares; any other touch just
        // counts and plays the random sound.
        if (coll.transform == this.childSwitch)
        {
            this.gController.soundManager.PlayPlusOneSound();
            this.animator.Play("Grid", -1, 0f);
            // On is set right after Initialize, so the first switch hit stops all three squares
            // and the next restarts them with new random speeds.
            if (!this.On)
            {
                this.RandomSpeed();
            }
            else
            {
                this.Square1.SetFloat("RotSpeed", 0f);
                this.Square2.SetFloat("RotSpeed", 0f);
                this.Square3.SetFloat("RotSpeed", 0f);
                this.On = false;
            }
        }
    }
    

    private GameObject goMain;
    public Transform MainTransform;
    public Vector3 position;
    private GameObject Drawings;
    private float RotSpeed;
    private bool On;
    private Animator animator;
    private Animator Square1;
    private Animator Square2;
    private Animator Square3;
    private Transform childSwitch;
}
