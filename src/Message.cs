/*
 * Holds a text popup with optional confirm and close callbacks. SetMessageInfo stores both
 * callbacks, and each button runs its own callback once, clears it and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    public GameObject message;
    public System.Action sureCallback;
    public System.Action closeCallback;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetMessageInfo(string msg, System.Action sure = null, System.Action close = null)
    {
        message.GetComponent<Text>().text = msg;
        // Passing null for either callback means that button only closes the popup.
        sureCallback = sure;
        closeCallback = close;
    }
    public void OnClickCloseBtn()
    {
        if(closeCallback != null)
        {
            closeCallback();
            // Cleared after the call so that a repeated click does not run it twice.
            closeCallback = null;
        }
        GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
    public void OnClickSure()
    {
        if(sureCallback != null)
        {
            sureCallback();
            sureCallback = null;
        }
        GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
}
