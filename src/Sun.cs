/*
 * Runs a physics-driven sun in 2D. While the mouse button is held, FixedUpdate picks a direction
 * from the screen half that was clicked, brakes horizontal motion, pushes the sun down and grows
 * it as it falls, and switches flame particles and sounds. When the button is released, the sun is
 * pushed steadily in the last direction. The *_root handlers apply bounce impulses and count newly
 * touched blocks, which earn steering fuel. They also kill the sun after it stays slow in contact
 * too long or stays underwater too long. Steering (controlled), feather and back modes all change
 * the shared currentGravityScale counter and the direction field, and Die and Reset undo them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Sun : MonoBehaviour
{

	#region PUBLIC STATIC VARIABLES
	/// <summary>
	/// Bounds for localScale.x. Grow adds SizeInc per call, and Shrink removes three times SizeInc.
	/// </summary>
	public float MaxSize;
	public float MinSize;
	public float SizeInc;

	/// <summary>
	/// Bounciness written to the collider's shared material by Reset. Start copies it to
	/// baseBounce, which StopBigFlame restores.
	/// </summary>
	public float bounce = 1;
	/// <summary>
	/// If the sun falls below this y while alive, FixedUpdate moves it to (0, 20, 0).
	/// </summary>
	public float ylimit = -6;
	public float stepBounce = .09f;
	public float xSpeed = 2;
	public float xSpeedSlowMult = 1;
    /// <summary>
    /// Either +1 or -1, and it multiplies the horizontal force. BackSun saves it in
    /// previousDirection and forces -1, and resetBack restores it.
    /// </summary>
    int direction = 1;
	int previousDirection = 1;
	public float xSpeedMax = 5f;
	/// <summary>
	/// Multiplies xSpeed while the button is held, at half strength when |velocity.x| is under 0.5.
	/// </summary>
	public float precisionForce = 5;
	public float slowDownFactor = 30;
    /// <summary>
    /// Above this height, while the sun is rising, FixMaxAltitude pushes it down in proportion to
    /// the excess height over altitudeSlowdownHeight.
    /// </summary>
    public float maxAltitude = 40f;
    float altitudeSlowdownHeight = 5;
    public float altitudeSlowdownForce = 5;

	public bool alive = true;
	public Vector2 startPosition=new Vector2(0,45);

    public float downForce = 2;
    /// <summary>
    /// Seconds of slow movement while in contact before the sun dies.
    /// </summary>
    public float stoppedTimeout = 5;
    public float drownTime = 5;

    public float controlForce = 5f;
    public float controlTopSpeed = 6f;

    public float controlExtraTopSpeed = 10f;


    /// <summary>
    /// Counter that steering (-1), feather (-0.9) and their ends (+1, +0.9) adjust. rb.gravityScale
    /// is always this value clamped to 0..1. ResetBirdControl sets it to 1.
    /// </summary>
    float currentGravityScale;

    public float controlTimePerFuelUnit = 1;
    public int featherTime = 15;
    public float controlExtraForce = 15;

    public bool FeatherOn = false;
    public bool BackOn = false;
    public bool BackReserveOn = false;

    /// <summary>
    /// The last two FixedUpdate positions, with [0] the newest.
    /// </summary>
    Vector2[] prevPosition = new Vector2[2];
    public Vector2 lastFixedVelocity;

    /// <summary>
    /// Counts down while the sun is underwater and is reset by ResetDrown.
    /// </summary>
    float currentDrownTime = 5;

    /// <summary>
    /// Cap on steering fuel that block touches can add.
    /// </summary>
    public float maxControlTime = 10;


    #endregion

    #region PUBLIC NON-STATIC VARIABLES
    /// <summary>
    /// Set in Start when the device reports touch pressure. It enables the pressure path in
    /// ExtraForceIsOn.
    /// </summary>
    bool forceTouchSupport = false;

    /// <summary>
    /// Fraction of maximumPossiblePressure that a touch must exceed to turn on extra force.
    /// </summary>
    public float pressureThreshold = 0.7f;
    /// <summary>
    /// Multiples of downForce added downward during extra force. The Up value applies while rising
    /// and the Down value while falling.
    /// </summary>
    public float pressureExtraForceMultUp = 0.7f;
    public float pressureExtraForceMultDown = 0.05f;
    /// <summary>
    /// Multiplies the horizontal braking force while extra force is on.
    /// </summary>
    public float pressureXSlowMult = 2f;
    /// <summary>
    /// Subtracted from the horizontal force while back mode is on. backForcePressure is used
    /// instead while the big flame plays.
    /// </summary>
    public float backForce = 8f;
    public float backForcePressure = 4f;

    public ParticleSystem PurpleTail;
    ParticleSystem.ShapeModule ShapeTail;
    public LineRenderer BirdLine;

    bool Touching = false;

    /// <summary>
    /// Radii and sizes cached in Start so that StartSize can restore them after resizing.
    /// </summary>
    float ShapeTailIniSize;
    float BigFlameTailIniSize;
    float FlameTailIniSize;

    float sunPsIniSize = 0;
    public ParticleSystem sunPs = null;
    public ParticleSystem Flame = null;
    ParticleSystem.ShapeModule FlameTail;
    public ParticleSystem Water = null;
    public ParticleSystem Smoke = null;
    public ParticleSystem BigFlame = null;
    ParticleSystem.ShapeModule BigFlameTail; // shape bigflame to adjust to different sun sizes

    public Color OverStartColor;

    public ParticleSystem Trail = null;

    public ParticleSystem FeatherPS = null;

    float highestJump = 0;
    public Text scoreText;
    public int scoreValue = 0;
    public float jumpForce;
    public Rigidbody2D rb;
    public float sizespeed = 0;

    Collider2D selfColl;
    Collider2D destroyColl;
    SunDestroyTrigger destroyTriggerLogic;
    #endregion

    #region PRIVATE STATIC VARIABLES
    /// <summary>
    /// Largest x reached while alive and the game is on, returned by GetFarthest.
    /// </summary>
    float xFarthest = 0;
    #endregion

    #region PRIVATE NON-STATIC VARIABLES
    GameController gameController = null;
    GameObject scoreBox = null;
    GameObject bird = null;
    TrailRenderer TrailRenderer = null;
    Color StartColor;


    public float curXSpeed = 0;
    float ColorSpeed;
    public float ColorSpeedInc = 0;
    public SpriteRenderer OverSR = null;
    public GameObject OverGO = null;
    IEnumerator FeatherCoroutine;
    IEnumerator BackCoroutine;

    Color GlowBigSRColor;
    Color GlowBigSRColor2;
    GameObject audioplayer;
    AudioManage soundmanager;
    public Vector3 birdStartOffset;
    Bird birdLogic;
    float BaseDrag;
    float baseBounce;
    #endregion

    #region PUBLIC STATIC METHODS
    #endregion

    #region PUBLIC NON-STATIC METHODS

    /// <summary>
    /// blockTouchCount must exceed this before a new block touch earns one unit of fuel.
    /// </summary>
    public int controlTouchCountTrigger;

    public bool controlled;

    /// <summary>
    /// These flags track particle state so that Play and Stop run only on changes.
    /// </summary>
    public bool sunPsOn = false;
    public bool bigFlamePsOn = false;

    Animator animator = null;
    // Use this for initialization
    void Start()
    {
        // Looks up scene objects by name, so "GameController", "AudioPlayer", "Points" and "Over"
        // must exist when Start runs.
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        audioplayer = GameObject.Find("AudioPlayer");
        soundmanager = (AudioManage)audioplayer.GetComponent(typeof(AudioManage));
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        scoreBox = GameObject.Find("Points");
        scoreText = scoreBox.GetComponent<Text>();
        OverGO = GameObject.Find("Over");

        OverSR = OverGO.GetComponent<SpriteRenderer>();

        // Unity shape modules are handles to their particle systems, so later radius writes to
        // these cached copies change the live systems.
        ShapeTail = PurpleTail.shape;
        BigFlameTail = BigFlame.shape;
        FlameTail = Flame.shape;

        ShapeTailIniSize = ShapeTail.radius;
        BigFlameTailIniSize = BigFlameTail.radius;
        FlameTailIniSize = FlameTail.radius;
        sunPsIniSize = sunPs.startSize;

        animator = gameObject.GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        BaseDrag = rb.drag;
        baseBounce = bounce;
        // The child "BounceTrigger" circle collider. SetBounce edits its shared material, so every
        // collider that uses that material sees the change.
        selfColl = transform.Find("BounceTrigger").GetComponent<CircleCollider2D>();
        rb.velocity = new Vector2(xSpeed, 0);
        stoppedTimeoutCurrent = stoppedTimeout;
        currentDrownTime = drownTime;

        // Both loops run for the component's lifetime and refresh the averages every 0.1 s.
        StartCoroutine(PositionsLoop());
        StartCoroutine(VelocitiesLoop());
        if (Input.touchPressureSupported)
        {
            forceTouchSupport = true;
            Debug.Log("------------------- touch supported!!!!!!!");
        }
    }

    /// <summary>
    /// Awake runs before any Start, so birdLogic is ready for Start, Reset and collision calls.
    /// </summary>
    void Awake(){
        bird = GameObject.Find("Bird");
        birdLogic = bird.GetComponent<Bird>();
    }



    List<Vector3> lastPositions=new List<Vector3>();
    List<Vector3> lastVelocities=new List<Vector3>();

    /// <summary>
    /// Samples velocity every 0.1 s. Because the oldest sample is removed only when there are more
    /// than 8, the window settles at 9 samples, about 0.9 s. Averaging magnitudes differs from
    /// averaging vectors: samples (2,0) and (-2,0) give avgVelMagnitude 2 but avgVelocity (0,0,0).
    /// </summary>
    IEnumerator VelocitiesLoop()
    {
        lastVelocities.Add(rb.velocity);
        int count=0;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if( lastVelocities.Count>8){
                lastVelocities.RemoveAt(0);
            }
            lastVelocities.Add(rb.velocity);
            count=0;
            avgVelMagnitude = 0;
            avgVelocity.Set(0,0,0);
            foreach (Vector3 vel in lastVelocities)
            {
                avgVelMagnitude+=vel.magnitude;
                avgVelocity += vel;
                count++;
            }
            avgVelMagnitude = avgVelMagnitude / count;
            avgVelocity = avgVelocity / count;
        }
    }

    /// <summary>
    /// Keeps the same 9-sample, 0.1 s window for transform.position and stores the mean in avgPos.
    /// </summary>
    IEnumerator PositionsLoop()
    {
        lastPositions.Add(transform.position);
        int count=0;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (lastPositions.Count > 8)
            {
                lastPositions.RemoveAt(0);
            }
            lastPositions.Add(transform.position);
            avgPos.Set(0, 0, 0);
            count = 0;
            foreach (Vector3 pos in lastPositions)
            {
                avgPos += pos;
                count++;
            }
            avgPos = avgPos / count;
        }
    }

    /// <summary>
    /// Returns the latest cached mean, which is zero until the first 0.1 s tick.
    /// </summary>
    public Vector3 GetAvgPos(){
        return avgPos;
    }

    public float GetAvgVelMagnitude()
    {
        return avgVelMagnitude;
    }

    public Vector3 GetAvgVel()
    {
        return avgVelocity;
    }

    public void FixBirdPos(){
        birdLogic.SetPos(transform.position + birdStartOffset);
    }


	Vector3 avgPos;
    Vector3 avgVelocity;
    float avgVelMagnitude;

    bool underwater;

    /// <summary>
    /// Only a live sun starts drowning. The water object's instance id is stored so that leaving a
    /// different water object does not reset the countdown.
    /// </summary>
    public void OnTriggerEnter2D_root(Collider2D coll)
    {
        if (alive && coll.gameObject.name == "Water")
        {
            underwater = true;
            Water.Play();
            lastTriggeredBlock = coll.gameObject.GetInstanceID();
        }
    }

    int lastTriggeredBlock=0;

    public void OnTriggerExit2D_root(Collider2D coll)
    {
        if (coll.gameObject.name == "Water" && coll.gameObject.GetInstanceID() == lastTriggeredBlock)
        {
            ResetDrown();
            Water.Stop();
        }
        // Any trigger exit, water or not, restores the full stop timeout.
        stoppedTimeoutCurrent = stoppedTimeout;
    }

    /// <summary>
    /// Touching stays true until OnCollisionExit2D_root clears it, and it blocks Grow.
    /// </summary>
    void OnCollisionStay2D(Collision2D coll)
    {
        OnCollisionStay2D_root(coll);
        Touching = true;
    }

    float stoppedTimeoutCurrent;
	/// <summary>
	/// A one-element buffer, so GetContacts copies at most the first contact without allocating a
	/// new array each step.
	/// </summary>
	ContactPoint2D[] contacts = new ContactPoint2D[1];


	public void OnCollisionStay2D_root(Collision2D coll)
	{
        if (alive)
        {
            int numContacts = coll.GetContacts(contacts);
            if (numContacts == 0)
            {
                return;
            }
            // A normal with |x| ≤ 0.05 means a near-horizontal surface. The sun then gets half a
            // jump impulse on every physics step of contact.
            if (contacts[0].normal.x <= 0.05f && contacts[0].normal.x >= -0.05f)
            {
                rb.AddForce(new Vector2(0, jumpForce / 2), ForceMode2D.Impulse);
            }

            // Speed below 1.5 drains the timeout by one physics step. Speeding up does not refill
            // it; only a trigger exit or the resulting death does, so slow spells add up.
            if (rb.velocity.magnitude < 1.5f)
            {
                stoppedTimeoutCurrent -= Time.fixedDeltaTime;
                if (stoppedTimeoutCurrent < 0)
                {
                    // The first stop death shows a tutorial instead of reloading the scene.
                    if (gameController.tutorial.CanShowFirstDeathStop())
                    {
                        gameController.tutorial.ShowFirstDeathStopDelay();
                    }
                    else
                    {
                        gameController.reloadScene(2);
                    }
                    Die();
                    stoppedTimeoutCurrent = stoppedTimeout;
                }
            }

        }

	}

	/// <summary>
	/// A full upward jump impulse on leaving a surface. This is the main bounce.
	/// </summary>
	public void OnCollisionExit2D_root(Collision2D coll)
	{
		rb.AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
		Touching = false;
	}

    /// <summary>
    /// Called before the increment, so the tutorial appears when fuel is already at 4 or more and a
    /// new unit is earned.
    /// </summary>
    public void CheckBirdControlTutorial()
    {
        if (currentControlTime >= 4)
        {
            gameController.tutorial.ShowBirdControlDelay();
            gameController.SaveTutorialPrefs();
        }
    }
    /// <summary>
    /// The block component is read from the collider's root object. Each block counts once through
    /// its touched flag. Example: with controlControlTouchCountTrigger 3, the fourth new block
    /// makes blockTouchCount 4 &gt; 3, adds one fuel unit and resets the count. The count is also
    /// reset when fuel is already at maxControlTime. "LightCube(Clone)" blocks never earn fuel.
    /// </summary>
    public void OnCollisionEnter2D_root(Collision2D coll){
        if (alive)
        {
            IBlock touchedBlock = coll.transform.root.GetComponent<IBlock>();
            touchedBlock.touchMe(coll);

            gameController.tutorial.ShowBounce(false);
            if (!touchedBlock.GetTouched())
            {
                touchedBlock.SetTouched(true);
                gameController.IncBlockTouchCount();

                

                if (touchedBlock.GetRootGO().name != "LightCube(Clone)" && gameController.blockTouchCount > controlTouchCountTrigger)
                {
                    if (currentControlTime < maxControlTime)
                    {
                        CheckBirdControlTutorial();
                        currentControlTime++;    
                    }

                    gameController.blockTouchCount = 0;
                    birdLogic.SetFuelIndicator(currentControlTime, true);

                    if(currentControlTime > 0){
                        SunShowControlButton();
                    }

                }

            }
            // Every collision except with "WaterFloor" plays the impact flame.
            if (coll.gameObject.name != "WaterFloor")
            {
                Flame.Play();
            }
        }
        else
        {
            // A dead sun only plays a bounce sound.
            soundmanager.PlayDeadBounce();
        }

    }


    public void SunShowControlButton()
    {
        gameController.ShowControlButton();
    }

    public float GetFarthest()
    {
        return xFarthest;
    }

    /// <summary>
    /// Per-frame drown countdown. Die sets alive to false, so the reload and death happen once.
    /// </summary>
    void Update()
    {
        if (alive && underwater)
        {
            currentDrownTime -= Time.deltaTime;
            if (currentDrownTime<0)
            {
                gameController.reloadScene(2);
                Die();
            }
        }
    }

    private void ResetDrown(){
        underwater = false;
        currentDrownTime = drownTime;
    }
   
    public float currentControlTime;

    /// <summary>
    /// While the button is held, gravity is zeroed, drag is set to 1.5 and fuel drains by real
    /// time, or at half rate below one unit (0.8 fuel lasts 1.6 s). The sun is pushed toward the
    /// pointer. Its speed is capped at controlTopSpeed, or at controlExtraTopSpeed with the
    /// feather.
    /// </summary>
    void BirdControl()
    {
        if (Input.GetMouseButton(0))
        {
            rb.gravityScale = 0;
            rb.drag = 1.5f;
            if(currentControlTime<1){
                currentControlTime = Mathf.Max(currentControlTime - Time.fixedDeltaTime/2, 0);
            }else{
                currentControlTime = Mathf.Max(currentControlTime - Time.fixedDeltaTime, 0);
            }
            birdLogic.SetFuelIndicator(currentControlTime,true);
            if (currentControlTime <= 0)
            {
                StopBirdControl();    
            }
          


            Vector3 mousePos3D = Input.mousePosition;
			// Sets z to the camera's distance from the z = 0 plane, so ScreenToWorldPoint returns
			// the pointer's position on that plane.
			mousePos3D.z = -Camera.main.transform.position.z;
			Vector2 mousePoint = Camera.main.ScreenToWorldPoint( mousePos3D );

            float auxControlForce = controlForce;

            if(FeatherOn){
                auxControlForce += controlExtraForce;
                if (rb.velocity.magnitude > controlExtraTopSpeed)
                {
                    rb.velocity = rb.velocity.normalized * controlExtraTopSpeed;
                }
            }
            else if (rb.velocity.magnitude > controlTopSpeed)
            {
                rb.velocity = rb.velocity.normalized * controlTopSpeed;
            }

			rb.AddForce((mousePoint-rb.position).normalized*auxControlForce);
        }

    }

	/// <summary>
	/// Grows only when out of contact. The size check comes before the add, so the scale can exceed
	/// MaxSize by up to SizeInc. The flame particle size follows at 1.5 times the scale.
	/// </summary>
	public void Grow()
	{
		if (!Touching)
        {
            if (gameObject.transform.localScale.x < MaxSize)
            {
                gameObject.transform.localScale = new Vector2(gameObject.transform.localScale.x + SizeInc, gameObject.transform.localScale.y + SizeInc);
                sunPs.startSize = gameObject.transform.localScale.x * 1.5f;
                if(FeatherOn){
                    FeatherPS.startSize = gameObject.transform.localScale.x /2;
                }
            }

		}
	}

	/// <summary>
	/// Can end up to 3 × SizeInc below MinSize for the same reason. The feather particles are
	/// resized only while their size is above 1.
	/// </summary>
	public void Shrink()
	{
        if (gameObject.transform.localScale.x > MinSize)
        {
            gameObject.transform.localScale = new Vector2(gameObject.transform.localScale.x - SizeInc*3, gameObject.transform.localScale.y - SizeInc*3);

            sunPs.startSize = gameObject.transform.localScale.x * 1.5f;
            if(FeatherOn && FeatherPS.startSize>1){
                FeatherPS.startSize = gameObject.transform.localScale.x / 2;
            }

        }
	}

	public void FullSize()
    {
        gameObject.transform.localScale = new Vector2(MaxSize, MaxSize);
        ShapeTail.radius = MaxSize;
	}


    /// <summary>
    /// Writes to the shared physics material, not to a per-object copy.
    /// </summary>
    void SetBounce( float newBounce )
    {
        selfColl.sharedMaterial.bounciness = newBounce;
    }

    public void StartSize(){
        gameObject.transform.localScale = new Vector2(MinSize,MinSize);
        ShapeTail.radius = ShapeTailIniSize;
        BigFlameTail.radius = BigFlameTailIniSize;
        sunPs.startSize = sunPsIniSize;
		BirdLine.SetWidth(0.05f, 0.25f);
        FeatherPS.startSize = 1;
    }

    public void StopFlame(){
        sunPsOn = false;
        sunPs.Stop();
        soundmanager.Stopflame();
    }

    public void StopBigFlame(){
        bigFlamePsOn = false;
        BigFlame.Stop();
        soundmanager.StopPowerFlame();
        SetBounce(baseBounce);
    }

    /// <summary>
    /// Extra force turns on in three cases: left mouse button together with right button or Space;
    /// a pressure touch on a device without stylus support; or a stylus touch. Each touch case
    /// needs the normalized pressure above pressureThreshold. For example, pressure 0.8 of a
    /// maximum of 1.0 exceeds 0.7.
    /// </summary>
    public bool ExtraForceIsOn()
    {
        bool mouseOption = Input.GetMouseButton(0) && (Input.GetMouseButton(1) || Input.GetKey(KeyCode.Space));
        bool mobileOption = forceTouchSupport && Input.touchCount > 0 && !Input.stylusTouchSupported;
        bool legacyStylusOption = Input.stylusTouchSupported && Input.touchCount > 0 && Input.GetTouch(0).type == TouchType.Stylus;
        if (((mobileOption || legacyStylusOption) && Input.GetTouch(0).pressure / Input.GetTouch(0).maximumPossiblePressure > pressureThreshold) || mouseOption)
        {
            return true;
        }
        else
        {
            return false;
        }       
    }

    private void FixedUpdate()
    {
        // A dead sun shrinks on every physics step until it reaches MinSize.
        if (!alive)
        {
            Shrink();
        }

        if (alive && gameController.gameon)
        {
            lastFixedVelocity = rb.velocity;

            prevPosition[1] = prevPosition[0];
            prevPosition[0] = rb.position;

            if (transform.position.x > xFarthest)
            {
                xFarthest = transform.position.x;
            }
            // This local variable, not the public curXSpeed field, carries the horizontal force
            // through the rest of the step.
            float curXSpeed = xSpeed * direction;
            Vector2 force = new Vector2(0, 0);

            if (Input.GetMouseButton(0))
            {

                if (!BackOn)
                {
                    // Pressing in the left half of the screen steers left. Back mode keeps
                    // direction locked at -1.
                    if (Input.mousePosition.x < Screen.width / 2)
                    {
                        direction = -1;
                    }
                    else
                    {
                        direction = 1;
                    }
                }

                // Steering replaces all other input handling. The return also skips the final
                // AddForce and the ylimit check.
                if(controlled){
                    StopFlame();
                    BirdControl();
                    FixMaxAltitude();
                    return;
                }

                float auxDownForce = 0;

                // Falling adds downward force and grows the sun, unless the big flame is playing.
                if(rb.velocity.y<0){
                    auxDownForce = -downForce;
                    if (!bigFlamePsOn)
                    {
                        Grow();
                    }

                    if (!sunPsOn && !bigFlamePsOn)
                    {
                        sunPsOn = true;
                        sunPs.Play();
                        soundmanager.Playflame();
                    }
                }
                else if (sunPsOn)
                {
                    StopFlame();
                }

                // Example: with xSpeed 2 and precisionForce 5, the force magnitude is 5 when |vx|
                // < 0.5 and 10 otherwise.
                if (rb.velocity.x < .5f && rb.velocity.x > -.5f)
                {
                    curXSpeed *= precisionForce / 2;
                }
                else
                {
                    curXSpeed *= precisionForce;
                }

                bool  extraForceOn = ExtraForceIsOn();

                // Example with downForce 2: falling gives -2 - 0.05 × 2 = -2.1, and rising gives
                // -0.7 × 2 = -1.4. The big flame also shrinks the sun and replaces the normal
                // flame.
                if ( extraForceOn )
                {
                    if (rb.velocity.y < 0)
                    {
                        auxDownForce -= pressureExtraForceMultDown * downForce;
                    }
                    else{
                        auxDownForce -= pressureExtraForceMultUp * downForce;
                    }
                    curXSpeed *= pressureXSlowMult;
                    Shrink();
                    if (!bigFlamePsOn)
                    {
                        bigFlamePsOn = true;
                        BigFlame.Play();
                        BigFlameTail.radius = BigFlameTailIniSize - SizeInc / 4;
                        soundmanager.PlayPowerFlame();
                        StopFlame();
                    }

                }
                else if (bigFlamePsOn)
                {
                    StopBigFlame();
                }

                if(BackOn){
                    if(bigFlamePsOn){
                        // direction is -1 in back mode, so the force is -xSpeed minus the back
                        // force, for example -2 - 8 = -10.
                        rb.AddForce(new Vector2(xSpeed * direction - backForcePressure,0));
                    }
                    else{
                        rb.AddForce(new Vector2(xSpeed * direction - backForce, 0));
                    }
                }

                // curXSpeed already holds direction, so curXSpeed × direction is always positive.
                // This force therefore always opposes the current horizontal velocity, whichever
                // side was pressed. Example: vx 3 with direction -1 gives -(-10)(-1) = -10.
                if (rb.velocity.x > 0)
                {
                    rb.AddForce(new Vector2(-curXSpeed * direction * xSpeedSlowMult, auxDownForce));
                }
                else
                {
                    rb.AddForce(new Vector2(curXSpeed * direction * xSpeedSlowMult, auxDownForce));
                }


            }
            else
            {

                // Releasing the button restores drag and the clamped gravity counter and stops
                // both flames.
                rb.drag =  BaseDrag;
                rb.gravityScale = Mathf.Clamp( currentGravityScale , 0, 1 );

                if (sunPsOn)
                {
                    sunPsOn = false;
                    sunPs.Stop();
                    soundmanager.Stopflame();
                }

                if (bigFlamePsOn)
                {
                    StopBigFlame();
                }

                // Without the button, the sun is pushed by xSpeed in the last chosen direction.
                force.x = curXSpeed;

                if (controlled)
                {
                    force.x = 0;
                    force.y = 0;
                }

            }

            rb.AddForce(force);

            if (transform.position.y < ylimit)
            {
                transform.position = new Vector3(0, 20, 0);
            }

            FixMaxAltitude();

        }

        // Runs even when the sun is dead or the game is off.
        if(transform.position.y>highestJump){
            
            highestJump = transform.position.y;
        }
    }

    /// <summary>
    /// Example: at y 45 with maxAltitude 40, altitudeSlowdownHeight 5 and force 5, the sun receives
    /// -5 × (5 / 5) = -5 while rising. Falling sets no limit.
    /// </summary>
    void FixMaxAltitude(){
        if (transform.position.y >= maxAltitude)
        {
            if (rb.velocity.y > 0)
            {
                rb.AddForce(new Vector2(0, -altitudeSlowdownForce * ((transform.position.y - maxAltitude) / (altitudeSlowdownHeight))));
            }
        }
    }

    public void Launch()
    {
        rb.isKinematic = false;
        alive = true;
        gameController.HideShare();
    }

    /// <summary>
    /// Freezes the sun as kinematic at startPosition and restores bounce, drag, animation,
    /// particles and size. Launch later makes it dynamic again.
    /// </summary>
    public void Reset()
    {
        transform.position = startPosition;

        ResetBirdControl();
        FixBirdPos();

        rb.isKinematic = true;
        rb.velocity = new Vector2(0, 0);

        SetBounce( bounce );

        selfColl.enabled = true;

        rb.drag = BaseDrag;
        animator.Play("Base", -1, 0f);
        Smoke.Stop();
        BigFlame.Stop();
        Trail.Play();
        StartSize();
    }

    /// <summary>
    /// Stops every loop, sound and mode so that none carries across a scene change.
    /// </summary>
    public void BeforeSceneSwitch(){
        StopBirdControl();
        StopBigFlame();
        sunPs.Stop();
		soundmanager.Stopflame();
        StopWater();
    }

    void StopWater(){
        soundmanager.StopWater();
        ResetDrown();
        Water.Stop();
    }

    /// <summary>
    /// Clears drowning, steering, flames, feather and back mode, and sets alive to false. Then it
    /// switches to the death animation and smoke, shows sharing and removes a life. Bounciness
    /// drops to 0.2 for the dead sun.
    /// </summary>
    public void Die()
    {
        ResetDrown();
        
        StopBirdControl();

        OverStartColor = OverSR.color;
        OverSR.enabled = true;

        StopBigFlame();
        sunPs.Stop();
        Trail.Stop();
        soundmanager.Stopflame();
        Water.Stop();
        alive = false;
        SetBounce(0.2f);


        selfColl.enabled = false;
        selfColl.enabled = true;

        BirdLine.SetWidth(0.05f, 0.25f);
        soundmanager.PlayDie();

        Flame.Clear();
        Flame.Stop();
        if(FeatherOn){
            StopFeather();
        }
		if (BackOn)
        {
            resetBack();
        }
		animator.Play("Sun", -1, 0f);
        Smoke.Play();
        gameController.ShowShare();
        gameController.DecLives();
    }

    /// <summary>
    /// Calling resetBack first when back mode is already on restores the real direction before it
    /// is saved again. The 10-second timer then restarts from full.
    /// </summary>
    public void BackSun()
    {
        if (BackOn || !alive)
        {
            resetBack();
        }
        soundmanager.PlayActivateBack();
		previousDirection = direction;
		direction = -1;
        BackCoroutine = BackSunTimeStart(10);
        StartCoroutine(BackCoroutine);
		if (FeatherOn)
        {
			animator.Play("SunBackPlusFeather", -1, 0f);
		}
		else
        {
			animator.Play("SunBack", -1, 0f);
		}
		BackOn = true;
    }

	/// <summary>
	/// Waits while the game is paused. It then counts the time down only while the sun is not
	/// steered, and pauses the back sound during steering.
	/// </summary>
	IEnumerator BackSunTimeStart(float waittime)
    {
        bool SoundPaused = false;
        while (Time.timeScale == 0)
        {
            yield return null;
        }
        while(controlled || waittime>0)
        {
            if(!controlled){
                waittime -= Time.deltaTime;
                if(SoundPaused){
                    gameController.soundManager.PauseBACK(false);
                    SoundPaused = false;
                }

            }else{
                if(!SoundPaused){
                    gameController.soundManager.PauseBACK(true);
                    SoundPaused = true;
                }
            }

            yield return null;
        }
        resetBack();
    }

	/// <summary>
	/// Does nothing until a back timer has started. BackCoroutine is not cleared, so each later
	/// call again restores previousDirection and the animation.
	/// </summary>
	public void resetBack()
    {
        if (BackCoroutine != null)
        {
            StopCoroutine(BackCoroutine);
            direction = previousDirection;
            if (FeatherOn)
            {
                animator.Play("SunFeather", -1, 0f);
            }
            else
            {
                animator.Play("Base", -1, 0f);
            }
            if (!alive) soundmanager.StopActivateBack();
            BackOn = false;
            BackReserveOn = false;
        }

	}

    /// <summary>
    /// Sets the gravity counter to 1 outright, unlike StopBirdControl, which only adds 1.
    /// </summary>
    void ResetBirdControl()
    {
            currentGravityScale = 1;
            rb.gravityScale = currentGravityScale;
            rb.drag = BaseDrag;
            controlled = false;
            gameController.HideControlButton();
            birdLogic.SetControl(false);
            birdLogic.ResetFuelIndicator();
            currentControlTime = 0;
    }

    /// <summary>
    /// Adds back the 1 that StartBirdControl took, so feather changes made in between stay in the
    /// counter. Fuel is emptied.
    /// </summary>
    void StopBirdControl()
    {
        gameController.HideControlButton();
        birdLogic.SetControl(false);
        birdLogic.ResetFuelIndicator();
        currentControlTime = 0;

        currentGravityScale++;
        rb.gravityScale = Mathf.Clamp(currentGravityScale,0,1);
        rb.drag = BaseDrag;
        controlled = false;
        birdLogic.StopControlAnim();
    }

    /// <summary>
    /// While paused, steering starts only when no window is open or the open one is "BirdControl".
    /// That window is closed and the game resumes.
    /// </summary>
    public void StartBirdControl()
    {
        
        if (gameController.GameIsPaused())
        {
            GameObject currentWindow = gameController.GetCurrentWindow();
            if (currentWindow != null && currentWindow.name == "BirdControl")
            {
                gameController.CloseAllWindowsAndResume();
            }
            else if (currentWindow != null && currentWindow.name != "BirdControl")
            {
                return;
            }
        }

        gameController.soundManager.PlayPressControl();

        birdLogic.SetControl(true);
        birdLogic.SetFuelIndicator(currentControlTime, true);
        gameController.HideControlButton();

        currentGravityScale--;
        rb.gravityScale = Mathf.Clamp(currentGravityScale, 0, 1);

        controlled = true;

        birdLogic.StartControlAnim();
    }

    public void ToggleControlled()
    {
        if(!controlled){
            StartBirdControl();
        }
        else
        {
            StopBirdControl();
        }
    }


    /// <summary>
    /// Ends a running feather first so that 0.9 is not subtracted twice. Example: counter 1 → 0.1
    /// gives gravity 0.1 for featherTime seconds.
    /// </summary>
    public void LightSun()
    {
        if (FeatherOn)
        {
            StopFeather();
        }
        soundmanager.PlayFeather(); 
        FeatherPS.startSize = gameObject.transform.localScale.x / 2;
        currentGravityScale += -0.9f;
        rb.gravityScale = Mathf.Clamp(currentGravityScale, 0, 1);
        FeatherOn = true;
		if (BackOn)
        {
			animator.Play("SunBackPlusFeather", -1, 0f);
		}
		else
        {
			animator.Play("SunFeather", -1, 0f);
		}


        

        FeatherCoroutine = FeatherTimeStart( featherTime );

        StartCoroutine(FeatherCoroutine);
    }

    public void StopFeather()
    {
        StopCoroutine(FeatherCoroutine);
        if(!alive){
            soundmanager.StopFeather();
        }
        currentGravityScale += 0.9f;
        rb.gravityScale = Mathf.Clamp(currentGravityScale, 0, 1);

        FeatherOn = false;
		if (BackOn)
        {
            animator.Play("SunBack", -1, 0f);
        }
        else
        {
            animator.Play("Base", -1, 0f);
		}
    }

	/// <summary>
	/// Waits out any pause, then waits featherTime seconds of scaled time before StopFeather
	/// restores the 0.9.
	/// </summary>
	IEnumerator FeatherTimeStart(int waittime)
    {
        while (Time.timeScale == 0)
        {
            yield return null;
        }
		yield return new WaitForSeconds(waittime);
        StopFeather();
	}
    #endregion

    #region PRIVATE STATIC METHODS
    #endregion

    #region PRIVATE NON-STATIC METHODS
    #endregion
}
