/*
 * Passes every collider that stays in this trigger, on each physics step, to the GlowingBall on
 * the root object; SunIsIn ignores which collider it was.
 */
using UnityEngine;

public class GlowingBallTrigger : MonoBehaviour
{
    private void Start()
    {
        this.GlowingBallSC = base.transform.root.gameObject.GetComponent<GlowingBall>();
    }

    private void OnTriggerStay2D(Collider2D sun)
    {
        this.GlowingBallSC.SunIsIn(sun);
    }
    

    private GlowingBall GlowingBallSC;
    private GameObject sunRef;
}
