using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one collection slot: its icon comes from the config for orderIndex, and a dim tint marks
/// it as locked.
/// </summary>
public class CollectItem : MonoBehaviour {

    public int orderIndex = 0;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void InitItem()
    {
        CollectionProperty collect = GameData.mInstance.getCollecttionItem(orderIndex);
        if(collect!=null)
        {
            Sprite sprite = GameObject.Instantiate(Resources.Load<Sprite>("sprite/collection/" + collect.Icon));
            this.GetComponent<Image>().sprite = sprite;
        }
        // A state of 1 means unlocked; any other value gives a half-transparent black tint.
        if (GameData.mInstance.GetCollectItemState(orderIndex)==1)
        {
            GetComponent<Image>().color = Color.white;
        }
        else
        {
            GetComponent<Image>().color = new Color(0,0,0,0.5f);
        }
    }

    public void UnlockItem()
    {
        GetComponent<Image>().color = Color.white;
    }

    public void OnClickItem()
    {
        // Only unlocked items open the detail view.
        if(GameData.mInstance.GetCollectItemState(orderIndex)==1)
        {
            UIManager.mInstance.ShowEggDetail(orderIndex);
        }
    }
}
