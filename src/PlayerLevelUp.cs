/*
 * Level-up popup that grants the gold listed for the player's current level, refreshes the gold
 * display, shows the amount and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelUp : MonoBehaviour
{
    public Text gold;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetGold()
    {
        var level = GameData.mInstance.GetPlayerLevel();
        var total = 0;
        var levelItem = GameData.mInstance.GetCurrLevelItem(level);
        // The gold comes from the level table entry for the level GameData reports now, and it is
        // passed straight to SetPlayerGold.
        total = levelItem.Gold;
        GameData.mInstance.SetPlayerGold(total);
        GameUI.mInstance.SetGoldNumber();
        gold.text = "恭喜！你得到了<size=64><color=#FEAE01>" + total + "</color></size>金币";
        SoundManager.mInstance.Play("LevelUp", this.gameObject);
    }
    public void OnClickClose()
    {
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
}
