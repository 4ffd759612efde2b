using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over popup showing the final score with a restart button.
/// </summary>
public class GameFailed : MonoBehaviour
{
    public Text scoreLabel;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ShowFailedInfo(int score)
    {
        scoreLabel.text = score.ToString();
    }
    public void OnClickRestart()
    {
        // The popup is closed before the replay so the new game does not start with it still open.
        gameObject.GetComponent<Animation>().Play("panelOut");
        UIManager.mInstance.ClosePopup();
        GameScene.mIntances.ReplayGame();
    }
}
