/*
 * Countdown popup for an egg hatching in a slot. A coroutine redraws the remaining time and a fill
 * gauge every second. When the stored time passes the slot's total, the popup closes and the hatch
 * is finished. Gold or ad unlocks stop the coroutine and finish at once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EggHatch : MonoBehaviour {
    
    public Image eggImage;
    public Text eggInfo;

    public GameObject timeButton;
    public Text goldPrice;
    public Text openTime;

    public GameObject closeBtn;
    public GameObject countdownNode;

    private int posID = 0;//孵蛋位
    private int eggIndex = 0;//鸡蛋序号
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowEggInfo(int index, int pos)
    {
        SceneConfigProperty item = GameData.mInstance.getSceneItem(GameData.mInstance.GetCurrWorld());
        int level = GameData.mInstance.GetLevel();
        // The price is kept only as label text, and OnClickGoldUnlock parses it back, so this
        // method must run first.
        goldPrice.text = (item.Factor1 + Mathf.FloorToInt(Mathf.Pow((float)level, item.Factor2))).ToString();
        StartCoroutine(showEggInfo(index, pos));
    }

    IEnumerator showEggInfo(int index, int pos)
    {
        posID = pos;
        eggIndex =index;
        eggImage.sprite = GameObject.Instantiate(Resources.Load<Sprite>("sprite/eggs/egg" +index + "-small"));
        Egg egg = GameData.mInstance.getEggInfoWithID(index);
        if(egg != null)
        {
            eggInfo.text ="你发现一颗 <color=#615EDB>"+ egg.Quality + "</color>的蛋！";
        }
        int leftTime = GameData.mInstance.GetOpenEggTime(pos);
        int allTime = GameData.mInstance.getOpenEggAllTime(pos);
        // leftTime is used as elapsed time: the gauge fills by leftTime/allTime and the label
        // shows allTime minus leftTime.
        if (leftTime <= allTime)
        {
            float per = (float)leftTime / (float)allTime;
            timeButton.GetComponent<Image>().fillAmount = per;
            // For allTime 7200 and leftTime 1000, 6200 remain, giving 1 hour, then 43 minutes,
            // then 20 seconds: 01:43:20.
            int hourTime = Mathf.FloorToInt((allTime - leftTime) / 3600);
            string hour = hourTime.ToString().PadLeft(2, '0');
            leftTime = allTime - leftTime - hourTime * 3600;

            int minTime = Mathf.FloorToInt(leftTime / 60);
            string min = minTime.ToString().PadLeft(2, '0');
            leftTime = leftTime - minTime * 60;
            int secTime = leftTime;
            string sec = secTime.ToString().PadLeft(2, '0');
            string timeStr = hour + ":" + min + ":" + sec;
            openTime.text = timeStr;
            yield return new WaitForSeconds(1f);
            // Each tick starts a new coroutine instead of looping; StopAllCoroutines in the unlock
            // handlers ends the chain.
            StartCoroutine(showEggInfo(index, pos));
        }
        else
        {
            OnClickClose();
            GameUI.mInstance.FinishOpenEgg(pos,eggIndex);
        }
    }

    public void OnClickGoldUnlock()
    {
        int gold = GameData.mInstance.GetPlayerGold();
        // Reads back the price that ShowEggInfo wrote, so a label that is not a number would throw
        // here.
        int price = int.Parse(goldPrice.text);
        if (gold >= price)
        {
            StopAllCoroutines();
            OnClickClose();
            GameData.mInstance.SetPlayerGold(-price);
            GameUI.mInstance.SetGoldNumber();
            GameUI.mInstance.FinishOpenEgg(posID,eggIndex);
        }
        else
        {
             UIManager.mInstance.ShowMessahePopup("金币不足", null, null); 
        }
    }

    public void OnClickAdUnlock()
    {
        // On Android the unlock waits for the reward-video callback; other platforms unlock at
        // once.
        if (Application.platform == RuntimePlatform.Android)
        {
            ADManager.mInstance.ShowRewardVideo(()=> 
            {
                AndroidManager.mInstance.OnEventRewardAdReward("egg_open");
                StopAllCoroutines();
                OnClickClose();
                GameUI.mInstance.FinishOpenEgg(posID, eggIndex);
            },()=> 
            {
                UIManager.mInstance.ShowMessahePopup("播放失败！", null, null);
                
            });
            return;
        }
        StopAllCoroutines();
        OnClickClose();
        GameUI.mInstance.FinishOpenEgg(posID, eggIndex);
    }

    public void OnClickClose()
    {
        this.gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
}
