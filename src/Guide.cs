/*
 * Shows finger-gesture hint objects while the player's target level is below 3. Each frame it
 * hides every hint and clears its flags unless the button is held during running, unpaused play
 * with the sun not under control. Otherwise it shows a one-finger-down hint while the sun particle
 * effect runs, and a one-finger-up hint while held without that effect or the big flame. The
 * two-finger hints appear while the big flame runs. The flags keep a shown hint from being
 * re-applied each frame, and overlevel makes the hide-all on later levels run only once.
 */
using System;
using UnityEngine;

public class Guide : MonoBehaviour
{
    private void Start()
    {
        this.TwofingerOB.SetActive(false);
        this.OnefingerOB.SetActive(false);
        this.OnefingerUpOB.SetActive(false);
        this.OnefingerDownOB.SetActive(false);
        this.TwofingerDownOB.SetActive(false);
        // Needs a scene object named "GameController"; the five hint objects above come from
        // inspector fields and must be assigned.
        this.GC = GameObject.Find("GameController").GetComponent<GameController>();
    }

    private void Update()
    {
        // Levels 0 to 2 get hints; at 3 and above the else branch hides them.
        if (this.GC.userTargetLevel < 3)
        {
            if (this.overlevel)
            {
                this.overlevel = false;
            }
            // Any one of these conditions hides everything, so releasing the button clears all
            // three flags and the next press can choose a hint again.
            if (!Input.GetMouseButton(0) || this.GC.hardPause || this.GC.showingModalWindow || (Time.timeScale == 0f) || !this.GC.gameon || this.GC.sun.controlled)
            {
                this.OnefingerDownOB.SetActive(false);
                this.OnefingerOB.SetActive(false);
                this.OnefingerUpOB.SetActive(false);
                this.OnefingerDown = false;
                this.OnefingerUp = false;
                this.TwofingerOB.SetActive(false);
                this.TwofingerDownOB.SetActive(false);
                this.TwofingerDown = false;
                return;
            }
            // Checked first, so it wins whenever the sun effect is on. While the two-finger hint
            // is showing it stays blocked until a reset.
            if (this.GC.sun.sunPsOn && !this.OnefingerDown && !this.TwofingerDown)
            {
                this.OnefingerDownOB.SetActive(true);
                this.OnefingerOB.SetActive(true);
                this.OnefingerUpOB.SetActive(false);
                this.OnefingerDown = true;
                this.OnefingerUp = false;
                return;
            }
            if (Input.GetMouseButton(0) && !this.GC.sun.sunPsOn && !this.OnefingerUp && !this.GC.sun.bigFlamePsOn)
            {
                this.OnefingerOB.SetActive(true);
                this.OnefingerDownOB.SetActive(false);
                this.OnefingerUpOB.SetActive(true);
                this.OnefingerUp = true;
                this.OnefingerDown = false;
                this.TwofingerDown = false;
                this.TwofingerOB.SetActive(false);
                this.TwofingerDownOB.SetActive(false);
                return;
            }
            // The one-finger flags are cleared here. If the big flame stops while the button is
            // still held and the sun effect is off, the branch above fires again and the
            // one-finger-up hint returns.
            if (this.GC.sun.bigFlamePsOn && !this.TwofingerDown)
            {
                this.OnefingerOB.SetActive(false);
                this.OnefingerDownOB.SetActive(false);
                this.OnefingerUpOB.SetActive(false);
                this.OnefingerDown = false;
                this.OnefingerUp = false;
                this.TwofingerDown = true;
                this.TwofingerOB.SetActive(true);
                this.TwofingerDownOB.SetActive(true);
            }
        }
        else if (!this.overlevel)
        {
            this.overlevel = true;
            this.OnefingerDownOB.SetActive(false);
            this.OnefingerOB.SetActive(false);
            this.OnefingerUpOB.SetActive(false);
            this.OnefingerDown = false;
            this.OnefingerUp = false;
            this.TwofingerOB.SetActive(false);
            this.TwofingerDownOB.SetActive(false);
            this.TwofingerDown = false;
        }
    }
    

    private GameController GC;
    private bool overlevel;
    private bool OnefingerUp;
    private bool OnefingerDown;
    private bool TwofingerDown;
    public GameObject OnefingerOB;
    public GameObject OnefingerUpOB;
    public GameObject OnefingerDownOB;
    public GameObject TwofingerOB;
    public GameObject TwofingerDownOB;
}
