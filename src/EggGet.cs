/*
 * Popup shown after an egg is caught. It offers an unlock with gold or an ad, and the screen
 * changes with the hatching slot: slot 0 means no slot was free. Price, slot and egg index are
 * stored in fields so the button handlers can use them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EggGet : MonoBehaviour {
   

    public Image eggImage;
    public Text eggInfo;

    public Text unemptyText;
    public Text emptyText;

    public Text goldPrice;

    public GameObject giveUpNode;
    public GameObject openNode;

    private int posID = 0;//孵蛋位
    private int eggIndex = 0;//鸡蛋序号
    private int goldnumber = 0 ;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowEggInfo(int index,int pos)
    {
        SceneConfigProperty item = GameData.mInstance.getSceneItem(GameData.mInstance.GetCurrWorld());
        int level = GameData.mInstance.GetLevel();
        // The price grows with level: Factor1 10, Factor2 2, level 3 gives 10 + floor(9) = 19.
        goldnumber = item.Factor1 + Mathf.FloorToInt(Mathf.Pow((float)level, item.Factor2));
        goldPrice.text = goldnumber.ToString();
        posID = pos;
        eggIndex = index;
        eggImage.sprite = GameObject.Instantiate(Resources.Load<Sprite>("sprite/eggs/egg" + index + "-small"));
        Egg egg = GameData.mInstance.getEggInfoWithID(index);
        if (egg != null)
        {
            eggInfo.text = "你发现一颗 <color=#615EDB>" + egg.Quality + "</color>的蛋！";
        }
        
        // For slot 0, hatch timers are recorded under slot 0 and the give-up node is shown; other
        // slots get the open node.
        if(pos == 0)
        {
            int time = GameData.mInstance.getHatchInfoWithNum().CoolTime;
            GameData.mInstance.SetOpenEggAllTime(posID,time);
            GameData.mInstance.SetOpenEggLeftTime(posID);
            giveUpNode.SetActive(true);
            openNode.SetActive(false);
            unemptyText.gameObject.SetActive(true);
            emptyText.gameObject.SetActive(false);
        }
        else
        {
            giveUpNode.SetActive(false);
            openNode.SetActive(true);
            unemptyText.gameObject.SetActive(false);
            emptyText.gameObject.SetActive(true);
        }
    }

    public void OnClickGoldUnlock()
    {
        // Closing comes before the gold is taken. For a nonzero slot, OnClickClose starts
        // hatching, and FinishOpenEgg then completes it.
        if (GameData.mInstance.GetPlayerGold() >=goldnumber)
        {
            StopAllCoroutines();
            OnClickClose();
            // The price is passed negated.
            GameData.mInstance.SetPlayerGold(-goldnumber);
            GameUI.mInstance.SetGoldNumber();
            GameUI.mInstance.FinishOpenEgg(posID, eggIndex);
        }
        else
        {
            UIManager.mInstance.ShowMessahePopup("金币不足", null, null); 
        }
    }

    public void OnClickAdUnlock()
    {
        // On Android the unlock waits for the reward-video callback, and a failed playback shows a
        // message. Other platforms unlock at once.
        if(Application.platform == RuntimePlatform.Android)
        {
            ADManager.mInstance.ShowRewardVideo(()=> 
            {
                AndroidManager.mInstance.OnEventRewardAdReward("egg_open");
                StopAllCoroutines();
                OnClickClose();
                GameUI.mInstance.FinishOpenEgg(posID, eggIndex);
            },() => 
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
        // Both branches close the popup; only a real slot starts hatching.
        if(posID == 0)
        {
            this.gameObject.GetComponent<Animation>().Play("getNewEggOut");
            UIManager.mInstance.ClosePopup();
        }
        else
        {
            this.gameObject.GetComponent<Animation>().Play("getNewEggOut");
            UIManager.mInstance.ClosePopup();
            GameUI.mInstance.StartOpenEgg(eggIndex,posID);
        }
        
    }
}
