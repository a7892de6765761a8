/*
 * Makes the bird follow the sun, flip to face it, and draw a tapered line to it while the left
 * mouse button is held, with bird-call and control sounds tied to these states. SetControl
 * switches a trail and the control sounds on or off once per change, tracked by controlPsOn.
 * SetFuelIndicator drives a separate fuel object that SetPos moves along with the bird. Awake
 * finds that fuel object before Start reads its Fuel component, and Start must finish before Reset
 * or the fuel methods use what it caches.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    private Sun sunRef;

    private float disty, distx;
    public LineRenderer lineRenderer;
    public string MySortingLayer;
    public int MySortingOrderInLayer;

    public Color c1;
    public Color c2;
    public Color c3;
    public Color c4;
    private bool Flipped;
    private bool BirdCall;
    private Animator animator;
    public int SunDistance;
    public ParticleSystem trailPs;
    private GameObject trail;
    private Gradient gradient;
    GameObject audioplayer;
    AudioManage soundmanager;
    GameController gameController;

    public Tutorial tutorial;

    public bool controlPsOn;

    private Vector3 trailDirection;

    private GameObject birdFuel;
    private Fuel fuelLogic;
    private int lastFuelRounded;
    // Use this for initialization
    void Start()
    {
        audioplayer = GameObject.Find("AudioPlayer");
        soundmanager = (AudioManage)audioplayer.GetComponent(typeof(AudioManage));
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        tutorial = GameObject.Find("tutorial").GetComponent<Tutorial>();
        sunRef = GameObject.Find("CircleSun").GetComponent<Sun>();
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.sortingLayerName = MySortingLayer;
        lineRenderer.sortingOrder = MySortingOrderInLayer;

        trail = transform.Find("BirdTrail").gameObject;
        trailPs = trail.GetComponent<ParticleSystem>();
        animator = GetComponent<Animator>();

        gradient = new Gradient();

        var alpha = 1.0f;
        // Both ends are fully opaque; only the colour changes, from c1 at the bird end to c2 at
        // the sun end.
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(c1, 0.0f), new GradientColorKey(c2, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) }
        );
        lineRenderer.colorGradient = gradient;

        fuelLogic = birdFuel.GetComponent<Fuel>();

        Reset();
    }

    void Awake()
    {
        birdFuel = GameObject.Find("BirdFuel");
    }

    public void Reset()
    {
        trailPs.Stop();
        controlPsOn = false;
    }

    public void SetPos(Vector3 newPos)
    {
        transform.position = newPos;
        birdFuel.transform.position = newPos;
    }

    public void SetControl(bool on)
    {
        if (on)
        {
            // Acts only on the change to on, so repeated calls while on don't restart the trail or
            // sounds.
            if (!controlPsOn)
            {
                trailPs.Play();
                controlPsOn = true;
                soundmanager.PlayControlStart();
                soundmanager.PlayControl();

                if (BirdCall)
                {
                    soundmanager.StopBirdCall();
                }
            }
        }
        else if (controlPsOn)
        {
            SetLineOff();
            trailPs.Stop();
            controlPsOn = false;
            soundmanager.PlayControlStop();
            soundmanager.StopControl();
        }
    }

    public void StartControlAnim()
    {
        animator.SetBool("ControlAnimSwitch", true);
    }

    public void StopControlAnim()
    {
        animator.SetBool("ControlAnimSwitch", false);
    }

    private void OnMouseDown()
    {
        sunRef.ToggleControlled();
    }

    public void ResetFuelIndicator()
    {
        SetFuelIndicator(0, false);
        fuelLogic.DisableAll();
    }

    public void SetFuelIndicator(float time, bool withAnim)
    {
        // Fuel time is rounded up to whole units, and the units are only pushed when that count
        // changes; 2.3 gives 3 units with 0.3 between, and 3.0 gives 3 with 0.
        var rounded = Mathf.CeilToInt(time);
        if (rounded != lastFuelRounded)
        {
            fuelLogic.SetUnits(rounded);
        }

        fuelLogic.SetInbetweenPos(time % 1.0f);

        lastFuelRounded = rounded;

        if (withAnim)
        {
            // Restarts the glow on Animator layer 1 from its start.
            animator.Play("BirdGlow", 1, 0f);
        }
    }

    void LateUpdate()
    {
        // Following and flipping are skipped while time is stopped, but the line logic below still
        // runs.
        if (Time.timeScale != 0f)
        {
            Vector3 targetPosition = sunRef.transform.localPosition;

            if (transform.localPosition.y != targetPosition.y)
            {
                // Each frame closes 1/50 of the vertical gap, so a gap of 5 moves 0.1 and the bird
                // eases in.
                disty = (transform.localPosition.y - targetPosition.y) / 50;
                transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - disty);
            }
            // The bird only follows horizontally once it is at least SunDistance away, and then
            // closes 1/100 of the gap per frame.
            if (Mathf.Abs(transform.localPosition.x - targetPosition.x) >= SunDistance)
            {
                distx = (transform.localPosition.x - sunRef.transform.localPosition.x) / 100;
                transform.localPosition = new Vector2(transform.localPosition.x - distx, transform.localPosition.y);
            }

            if (transform.localPosition.x > sunRef.transform.localPosition.x)
            {

                // Flipped makes the scale negate once per side change rather than every frame.
                if (!Flipped)
                {
                    Flipped = true;
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, 1);
                }
            }
            else
            {
                if (Flipped)
                {
                    Flipped = false;
                    transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, 1);
                }
            }

        }

        if (Input.GetMouseButton(0) && gameController.gameon)
        {
            Line();
        }
        else
        {
            // When the button is up or gameon is false, the line is hidden and any bird call ends.
            SetLineOff();

            if (BirdCall)
            {
                soundmanager.StopBirdCall();
                BirdCall = false;
            }
        }
    }

    public void SetLineOff()
    {
        lineRenderer.positionCount = 0;
    }

    public void Line()
    {
        if (sunRef.alive && Time.timeScale != 0f && !tutorial.IsTimerEnabled())
        {

            // The call starts once per press, and not while the control trail is active.
            if (!BirdCall && !controlPsOn)
            {
                soundmanager.PlayBirdCall();
                BirdCall = true;
            }

            if (sunRef.controlled)
            {

            }
            else
            {
                lineRenderer.positionCount = 2;
                // Tapers from 0.05 at the bird to half the sun's x scale at the sun.
                lineRenderer.SetWidth(0.05f, sunRef.gameObject.transform.localScale.x / 2);

                Vector3 sunPosition = sunRef.transform.localPosition;
                Vector3 birdPosition = transform.localPosition;
                if (!Flipped)
                {
                    // Unflipped, the bird is left of the sun, so the line starts 1.4 to its right;
                    // flipped, it starts 1.4 to its left.
                    birdPosition.x += 1.4f;
                    lineRenderer.SetPosition(0, birdPosition);
                    lineRenderer.SetPosition(1, sunPosition);
                }
                else
                {
                    birdPosition.x -= 1.4f;
                    lineRenderer.SetPosition(0, birdPosition);
                    lineRenderer.SetPosition(1, sunPosition);
                }
            }
        }
        else
        {
            SetLineOff();
        }
    }
}
