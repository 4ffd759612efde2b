/*
 * Settings popup. Start syncs the music and sound switches with PlayerPrefs, the toggles go to the
 * background and sound managers, and the other buttons replay, open the world list or close.
 */
using UnityEngine;

public class Setting : MonoBehaviour
{
    public GameObject musicBtn;
    public GameObject soundBtn;
    // Start is called before the first frame update
    void Start()
    {
        // A missing key defaults to 1, so both switches start on.
        if(PlayerPrefs.GetInt("music_enabled", 1) == 1)
        {
            // selectFlag is set alongside SetSelectState because SetSelectState changes only the
            // image. OnClickChange reads selectFlag to decide the next state.
            musicBtn.GetComponent<SwitchButton>().selectFlag = true;
            musicBtn.GetComponent<SwitchButton>().SetSelectState(true);
        }
        else
        {
            musicBtn.GetComponent<SwitchButton>().selectFlag = false;
            musicBtn.GetComponent<SwitchButton>().SetSelectState(false);
        }
        if(PlayerPrefs.GetInt("sound_enabled", 1) == 1)
        {
            soundBtn.GetComponent<SwitchButton>().selectFlag = true;
            soundBtn.GetComponent<SwitchButton>().SetSelectState(true);
        }
        else
        {
            soundBtn.GetComponent<SwitchButton>().selectFlag = false;
            soundBtn.GetComponent<SwitchButton>().SetSelectState(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnClickMusic()
    {
        BackgroundManager.mInstance.ToggleMusic();
    }
    public void OnClickSound()
    {
        SoundManager.mInstance.ToggleSound();
    }
    public void OnClickReplay()
    {
        // The replay runs before the panel closes.
        GameScene.mIntances.ReplayGame();
        OnClickClose();
    }
    public void OnClickWorld()
    {
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
        // This popup is closed before the world popup is opened.
        UIManager.mInstance.ShowWorldPopup();
    }
    public void OnClickClose()
    {
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
    }
}
