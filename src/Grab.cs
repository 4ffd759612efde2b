/*
 * Fills an egg-energy gauge by shrinking a mask from its full height of 228 as energy comes in,
 * and hatches an egg when the gauge is full. SetMaskProgress passes energy to GameData. When the
 * gauge fills, it shows the hatch popup and starts the egg opening at a free slot if GameUI
 * reports one, then clears the energy and resets the gauge. canGrabFlag blocks further progress
 * while it is set. It also gates OnClickGrab, which clears the energy and starts the claw.
 */
using UnityEngine;

public class Grab : MonoBehaviour
{
    public GameObject maskNode;
    public GameObject particleNode;
    public GameObject imageNode;
    private bool canGrabFlag = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SetMaskProgress(int score)
    {
        if (canGrabFlag == true)
        {
            return;
        }
        int totalScore = 0;
        // The very first fill only needs 30 energy; the flag is stored when it fills, so later
        // fills use GameData.EggEnergy.
        if(PlayerPrefs.GetInt("FirstEggEnergy", 0) == 0)
        {
            totalScore = 30;
        }
        else
        {
            totalScore = GameData.mInstance.EggEnergy;
        }
        // This is the stored energy before this call; the new score is passed to SetCurrEggEnergy
        // and not added here.
        int getScore = GameData.mInstance.GetCurrEggEnergy();
        if(getScore + score >= totalScore)
        {
            PlayerPrefs.SetInt("FirstEggEnergy", 1);
            GameData.mInstance.SetCurrEggEnergy(score);
            imageNode.SetActive(true);
            maskNode.GetComponent<RectTransform>().sizeDelta = new Vector2(maskNode.GetComponent<RectTransform>().sizeDelta.x, 0);
            GetComponent<Animation>().Play();
            particleNode.SetActive(true);
            canGrabFlag = true;
            // Random.Range on ints excludes the upper bound, so the +1 makes the result run from 1
            // to GetEggUnlockIndex() inclusive.
            var index = Random.Range(1, GameData.mInstance.GetEggUnlockIndex() + 1);
            var pos = GameUI.mInstance.getEmptyEggOpen();
            // A slot position above zero starts opening at once; otherwise only the hatch popup is
            // shown.
            if(pos > 0)
            {
                UIManager.mInstance.ShowEggHatchPopup(index, pos);
                GameUI.mInstance.StartOpenEgg(index, pos);
            }
            else
            {
                UIManager.mInstance.ShowEggHatchPopup(index, pos);
            }
            canGrabFlag = false;
            GameData.mInstance.ClearCurrEggEnergy();
            particleNode.SetActive(false);
            imageNode.SetActive(false);
            GetComponent<Animation>().Stop();
            maskNode.GetComponent<RectTransform>().sizeDelta = new Vector2(maskNode.GetComponent<RectTransform>().sizeDelta.x, 228);
        }
        else
        {
            // This is the filled fraction. For example, stored 10 plus score 5 out of 30 gives
            // 0.5, so the mask height becomes 228 * 0.5 = 114.
            float progress = ((float)(getScore + score) / (float)totalScore);
            maskNode.GetComponent<RectTransform>().sizeDelta = new Vector2(maskNode.GetComponent<RectTransform>().sizeDelta.x, 228 * (1 - progress));
            GameData.mInstance.SetCurrEggEnergy(score);
            imageNode.SetActive(false);
            particleNode.SetActive(false);
        }
    }
    public void OnClickGrab()
    {
        if (canGrabFlag)
        {
            canGrabFlag = false;
            GameData.mInstance.ClearCurrEggEnergy();
            GameScene.mIntances.StartClaw();
            particleNode.SetActive(false);
            imageNode.SetActive(false);
            GetComponent<Animation>().Stop();
            maskNode.GetComponent<RectTransform>().sizeDelta = new Vector2(maskNode.GetComponent<RectTransform>().sizeDelta.x, 228);
        }
    }
}
