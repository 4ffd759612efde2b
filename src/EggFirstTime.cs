/*
 * Popup that shows an egg's name, info and small icon for the current world. It closes on the
 * first mouse-button release while active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EggFirstTime : MonoBehaviour {

    public Text title;
    public Text info;
    public Image icon;
    public GameObject closeTip;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if(this.gameObject.activeSelf == true)
        {
            if (Input.GetMouseButtonUp(0) == true)
            {
                this.gameObject.GetComponent<Animation>().Play("panelOut");
                UIManager.mInstance.ClosePopup();
            }
        }
	}

    public void ShowEgginfo(int index)
    {
       
        // The icon name comes from the world's scene config, but the text comes from a global ID.
        string iconName = GetEggName(index);
        Sprite sprite = GameObject.Instantiate(Resources.Load<Sprite>("sprite/eggs/" + iconName));
        icon.sprite = sprite;
        int currWorld = GameData.mInstance.GetCurrWorld();
        // Each world holds 13 eggs, so index 4 in world 3 gives ID 4 + 26 = 30.
        Egg egg = GameData.mInstance.getEggInfoWithID(index+13*(currWorld-1));
        if (egg != null)
        {
            title.text = egg.Name;
            info.text = egg.Info;
        }


    }

    private string GetEggName(int index)
    {
        SceneConfigProperty item = GameData.mInstance.getSceneItem(GameData.mInstance.GetCurrWorld());
        // Indexes above 13 use the last egg. An index below 1 leaves the string empty, which gives
        // egg-small.
        if (index > 13) index = 13;
        string str = "";
        if (index == 1)
        {
            str = item.Egg_1;
        }
        if (index == 2)
        {
            str = item.Egg_2;
        }
        if (index == 3)
        {
            str = item.Egg_3;
        }
        if (index == 4)
        {
            str = item.Egg_4;
        }
        if (index == 5)
        {
            str = item.Egg_5;
        }
        if (index == 6)
        {
            str = item.Egg_6;
        }
        if (index == 7)
        {
            str = item.Egg_7;
        }
        if (index == 8)
        {
            str = item.Egg_8;
        }
        if (index == 9)
        {
            str = item.Egg_9;
        }
        if (index == 10)
        {
            str = item.Egg_10;
        }
        if (index == 11)
        {
            str = item.Egg_11;
        }
        if (index == 12)
        {
            str = item.Egg_12;
        }
        if (index == 13)
        {
            str = item.Egg_13;
        }
        // Keeps the text after the first underscore, so a_5 becomes egg5-small. With no
        // underscore, IndexOf returns -1 and the whole string is kept.
        str = "egg" + str.Substring(str.IndexOf('_') + 1) + "-small";
        return str;
    }
}
