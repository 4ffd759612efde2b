/*
 * Shows the collection screen, with a progress label of collected items over all configured items
 * and one page of items whose RequireLv equals the current page plus one. OnClickNextBtn sets the
 * page, deselects the other page buttons, then rebuilds the page through initCollections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionPanel : MonoBehaviour
{
  public ScrollRect scrollView;
  public GameObject content;
  public GameObject[] pagsBtns;
  public Text collectProgress;

  /// <summary>
  /// Zero-based, so page 0 lists items with RequireLv 1.
  /// </summary>
  int currPage = 0;

  // Start is called before the first frame update
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  public void ResetScrollView()
  {
    this.content.transform.localPosition = new Vector3(this.content.transform.localPosition.x, 0, this.content.transform.localPosition.z);
    this.currPage = 0;
  }

  public void initCollections()
  {
    for (int i = 0; i < this.content.transform.childCount; i++)
    {
      Debug.Log(" i = " + i);
      // Unity's Destroy takes effect at frame end, so childCount stays fixed while this loop runs.
      GameObject.Destroy(this.content.transform.GetChild(i).gameObject);
    }
    List<CollectionProperty> stageConfigs = GameData.mInstance.collectionConfig;
    int collectNum = GameData.mInstance.GetCollectionNum();
    collectProgress.text = collectNum.ToString() + "/" + stageConfigs.Count.ToString();
    for (int i = 0; i < stageConfigs.Count; i++)
    {
      if (stageConfigs[i].RequireLv == this.currPage + 1)
      {
        GameObject item = Instantiate(Resources.Load<GameObject>("prefab/collections/collectionItem"));
        item.transform.parent = content.transform;
        item.transform.localPosition = new Vector3(0f, 0f, 0f);
        item.transform.localScale = new Vector3(1f, 1f, 1f);
        // Stores the item's index in collectionConfig, not its position on the page.
        item.GetComponent<CollectItem>().orderIndex = i;
        item.GetComponent<CollectItem>().InitItem();
      }
    }
  }

  public void changeCollectItem(int index)
  {
    // Index is a child position; an out-of-range index does nothing.
    if (index < this.content.transform.childCount)
    {
      this.content.transform.GetChild(index).gameObject.GetComponent<CollectItem>().InitItem();
    }
  }

  public void OnClickNextBtn(int index)
  {
    this.currPage = index;
    for (int i = 0; i < pagsBtns.Length; i++)
    {
      if (currPage != i)
      {
        pagsBtns[i].GetComponent<SwitchButton>().SetSelectState(false);
      }
    }
    initCollections();
  }
  public void OnClickClose()
  {
    this.gameObject.GetComponent<Animation>().Play("panelOut");
    UIManager.mInstance.ClosePopup();
  }
}
