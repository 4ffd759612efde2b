/*
 * World-unlocked popup that fills in the world's name and icon. Its Go button opens the world list
 * before closing this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldOpen : MonoBehaviour
{
    public GameObject worldName;
    public GameObject worldIcon;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetWorldInfo(int index)
    {
        var item = GameData.mInstance.getSceneItem(index);
        if(item != null)
        {
            worldName.GetComponent<Text>().text = item.Name;
            // The icon path is built from the index, so 3 gives sprite/ui/icon-world3. Nothing
            // changes when GameData has no scene item for the index.
            worldIcon.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("sprite/ui/icon-world" + index));
        }
    }
    public void OnClickGo()
    {
        UIManager.mInstance.ShowWorldPopup();
        OnClickClose();
    }
    public void OnClickClose()
    {
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
}
