/*
 * Holds no state, and its Start is empty, so the component adds no behaviour beyond being present
 * on its object.
 */
using UnityEngine;

public class SunDestroyTrigger : MonoBehaviour
{

	#region PUBLIC STATIC VARIABLES
	#endregion

	#region PUBLIC NON-STATIC VARIABLES
	#endregion

	#region PRIVATE STATIC VARIABLES
	#endregion

	#region PRIVATE NON-STATIC VARIABLES
	#endregion

	#region PUBLIC STATIC METHODS
	#endregion

	#region PUBLIC NON-STATIC METHODS
	#endregion

	#region PRIVATE STATIC METHODS
	#endregion

	#region PRIVATE NON-STATIC METHODS
	#endregion

	void Start()
	{
	}
}
