/*
 * Runs a collectible feather. Main loops an animation from a random phase. When its trigger fires
 * while the sun is alive, particles burst where the feather was, the sun is lit, and Main is
 * hidden. Initialize shows Main again.
 */
using UnityEngine;
using System;

public class Feather : BlockBase, IBlock {

	public int interval = 0;
	
	Animator animator;
    private GameObject goMain;

    GameObject Explosion;
    ParticleSystem FeatherParticlesPS;
	
    private GameObject sunRef;
    private Sun sunRefSC;
    Vector2 direction;
    void Awake()
    {
		SetBasics ();
        goMain = transform.Find("Main").gameObject;
        selfColl = goMain.GetComponent<Collider2D>();
		animator= goMain.GetComponent<Animator> ();
		// Stops the animator entirely while the feather is offscreen.
		animator.cullingMode = AnimatorCullingMode.CullCompletely;
        Explosion = transform.Find("FeatherParticles").gameObject;
        FeatherParticlesPS = Explosion.GetComponent<ParticleSystem>();   
    }

    void Start()
    {

        // An object named CircleSun with a Sun component must exist by Start, because CatchFeather
        // reads it.
        sunRef = GameObject.Find("CircleSun");
        sunRefSC = sunRef.GetComponent<Sun>();
    }

    public void Initialize(float width, float height, int blockState)
    {
        LoadComponents();
        goMain.SetActive(true);
    }

    public override void SetScale(Vector2 scale)
    {
        int newScale = UnityEngine.Random.Range(175, 175);
        goMain.transform.localScale = new Vector2(newScale, newScale);
    }

    public void CatchFeather()
    {
        if (sunRefSC.alive)
        {
            // Both objects are children of this one, so copying Main's local pose puts the burst
            // exactly where the feather is.
            Explosion.transform.localRotation = goMain.transform.localRotation;
            Explosion.transform.localPosition = goMain.transform.localPosition;
            // A dead sun makes the catch do nothing and leaves the feather visible.
            FeatherParticlesPS.Play();

            sunRefSC.LightSun();
            goMain.SetActive(false);
        }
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
        // The feather hangs three units above the given point, and a random start time keeps
        // nearby feathers out of step.
        transform.position = new Vector3(x, y + 3);
        animator.Play("Feather", -1, UnityEngine.Random.Range(0f, 1f));
    }

    public void touchMe(Collision2D coll)
    {
		numberOfTouched++;
    }
}
