/*
 * A two-state button whose Image shows either a colour or a sprite, chosen by switchType.
 * selectFlag holds the state. OnClickChange flips it and updates the image, while SetSelectState
 * only updates the image and leaves selectFlag unchanged, so callers set both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchButton : MonoBehaviour
{
    /// <summary>
    /// COLOR swaps Image.color; any other value swaps Image.sprite.
    /// </summary>
    [HideInInspector][SerializeField] private SwitchType switchType;
    [HideInInspector][SerializeField][Tooltip("未选中")]private Color unselectColor = Color.white;
    [HideInInspector][SerializeField][Tooltip("选中")]private Color selectColor = Color.white;
    [HideInInspector][SerializeField][Tooltip("未选中")] private Sprite unselectSprite;
    [HideInInspector][SerializeField][Tooltip("选中")] private Sprite selectSprite;
    public bool selectFlag = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Applies the selected look when called with no argument.
    /// </summary>
    public void SetSelectState(bool select = true)
    {
        if (select) {
            if (switchType == SwitchType.COLOR)
            {
                GetComponent<Image>().color = selectColor;
            }
            else
            {
                GetComponent<Image>().sprite = selectSprite;
            }
        } else {
            if (switchType == SwitchType.COLOR)
            {
                GetComponent<Image>().color = unselectColor;
            }
            else
            {
                GetComponent<Image>().sprite = unselectSprite;
            }
        }
    }
    /// <summary>
    /// The flag changes first and the image follows the new value. For example, true becomes false
    /// and shows unselectColor or unselectSprite.
    /// </summary>
    public void OnClickChange()
    {
        if (selectFlag)
        {
            selectFlag = false;
            if (switchType == SwitchType.COLOR)
            {
                GetComponent<Image>().color = unselectColor;
            }
            else
            {
                GetComponent<Image>().sprite = unselectSprite;
            }
        }
        else
        {
            selectFlag = true;
            if (switchType == SwitchType.COLOR)
            {
                GetComponent<Image>().color = selectColor;
            }
            else
            {
                GetComponent<Image>().sprite = selectSprite;
            }
        }

    }
}
