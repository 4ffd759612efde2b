/*
 * Shows progress toward an unlock that needs a number of watched ads, and enables the unlock
 * button once the count is reached. ShowUnlockInfo sets the threshold in allNumber, and
 * OnClickUnlock checks it again before calling GameUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class EggUnlock : MonoBehaviour
{
    public Text adsNum;
    public GameObject openBtn;
    public GameObject progressNode;
    public GameObject progress;
    public Text progressText;
    private int allNumber;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ShowUnlockInfo(int index)
    {
        var num = GameData.mInstance.getAdsNum();
        // Index 2 needs 10 ads; any other index needs 30.
        if(index == 2)
        {
            allNumber = 10;
        }
        else
        {
            allNumber = 30;
        }
        if(num >= allNumber)
        {
            progressNode.SetActive(false);
            openBtn.SetActive(true);
        }
        else
        {
            progressNode.SetActive(true);
            openBtn.SetActive(false);
        }
        adsNum.text = "累计观看" + num + "个广告";
        progressText.text = num + "/" + allNumber;
        // The fill ratio is num / allNumber, so 4 of 10 gives 0.4. The progress node is hidden
        // once num reaches the threshold.
        progress.GetComponent<Image>().fillAmount = (float)((float)num / (float)allNumber);
    }
    public void OnClickClose()
    {
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
    public void OnClickUnlock()
    {
        // Re-reads the ad count against the allNumber set by the last ShowUnlockInfo call.
        if(GameData.mInstance.getAdsNum() >= allNumber)
        {
            GameUI.mInstance.UnlockEggOpen();
        }
    }
}
