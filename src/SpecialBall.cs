/*
 * A special ball that reports its first contact with a Ball to GameScene for matching, and that
 * can be hidden by moving it off-screen. Hiding is requested with HideSpecialBall and carried out
 * on the next FixedUpdate.
 */
using UnityEngine;

public class SpecialBall : MonoBehaviour
{
    public SpecialType specialType;
    private bool handleFlag = false;
    /// <summary>
    /// Set by HideSpecialBall and consumed by the next FixedUpdate, so the move happens in a
    /// physics step.
    /// </summary>
    private bool hideFlag = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void FixedUpdate()
    {
        if(hideFlag == true)
        {
            hideFlag = false;
            gameObject.transform.localPosition = new Vector3(-10000f, -10000, 0);
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Called on every collision, whether or not the other object is a Ball.
        GameScene.mIntances.StopSecial();
        if(collision.gameObject.GetComponent<Ball>() != null && handleFlag == false)
        {
            handleFlag = true;
            GameScene.mIntances.CheckMatch(gameObject, collision.gameObject);
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
    }
    public void HideSpecialBall()
    {
        hideFlag = true;
    }
    public void ShowMagentInAnimation()
    {
        GetComponent<Animation>().Play("magentIn");
    }
    public void ShowMagentLoopAnimation()
    {
        GetComponent<Animation>().Play("magentLoop");
    }
}
