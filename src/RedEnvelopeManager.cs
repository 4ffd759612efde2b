/*
 * Keeps at most one red-envelope popup on screen. `hasPopup` and `currPopup` record which popup is
 * showing. The two Show methods refuse while one is open, and `ClosePopup` hides the current popup
 * and clears the flag. Popups call `ClosePopup` from their own buttons, so a new popup can appear
 * only after the previous one has closed.
 */
using UnityEngine;

public class RedEnvelopeManager : MonoBehaviour
{
    public static RedEnvelopeManager mInstance = null;

    public GameObject openRedPopup;
    public GameObject firstGetRedPopup;
    public GameObject getRedPopup;
    public GameObject exchangePopup;
    public GameObject tapRedPopup;

    GameObject currPopup;

    /// <summary>
    /// This is set by each Show method and cleared only in `ClosePopup`.
    /// </summary>
    bool hasPopup = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    public bool HasPopup()
    {
        return hasPopup;
    }

    public void ClosePopup()
    {
        // Before any popup has been shown `currPopup` is null, so the call changes nothing and the
        // flag stays as it is.
        if (currPopup != null)
        {
            currPopup.SetActive(false);
            hasPopup = false;
        }
    }

    public void ShowOpenPopup()
    {
        if(hasPopup == true)
        {
            return;
        }

        hasPopup = true;

        // The popup is activated before `StartAnimation`, because an inactive object would not
        // play its animation.
        openRedPopup.SetActive(true);

        openRedPopup.GetComponent<OpenRedEvelope>().StartAnimation();

        currPopup = openRedPopup;
    }

    public void ShowGetPopup(int getmoney, int balance)
    {
        if (hasPopup == true)
        {
            return;
        }

        hasPopup = true;

        getRedPopup.SetActive(true);

        // The texts are filled in after the popup is activated, and this also triggers its native
        // ad on Android.
        getRedPopup.GetComponent<GetRedEnvelope>().ShowGetInfo(getmoney, balance);

        currPopup = getRedPopup;
    }
}
