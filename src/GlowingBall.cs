/*
 * A block that pulls the sun's body toward itself while the sun sits in its trigger. On being
 * touched it counts the touch, plays a random sound and bursts an explosion effect. Awake caches
 * the child parts, and Start finds the object named "CircleSun" and its Rigidbody2D.
 * GlowingBallTrigger forwards trigger stays to SunIsIn, which needs Start to have run.
 */
using System;
using UnityEngine;

public class GlowingBall : BlockBase, IBlock
{
    private void Awake()
    {
        base.SetBasics();
        this.goMain = base.transform.Find("Main").gameObject;
        this.selfColl = this.goMain.GetComponent<Collider2D>();
        this.animator = this.goMain.GetComponent<Animator>();
        this.animator.cullingMode = AnimatorCullingMode.CullCompletely;
        this.Explosion = base.transform.Find("Main/Explosion").gameObject;
        this.ExplosionPS = this.Explosion.GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        this.sunRef = GameObject.Find("CircleSun");
        this.rb = this.sunRef.GetComponent<Rigidbody2D>();
    }

    public void Initialize(float width, float height, int blockState)
    {
        // Width, height and blockState are ignored, so the touch count is not restored from saved
        // state here.
        this.LoadComponents();
    }

    public override void SetScale(Vector2 scale)
    {
        // Only scale.x is used, on both axes, so the ball stays round; it arrives in hundredths,
        // e.g. x = 150 gives a local scale of 1.5.
        this.goMain.transform.localScale = new Vector2(scale.x / 100f, scale.x / 100f);
    }

    public void SunIsIn(Collider2D coll)
    {
        // direction points from the ball to the sun, so the negated force of 40 pulls the sun back
        // toward the ball on each physics step it stays inside. At exactly the centre the vector
        // normalizes to zero and no force applies.
        this.direction = (this.sunRef.transform.position - base.transform.position).normalized;
        this.rb.AddForce(this.direction * -force);
    }

    public void Exit(Collider2D coll)
    {
    }

    public Vector3 GetSize()
    {
        return this.selfColl.bounds.size;
    }

    public Transform GetTransform()
    {
        return this.goMain.transform;
    }

    public GameObject GetGameObject()
    {
        return base.gameObject;
    }

    public void SetPos(float x, float y)
    {
        base.transform.position = new Vector2(x, y);
        // A random start point in the loop keeps neighbouring balls out of step with each other.
        this.animator.Play("GlowingBall", -1, UnityEngine.Random.Range(0f, 1f));
    }

    public void touchMe(Collision2D coll)
    {
        this.numberOfTouched += 1;
        this.gController.soundManager.PlayRandomSound();
        this.ExplosionPS.Play();
    }
    

    public int interval;
    private Animator animator;
    private GameObject goMain;
    private GameObject Explosion;
    private ParticleSystem ExplosionPS;
    private GameObject sunRef;
    public Rigidbody2D rb;
    private Vector2 direction;
    private int force = 40;
}
