/*
 * Displays one of three child objects as an ad and hides them again on completion. Start finds
 * AdsManagerCustom on the root object GlobalGO, registers itself and hides. Hide then notifies the
 * manager.
 */
using UnityEngine;

public class AdsSystemCustom : MonoBehaviour
{

    private AdsManagerCustom adsManager;

    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // This needs a root-level GameObject named GlobalGO carrying AdsManagerCustom. Otherwise
        // Find returns null.
        adsManager = GameObject.Find("/GlobalGO").GetComponent<AdsManagerCustom>();
        adsManager.SetAdSystem(this);
        this.Hide();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Hide() {
        this.gameObject.SetActive(false);
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        this.gameObject.transform.GetChild(1).gameObject.SetActive(false);
        this.gameObject.transform.GetChild(2).gameObject.SetActive(false);
        // The null check covers Hide running before Start has found the manager.
        if (adsManager != null) adsManager.OnShowSuccess();
    }

    public void Show() {
        this.gameObject.SetActive(true);
        // Integer Random.Range excludes its upper bound, so the index is 0, 1 or 2.
        int childToActivate = Random.Range(0,3);
        this.gameObject.transform.GetChild(childToActivate).gameObject.SetActive(true);
    }

}
