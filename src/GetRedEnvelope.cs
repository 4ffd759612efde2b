/*
 * A popup that shows the amount just received and the new balance. On Android it also shows a
 * native ad for as long as it is open. Both the close button and the exchange button hide the
 * popup, release `RedEnvelopeManager`'s popup lock and clear the ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetRedEnvelope : MonoBehaviour
{
    public Text getMoney;
    public Text myAllMoney;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowGetInfo(int getmoney, int balance)
    {
        getMoney.text = getmoney.ToString();
        myAllMoney.text = balance.ToString();

        if (Application.platform == RuntimePlatform.Android)
        {
            // The `"white"` and `0.48f` arguments go to `ADManager` as given.
            ADManager.mInstance.ShowNative("white", 0.48f);
        }
    }

    public void OnClickCLose()
    {
        gameObject.SetActive(false);
        // `ClosePopup` resets the manager's `hasPopup` flag. Without that reset, every later open
        // or get popup request would be ignored.
        RedEnvelopeManager.mInstance.ClosePopup();

        if (Application.platform == RuntimePlatform.Android)
        {
            ADManager.mInstance.CleanNative();
        }
    }

    /// <summary>
    /// This does the same as `OnClickCLose`; no exchange step runs here.
    /// </summary>
    public void OnClickExchange()
    {
        gameObject.SetActive(false);
        RedEnvelopeManager.mInstance.ClosePopup();

        if (Application.platform == RuntimePlatform.Android)
        {
            ADManager.mInstance.CleanNative();
        }
    }
}
