/*
 * Drives the world-selection screen: it shows one world prefab, the world's name and egg icons,
 * and either its collection progress or what it needs to be unlocked. `currWorldID` is the world
 * being viewed, and it can differ from the saved current world in `GameData` while the player
 * pages between worlds 1 to 6. `InitWorld` builds the view around the saved world and `ShowWorld`
 * pages. `SetWorldInfo` refreshes every label for `currWorldID`. The button handlers unlock the
 * world, enter it (resetting progress when it is a different world), or return to the main screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class WorldSelect : MonoBehaviour
{
    public GameObject worldNode;
    public Text worldName;

    //已解锁节点
    public GameObject unlockNode;
    public GameObject unlockProgressMask;
    public Text unlockCollectNum;

    public GameObject[] eggs;

    //锁住节点
    public GameObject lockNode;
    public Text collectNum;
    public GameObject progressMask;

    //进入游戏节点；
    public GameObject continueBtn;
    public GameObject enterBtn;

    //解锁按钮；
    public GameObject lockunableBtn;
    public GameObject lockableBtn;

    public Text lockText;

    public int currWorldID;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitWorld()
    {
        // The screen always opens on the saved world, whatever was viewed last.
        currWorldID = GameData.mInstance.GetCurrWorld();

        if (worldNode.transform.childCount > 0)
        {
            // `Destroy` takes effect at the end of the frame, so only the previous world prefab,
            // the first child, is removed here.
            Destroy(worldNode.transform.GetChild(0).gameObject);
        }

        GameObject go = Instantiate(Resources.Load<GameObject>("prefab/ui/world/world_" + currWorldID));
        // After the parent is set, scale and position are reset so the prefab sits at the node's
        // origin at its natural size.
        go.transform.parent = worldNode.transform;
        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        SetWorldInfo();

        Sequence s = DOTween.Sequence();
        // Half a second after opening, `GameScene.selectWorldFlag` is set to true.
        s.AppendInterval(0.5f).AppendCallback(() => {
            GameScene.mIntances.selectWorldFlag = true;
        });
        s.Play();
    }

    public void SetWorldInfo()
    {
        // Only world IDs 1 to 6 refresh the labels; any other ID leaves the screen as it was.
        if (currWorldID > 0 && currWorldID < 7)
        {
            int currMainLevel = GameData.mInstance.GetMainLevel();

            SceneConfigProperty scene = GameData.mInstance.getSceneItem(currWorldID);
            worldName.text = scene.Name;

            int haveNum = GameData.mInstance.GetCollectionNum();
            int requireNum = scene.RequireCollection;

            if(haveNum > requireNum)
            {
                // The count is capped at the requirement, so the bar never passes full. For
                // example, having 15 with 10 required shows 10/10.
                haveNum = requireNum;
            }

            // With a requirement of 0 the bar counts as full, which also avoids dividing by zero.
            float percent = requireNum == 0 ? 1.0f : (float)haveNum/ requireNum;

            //egg=========================================
            List<string> eggList = new List<string>();
            eggList.Add(scene.Egg_7);
            eggList.Add(scene.Egg_8);
            eggList.Add(scene.Egg_9);
            eggList.Add(scene.Egg_10);
            eggList.Add(scene.Egg_11);
            eggList.Add(scene.Egg_12);

            int eggUnlockIndex = GameData.mInstance.GetEggUnlockIndex();

            // The icons are updated only when the six config entries match the number of egg
            // images.
            if (eggList.Count == eggs.Length)
            {
                for(int i = 0; i < eggs.Length; i++)
                {
                    string eggStr = eggList[i];

                    // The number after the first underscore is parsed. Without an underscore
                    // `IndexOf` returns -1, so the whole string is parsed. A non-numeric result
                    // makes `int.Parse` throw.
                    int sampleIndex = eggStr.IndexOf('_');
                    int eggValue = int.Parse(eggStr.Substring(sampleIndex + 1));

                    GameObject egg = eggs[i];

                    egg.GetComponent<Image>().sprite = Instantiate(Resources.Load<Sprite>("sprite/eggs/egg" + eggValue + "-small"));

                    // Eggs above the unlock index are tinted black at 60% alpha. With an index of
                    // 8, eggs 7 and 8 show normally and eggs 9 to 12 are dimmed.
                    if (eggValue > eggUnlockIndex)
                    {
                       egg.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.6f);
                    }
                    else
                    {
                        egg.GetComponent<Image>().color = Color.white;
                    }
                }
            }
            //end==========================================

            if (currMainLevel >= currWorldID)
            {
                // A world counts as unlocked once the saved main level has reached its ID.
                unlockNode.SetActive(true);
                lockNode.SetActive(false);

                int number = 0;
                int allNum = 0;

                List<CollectionProperty> col = GameData.mInstance.collectionConfig;
                // Counts this world's collection items (those whose `RequireLv` is the world ID),
                // and treats a state of 1 as collected.
                for(int i = 0; i < col.Count; i++)
                {
                    CollectionProperty item = col[i];

                    if(item.RequireLv == currWorldID)
                    {
                        allNum++;
                        if (GameData.mInstance.GetCollectItemState(item.Id) == 1)
                        {
                            number++;
                        }
                    }
                }

                // A full bar is 612.2 wide. For example, 3 of 12 items gives 0.25, which is a
                // width of 153.05.
                float percentUnlocked = (float)number / (float)allNum;
                unlockProgressMask.GetComponent<RectTransform>().sizeDelta = new Vector2(612.2f * percentUnlocked, unlockProgressMask.GetComponent<RectTransform>().sizeDelta.y);

                unlockCollectNum.text = number + "/" + allNum;

                if (currWorldID == GameData.mInstance.GetCurrWorld())
                {
                    // The `FirstIn` pref is set while the screen is drawn, not on click. Only the
                    // first-ever view of the saved world shows Enter; later views show Continue.
                    if (PlayerPrefs.GetInt("FirstIn", 0) == 0)
                    {
                        PlayerPrefs.SetInt("FirstIn", 1);
                        enterBtn.SetActive(true);
                        continueBtn.SetActive(false);
                    }
                    else
                    {
                        enterBtn.SetActive(false);
                        continueBtn.SetActive(true);
                    }
                }
                else
                {
                    // Any unlocked world other than the saved one offers Enter, which goes through
                    // the reset confirmation in `OnClickEnter`.
                    enterBtn.SetActive(true);
                    continueBtn.SetActive(false);
                }
            }
            else
            {
                unlockNode.SetActive(false);
                lockNode.SetActive(true);

                // Locked worlds use the capped percentage. For example, 4 of 10 required gives a
                // width of 244.88.
                progressMask.GetComponent<RectTransform>().sizeDelta = new Vector2(612.2f * percent, unlockProgressMask.GetComponent<RectTransform>().sizeDelta.y);
                collectNum.text = haveNum + "/" + requireNum;

                lockText.text = "收集<color=#1A94BF>" + scene.RequireCollection + "</color>个收集品解锁这个关卡";

                // This check uses the uncapped total, the same one `OnClickUnlockBtn` checks.
                if (GameData.mInstance.GetCollectionNum() >= scene.RequireCollection)
                {
                    lockableBtn.SetActive(true);
                    lockunableBtn.SetActive(false);
                }
                else
                {
                    lockableBtn.SetActive(false);
                    lockunableBtn.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Direction 0 steps back and any other value steps forward, staying within 1 to 6. At either
    /// end the same world is reloaded.
    /// </summary>
    public void ShowWorld(int direction)
    {
        int showWorldID = currWorldID;

        if(direction == 0)
        {
            if(showWorldID > 1)
            {
                showWorldID -= 1;
            }
        }
        else
        {
            if (showWorldID < 6)
            {
                showWorldID += 1;
            }
        }

        if (worldNode.transform.childCount > 0)
        {
            Destroy(worldNode.transform.GetChild(0).gameObject);
        }

        // Detaching right away lets the next `GetChild(0)` find the new prefab rather than the old
        // one, which is still waiting to be destroyed.
        worldNode.transform.DetachChildren();

        Debug.Log("index == " + showWorldID);

        GameObject go = Instantiate(Resources.Load<GameObject>("prefab/ui/world/world_" + showWorldID));
        go.transform.parent = worldNode.transform;
        go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        // The rotation is 0 when going back or staying and 1 when going forward. It compares
        // against `currWorldID` before that field is updated.
        go.GetComponent<World>().PlayRotateAnimation(currWorldID >= showWorldID ? 0 : 1);

        currWorldID = showWorldID;
        SetWorldInfo();

        // The background follows the viewed world. `OnClickBack` switches it back to the saved
        // one.
        BackgroundManager.mInstance.Play(showWorldID);
    }

    public void OnClickUnlockBtn()
    {
        SoundManager.mInstance.PlayClickButton();

        SceneConfigProperty scene = GameData.mInstance.getSceneItem(currWorldID);

        // The requirement is checked again, because the button's state may no longer match the
        // current count.
        if (GameData.mInstance.GetCollectionNum() >= scene.RequireCollection)
        {
            // The event key carries the world ID, for example `map_unlock_3`.
            AndroidManager.mInstance.OnEventCommon("map_unlock_" + currWorldID);

            // The main level becomes this world's ID, so `SetWorldInfo` now treats it as unlocked.
            GameData.mInstance.SetMainLevel(currWorldID);
            // InitWorld reads the saved current world, so the unlocked world is saved first and the
            // view is rebuilt around it.
            GameData.mInstance.SetCurrWorld(currWorldID);
            InitWorld();

            // Progress is cleared after the view is rebuilt. `InitWorld`'s delayed callback sets
            // `selectWorldFlag` back to true half a second after this line sets it to false.
            ClearWorldProgress();
            GameScene.mIntances.RecreateWorld(currWorldID);
            GameScene.mIntances.selectWorldFlag = false;

            BackgroundManager.mInstance.Play(currWorldID);
        }
        else
        {
            UIManager.mInstance.ShowMessahePopup("需要收集" + scene.RequireCollection + "个收藏品才能解锁哦！", null, null);
        }
    }

    public void OnClickEnter()
    {
        SoundManager.mInstance.PlayClickButton();

        // Only a world other than the saved one asks for confirmation. Confirming resets the level
        // to 1 and clears the world progress.
        if (currWorldID != GameData.mInstance.GetCurrWorld())
        {
            UIManager.mInstance.ShowMessahePopup("进入新关卡会从头开始游戏，是否确认？", () => 
            {
                // The game UI is shown first: RecreateWorld resets its hatch bar, and it is not
                // awake yet when the world list was opened from the main menu.
                UIManager.mInstance.HideMainUI();
                UIManager.mInstance.ShowGameUI();

                GameData.mInstance.SetLevel(1);

                ClearWorldProgress();
                GameData.mInstance.SetCurrWorld(currWorldID);
                GameScene.mIntances.RecreateWorld(currWorldID);
                GameScene.mIntances.selectWorldFlag = false;

                BackgroundManager.mInstance.Play(currWorldID);

                UIManager.mInstance.ClosePopup();
                GetComponent<Animation>().Play("worldOut");
            }, null);
        }
        else
        {
            // Entering the saved world keeps its level and progress; the world is only rebuilt
            // from the saved data.
            GameData.mInstance.SetCurrWorld(currWorldID);
            GameScene.mIntances.RecreateWorld(currWorldID);
            GameScene.mIntances.selectWorldFlag = false;

            BackgroundManager.mInstance.Play(currWorldID);

            UIManager.mInstance.ClosePopup();
            GetComponent<Animation>().Play("worldOut");

            UIManager.mInstance.HideMainUI();
            UIManager.mInstance.ShowGameUI();
        }
    }

    /// <summary>
    /// Another world starts with no pile, goal 128, tier 1 and no hatch energy; before the game's
    /// first start, RecreateWorld would restore the saved ones.
    /// </summary>
    void ClearWorldProgress()
    {
        GameData.mInstance.CleatGameBalls();
        GameData.mInstance.SetGoalNumber(128);
        GameData.mInstance.SetEggUnlockIndex(1);
        GameData.mInstance.ClearCurrEggEnergy();
    }

    public void OnClickBack()
    {
        SoundManager.mInstance.PlayClickButton();

        UIManager.mInstance.ClosePopup();
        // The background goes back to the saved world, because paging with `ShowWorld` may have
        // changed it.
        GetComponent<Animation>().Play("worldOut");

        BackgroundManager.mInstance.Play(GameData.mInstance.GetCurrWorld());

        GameScene.mIntances.selectWorldFlag = false;

        // Returning to the main screen is registered as `UIManager`'s callback rather than called
        // here directly.
        UIManager.mInstance.SetCallback(() =>
        {
            UIManager.mInstance.BackToMain();
        });
    }

    public void OnClickLeft()
    {
        SoundManager.mInstance.PlayClickButton();

        ShowWorld(0);
    }

    public void OnClickRight()
    {
        SoundManager.mInstance.PlayClickButton();

        ShowWorld(1);
    }
}
