/*
 * Moves a ghost back and forth over its block, alternating walks and pauses of one to five seconds
 * and turning at the block's edges. Initialize must run before the first Update, because GhostMove
 * reads the block found there. Onflag swaps the plain flag for the arrived flag and lights it.
 * During the tutorial the ghost also hides checkpoints once it is past x 30 but short of the
 * trigger.
 */
using UnityEngine;

public class BlackGhost : MonoBehaviour
{
    public float GhostSpeed = 0.02f;
    private float originalGhostSpeed;
    private bool GhostWalk;
    private float WalkDelais;

    private Animator blackGhostAnim;

    private GameObject goMain;

    private GameObject LocalFlag;
    private GameObject LocalFlagArrived;
    private LineLight LocalFlagArrivedlight;

    public GameController gameController;
    private void Awake()
    {
        blackGhostAnim = transform.GetComponent<Animator>();
        blackGhostAnim.cullingMode = AnimatorCullingMode.CullCompletely;
        LocalFlag = transform.GetChild(0).gameObject;
        LocalFlagArrived = transform.GetChild(1).gameObject;
        LocalFlagArrivedlight = LocalFlagArrived.GetComponent<LineLight>();
        GhostSpeed = 0.02f;
        originalGhostSpeed = GhostSpeed;
    }

    public void Initialize()
    {
        // The root's first child is taken as the block's Main, whose centre and width bound the
        // walk.
        goMain = transform.root.GetChild(0).gameObject;
        WalkDelais = Time.time;
        transform.position = new Vector2(goMain.transform.position.x, transform.position.y);
        GhostSpeed = originalGhostSpeed;
        LocalFlag.SetActive(true);
        LocalFlagArrived.SetActive(false);

        // Facing is reset to positive x to match the positive speed restored above, since the two
        // flip together at each edge.
        if (transform.localScale.x < 0)
        {
            transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
        }
    }

    private void Update()
    {
        GhostMove();

        if (gameController != null && gameController.tutorial.isEnabled)
        {
            if (transform.position.x > 30.0f)
            {
                if (transform.position.x < gameController.tutorial.positionTrigger.x)
                {
                    gameController.tutorial.ShowCheckpoints(false);
                }
            }
        }
    }

    public void Onflag(int point)
    {
        LocalFlag.SetActive(false);
        LocalFlagArrived.SetActive(true);
        LocalFlagArrivedlight.setblock();
    }

    public void SetParent(IBlock block)
    {
    }

    private void GhostMove()
    {
        
        if (GhostWalk)
        {
            // Edges are Main's centre plus or minus width / 200, shifted by the ghost's signed
            // scale times 15. With Main at 10, a width of 400 and a scale of 0.05, the right turn
            // is at 11.25 and, after flipping, the left turn at 8.75.
            if (transform.position.x >= goMain.transform.position.x + goMain.transform.localScale.x / 200 - transform.localScale.x * 15)
            {
                transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
                GhostSpeed = GhostSpeed * -1;
            }
            else if (transform.position.x <= goMain.transform.position.x - goMain.transform.localScale.x / 200 - transform.localScale.x * 15)
            {
                transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
                GhostSpeed = GhostSpeed * -1;
            }
            // The step is per frame and scaled by timeScale, so a timeScale of 0 stops it.
            transform.position = new Vector2(transform.position.x + GhostSpeed * Time.timeScale, transform.position.y);

            if (Time.time > WalkDelais)
            {
                GhostWalk = false;
                // Disabling the Animator freezes the walk animation during the pause.
                blackGhostAnim.enabled = false;
                WalkDelais = Time.time + Random.Range(1f, 5f);
            }
        }
        else
        {
            if (Time.time > WalkDelais)
            {
                WalkDelais = Time.time + Random.Range(1f, 5f);
                GhostWalk = true;
                blackGhostAnim.enabled = true;
            }
        }
    }
}
