/*
 * Holds one level's scene pieces and its goal. SetGoalNumber stores the score needed to pass and
 * shows it on a TextMeshPro label, and the other methods play the rope or bottom animations and
 * toggle the barrier.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class Level : MonoBehaviour {
	public GameObject bottomL;
	public GameObject bottomR;
	public GameObject barrier;
	public GameObject goldEgg;
	public GameObject bottomNode;
	public TextMeshPro goalNumber;
	public GameObject ropeNode;
	public bool startUp;
	//当前等级需要多少分过关
	private int currGoalNumber;
	void Start () {		
	}
	
	void Update () {		
	}

    void OnEnable()
    {     
        
    }

    void Awake() {

	}

	//设置过关目标 并显示当前等级层数
	public void SetGoalNumber(int goal){
		currGoalNumber = goal;
		goalNumber.text = goal.ToString ();
        // The box-number clip is skipped while ropeOpen is playing, so changing the goal mid-open
        // does not cut that clip off.
        if (!ropeNode.GetComponent<Animation>().IsPlaying("ropeOpen"))
        {
            ropeNode.GetComponent<Animation>().Play("boxNum");
        }
    }

	//获取当前等级需要的分数
	public int GetCurrGoal(){
		return currGoalNumber;
	}
   
	public Vector3 getEggPosition(){
		return goldEgg.transform.localPosition;
	}

	public void OpenGold(){
		ropeNode.GetComponent<Animation> ().Play ();
    }

	public void unlockLevel(){
		bottomNode.GetComponent<Animation> ().Play ();
	}

	public void ShowBarrier(){
		barrier.SetActive (true);
	}

	public void HideBarrier(){
		barrier.SetActive (false);
	}

	void FixedUpdate (){
	}
}
