using DG;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Detects what the claw's lower part touches. The first contact stops the descent and either
/// reports a caught egg to GameScene or sends the claw back up. handlFlag ignores later contacts
/// until ResetClawBody.
/// </summary>
public class ClawBody : MonoBehaviour {
    public GameObject clawNode;
    private bool handlFlag = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ResetClawBody()
    {
        handlFlag = false;
        // Makes the body dynamic again, undoing the kinematic lock that FixedUpdate applies while
        // the flag is set.
        this.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        clawNode.GetComponent<Claw>().StopDown();
        if (handlFlag == false)
        { 
            handlFlag = true;
            if (collision.gameObject.GetComponent<Ball>() != null)
            {
                GameScene.mIntances.HandleClaw(this.gameObject,collision.gameObject);
                SoundManager.mInstance.Play("EggGrabing", null);
                // Returning here leaves the lift to GameScene.HandleClaw instead of calling
                // StartUp.
                return;
            }
            clawNode.GetComponent<Claw>().StartUp();
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
    }

    void FixedUpdate()
    {
        if(handlFlag == true)
        {
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }
    }
}
