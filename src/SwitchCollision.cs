/*
 * Forwards each collision on this object to the IBlock given to SetParent, which must be called
 * before any collision.
 */
using UnityEngine;

public class SwitchCollision : MonoBehaviour {


    IBlock parentBlock;

    void Start()
    {
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        parentBlock.touchMe(coll);
    }

    public void SetParent(IBlock parentBlockParam)
    {
        parentBlock = parentBlockParam;
    }

}
