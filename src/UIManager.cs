/*
 * Drives the game's menus and dialog popups, letting one main popup be open at a time. Each queued
 * Show method adds its popup to popupList and starts a coroutine. That coroutine waits until
 * hasPopup is false, then claims hasPopup, fills and shows its panel, and records it as currPopup.
 * ClosePopup hides currPopup half a second later and clears hasPopup, which lets one waiting
 * coroutine proceed. Once popupList is empty and no popup is shown, the action set by SetCallback
 * runs once. The egg detail, the message and the hatch guide are overlays marked by
 * secondPopupFlag, and they close without touching the queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager mInstance;

    public GameObject gameUi;

    public GameObject eggFirstPopup;

    public GameObject eggHatchPopup;

    public GameObject eggGetPopup;

    public GameObject eggOpenPopup;

    public GameObject eggUnlockPopup;

    public GameObject playerLevelupPopup;

    public GameObject losePopup;

    public GameObject collectionPopup;

    public GameObject messagePopup;

    public GameObject worldPopup;

    public GameObject worldOpenPopup;

    public GameObject failedPopup;

    public GameObject playerGuidePopup;

    public GameObject mainUI;

    public GameObject settingPopup;

    /// <summary>
    /// Runs after every queued popup has closed; excuteCallback reads it only when it fires, so a
    /// later SetCallback replaces an earlier one.
    /// </summary>
    public System.Action callbackAction;

    /// <summary>
    /// The single main popup that the next non-overlay ClosePopup hides.
    /// </summary>
    private GameObject currPopup;

    /// <summary>
    /// Gate for the queue. While it is true, every waiting show coroutine stays suspended.
    /// </summary>
    private bool hasPopup = false;

    /// <summary>
    /// True while an overlay is up; the next ClosePopup then dismisses overlays only.
    /// </summary>
    private bool secondPopupFlag = false;

    /// <summary>
    /// Holds popups requested but not yet closed. It is created in Start, so queued Show calls need
    /// Start to have run.
    /// </summary>
    private List<GameObject> popupList;

    void Start()
    {
        mainUI.SetActive(true);
        popupList = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    public bool HasPopup()
    {
        return hasPopup;
    }

    /// <summary>
    /// Opens the world select at once, without waiting or joining popupList, and claims hasPopup so
    /// that queued popups wait behind it.
    /// </summary>
    public void onClickEnterGame()
    {
        hasPopup = true;
        worldPopup.SetActive(true);
        worldPopup.GetComponent<Animation>().Play("worldIn");
        worldPopup.GetComponent<WorldSelect>().InitWorld();
        currPopup = worldPopup;
        currPopup.SetActive(true);
        BackgroundManager.mInstance.Play(0);
    }

    public void HideMainUI()
    {
        mainUI.SetActive(false);
    }

    public void ShowMainUI()
    {
        mainUI.SetActive(true);
    }

    public void BackToMain()
    {
        BackgroundManager.mInstance.PlayMain();
        mainUI.SetActive(true);
        GameScene.mIntances.StopGame();
    }

    public void ShowGameUI()
    {
        gameUi.SetActive(true);
    }

    public void HideGameUI()
    {
        gameUi.SetActive(false);
    }

    public void ClosePopup()
    {
        SoundManager.mInstance.Play("PopupClose");
        // An overlay close leaves currPopup, hasPopup and popupList unchanged.
        if (secondPopupFlag)
        {
            secondPopupFlag = false;
            // The egg popup is an overlay only as a detail; as the current dialog it stays.
            if (eggOpenPopup.activeSelf && currPopup != eggOpenPopup)
            {
                DG.Tweening.Sequence sequence = DG.Tweening.DOTween.Sequence();
                sequence.AppendInterval(0.5f);
                sequence.AppendCallback(() => {
                    eggOpenPopup.SetActive(false);
                });
                sequence.Play();
            }            
            if (messagePopup.activeSelf)
            {
                DG.Tweening.Sequence sequence = DG.Tweening.DOTween.Sequence();
                sequence.AppendInterval(0.5f);
                sequence.AppendCallback(() => {
                    messagePopup.SetActive(false);
                });
                sequence.Play();
            }
            // The hatch guide is an overlay too; left open, it would take the next tap as a close
            // of the dialog beneath it.
            playerGuidePopup.SetActive(false);
            return;
        }
        // hasPopup stays true through the half-second delay, so no queued popup opens before this
        // one is hidden.
        DG.Tweening.Sequence sequence1 = DG.Tweening.DOTween.Sequence();
        sequence1.AppendInterval(0.5f);
        sequence1.AppendCallback(() => {
            if(currPopup != null)
            {
                // Removes one entry for this popup. Popups still waiting keep their entries, which
                // holds back the callback.
                popupList.Remove(currPopup);
                currPopup.SetActive(false);
            }
            hasPopup = false;
        });
        sequence1.Play();

        // Started now, but it waits for the delayed removal above and for any popups still queued.
        StartCoroutine(excuteCallback());
    }

    IEnumerator excuteCallback()
    {
        // Both conditions are needed: an empty list alone would allow firing while a popup opened
        // outside the queue, such as settings, still holds hasPopup.
        yield return new WaitUntil(() => popupList.Count == 0);
        yield return new WaitUntil(() => hasPopup == false);
        if (callbackAction != null)
        {
            callbackAction();
            // Cleared so that it fires once. Other excuteCallback coroutines from earlier closes
            // then find it null.
            callbackAction = null;
        }
    }

    public void SetCallback(System.Action action)
    {
        callbackAction = action;
    }

    public void ShowEggFirstPopup(int index)
    {
        StartCoroutine(showEggFirstPopup(index));
        // The entry is added right after the coroutine starts, so popupList counts this popup
        // before it is shown.
        popupList.Add(eggFirstPopup);
    }

    IEnumerator showEggFirstPopup(int index)
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        eggFirstPopup.GetComponent<EggFirstTime>().ShowEgginfo(index);
        eggFirstPopup.SetActive(true);
        eggFirstPopup.GetComponent<Animation>().Play("panelIn");
        currPopup = eggFirstPopup;
        currPopup.SetActive(true);
    }
    public void ShowEggGetPopup(int index, int pos)
    {
        StartCoroutine(showEggGetPopup(index, pos));
        popupList.Add(eggGetPopup);
    }

    IEnumerator showEggGetPopup(int index, int pos)
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        // While guide 3 is still at state 0, the hatch guide opens as an overlay on top of this
        // popup.
        if(GameData.mInstance.GetGuideState(3) == 0)
        {
            ShowPlayerGuide(3);
        }
        eggGetPopup.SetActive(true);
        eggGetPopup.GetComponent<EggGet>().ShowEggInfo(index, pos);
        eggGetPopup.GetComponent<Animation>().Play("getNewEgg");
        currPopup = eggGetPopup;
        currPopup.SetActive(true);
    }
    public void ShowEggHatchPopup(int index, int pos)
    {
        StartCoroutine(showEggHatchPopup(index,pos));
        popupList.Add(eggHatchPopup);       
    }

    IEnumerator showEggHatchPopup(int index,int pos)
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        eggHatchPopup.SetActive(true);
        eggHatchPopup.GetComponent<EggHatch>().ShowEggInfo(index, pos);
        eggHatchPopup.GetComponent<Animation>().Play("panelIn");
        currPopup = eggHatchPopup;
        currPopup.SetActive(true);
    }
    public void ShowEggDetail(int index)
    {
        // Opens over the current popup without the queue, so the next ClosePopup only removes this
        // detail.
        secondPopupFlag = true;
        SoundManager.mInstance.Play("PopupOpen");
        eggOpenPopup.SetActive(true);
        eggOpenPopup.GetComponent<Animation>().Play("panelIn");
        eggOpenPopup.GetComponent<EggOpen>().ShowEggDetail(index);
    }
    public void ShowEggOpenPopup(int index, bool getGold = false, int goldnum = 0)
    {
        StartCoroutine(showEggOpenPopup(index, getGold, goldnum));
        popupList.Add(eggOpenPopup);
    }

    IEnumerator showEggOpenPopup(int index, bool getGold = false, int goldnum = 0)
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        eggOpenPopup.SetActive(true);
        eggOpenPopup.GetComponent<Animation>().Play("panelIn");
        currPopup = eggOpenPopup;
        currPopup.SetActive(true);
        if (getGold)
        {
            // With a nonzero goldnum that amount is shown and added to the saved gold; otherwise a
            // random amount from getGold is.
            int gold = GameData.mInstance.getGold();
            if (goldnum > 0)
            {
                gold = goldnum;
            }
            eggOpenPopup.GetComponent<EggOpen>().ShowOpenInfo(gold, 0);
            GameData.mInstance.SetPlayerGold(gold);
            GameUI.mInstance.SetGoldNumber();
        }
        else
        {
            // Prob is treated as a fraction in 0..1. For example, 0.3 gives 30 of the 100 integer
            // rolls (0..29) taking this branch. A world with every item collected always takes it,
            // so its pick turns into gold.
            float pb = GameData.mInstance.getEggInfoWithID(index).Prob;
            if (Random.Range(0, 100) < pb * 100 || !GameData.mInstance.lockCollections.Exists(id => GameData.mInstance.getCollecttionItem(id).RequireLv == GameData.mInstance.GetCurrWorld()))
            {
                int currlevel = GameData.mInstance.GetCurrWorld();
                List<CollectionProperty> collects = GameData.mInstance.collectionConfig;
                List<CollectionProperty> uncompleted = new List<CollectionProperty>();
                uncompleted.AddRange(collects.FindAll(it => it.RequireLv == currlevel));
                // Random.Range with ints excludes the upper bound: with 4 items in the world,
                // index1 is 0 to 3.
                int index1 = Random.Range(0, uncompleted.Count);
                // A pick with state 1 becomes gold from getGold; any other pick is shown as the
                // reward item with the EggGet sound.
                if (GameData.mInstance.GetCollectItemState(uncompleted[index1].Id) == 1)
                {
                    int gold = GameData.mInstance.getGold();
                    eggOpenPopup.GetComponent<EggOpen>().ShowOpenInfo(gold, 0);
                    GameData.mInstance.SetPlayerGold(gold);
                    GameUI.mInstance.SetGoldNumber();
                }
                else
                {
                    eggOpenPopup.GetComponent<EggOpen>().ShowOpenInfo(0, uncompleted[index1].Id);
                    SoundManager.mInstance.Play("EggGet", eggOpenPopup);
                }
            }
            else
            {
                int currlevel = GameData.mInstance.GetCurrWorld();
                List<CollectionProperty> collects = GameData.mInstance.collectionConfig;
                List<CollectionProperty> uncompleted = new List<CollectionProperty>();
                // Only uncollected items of the current world; the branch above takes a world with
                // none left.
                uncompleted.AddRange(collects.FindAll(it => it.RequireLv == currlevel && GameData.mInstance.GetCollectItemState(it.Id) == 0));
                // The pick is uniform over the uncollected items, so each of 3 remaining items has
                // a one-in-three chance.
                int index1 = Random.Range(0, uncompleted.Count);
                eggOpenPopup.GetComponent<EggOpen>().ShowOpenInfo(0, uncompleted[index1].Id);
                SoundManager.mInstance.Play("EggGet", eggOpenPopup);
            }
        }
    }
    public void ShowEggUnlockPopup(int index)
    {
        StartCoroutine(showEggUnlockPopup(index));
        popupList.Add(eggUnlockPopup);
    }

    IEnumerator showEggUnlockPopup(int index)
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        eggUnlockPopup.GetComponent<EggUnlock>().ShowUnlockInfo(index);
        eggUnlockPopup.SetActive(true);
        eggUnlockPopup.GetComponent<Animation>().Play("panelIn");
        currPopup = eggUnlockPopup;
        currPopup.SetActive(true);
    }

    public void ShowSettingPopup()
    {
        // Opens at once, without waiting or queueing. Only ClosePopup clears the hasPopup it sets.
        hasPopup = true;
        settingPopup.SetActive(true);
        settingPopup.GetComponent<Animation>().Play("panelIn");
        currPopup = settingPopup;
        currPopup.SetActive(true);
    }

    public void ShowCollectionsPopup()
    {
        StartCoroutine(showCollectionsPopup());
        popupList.Add(collectionPopup);
    }

    IEnumerator showCollectionsPopup()
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        collectionPopup.SetActive(true);
        collectionPopup.GetComponent<Animation>().Play("panelIn");
        collectionPopup.GetComponent<CollectionPanel>().initCollections();
        currPopup = collectionPopup;
        currPopup.SetActive(true);
    }

    /// <summary>
    /// The message opens as an overlay. action1 and action2 go to the Message panel, and the next
    /// ClosePopup hides it after the half-second delay.
    /// </summary>
    public void ShowMessahePopup(string message, System.Action action1 = null, System.Action action2 = null)
    {
        SoundManager.mInstance.Play("PopupOpen");
        secondPopupFlag = true;
        messagePopup.SetActive(true);
        messagePopup.GetComponent<Animation>().Play("panelIn");
        messagePopup.GetComponent<Message>().SetMessageInfo(message, action1,action2);
    }

    public void ShowWorldPopup()
    {
        StartCoroutine(showWorldPopup());
        popupList.Add(worldPopup);
    }

    IEnumerator showWorldPopup()
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        // The main UI shows and the game UI hides before the world select opens over them.
        ShowMainUI();
        HideGameUI();
        worldPopup.SetActive(true);
        worldPopup.GetComponent<Animation>().Play("worldIn");
        worldPopup.GetComponent<WorldSelect>().InitWorld();
        currPopup = worldPopup;
        currPopup.SetActive(true);
    }

    public void ChangeWorld(int direction)
    {
        worldPopup.GetComponent<WorldSelect>().ShowWorld(direction);
    }

    public void ShowPlayerLevelUp()
    {
        StartCoroutine(showPlayerLevelUp());
        popupList.Add(playerLevelupPopup);
    }

    IEnumerator showPlayerLevelUp()
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        playerLevelupPopup.SetActive(true);
        playerLevelupPopup.GetComponent<Animation>().Play("levelUpIn");
        playerLevelupPopup.GetComponent<PlayerLevelUp>().SetGold();
        currPopup = playerLevelupPopup;
        currPopup.SetActive(true);
    }

    public void ShowPlayerGuide(int index)
    {
        // Index 3 opens as an overlay over the egg get popup, skipping the queue; the other
        // indexes wait their turn.
        if(index == 3)
        {
            secondPopupFlag = true;
            playerGuidePopup.SetActive(true);
            playerGuidePopup.GetComponent<PlayerGuide>().ShowHatchEggGuide();
            return;
        }
        StartCoroutine(showPlayerGuide(index));
        popupList.Add(playerGuidePopup);
    }

    IEnumerator showPlayerGuide(int index)
    {
        yield return new WaitUntil(() => hasPopup == false);
        hasPopup = true;
        playerGuidePopup.SetActive(true);
        // Indexes 1 to 4 each pick one guide. Any other value opens the panel with no guide
        // content set.
        if (index == 1)
        {
            playerGuidePopup.GetComponent<PlayerGuide>().ShowEggOperationGuide();
        }
        if (index == 2)
        {
            playerGuidePopup.GetComponent<PlayerGuide>().ShowPassGuide(1);
        }
        if (index == 3)
        {
            playerGuidePopup.GetComponent<PlayerGuide>().ShowHatchEggGuide();
        }
        if (index == 4)
        {
            playerGuidePopup.GetComponent<PlayerGuide>().ShowOpenEggGuide();
        }
        currPopup = playerGuidePopup;
        currPopup.SetActive(true);
    }

    public void ShowWorldOpen(int index)
    {
        StartCoroutine(showWorldOpen(index));
        popupList.Add(worldOpenPopup);
    }

    IEnumerator showWorldOpen(int index)
    {
        // Unlike most queued popups, this one plays no open sound; only its getNewWorld animation
        // runs.
        yield return new WaitUntil(() => hasPopup == false);
        hasPopup = true;
        worldOpenPopup.SetActive(true);
        worldOpenPopup.GetComponent<Animation>().Play("getNewWorld");
        worldOpenPopup.GetComponent<WorldOpen>().SetWorldInfo(index);
        currPopup = worldOpenPopup;
        currPopup.SetActive(true);
    }

    public void ShowPlayerFailed(int score)
    {
        StartCoroutine(showPlayerFailed(score));
        popupList.Add(failedPopup);
    }

    /// <summary>
    /// Waits its turn like the other queued popups, then shows the score on the failure panel.
    /// </summary>
    IEnumerator showPlayerFailed(int score)
    {
        yield return new WaitUntil(() => hasPopup == false);
        SoundManager.mInstance.Play("PopupOpen");
        hasPopup = true;
        failedPopup.SetActive(true);
        failedPopup.GetComponent<Animation>().Play("panelIn");
        failedPopup.GetComponent<GameFailed>().ShowFailedInfo(score);
        currPopup = failedPopup;
        currPopup.SetActive(true);
    }
}
