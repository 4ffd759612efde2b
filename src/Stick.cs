/*
 * Drives one hatching slot, keyed by posID, showing a lock, an empty slot, or an egg counting down
 * to hatch, with all slot progress kept in GameData. initStick rebuilds the view from saved
 * values, and SetOpenEggInfo starts a new hatch and saves its total time, flag and egg index.
 * CheckEggOpen then re-runs itself each second to update the progress bar and the HH:MM:SS label
 * until the elapsed time passes the total, when ShowOpenButton switches the slot to its finished
 * look. OnClickOpen either collects a finished egg and clears the slot's saved values, or opens
 * the hatch popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Stick : MonoBehaviour
{
    public GameObject collectBtn;
    public GameObject lockObject;
    public GameObject eggObject;
    public GameObject eggImage;
    public GameObject finishImage;
    public GameObject timeObject;
    public GameObject openObject;
    public Text openTime;
    public bool lockState;
    public bool isOpening;
    public int posID;

    private int eggIndex;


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
     
    }

    private void OnEnable()
    {
        // Hiding the game UI (the world list) stops the countdown; it goes on when shown again.
        if (isOpening && !finishImage.activeSelf)
        {
            // Unity stops a disabled object's coroutines, so the countdown is restarted here only
            // while an egg is still counting down.
            StartCoroutine(CheckEggOpen());
        }
    }

    public void initStick()
    {
        // A locked slot shows only the lock and hides any egg, whatever is saved for it.
        if(lockState == true)
        {
            lockObject.SetActive(true);
            eggObject.SetActive(false);
        }
        else
        {
            lockObject.SetActive(false);

            Debug.Log("posID = " + posID);
            Debug.Log("GameData.mInstance.GetOpeningEgg(posID) = " + GameData.mInstance.GetOpeningEgg(posID));
            if (GameData.mInstance.GetOpeningEgg(posID) == 1)
            {
                int index = GameData.mInstance.GetOpeningEggOrderIndex(posID);
                // An order index of 0 means no egg is stored, which is the value OnClickOpen
                // writes when it clears the slot.
                if (index > 0)
                {
                    eggIndex = index;
                    // The sprite path comes from the index; index 3 loads
                    // "sprite/eggs/egg3-small".
                    eggImage.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("sprite/eggs/egg" + index + "-small"));
                    eggImage.GetComponent<Image>().SetNativeSize();
                    eggObject.SetActive(true);
                    int time = GameData.mInstance.GetOpenEggTime(posID);
                    int t_sumTime = GameData.mInstance.getOpenEggAllTime(posID);
                    // This uses the same <= test as CheckEggOpen, so a slot already past its total
                    // goes straight to the finished look without a countdown.
                    if(time <= t_sumTime)
                    {
                        timeObject.SetActive(true);
                        openObject.SetActive(false);
                        finishImage.SetActive(false);
                        eggObject.GetComponent<Animation>().Play("hatchLoop");
                        StartCoroutine(CheckEggOpen());
                    }
                    else
                    {
                        ShowOpenButton();
                    }
                    isOpening = true;
                }
            }
            else
            {
                eggObject.SetActive(false);
            }

        }
    }

    IEnumerator CheckEggOpen()
    {
        int openedTime = GameData.mInstance.GetOpenEggTime(posID);
        int eggTime = GameData.mInstance.getOpenEggAllTime(posID);
        // With openedTime equal to eggTime the label still shows 00:00:00, and the slot finishes
        // on the next tick.
        if (openedTime <= eggTime)
        {
            float process = (float)(openedTime) / (float)(eggTime);
            // The bar grows with the elapsed share, so a half-done egg gets a width of 72.5 out of
            // 145.
            collectBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(process * 145f, 50);
            // Integer division splits the remaining seconds, and "second" holds whole minutes. For
            // example, 7284 left gives 2 hours, then 84 seconds give 1 minute and 24 seconds,
            // shown as "02:01:24".
            int hour = Mathf.FloorToInt((eggTime - openedTime) / 3600);
            string str_h = hour.ToString().PadLeft(2, '0');
            int t_sumTime = eggTime - openedTime - hour * 3600;
            int second = Mathf.FloorToInt((t_sumTime / 60));
            string str_m = second.ToString().PadLeft(2, '0');
            t_sumTime -= second * 60;
            int s = t_sumTime;
            string str_s = s.ToString().PadLeft(2, '0');
            string strTime = str_h + ":" + str_m + ":" + str_s;
            openTime.text = strTime;
            yield return new WaitForSeconds(1);
            // Each tick starts a fresh coroutine rather than looping, so only one chain runs per
            // slot unless another start overlaps it.
            StartCoroutine(CheckEggOpen());
        }
        else
        {
            // Guide 4 is shown only while its saved state is still 0.
            if (GameData.mInstance.GetGuideState(4) == 0)
            {
                UIManager.mInstance.ShowPlayerGuide(4);
            }

            ShowOpenButton();
        }
    }

    public void ShowOpenButton()
    {
        collectBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(145f, 50);
        eggObject.GetComponent<Animation>().Play("hatchFinish");
        finishImage.SetActive(true);
        openTime.text = "已完成";
        openObject.SetActive(true);
        timeObject.SetActive(false);
        SoundManager.mInstance.Play("EggHatching", null);
        GameUI.mInstance.ShowTipAnim();
    }

    public void OnClickOpen()
    {
        // An active finishImage marks a hatched egg that is ready to collect.
        if(finishImage.activeSelf)
        {
            eggObject.SetActive(false);
            lockObject.SetActive(false);
            UIManager.mInstance.ShowEggOpenPopup(eggIndex, false, 0);
            // Resetting all four saved values lets initStick later treat the slot as empty.
            GameData.mInstance.SetOpeningEgg(posID, 0);
            GameData.mInstance.SetOpenEggAllTime(posID, 0);
            GameData.mInstance.ClearOpenEggTime(posID);
            GameData.mInstance.SetOpeningEggOrderIndex(posID, 0);
            isOpening = false;
            // An egg finished early by a speed-up still has its countdown running; it ends here.
            StopAllCoroutines();
            GameUI.mInstance.StopShowTipAnim();
        }
        else
        {
            UIManager.mInstance.ShowEggHatchPopup(eggIndex, posID);
        }
    }

    public void SetOpenEggInfo(int index)
    {
        //set egg info
        eggImage.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("sprite/eggs/egg" + index+"-small"));
        eggImage.transform.localScale = new Vector3(1, 1, 1);
        eggImage.GetComponent<Image>().SetNativeSize();
        HatchProperty info = GameData.mInstance.getHatchInfoWithNum();
        // With no hatch info, only the sprite changes, and nothing is shown as active or saved.
        if (info != null)
        {
            eggIndex = index;
            eggObject.SetActive(true);
            timeObject.SetActive(true);
            openObject.SetActive(false);
            finishImage.SetActive(false);
            eggObject.GetComponent<Animation>().Play("hatchLoop");
            isOpening = true;
            int time = info.CoolTime;
            GameData.mInstance.SetOpenEggAllTime(posID, time);
            GameData.mInstance.SetOpenEggLeftTime(posID);
            // 正在孵化设置1
            GameData.mInstance.SetOpeningEgg(posID, 1);
            GameData.mInstance.SetOpeningEggOrderIndex(posID, index);
            // CheckEggOpen reads the total saved above, so it has to start after those saves.
            StartCoroutine(CheckEggOpen());
        }

    }

    public void OnClickUnlockEgg()
    {
        UIManager.mInstance.ShowEggUnlockPopup(posID);

    }
}
