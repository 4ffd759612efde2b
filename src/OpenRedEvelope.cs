/*
 * The first red-envelope popup: it animates its open button and reacts to open and close clicks.
 * On Android, opening plays a reward video and, in the success callback, asks Java to open the
 * envelope. Elsewhere it shows the get popup directly with fixed amounts.
 */
using UnityEngine;

public class OpenRedEvelope : MonoBehaviour
{
    public GameObject openBtn;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartAnimation()
    {
        // Expects the open button to carry an `Animation` component with a default clip.
        openBtn.GetComponent<Animation>().Play();
    }

    public void OnClickOpen()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The callback runs through `ADManager` after the video. The second argument, `null`,
            // passes no handler for the other case.
            ADManager.mInstance.ShowRewardVideo(() =>
            {
                AndroidManager.mInstance.RequestOpenIngameRed();
            }, null);

            // The popup closes right away, before the video's callback runs.
            gameObject.SetActive(false);
            RedEnvelopeManager.mInstance.ClosePopup();
        }
        else
        {
            // The popup lock must be released first, because `ShowGetPopup` returns early while
            // `hasPopup` is set.
            gameObject.SetActive(false);
            RedEnvelopeManager.mInstance.ClosePopup();

            // Fixed values: 10 received and a balance of 100.
            RedEnvelopeManager.mInstance.ShowGetPopup(10, 100);
        }
    }

    public void OnClickCLose()
    {
        gameObject.SetActive(false);
        RedEnvelopeManager.mInstance.ClosePopup();
    }


}
