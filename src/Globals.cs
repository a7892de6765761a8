using System.Collections;
using UnityEngine;

public static class Globals
{
    // Methods

    public static IEnumerator BlockWait(float time)
    {
        yield return new WaitForSeconds(time);
    }
   

    // Fields
    public static bool firstLaunch = true;
}
