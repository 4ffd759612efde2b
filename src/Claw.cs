/*
 * Runs the claw-machine sequence. ShowClaw lowers the claw into view. StartDown opens the hands
 * and lets FixedUpdate move the claw down until ClawBody calls StopDown on contact. StartPull then
 * places a copy of the caught egg in the claw and calls StartUp. StartUp closes the hands and
 * branches on whether GameUI reports a free hatching slot. With no free slot, the egg is dropped
 * back into the scene through FallBall. With a free slot, the claw rises and the copy is
 * destroyed. currBall carries the egg copy from StartPull to the StartUp callbacks.
 */
using DG;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class Claw : MonoBehaviour {

    public GameObject handL;
    public GameObject handR;
    public GameObject eggPos;
    public GameObject body;
    public GameObject[] desitnations;

    private bool startDownFlag = false;
    private GameObject currBall;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void Awake()
    {
    }

    private void FixedUpdate()
    {
        if(startDownFlag == true)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so the claw falls 10 units per
            // second; a 0.02 step moves it 0.2.
            this.transform.Translate(Vector3.down * Time.deltaTime * 10f);
        }
    }

    public void ShowClaw()
    {
        // Moves the claw to local y 1285 over 0.8 seconds.
        this.transform.DOLocalMoveY(1285f, 0.8f);
        SoundManager.mInstance.Play("GrabStart", this.gameObject);
    }

    public void StartDown()
    {
        startDownFlag = true;
        handL.transform.DOLocalRotate(new Vector3(0f, 0f, -50f), 1f);
        handR.transform.DOLocalRotate(new Vector3(0f, 0f, 50f), 1f);
        SoundManager.mInstance.Play("GrabGo", this.gameObject);
    }

    public void StopDown()
    {
        startDownFlag = false;
    }

    public void StartPull(int index)
    {
        // The index picks the prefab path, so 3 loads prefab/egg/egg_3.
        GameObject ball = GameObject.Instantiate(Resources.Load("prefab/egg/egg_" + index) as GameObject);
        ball.GetComponent<Ball>().resetInfo();
        ball.GetComponent<Ball>().orderIndex = index;
        // The egg in the claw only shows the catch; with its collider on it would meet the egg it
        // replaces, still there until the end of the frame, and merge with it.
        ball.GetComponent<PolygonCollider2D>().enabled = false;
        ball.transform.rotation = Quaternion.identity;
        ball.transform.parent = this.transform;
        ball.transform.localPosition = eggPos.transform.localPosition;
        // The scale of 100 is set after parenting, so it is relative to the claw.
        ball.transform.localScale = new Vector3(100f, 100f, 100f);
        currBall = ball;
     
        // After 2 seconds the free-slot check runs again; a result above 0 opens the hatch popup
        // and starts hatching in that slot.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(2f);
        seq.OnComplete(() => 
        {
            int emptyPos = GameUI.mInstance.getEmptyEggOpen();
            if (emptyPos > 0)
            {
                UIManager.mInstance.ShowEggHatchPopup(index, emptyPos);
                GameUI.mInstance.StartOpenEgg(index, emptyPos);
            }
        });
        seq.Play();
            
        StartUp();
    }
    public void StartUp()
    {
        handL.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 1f);
        handR.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 1f);
        // The slot number is read once here and captured by the callbacks below; 0 means no slot
        // is free.
        int emptyPos = GameUI.mInstance.getEmptyEggOpen();
        float posY = 1285f;
        if (emptyPos == 0)
        {
            Debug.Log("掉落");
           
            // Waits 1s, rises to 1285 over 1s, opens the hands, waits 1s, releases the egg, then
            // rises to 1830 over 1.5s.
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(1f);
            seq.Append(this.transform.DOLocalMoveY(posY, 1f));
            seq.AppendCallback(()=> 
            {
                handL.transform.DOLocalRotate(new Vector3(0f, 0f, -50f), 1f);
                handR.transform.DOLocalRotate(new Vector3(0f, 0f, 50f), 1f);
            });
            seq.AppendInterval(1f);
            seq.AppendCallback(() => 
            {
                if (emptyPos == 0)
                {
                    // A claw that came up empty has no egg to drop.
                    if (currBall != null)
                    {
                        // The claw's egg is passed on by index and world position; the scene
                        // handles the drop through FallBall.
                        GameScene.mIntances.FallBall(currBall.GetComponent<Ball>().orderIndex, currBall.transform.position);
                    }
                    GameScene.mIntances.FinishClaw();
                    body.GetComponent<ClawBody>().ResetClawBody();
                    Destroy(currBall);
                    currBall = null;
                }
            });
            seq.Append(this.transform.DOLocalMoveY(1830f, 1.5f));
            seq.Play();
        }
        else
        {
            Debug.Log("有空位");
            // With a free slot the claw goes straight to 1830 and never opens, so the egg is not
            // dropped.
            posY = 1830f;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(1f);
            seq.Append(this.transform.DOLocalMoveY(posY, 1f));
            seq.AppendInterval(1f);
            seq.AppendCallback(() => 
            {
                GameScene.mIntances.FinishClaw();
                body.GetComponent<ClawBody>().ResetClawBody();
                Destroy(currBall);
                currBall = null;
            });
            seq.Play();
        }
    }
   
}
