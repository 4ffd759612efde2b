/*
 * Runs the main game screen's on-screen display. Start sets up three egg slots, each with a Stick
 * component, unlocked according to the ad count in GameData. It also draws the hatch bar, level
 * bar, balance and item counts, and saves each gainPos local position for later resets. Score,
 * energy and experience changes arrive through public methods that write to GameData and redraw
 * the matching widget, and crossing the energy or experience threshold opens a popup through
 * UIManager. Gold coins fly along a curve rebuilt from gainPos for each coin and played with
 * DOTween, while the open-egg tip repeats through self-restarting coroutines guarded by
 * openEggFlag and tipRound.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {
	/// <summary>
	/// Control points of the gold flight curve. PlayGoldAnimation reads indexes 0 to 5, so at least
	/// six are needed, and their local positions at Start are kept in orginPos.
	/// </summary>
	public GameObject[] gainPos;
	public Button showNumberBtn;
	public Button grapBtn;
	/// <summary>
	/// Three slots indexed 0 to 2, each carrying a Stick. Public methods take 1-based positions and
	/// subtract one.
	/// </summary>
	public GameObject[] eggOpen;
	public GameObject grabObject;
	public GameObject scoreText;
	public GameObject goldText;
	public GameObject grapAnimation;
	public GameObject hatchProgress;
	public GameObject comboNode;
	public GameObject comboText;
	public GameObject openEggTip;
	public Text myBalance;
	public Text megentNumber;      
	public Text specialNumber;
	/// <summary>
	/// Rebuilt as a new list by PlayGoldAnimation for every coin, then read by ShowGoldAnimation
	/// and StartGo.
	/// </summary>
	private List<Vector3> line_pointList;
	/// <summary>
	/// Filled with the gainPos transforms on the first curve build and reused afterwards. Their
	/// positions are shifted on each build, so orginPos restores them first.
	/// </summary>
	private List<Transform> point_tranList = new List<Transform>();  
	private List<Vector3> orginPos = new List<Vector3>();
	public Text currLevelText;
	public Text nextLevelText;
	public GameObject levelMask;
	/// <summary>
	/// Set in Awake by the first instance only; later instances leave it pointing at the first.
	/// </summary>
	public static GameUI mInstance;
	private bool showNumberFlag;
	private bool clawDownFlag;
	private int score;
	/// <summary>
	/// Number of curve segments. The curve holds pointCount + 1 samples, which is 31 with 30.
	/// </summary>
	private int pointCount = 30;
	/// <summary>
	/// Tips played in the current round. Zero selects the 3 s first delay in showTipAnim.
	/// </summary>
	private int tipTimes;
	/// <summary>
	/// Bumped by StopShowTipAnim. A tip coroutine compares it with the value it captured and plays
	/// nothing if they differ.
	/// </summary>
	private int tipRound;
	/// <summary>
	/// Set by StartOpenEgg and cleared by StopShowTipAnim. Tips play only while it is true.
	/// </summary>
	private bool openEggFlag;

	void Start () {
		initGameUi();
		SetGoldNumber();
        AndroidManager.mInstance.OnEventCommon("placement_unlock_1");
        for (int i = 0; i < gainPos.Length; i++)
        {
            // Saved once here so that PlayGoldAnimation can undo the random shift it applies to
            // the middle points.
            orginPos.Add(gainPos[i].transform.localPosition);
        }
    }


	void Update () {
    }

	void Awake() {
		if (mInstance == null) {
			mInstance = this;
		}
	}

	/// <summary>
	/// Slot 1 is always unlocked; slots 2 and 3 unlock once the ad count reaches 10 and 30. Each
	/// Stick gets its 1-based posID before initStick runs.
	/// </summary>
	public void initGameUi() {
		int purchasedNum = GameData.mInstance.getAdsNum ();
		eggOpen [0].GetComponent<Stick> ().posID = 1;
		eggOpen [1].GetComponent<Stick> ().posID = 2;
		eggOpen [2].GetComponent<Stick> ().posID = 3;
		eggOpen [0].GetComponent<Stick> ().lockState = false;
		eggOpen [1].GetComponent<Stick> ().lockState = true;
		eggOpen [2].GetComponent<Stick> ().lockState = true;
        if (purchasedNum >= 10) {                               
            eggOpen[1].GetComponent<Stick>().lockState = false;
        }
        if (purchasedNum >= 30) {
            eggOpen[2].GetComponent<Stick>().lockState = false;
        }
        eggOpen[0].GetComponent<Stick>().initStick();
		eggOpen [1].GetComponent<Stick> ().initStick ();
		eggOpen [2].GetComponent<Stick> ().initStick ();
		// Adding zero redraws the hatch bar from the stored energy.
		SetEggEnergy (0);   
        setLevelInfo();
        ShowMyBalance();
		megentNumber.text = GameData.mInstance.GetMegentNumber().ToString();
		specialNumber.text = GameData.mInstance.GetSpeicialNumber().ToString();
	}

	public void ShowMyBalance(){
		myBalance.text = AndroidManager.mInstance.GetBalance().ToString();
    }
    public void setLevelInfo() {
        int levelEXP = GameData.mInstance.GetPlayerLevel();
        currLevelText.text = levelEXP.ToString();
        nextLevelText.text = (levelEXP + 1).ToString();
        // The target is RequireEXP of the next level. At level 3 with 120 exp stored and 400
        // required, scale is 0.3 and the mask is 0.3 * 260 = 78 wide.
        int requireInfo = GameData.mInstance.GetCurrLevelItem(levelEXP + 1).RequireEXP;
        float scale = (float) GameData.mInstance.GetPlayerExp() / (float) requireInfo;
        levelMask.GetComponent<RectTransform>().sizeDelta = new Vector2(scale * 260, levelMask.GetComponent<RectTransform>().sizeDelta.y);
    }

	/// <summary>
	/// Scans slots 1 to 3 and returns the first that is unlocked and not opening, or 0 if none is.
	/// With slot 1 busy and slot 2 free, it returns 2.
	/// </summary>
	public int getEmptyEggOpen(){
		if (!eggOpen[0].GetComponent<Stick>().lockState && !eggOpen[0].GetComponent<Stick>().isOpening) {
			return 1;
		}
		if (!eggOpen[1].GetComponent<Stick>().lockState && !eggOpen[1].GetComponent<Stick>().isOpening) {
			return 2;
		}
		if (!eggOpen[2].GetComponent<Stick>().lockState && !eggOpen[2].GetComponent<Stick>().isOpening) {
			return 3;
		}
		return 0;
	}
	public void StartOpenEgg(int index, int pos){
		// Positions outside 1 to 3, including the 0 that getEmptyEggOpen returns when no slot is
		// free, are ignored and leave openEggFlag unchanged.
		if (pos <= 0 || pos >= 4) {
			return;
		}
        eggOpen[pos - 1].GetComponent<Stick>().SetOpenEggInfo(index);
        // Lets the tip loop in showTipAnim play.
        openEggFlag = true;
	}
    public void UnlockEggOpen() {
        // Uses the same 10 and 30 thresholds as initGameUi. The unlock events fire on each call
        // that meets a threshold, and slots 2 and 3 are reinitialised whether or not their lock
        // changed.
        int purchasedNum = GameData.mInstance.getAdsNum();
        if (purchasedNum >= 10)
        {
            eggOpen[1].GetComponent<Stick>().lockState = false;
            AndroidManager.mInstance.OnEventCommon("placement_unlock_2");
        }
        if (purchasedNum >= 30)
        {
            eggOpen[2].GetComponent<Stick>().lockState = false;
            AndroidManager.mInstance.OnEventCommon("placement_unlock_3");
        }
        eggOpen [1].GetComponent<Stick> ().initStick ();
		eggOpen [2].GetComponent<Stick> ().initStick ();

	}

	public  void OnClickShowNumberBtn(){
		// Each click flips showNumberFlag and swaps the two button children. After the flip, true
		// goes with the hide child visible and false with the show child visible, and that value
		// is passed to GameScene.
		if (showNumberFlag) {
		   showNumberBtn.transform.Find ("show").gameObject.SetActive (true);
		   showNumberBtn.transform.Find ("hide").gameObject.SetActive (false);
		   showNumberFlag = false;
		} else {
		   showNumberBtn.transform.Find ("show").gameObject.SetActive (false);
		   showNumberBtn.transform.Find ("hide").gameObject.SetActive (true);
		   showNumberFlag = true;
		}
		GameScene.mIntances.showBallsNumber (showNumberFlag);
		SoundManager.mInstance.PlayClickButton();
    }
    public void OnClickCollections() {
        UIManager.mInstance.ShowCollectionsPopup();
        SoundManager.mInstance.PlayClickButton();
    }

    public void OnClickSettings() {
        UIManager.mInstance.ShowSettingPopup();
        SoundManager.mInstance.PlayClickButton();
    }
   
    public void SetEggEnergy(int score){

        int eggEnergy;
        // Until this key is set, the first egg needs only 30 energy. The key is set when that egg
        // is given, so every later egg needs GameData.EggEnergy.
        if (PlayerPrefs.GetInt("FirstEggEnergy", 0) == 0)
        {
            eggEnergy = 30;
        }
        else {
            eggEnergy = GameData.mInstance.EggEnergy;
        }
        // The threshold is checked on stored energy plus score, while SetCurrEggEnergy is passed
        // score alone.
        int currScre = GameData.mInstance.GetCurrEggEnergy() + score;
        if (currScre >= eggEnergy) {
            // Reaching the threshold marks the first egg as given, fills the bar to its full 371
            // width, shows the egg popup and then clears stored energy before returning.
            PlayerPrefs.SetInt("FirstEggEnergy", 1);
            GameData.mInstance.SetCurrEggEnergy(score);
            hatchProgress.GetComponent<RectTransform>().sizeDelta = new Vector2(371, hatchProgress.GetComponent<RectTransform>().sizeDelta.y);
            //获取宝石蛋出现几率
            int providabilityIndex = UnityEngine.Random.Range(1, (GameData.mInstance.GetEggUnlockIndex() + 1));
           
            // The index drawn above runs from 1 to GetEggUnlockIndex inclusive, because integer
            // Random.Range excludes its upper bound; an unlock index of 3 gives 1, 2 or 3. posID
            // is 0 when no slot is free and is passed to the popup either way.
            int posID = mInstance.getEmptyEggOpen();
            if(posID > 0){
                UIManager.mInstance.ShowEggGetPopup(providabilityIndex, posID);
            }else{
                //获取到蛋后弹出框
                UIManager.mInstance.ShowEggGetPopup(providabilityIndex, posID);
            }
            GameData.mInstance.ClearCurrEggEnergy();
            return;
        }
        // With 20 stored, 30 required and score 4, currScre is 24 and num is 0.8, so the bar
        // becomes 371 * 0.8 = 296.8 wide.
        float num = (float)currScre / (float)eggEnergy;
        GameData.mInstance.SetCurrEggEnergy(score);

        hatchProgress.GetComponent<RectTransform>().sizeDelta = new Vector2(371 * num, hatchProgress.GetComponent<RectTransform>().sizeDelta.y);
        //做个特效
        if (hatchProgress.GetComponentInParent<Animation>() != null)
        {
            hatchProgress.GetComponentInParent<Animation>().Play();
        }
    }

    public void SetScore(int index){
		// Adds 2^(index-1), so index 1 adds 1 and index 5 adds 16. The text is zero-padded to
		// seven digits, so 42 shows as 0000042.
		score += (int)Mathf.Pow (2, index - 1);
		scoreText.GetComponent<Text> ().text = score.ToString().PadLeft (7, '0');
	}

	public int GetScore(){
		return score;
	}

	public void SetGoldNumber(){
		int balanceValue = GameData.mInstance.GetPlayerGold();
        goldText.GetComponent<Text>().text = balanceValue.ToString();
	}

	public void StartGoldAnimation(int gold, Action action = null){
		// The coroutine runs on this MonoBehaviour, so deactivating this object halts coin
		// spawning.
		StartCoroutine (ShowGoldAnimation (gold, action));
	}

	/// <summary>
	/// Builds line_pointList as pointCount + 1 samples of a degree-5 Bezier through the six gainPos
	/// points, using repeated Lerp steps (de Casteljau).
	/// </summary>
	public void PlayGoldAnimation(){
		// A new list is made on each call. A coin already flying keeps its own array from ToArray,
		// so later rebuilds do not move it.
		line_pointList=new List<Vector3>();
		//修正第二个开始点
		int ran_y = UnityEngine.Random.Range (-150, 500);
        //将调取金币的点添加到点集中  
        if (point_tranList.Count == 0)
        {
            // On the first call the gainPos transforms are collected as they are.
            for (int i = 0; i < gainPos.Length; i++)
            {
                point_tranList.Add(gainPos[i].transform);
            }
        }
        else {
            // Later calls first restore each point to its Start position, so the random shifts do
            // not add up across coins.
            for (int i = 0; i < orginPos.Count; i++)
            {
                point_tranList[i].localPosition = orginPos[i];
            }
        }
        // Only indexes 1 to Count-3 move, by ran_y along x, with ran_y from -150 to 499. With six
        // points these are indexes 1, 2 and 3, while the first and last two stay put.
        for (int i = 1; i < point_tranList.Count-2; i++) {
			point_tranList [i].localPosition = new Vector3 (point_tranList [i].localPosition.x + ran_y, point_tranList [i].localPosition.y, point_tranList [i].localPosition.z);  
		}
		// t runs 0 to pointCount, so the curve ends at t=1 on the final control point. Needs at
		// least six points.
		for(int t=0;point_tranList.Count!=0&&t<=pointCount;t++) //pointCount为要显示的曲线点数  
		{    
			//根据点P0,P1和P2计算位置
			Vector3 P0P1=Vector3.Lerp  (point_tranList[0].position,point_tranList[1].position,t/(float)pointCount);//P0,P1之线性插值点  
			Vector3 P1P2=Vector3.Lerp  (point_tranList[1].position,point_tranList[2].position,t/(float)pointCount);//P1,P2之线性插值点  
			//根据点P1,P2,P3计算位置
			Vector3 P2P3=Vector3.Lerp  (point_tranList[2].position,point_tranList[3].position,t/(float)pointCount);//P2,P3之线性插值点  
			Vector3 P3P4=Vector3.Lerp  (point_tranList[3].position,point_tranList[4].position,t/(float)pointCount);//P3,P4之线性插值点  
			Vector3 P4P5=Vector3.Lerp  (point_tranList[4].position,point_tranList[5].position,t/(float)pointCount);//P4,P5之线性插值点  

			Vector3 curve_point1=Vector3.Lerp(P0P1,P1P2,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point2=Vector3.Lerp(P1P2,P2P3,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point3=Vector3.Lerp(P2P3,P3P4,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point4=Vector3.Lerp(P3P4,P4P5,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point5=Vector3.Lerp(curve_point1,curve_point2,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point6=Vector3.Lerp(curve_point2,curve_point3,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point7=Vector3.Lerp(curve_point3,curve_point4,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point8=Vector3.Lerp(curve_point5,curve_point6,t/(float)pointCount);//曲线的某个点  
			Vector3 curve_point9=Vector3.Lerp(curve_point6,curve_point7,t/(float)pointCount);//曲线的某个点  
			// At t=0 every Lerp returns its first argument, so the sample is point 0. At
			// t=pointCount it returns its second, so the sample is point 5. World positions are
			// used, not local ones.
			Vector3 curve_point=Vector3.Lerp(curve_point8,curve_point9,t/(float)pointCount);//曲线的某个点 
			line_pointList.Add(curve_point);//把点加到点集中  	
		}
	}


    /// <summary>
    /// 获取三点bezier曲线上的点
    /// </summary>
    /// <param name="t">当前比例</param>
    /// <param name="start">开始点</param>
    /// <param name="center">中心点</param>
    /// <param name="end">结束点</param>
    /// <returns></returns>
    public static Vector3 GetBezierPoint(float t, Vector3 start, Vector3 center, Vector3 end)
    {
        // Quadratic Bezier in Bernstein form: t=0.5 gives 0.25 start + 0.5 center + 0.25 end.
        return (1 - t) * (1 - t) * start + 2 * t * (1 - t) * center + t * t * end;
    }

    /// <summary>
    /// Rebuilds the curve for each coin so that each gets its own shift, and spawns the coin at the
    /// first sample at 0.3 scale under this object. Each coin is destroyed when its 1 s linear path
    /// ends, and the next follows 0.1 s later, so five coins take about 0.4 s to launch.
    /// </summary>
    IEnumerator ShowGoldAnimation(int goldnum, Action action){
		for (int i = 0; i < goldnum; i++) {
			PlayGoldAnimation ();
			GameObject gold = Instantiate (Resources.Load<GameObject> ("prefab/ui/goldicon"));
			gold.transform.parent = this.transform;
			gold.transform.position = line_pointList [0];
			gold.transform.localScale = new Vector3 (0.3f, 0.3f, 1f);
			Sequence mySeq = DOTween.Sequence ();
			mySeq.Append (gold.transform.DOPath (line_pointList.ToArray (), 1f, PathType.Linear, PathMode.Sidescroller2D, 10));
			mySeq.AppendCallback (() => {
				Destroy (gold);
			});
			mySeq.Play ();
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Moves a coin one sample every 0.015 s by restarting itself with index + 1. Lerp with 1
	/// yields sample index + 1, index pointCount-1 moves to its own sample, and the chain stops
	/// once index reaches pointCount.
	/// </summary>
	IEnumerator StartGo(GameObject gold, int index){
		if (index < pointCount-1) {
			gold.transform.DOMove (Vector3.Lerp(line_pointList[index], line_pointList[index+1], 1),0.015f, false).SetEase(Ease.InOutQuart);
		}
		if (index == pointCount-1) {
			gold.transform.DOMove (line_pointList[index],0.015f, false).SetEase(Ease.InOutQuart);
		}
		if(index< pointCount){
			yield return new WaitForSeconds(0.015f);
			index++;
			StartCoroutine (StartGo(gold,index));
		}
	}

	/// <summary>
	/// Resets to the local origin and plays the clip, then waits 1 s and eases over 1 s to the
	/// local position of the GrabPos child of this transform. It then snaps back to the origin and
	/// hides.
	/// </summary>
	public void ShowGrapAnimation(){
		grapAnimation.transform.localPosition = new Vector3 (0, 0, 0);
		grapAnimation.SetActive (true);
		grapAnimation.GetComponent<Animation>().Play ();
		Vector3 pos = new Vector3(transform.Find ("GrabPos").localPosition.x, transform.Find ("GrabPos").localPosition.y, transform.Find ("GrabPos").localPosition.z);

		Sequence mySeq = DOTween.Sequence ();
		mySeq.AppendInterval (1);
		mySeq.Append (grapAnimation.transform.DOLocalMove (pos, 1, false).SetEase(Ease.OutQuint));
		mySeq.AppendCallback (() => {			
			grapAnimation.transform.localPosition = new Vector3 (0, 0, 0);
			grapAnimation.SetActive(false);
		});

		mySeq.Play ();
    }

    /// <summary>
    /// Counts 1 to 5 select combo0 to combo4 and 6 and above select combo5, each hidden first. num
    /// below 1 gives the name "combo", which must exist as a child.
    /// </summary>
    public void ShowCombo(int num) {
        string name = "combo";
        comboText.transform.Find("combo0").gameObject.SetActive(false);
        comboText.transform.Find("combo1").gameObject.SetActive(false);
        comboText.transform.Find("combo2").gameObject.SetActive(false);
        comboText.transform.Find("combo3").gameObject.SetActive(false);
        comboText.transform.Find("combo4").gameObject.SetActive(false);
        comboText.transform.Find("combo5").gameObject.SetActive(false);
        comboNode.SetActive(true);
        if (num >= 1 && num < 6) {
            name += (num - 1).ToString();
        }
        if (num >= 6) {
            name += "5";
        }
        // For example, num 3 shows combo2 and num 9 shows combo5.
        comboText.transform.Find(name).gameObject.SetActive(true);
        comboNode.GetComponent<Animation>().Play();
    }

    public void OnClickWorld()
    {
        UIManager.mInstance.ShowWorldPopup();
    }

    /// <summary>
    /// Stores the exp, then compares the total with RequireEXP of level + 1, the same target
    /// setLevelInfo draws. SetPlayerLevel and the popup run at most once per call.
    /// </summary>
    public void SetPlayerExp(int exp) {
        GameData.mInstance.SetPlayerExp(exp);
        int nextLevel = GameData.mInstance.GetPlayerLevel();
        int requireEXP = GameData.mInstance.GetCurrLevelItem(nextLevel + 1).RequireEXP;
        if (GameData.mInstance.GetPlayerExp() >= requireEXP ) {            
            GameData.mInstance.SetPlayerLevel();            
            UIManager.mInstance.ShowPlayerLevelUp();
        }
        // Redraws after any level change, so the bar uses the new level's target.
        setLevelInfo();
    }
    //posID如果等于0 则时时间到了需要全屏显示开蛋
    public void FinishOpenEgg(int posID, int eggIndex = 0) {
        // A valid 1-based slot gets its open button and an immediate open. A posID of 0 or out of
        // range resets the open-egg times at index 0 and shows eggIndex in the full-screen popup.
        if (posID > 0 && posID < eggOpen.Length + 1)
        {
            eggOpen[posID - 1].GetComponent<Stick>().ShowOpenButton();
            eggOpen[posID - 1].GetComponent<Stick>().OnClickOpen();
        }
        else {
            GameData.mInstance.SetOpenEggAllTime(0, 0);
            GameData.mInstance.ClearOpenEggTime(0);
            UIManager.mInstance.ShowEggOpenPopup(eggIndex, false, 0);
        }
    }

    public void OnClickMagent() {
        int magentNumber = GameData.mInstance.GetMegentNumber();
        // With none left, a reward video grants one in its success callback and refreshes the
        // label. With stock, GameScene starts the effect first, then one is taken and the label
        // redrawn.
        if (magentNumber <= 0)
        {
            ADManager.mInstance.ShowRewardVideo(() =>
            {
                AndroidManager.mInstance.OnEventRewardAdReward("item_magnet");
                GameData.mInstance.SetMegentNumber(1);
                megentNumber.text = GameData.mInstance.GetMegentNumber().ToString();
            }, null);
        }
        else {            
            GameScene.mIntances.StartMagent();
            GameData.mInstance.SetMegentNumber(-1);
            magentNumber = GameData.mInstance.GetMegentNumber();
            megentNumber.text = magentNumber.ToString();            
        }
    }

    public void OnClickSPBall() {
        int spBallNumber = GameData.mInstance.GetSpeicialNumber();
        // Same pattern as OnClickMagent, using the special-ball count and
        // GameScene.ChangeToSPBall.
        if (spBallNumber <= 0)
        {
            ADManager.mInstance.ShowRewardVideo(() =>
            {
                AndroidManager.mInstance.OnEventRewardAdReward("item_ball");
                GameData.mInstance.SetSpeicialNumber(1);
                specialNumber.text = GameData.mInstance.GetSpeicialNumber().ToString();
            }, null);
        }
        else{            
            GameScene.mIntances.ChangeToSPBall();
            GameData.mInstance.SetSpeicialNumber(-1);            
            spBallNumber = GameData.mInstance.GetSpeicialNumber();
            specialNumber.text = spBallNumber.ToString();
        }
    }

    public void ShowTipAnim() {
        StartCoroutine(showTipAnim());
    }

    /// <summary>
    /// The first tip plays 3 s after the start, the rest every 13 s while openEggFlag holds. Each
    /// cycle starts a new coroutine and then falls into the 13 s branch as well. A tip of an
    /// earlier round plays no more once StopShowTipAnim has moved the round on.
    /// </summary>
    IEnumerator showTipAnim(){
        // Captured at start and compared after each wait, so a round ended by StopShowTipAnim
        // plays no further tips.
        int round = tipRound;
        if (tipTimes == 0)
        {
            yield return new WaitForSeconds(3);
            if (openEggFlag && round == tipRound)
            {
                openEggTip.GetComponent<Animation>().Play();
                tipTimes++;
                StartCoroutine(showTipAnim());
            }
        }
        if (tipTimes > 0) {
            yield return new WaitForSeconds(13);
            if (openEggFlag && round == tipRound)
            {
                openEggTip.GetComponent<Animation>().Play();
                tipTimes++;
                StartCoroutine(showTipAnim());
            }
        }        
    }

    public void StopShowTipAnim() {
        // StopCoroutine with a new enumerator does not stop coroutines already running; they keep
        // waiting and, with the round moved on, end without playing.
        StopCoroutine(showTipAnim());        
        // Clearing openEggFlag and moving the round on together stop pending tips. Setting
        // tipTimes back to 0 restores the 3 s first delay for the next ShowTipAnim.
        tipRound++;
        openEggFlag = false;
        tipTimes = 0;
        openEggTip.SetActive(false);
    }
   
}
