/*
 * Puts a level flag over a parent block and shows its text and animations. SetParent supplies the
 * parent object and collider. Until it runs, Initialize and LateUpdate skip their parent-based
 * steps. While the tutorial is enabled, each frame tells the tutorial whether the sun has passed
 * the block or the flag has moved left of the trigger point.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flag : MonoBehaviour
{
    private IBlock parentBlock;
    private GameObject parentGo;
    private Collider2D blockColl;
    private SpriteRenderer sRender;
    Text textBox;
    public float height;
    public float baseOffset = 1f;
    SpriteRenderer sr;
    Animator flagAnim;
    int level;

    public GameObject sunGo;
    public GameController gameController;

    void Awake()
    {
        // Expects the Text on the first child of the first child.
        textBox = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        flagAnim = transform.GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        height = sr.bounds.size.y;
        sunGo = GameObject.Find("CircleSun");
    }

    public void SetLevel(int paramLevel)
    {
        level = paramLevel;
    }

    public int GetLevel()
    {
        return level;
    }

    public void PlayLight()
    {
        flagAnim.Play("GlowingLight", -1, 0f);
    }

    public void PlayLightStart()
    {
        flagAnim.Play("FlagOnStart", -1, 0f);
    }

    public void Initialize() {
        flagAnim.Play("Flag", -1, 0f);
        if (parentGo)
        {
            // Sets the flag's base offset above the block's collider top. A block at y 2 with
            // height 4 and offset 1 gives y 5.
            transform.position = new Vector2(parentGo.transform.position.x,parentGo.transform.position.y + blockColl.bounds.size.y / 2 + baseOffset);
        }

    }

    void LateUpdate()
    {
        if (parentGo && gameController.tutorial.isEnabled)
        {
            // The block counts as missed once its right edge lies left of the sun, and this check
            // comes before the see-flag one.
            if (parentGo.transform.position.x + blockColl.bounds.size.x / 2 < sunGo.transform.position.x)
            {
                gameController.tutorial.ShowMissed(false);
            }
            else if (transform.position.x < gameController.tutorial.positionTrigger.x)
            {
                gameController.tutorial.ShowSeeFlag(false);
            }
        }
    }

    public void SetText(string txt){
		textBox.text = txt;
	}

    public IBlock GetParent()
    {
        return parentBlock;
    }

    public void SetParent(IBlock parent)
    {
        parentBlock = parent;
        parentGo = parent.GetGameObject();
        transform.parent = parentGo.transform;
        // Only a first position; Initialize later recomputes it in world space.
        transform.localPosition = new Vector3(0, 20, 0);
        blockColl = parentBlock.GetCollider();
    }

}
