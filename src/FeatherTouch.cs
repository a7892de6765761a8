/*
 * Passes any trigger entry on this collider to the Feather component on the root object.
 */
using UnityEngine;

public class FeatherTouch : MonoBehaviour
{

    Feather FeatherSC;

    void Start()
    {
        FeatherSC = transform.root.gameObject.GetComponent<Feather>();
    }

    private void OnTriggerEnter2D()
    {
        this.FeatherSC.CatchFeather();
    }
}
