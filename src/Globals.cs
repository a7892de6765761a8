/*
 * Holds a static first-launch flag, true at startup, and a coroutine that waits a given number of
 * seconds.
 */
using System.Collections;
using UnityEngine;

public static class Globals
{
    public static IEnumerator BlockWait(float time)
    {
        yield return new WaitForSeconds(time);
    }
   

    public static bool firstLaunch = true;
}
