/*
 * Shows the result of opening an egg: either a gold reward panel or a collectible card, and
 * handles the panel's close and ad-reward buttons. ShowOpenInfo chooses the panel and stores the
 * gold amount in getGold. OnClickClose and OnClickAdsDouble later read getGold to run the gold
 * animation. Showing a collectible through ShowCollectItem records it in GameData, may trigger a
 * red-envelope popup, and opens the next world when the collection count reaches its requirement.
 * ShowEggDetail shows the same card without recording anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class EggOpen : MonoBehaviour
{
	public GameObject eggPanel;
    public Image eggIcon;
    public Text eggName;
    public Text eggInfo;
    public Text newworldInfo;
    public GameObject goldPanel;
    public Image itemIcon;
    public Text info;
    /// <summary>
    /// Gold from the last ShowOpenInfo call. It is zero when a collectible was shown or after the
    /// ad reward has been handed out.
    /// </summary>
    private int getGold;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ShowOpenInfo(int gold, int index)
    {
        // Cleared first so that gold from an earlier opening is not paid again when this call
        // shows a collectible.
        getGold = 0;
        if (gold > 0)
        {
            ShowGoldPanel(gold);
            getGold = gold;
        }
        else
        {
            ShowCollectItem(index);
        }
    }
    /// <summary>
    /// Display only: it shows the same card and progress text as ShowCollectItem, but nothing is
    /// written to GameData.
    /// </summary>
    public void ShowEggDetail(int index)
    {
        goldPanel.SetActive(false);
        eggPanel.SetActive(true);
        var item = GameData.mInstance.getCollecttionItem(index);
        if (item != null)
        {
            eggIcon.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("sprite/collection/" + item.Icon));
            eggName.text = item.Name;
            eggInfo.text = item.Info;
        }
        if(GameData.mInstance.GetCurrWorld() < 6)
        {
            var scene = GameData.mInstance.getSceneItem(GameData.mInstance.GetCurrWorld() + 1);
            var total = GameData.mInstance.GetCollectionNum();
            var need = scene.RequireCollection;
            // The remaining count is need minus total; for example, need 10 and total 7 shows 3.
            newworldInfo.text = "再收集<color=#BF3957>" + (need - total).ToString() + "</color>个收集品解锁新场景";
            // Only the text: the unlock popup fires once, from ShowCollectItem, on the collectible
            // that reaches the requirement.
        }
        else
        {
            newworldInfo.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// On Android the reward runs only from the video's success callback, and a failure leaves the
    /// panel open and shows a message. On other platforms the reward runs at once.
    /// </summary>
    public void OnClickAdsDouble()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            ADManager.mInstance.ShowRewardVideo(()=>
            {
                AndroidManager.mInstance.OnEventRewardAdReward("coin_double");
                Debug.Log("getGold = " + getGold);
                GameData.mInstance.SetPlayerGold(getGold);
                GameUI.mInstance.SetGoldNumber();
                GameUI.mInstance.StartGoldAnimation(getGold * 2);
                gameObject.GetComponent<Animation>().Play("panelOut");
                UIManager.mInstance.ClosePopup();
                // getGold is zeroed after the reward so that a later OnClickClose does not start
                // the gold animation again.
                getGold = 0;
            },()=> {
                UIManager.mInstance.ShowMessahePopup("播放失败");
            });
        }
        else
        {
            Debug.Log("getGold = " + getGold);
            GameData.mInstance.SetPlayerGold(getGold);
            GameUI.mInstance.SetGoldNumber();
            GameUI.mInstance.StartGoldAnimation(getGold * 2);
            gameObject.GetComponent<Animation>().Play("panelOut");
            UIManager.mInstance.ClosePopup();
            getGold = 0;
        }
    }
    public void OnClickShare()
    {

    }
    /// <summary>
    /// Plays the plain gold animation only when gold was shown and has not already been claimed
    /// through the ad button.
    /// </summary>
    public void OnClickClose()
    {
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
        if (getGold > 0)
        {
            GameUI.mInstance.StartGoldAnimation(getGold);
        }
    }
    public void ShowCollectItem(int index)
    {
        goldPanel.SetActive(false);
        eggPanel.SetActive(true);
        var item = GameData.mInstance.getCollecttionItem(index);
        if (item != null)
        {
            eggIcon.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("sprite/collection/" + item.Icon));
            eggName.text = item.Name;
            eggInfo.text = item.Info;
            // The collection count, the item's state and the analytics event are updated only when
            // the item exists.
            GameData.mInstance.SetCollectionNum();
            GameData.mInstance.SetCollectItemState(index, 1);
            GameData.mInstance.initCollections();
            AndroidManager.mInstance.OnEventCommonWithParams("collection_unlock", GameData.mInstance.GetCollectionNum());
            // Shows the red-envelope popup on every third collectible while RedOpenFlag is set:
            // counts 3, 6 and 9 qualify, 4 does not. Android goes through AndroidManager and other
            // platforms through RedEnvelopeManager.
            if (GameData.mInstance.RedOpenFlag && GameData.mInstance.GetCollectionNum() % 3 == 0)
            {
                if(Application.platform == RuntimePlatform.Android)
                {
                    AndroidManager.mInstance.RequestOpenRed();
                }
                else
                {
                    RedEnvelopeManager.mInstance.ShowOpenPopup();
                }
            }
        }
        if (GameData.mInstance.GetCurrWorld() < 6)
        {
            var scene = GameData.mInstance.getSceneItem(GameData.mInstance.GetCurrWorld() + 1);
            var total = GameData.mInstance.GetCollectionNum();
            var need = scene.RequireCollection;
            newworldInfo.text = "再收集<color=#BF3957>" + (need - total).ToString() + "</color>个收集品解锁新场景";
            // This is an equality test, not an at-least test, so a count that passes need without
            // equalling it opens nothing here.
            if (total == need)
            {
                OnClickClose();
                UIManager.mInstance.ShowWorldOpen(GameData.mInstance.GetCurrWorld() + 1);
            }
        }
        else
        {
            // Worlds 6 and above have no next-world requirement, so the hint is hidden.
            newworldInfo.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Swaps to the gold panel and does not touch getGold, which only ShowOpenInfo sets.
    /// </summary>
    public void ShowGoldPanel(int gold)
    {
        goldPanel.SetActive(true);
        eggPanel.SetActive(false);
        info.text = "你获得了" + gold + "金币";
    }
}
