/*
 * Tracks whether a Ball whose collision state is true is inside this trigger, and exposes that
 * through GetStayState.
 */
using UnityEngine;

public class FailLine : MonoBehaviour
{
    private bool stayState = false;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
                
    }
    public bool GetStayState()
    {
        return stayState;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        
    }
    /// <summary>
    /// Runs on every physics step while a collider overlaps. If another qualifying ball is still
    /// inside after one leaves, the next step sets the flag again.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.GetComponent<Ball>() != null && collision.GetComponent<Ball>().GetCollisionState() == true)
        {
            stayState = true;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponent<Ball>() != null && collision.GetComponent<Ball>().GetCollisionState() == true)
        {
            stayState = false;
        }
    }
}
