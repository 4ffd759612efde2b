/*
 * Shows one of four tutorial overlays and dismisses it on the next click or touch. Each Show
 * method hides all overlays, sets guideIndex, shows its node and sends an analytics event. On
 * input, the current guide is marked done in GameData and the popup is closed. The exception is
 * guide 2 with its first tip visible, which advances to the second tip instead.
 */
using UnityEngine;

public class PlayerGuide : MonoBehaviour
{
    public GameObject guideNode1;
    public GameObject guideNode2;
    public GameObject tip1;
    public GameObject tip2;
    public GameObject guideNode3;
    public GameObject guideNode4;
    /// <summary>
    /// Which guide is showing, from 1 to 4; it stays 0 until a Show method runs.
    /// </summary>
    private int guideIndex;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Guides 1, 3 and 4 close on the first tap.
            if(guideIndex != 2)
            {
                GameData.mInstance.SetGuideState(guideIndex, 1);
                HideAllGuide();
                UIManager.mInstance.ClosePopup();
            }
            else
            {
                // Guide 2 takes two taps: the first replaces tip1 with tip2, and the second marks
                // the guide done.
                if (tip1.activeSelf)
                {
                    ShowPassGuide(2);
                }
                else
                {
                    GameData.mInstance.SetGuideState(guideIndex, 1);
                    HideAllGuide();
                    UIManager.mInstance.ClosePopup();
                }
            }
        }
        // Touch is checked when the mouse is not; on devices that map a touch to a mouse click,
        // one tap still runs one branch, so guide 2 shows tip2 before a second tap closes it.
        else if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            if (guideIndex != 2)
            {
                GameData.mInstance.SetGuideState(guideIndex, 1);
                HideAllGuide();
                UIManager.mInstance.ClosePopup();
            }
            else
            {
                if (tip1.activeSelf)
                {
                    ShowPassGuide(2);
                }
                else
                {
                    GameData.mInstance.SetGuideState(guideIndex, 1);
                    HideAllGuide();
                    UIManager.mInstance.ClosePopup();
                }
            }
        }
    }
    public void ShowEggOperationGuide()
    {
        HideAllGuide();
        guideIndex = 1;
        guideNode1.SetActive(true);
        guideNode1.GetComponent<Animation>().Play();
        AndroidManager.mInstance.OnEventCommon("guide_step_1");
    }
    /// <summary>
    /// An index of 1 shows tip1, 2 shows tip2, and any other value shows neither tip.
    /// </summary>
    public void ShowPassGuide(int index)
    {
        HideAllGuide();
        guideIndex = 2;
        guideNode2.SetActive(true);
        // Both tips are hidden first so that only the requested one stays visible.
        tip1.SetActive(false);
        tip2.SetActive(false);
        if(index == 1)
        {
            tip1.SetActive(true);
        }
        else if(index == 2)
        {
            tip2.SetActive(true);
        }
        AndroidManager.mInstance.OnEventCommon("guide_step_2");
    }
    public void ShowHatchEggGuide()
    {
        HideAllGuide();
        guideIndex = 3;
        guideNode3.SetActive(true);
        guideNode3.GetComponent<Animation>().Play();
        AndroidManager.mInstance.OnEventCommon("guide_step_3");
    }
    public void ShowOpenEggGuide()
    {
        HideAllGuide();
        guideIndex = 4;
        guideNode4.SetActive(true);
        guideNode4.GetComponent<Animation>().Play();
        AndroidManager.mInstance.OnEventCommon("guide_step_4");
    }
    /// <summary>
    /// Hides the nodes only; guideIndex keeps its value.
    /// </summary>
    public void HideAllGuide()
    {
        guideNode1.SetActive(false);
        guideNode2.SetActive(false);
        guideNode3.SetActive(false);
        guideNode4.SetActive(false);
    }
}
