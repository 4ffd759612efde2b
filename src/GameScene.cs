/*
 * Runs one merge-egg board: the player drags a held egg sideways inside a band of the screen and
 * releases it, touching eggs are reported back through CheckMatch, and pairs of equal order merge
 * into one egg of the next order. Each merge takes the square of the new order off the current
 * level's goal. When the goal runs out, the level pays gold, a new level slides in from below with
 * a doubled goal, and spawning resumes. Shared flags (endGameFlag, clawMode, magentFlag,
 * specialFlag, handleFinishFlag, stopGameFlag) gate input, spawning and merging, so the claw,
 * magnet and special egg tools hold back the normal spawn until they finish. The board is saved to
 * GameData after every merge batch, and StartGame rebuilds it through initLastBalls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Globalization;
using LitJson;
using DG.Tweening.Core;

public class GameScene : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to be enabled. Nothing here replaces or clears it, so a later
    /// instance leaves it pointing at the first.
    /// </summary>
    public static GameScene mIntances;

    public GameObject ballsNode;

    public GameObject guideLine;

    public GameObject levelNode;

    public GameObject clawNode;

    public GameObject megentBtn;

    public GameObject spBallBtn;

    public GameObject failLine;

    /// <summary>
    /// Every egg this class instantiates is added here, and only ReplayGame clears the list.
    /// Entries can be destroyed objects, which is why each loop over it checks for null.
    /// </summary>
    private List<GameObject> gameBalls = new List<GameObject>();

    /// <summary>
    /// Pool of merged eggs. HandleMatch fills it, and CreateBall and UpgradeBall take an egg of the
    /// wanted orderIndex from it before instantiating a new prefab.
    /// </summary>
    private List<GameObject> freeBalls = new List<GameObject>();

    /// <summary>
    /// The egg held at the top and moved by touch. CreateBall destroys any new egg while this is
    /// set, so at most one is held.
    /// </summary>
    private GameObject currBall;

    /// <summary>
    /// Touching pairs waiting to be merged, one single-entry dictionary per pair. HandleGameWin
    /// waits for this list to empty.
    /// </summary>
    private List<Dictionary<GameObject,GameObject>> matchBalls = new List<Dictionary<GameObject, GameObject>>();

    /// <summary>
    /// Pairs moved out of matchBalls by CheckHanleBalls and worked through by HandleMatch, which
    /// clears the list when it is done.
    /// </summary>
    private List<Dictionary<GameObject,GameObject>> handleBalls = new List<Dictionary<GameObject, GameObject>>();

    private List<Dictionary<GameObject,GameObject>> soundBalls = new List<Dictionary<GameObject, GameObject>>();

    private GameObject currLevel;

    private GameObject nextLevel;

    /// <summary>
    /// Highest egg order reached so far. Spawns draw an order from 1 up to the smaller of this and
    /// 3.
    /// </summary>
    private int unlockIndex = 1;

    private bool showBallsNumberFlag = false;

    /// <summary>
    /// Set when the level goal is reached. It blocks touch input and spawning until FixedUpdate has
    /// moved the next level into place.
    /// </summary>
    private bool endGameFlag = false;

    /// <summary>
    /// Makes the gold and level-up sequence in UpgradeBall start once per won level, even if more
    /// merges follow.
    /// </summary>
    private bool endingFlag = false;

    private bool clawFlag = false;

    private bool clawMode = false;

    /// <summary>
    /// Merges since the last release. It drives the combo display and sounds in HandleMatch and the
    /// ad flag in UpgradeBall.
    /// </summary>
    private int comboNumber = 0;

    public bool selectWorldFlag = false;

    private Vector3 firstTouchPos;

    private int currWorld = 0;

    private bool stopGameFlag = false;

    /// <summary>
    /// Goal of the current level. It is read from GameData, and HandleGameWin doubles it on each
    /// win.
    /// </summary>
    private int currGoal;

    private bool magentFlag = false;

    private bool specialFlag = false;

    /// <summary>
    /// True while no merge batch is animating. CheckHanleBalls waits on it, so batches never
    /// overlap.
    /// </summary>
    private bool handleFinishFlag = true;

    private GameObject currMagent;

    private bool leftDirection;
    private bool rightDirection;
    private Vector3 lastTouchPos;
    // Use this for initialization
    void Start()
    {
    }

    private void OnEnable()
    {
        if(mIntances == null)
        {
            mIntances = this;
        }
        // The guide line starts hidden and appears on touch-down while an egg is held.
        guideLine.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Set by StopGame after a failed game; all input stops until ReplayGame or RecreateWorld
        // clears it.
        if(stopGameFlag)
        {
            return;
        }

        // An open red-envelope popup pauses all touch handling.
        if (RedEnvelopeManager.mInstance != null && RedEnvelopeManager.mInstance.HasPopup())
            return;

        // Outside world selection, the first touch drives the held egg, the magnet or the claw.
        // During world selection, a horizontal swipe changes the world.
        if (!selectWorldFlag)
        {
            // Game touches are ignored while any UI popup is open and after the level goal has
            // been reached.
            if (!endGameFlag && UIManager.mInstance != null && !UIManager.mInstance.HasPopup())
            {
                if (Input.touchCount > 0 )
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        Vector3 touch = Input.GetTouch(0).position;
                        // Touches count only inside a band from 20% to 70% of the screen height,
                        // with screen y counted from the bottom. On a 1920-pixel-tall screen that
                        // is y 384 to 1344, so touches above and below the band are ignored.
                        Rect height = new Rect(0, Screen.height * 0.2f, Screen.width, Screen.height * 0.5f);
                        if (!height.Contains(touch))
                        {
                            return;
                        }
                        // The guide line shows only when an egg is held and the claw is not
                        // active.
                        if (clawMode == false)
                        {
                            if (currBall != null)
                            {
                                guideLine.SetActive(true);
                            }
                        }

                    }
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        Vector3 touch = Input.GetTouch(0).position;
                        Rect height = new Rect(0, Screen.height * 0.2f, Screen.width, Screen.height * 0.5f);
                        if (!height.Contains(touch))
                        {
                            return;
                        }
                        if (clawMode == false)
                        {
                            if(magentFlag == false)
                            {
                                if (currBall != null)
                                {
                                    // The egg follows the finger's movement at twice its speed.
                                    // Any step that would take x outside ±(Screen.width/2 − 70) is
                                    // refused: on a 1080-wide screen the limit is ±470, so an egg
                                    // at 460 moved by 10 pixels (20 after doubling) stays put. The
                                    // guide line gets the same offset so the two stay aligned.
                                    float posX = Input.touches[0].deltaPosition.x * 2f;
                                    if (posX + currBall.transform.localPosition.x < -Screen.width / 2+70 || posX + currBall.transform.localPosition.x > Screen.width / 2-70 )
                                    {
                                        return;
                                    }
                                    currBall.transform.localPosition = new Vector3(posX + currBall.transform.localPosition.x, currBall.transform.localPosition.y, currBall.transform.localPosition.z);
                                    guideLine.transform.localPosition = new Vector3(posX + guideLine.transform.localPosition.x, guideLine.transform.localPosition.y, guideLine.transform.localPosition.z);
                                }
                            }
                            else
                            {
                                if(currMagent != null)
                                {
                                    // The magnet and the claw instead jump to the finger's
                                    // absolute x, measured from the screen centre.
                                    float posX = Input.mousePosition.x - Screen.width / 2;
                                    currMagent.transform.localPosition = new Vector3(posX, currMagent.transform.localPosition.y, currMagent.transform.localPosition.z);
                                }
                            }
                        }
                        else
                        {
                            float posX = Input.mousePosition.x - Screen.width / 2;
                            clawNode.transform.localPosition = new Vector3(posX, clawNode.transform.localPosition.y, clawNode.transform.localPosition.z);
                        }
                    }
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        Vector3 touch = Input.touches[0].position;
                        Rect height = new Rect(0, Screen.height * 0.2f, Screen.width, Screen.height * 0.5f);
                        if (!height.Contains(touch))
                        {
                            return;
                        }
                        if (clawMode == false)
                        {
                            if(magentFlag)
                            {
                                if(currMagent != null)
                                {
                                    Sequence sqr = DOTween.Sequence();
                                    // After the magnet rises to y = 300, currMagent is cleared so
                                    // later touches can no longer move it; a second release during
                                    // the rise finds it cleared.
                                    sqr.Append(currMagent.transform.DOLocalMoveY(300, 1f));
                                    sqr.AppendCallback(() =>
                                    {
                                        if (currMagent != null)
                                        {
                                            currMagent.GetComponent<SpecialBall>().ShowMagentLoopAnimation();
                                            CheckMagent(currMagent);
                                            currMagent = null;
                                        }
                                    });
                                    sqr.Play();
                                }
                            }
                            else
                            {
                                if (currBall != null)
                                {
                                    guideLine.SetActive(false);
                                    // A special egg drops only once specialFlag is set, half a
                                    // second after ChangeToSPBall; released earlier, it stays
                                    // held. Ordinary eggs fall through Ball.StartFall.
                                    if(currBall.GetComponent<SpecialBall> () != null)
                                    {
                                        if(specialFlag)
                                        {
                                            currBall.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                                            currBall = null;
                                        }
                                        
                                    }
                                    else
                                    {
                                        currBall.GetComponent<Ball>().StartFall();
                                        currBall = null;
                                    }
                                    // The next order is drawn with an exclusive upper bound. An
                                    // unlockIndex of 2 gives 1 or 2, and any unlockIndex of 3 or
                                    // more gives 1 to 3.
                                    int index = 1;
                                    if (unlockIndex <= 3)
                                    {
                                        index = UnityEngine.Random.Range(1, unlockIndex + 1);
                                    }
                                    else
                                    {
                                        index = UnityEngine.Random.Range(1, 4);
                                    }
                                    // A release ends the combo chain, and the guide line returns
                                    // to the centre, where the next egg appears.
                                    comboNumber = 0;
                                    guideLine.transform.localPosition = new Vector3(0, guideLine.transform.localPosition.y, guideLine.transform.localPosition.z);

                                    StartCoroutine(NextCreate(index));
                                }
                            }

                        }
                        else
                        {
                            StartClawDown();
                        }
                    }
                }
            }
        }
        else
        {
            // A swipe of more than 50 pixels to the right calls ChangeWorld(0), one to the left
            // calls ChangeWorld(1), and shorter swipes do nothing.
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    firstTouchPos = Input.touches[0].position;
                }
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    Vector3 second = Input.touches[0].position;
                    var y = Input.mouseScrollDelta;
                    if (second.x > firstTouchPos.x + 50)
                    {
                        UIManager.mInstance.ChangeWorld(0);
                    }
                    else if (second.x < firstTouchPos.x - 50)
                    {
                        UIManager.mInstance.ChangeWorld(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Directions other than 0 and 1 leave both flags unchanged.
    /// </summary>
    public void SetDirectionBarrier(int direction)
    {
        if(direction == 0)
        {
            leftDirection = true;
            rightDirection = false;
        }
        else if(direction == 1)
        {
            rightDirection = true;
            leftDirection = false;
        }
    }

    /// <summary>
    /// Clearing specialFlag lets NextCreate spawn ordinary eggs again and stops a held special egg
    /// from being dropped.
    /// </summary>
    public void StopSecial()
    {
        specialFlag = false;
    }

    /// <summary>
    /// Freezes input through Update. Only ReplayGame and RecreateWorld clear the flag.
    /// </summary>
    public void StopGame()
    {
        stopGameFlag = true;
    }

    public void StartGame()
    {
        // Order matters here: currGoal must be read before CreateLevel, which passes it to the
        // level, and unlockIndex before the first spawn. The saved eggs are rebuilt last by
        // initLastBalls.
        unlockIndex = GameData.mInstance.GetEggUnlockIndex();
        currWorld = GameData.mInstance.GetCurrWorld();
        currGoal = GameData.mInstance.GetGoalNumber();
        CreateBackground(GameData.mInstance.GetCurrWorld());
        CreateLevel(GameData.mInstance.GetLevel());
        int index = 1;
        if (unlockIndex <= 3)
        {
            index = UnityEngine.Random.Range(1, unlockIndex + 1);
        }
        else
        {
            index = UnityEngine.Random.Range(1, 4);
        }
        CreateBall(index);

        if (GameData.mInstance.GetGuideState(1) == 0)
        {
            UIManager.mInstance.ShowPlayerGuide(1);
        }
        initLastBalls();
        firstTouchPos = Vector3.zero;
    }

    public void ReplayGame()
    {
        // Restarts at the first level. Unlock index 1 and goal 128 are written to GameData before
        // being read back, and the saved board is cleared, so nothing is restored.
        stopGameFlag = false;
        // The old game's merges, checks and spawns end with its eggs, so the new game's merges are handled.
        StopAllCoroutines();
        matchBalls.Clear();
        handleBalls.Clear();
        handleFinishFlag = true;
        GameData.mInstance.CleatGameBalls();
        int index;
        for (int i = 0; i < gameBalls.Count; i++)
        {
            if (gameBalls[i] != null)
            {
                Destroy(gameBalls[i]);
            }
        }
        for (int i = 0; i < freeBalls.Count; i++)
        {
            if (freeBalls[i] != null)
            {
                Destroy(freeBalls[i]);
            }
        }
        gameBalls.Clear();
        freeBalls.Clear();
        currBall = null;
        currGoal = 0;
        GameData.mInstance.ClearCurrEggEnergy();
        GameUI.mInstance.SetEggEnergy(0);
        GameUI.mInstance.setLevelInfo();
        GameData.mInstance.SetEggUnlockIndex(1);
        GameData.mInstance.SetGoalNumber(128);
        unlockIndex = GameData.mInstance.GetEggUnlockIndex();
        // Destroy is deferred to the end of the frame, so the child count stays fixed while this
        // loop walks the children by index.
        for (int i = 0; i < levelNode.transform.childCount; i++)
        {
            Destroy(levelNode.transform.GetChild(i).gameObject);
        }
        currWorld = GameData.mInstance.GetCurrWorld();
        currGoal = GameData.mInstance.GetGoalNumber();
        CreateBackground(GameData.mInstance.GetCurrWorld());
        CreateLevel(GameData.mInstance.GetLevel());
        index = 1;
        if (unlockIndex <= 3)
        {
            index = UnityEngine.Random.Range(1, unlockIndex + 1);
        }
        else
        {
            index = UnityEngine.Random.Range(1, 4);
        }
        CreateBall(index);

        firstTouchPos = Vector3.zero;
    }

    public void RecreateWorld(int index)
    {
        stopGameFlag = false;
        // Three cases keyed on currWorld. If it still holds its initial 0, StartGame runs. If it
        // matches the world in GameData, the board is kept. Any other world clears eggs, energy
        // and progress and builds the new world's background and level. The held egg is spared,
        // and no new egg is spawned here.
        if (currWorld == 0)
        {
            StartGame();
        }
        else if(currWorld == GameData.mInstance.GetCurrWorld())
        {

        }
        else
        {
            GameData.mInstance.ClearCurrEggEnergy();
            GameUI.mInstance.SetEggEnergy(0);
            GameUI.mInstance.setLevelInfo();
            for (int i = 0; i < gameBalls.Count; i++)
            {
                if (gameBalls[i] != null && gameBalls[i]!=currBall)
                {
                    Destroy(gameBalls[i]);
                }
            }
            for (int i = 0; i < freeBalls.Count; i++)
            {
                if (freeBalls[i] != null)
                {
                    Destroy(freeBalls[i]);
                }
            }
            freeBalls.Clear();
            GameData.mInstance.CleatGameBalls();
            GameData.mInstance.SetEggUnlockIndex(1);
            GameData.mInstance.SetGoalNumber(128);
            unlockIndex = GameData.mInstance.GetEggUnlockIndex();
            currGoal = GameData.mInstance.GetGoalNumber();
            for (int i = 0; i < levelNode.transform.childCount; i++)
            {
                Destroy(levelNode.transform.GetChild(i).gameObject);
            }
            // Updated so that later GetEggName calls use the new world's egg names. The background
            // comes from the index argument, while the level comes from GameData's current world.
            currWorld = GameData.mInstance.GetCurrWorld();
            CreateBackground(index);
            CreateLevel(GameData.mInstance.GetLevel());
        }
    }

    public void CreateBackground(int index)
    {
        // Loads prefab/level/Level{index}_bg from Resources (index 2 gives Level2_bg) and places
        // it at the origin of levelNode.
        GameObject level = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefab/level/Level" + index+"_bg"));
        level.transform.parent = levelNode.transform;
        level.transform.localPosition = new Vector2(0, 0);
        level.transform.localScale = new Vector3(1, 1, 1);
    }

    public void CreateLevel(int index)
    {
        int curr = GameData.mInstance.GetCurrWorld();
        // The bottom prefab is chosen by world and level: world 1 and level 3 load
        // Level1_bottom_3. It becomes currLevel, takes currGoal, and starts with its barrier
        // hidden.
        GameObject level = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefab/level/Level" +curr+"_bottom_"+ index));
        level.transform.parent = levelNode.transform;
        level.transform.localPosition = new Vector2(0, 0);
        level.transform.localScale = new Vector3(1, 1, 1);
        currLevel = level;
        level.GetComponent<Level>().SetGoalNumber(currGoal);
        level.GetComponent<Level>().HideBarrier();
    }

    IEnumerator NextCreate(int index)
    {
        // Waits one second, then spawns only if no claw, magnet, level end or special egg is
        // active. A skipped spawn is not retried here; the claw, magnet and level change each
        // schedule their own NextCreate when they finish.
        yield return new WaitForSeconds(1f);
        if(!clawMode && !endGameFlag && !magentFlag && !specialFlag)
        {
            CreateBall(index);
        }
    }


    public void initLastBalls()
    {
        // Saved entries are separated by '*' and each has the order_position_rotation form written
        // by HandleMatch, e.g. 3_(12.0, -40.5, 0.0)_(0.0, 0.0, 0.0, 1.0). The Vector3 and
        // Quaternion text forms contain no underscore, so splitting on '_' gives three parts.
        string res = GameData.mInstance.GetGameBalls();
        List<string> names = new List<string>(res.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries));

        for (int i = 0; i < names.Count; i++)
        {
            string[] datas = names[i].Split('_');
            int index = int.Parse(datas[0]);
            Vector3 pos = GetVec3ByString(datas[1]);
            Quaternion rotate = QuaternionParse(datas[2]);
            StartCoroutine(createLastBalls(index,pos,rotate));
        }
    }

    /// <summary>
    /// All the work happens before the yield, so each egg is built in the frame its coroutine
    /// starts. Restored eggs take world-specific prefab names from GetEggName and are made dynamic
    /// at once, so physics settles them. The rotation is set as a world rotation, matching the
    /// world rotation HandleMatch saves.
    /// </summary>
    IEnumerator createLastBalls(int index,Vector3 pos,Quaternion rotate)
    {
        string eggname = GetEggName(index);
        GameObject ball = Instantiate(Resources.Load("prefab/egg/"+ eggname) as GameObject);
        gameBalls.Add(ball);
        ball.GetComponent<Ball>().resetInfo();
        ball.GetComponent<Ball>().orderIndex = index;
        ball.transform.rotation = rotate;
        ball.transform.parent = ballsNode.transform;
        ball.transform.localPosition = pos;
        ball.transform.localScale = new Vector3(100, 100, 100);
        ball.GetComponent<Ball>().SetDynamic();
        yield return new WaitForSeconds(1f);
    }

    public Quaternion QuaternionParse(string name)
    {
        // This expects the four-value Quaternion.ToString form in brackets, which writes a dot in
        // every culture, and float.Parse throws if any part does not parse.
        name = name.Replace("(", "").Replace(")", "");
        string[] value = name.Split(',');
        return new Quaternion(float.Parse(value[0], CultureInfo.InvariantCulture), float.Parse(value[1], CultureInfo.InvariantCulture), float.Parse(value[2], CultureInfo.InvariantCulture), float.Parse(value[3], CultureInfo.InvariantCulture));
    }


    public Vector3 GetVec3ByString(string p_sVec3)
    {
        // Strips the first and last characters (the brackets) and splits on commas; float.Parse
        // accepts the space after each comma. For "(1.5, 2, 0)" the parts are "1.5", " 2" and "
        // 0". An empty string, or any count of parts other than three, gives Vector3.zero.
        if (p_sVec3.Length <= 0)
            return Vector3.zero;
        p_sVec3 = p_sVec3.Remove(0, 1);
        p_sVec3 = p_sVec3.Remove(p_sVec3.Length - 1, 1);
        string[] s_values = p_sVec3.Trim(' ').Split(',');
        if (s_values != null && s_values.Length == 3)
        {
            float x = float.Parse(s_values[0], CultureInfo.InvariantCulture);
            float y = float.Parse(s_values[1], CultureInfo.InvariantCulture);
            float z = float.Parse(s_values[2], CultureInfo.InvariantCulture);
            return new Vector3(x, y, z);
        }
        return Vector3.zero;
    }

    
    public void CreateBall(int index)
    {
        // Reuses a pooled egg of the same order if one exists, otherwise instantiates egg_{index}
        // and tracks it. The egg is then reset to the spawn point (0, 600) at scale 100. If an egg
        // is already held, the new one is destroyed at once, so repeated spawn calls never stack
        // eggs.
        GameObject ball=null;
        for (int i = 0; i < freeBalls.Count; i++)
        {
            GameObject free = freeBalls[i];
            if(free != null && free.GetComponent<Ball>() != null)
            {
                if(free.GetComponent<Ball>().orderIndex == index)
                {
                    ball = free;
                    freeBalls.Remove(free);
                    break;
                }
            }
        }
        if(ball == null)
        {
            string prefab = "prefab/egg/egg_" + index;
            ball = Instantiate(Resources.Load(prefab) as GameObject);
            gameBalls.Add(ball);
        }

        ball.GetComponent<Ball>().resetInfo();
        ball.GetComponent<Ball>().orderIndex = index;
        ball.transform.rotation = Quaternion.identity;
        ball.transform.parent = ballsNode.transform;
        ball.transform.localPosition = new Vector3(0, 600, 0);
        ball.transform.localScale = new Vector3(100, 100, 100);
        if(currBall != null)
        {
            DestroyImmediate(ball);
        }
        else
        {
            currBall = ball;
        }
    }

    /// <summary>
    /// pos is a world position, such as that of the egg in the claw.
    /// </summary>
    public void FallBall(int index,Vector3 pos)
    {
        // Unlike CreateBall, this always instantiates, skips the pool, and starts the fall right
        // away, so the egg never becomes currBall.
        string prefab = "prefab/egg/egg_" + index;

        GameObject ball = Instantiate(Resources.Load(prefab) as GameObject);
        gameBalls.Add(ball);
        ball.GetComponent<Ball>().resetInfo();

        ball.GetComponent<Ball>().orderIndex = index;
        ball.transform.rotation = Quaternion.identity;
        ball.transform.parent = ballsNode.transform;
        ball.transform.position = pos;
        ball.transform.localScale = new Vector3(100, 100, 100);
        ball.GetComponent<Ball>().StartFall();
    }

    public void UpgradeBall(int index,Vector3 pos,Quaternion rotate)
    {
        // Spawns the merged egg of order index at pos with rotate, adds score and experience, and
        // pushes it out with PushEgg. The clamp to 13 applies only when a new prefab has to be
        // instantiated.
        GameUI.mInstance.SetEggEnergy(index);
        GameObject egg= null;
        for(int i = 0; i < freeBalls.Count; i++) 
        {
            GameObject free = freeBalls[i];
            if (free != null && free.GetComponent<Ball>() !=null)
            {
                if (free.GetComponent<Ball>().orderIndex == index)
                {
                    egg = free;
                    freeBalls.Remove(free);
                    break;
                }
            }
        }

        if(egg == null)
        {
            if(index > 13)
            {
                index = 13;
            }
            string eggname = GetEggName(index);
            var eggprefab = Resources.Load("prefab/egg/" + eggname) as GameObject;
            egg = Instantiate(eggprefab);
            gameBalls.Add(egg);
        }

        egg.GetComponent<Ball>().orderIndex = index;
        egg.GetComponent<Ball>().showEffect(true);
        egg.GetComponent<Ball>().resetInfo();
        egg.transform.parent = ballsNode.transform;
        egg.transform.localPosition = pos;
        egg.transform.localScale = new Vector3(100, 100, 100);
        egg.transform.rotation = rotate;
        egg.GetComponent<Ball>().PushEgg();
        GameUI.mInstance.SetScore(index);
        GameUI.mInstance.SetPlayerExp(index);

        // The goal shrinks by the square of the new order. With goal 128, an order-5 egg leaves
        // 103. An order-12 egg (144) takes the else branch, which sets the goal to 0 and ends the
        // level.
        int goal = currLevel.GetComponent<Level>().GetCurrGoal();
        if(goal-index * index > 0)
        {
            currLevel.GetComponent<Level>().SetGoalNumber(goal - index * index);
            // Only merges that leave the goal open schedule the fail-line check, so the winning
            // merge cannot fail the game.
            StartCoroutine(checkEndLine());
            // A merged egg carries an ad when the red-envelope feature is open and the combo has
            // reached three.
            if (GameData.mInstance.RedOpenFlag && comboNumber >= 3)
            {
                egg.GetComponent<Ball>().SetAd();
            }
        }
        else
        {
            currLevel.GetComponent<Level>().SetGoalNumber(0);
            endGameFlag = true;
        }

        if (GameData.mInstance.GetGuideState(2) == 0)
        {
            UIManager.mInstance.ShowPlayerGuide(2);
        }

        #region 处理金币和升级关卡逻辑
        // The unlock index is saved and the level's gold opens. Two seconds later the gold popup
        // shows. Its callback plays the gold animation and waits 0.1 s per coin plus 1 s (20 gold
        // gives 3 s) before HandleGameWin builds the level numbered one above the current one.
        if(endGameFlag && !endingFlag)
        {
            endingFlag = true;
            GameData.mInstance.SetEggUnlockIndex(unlockIndex);
            currLevel.GetComponent<Level>().OpenGold();
            Sequence sqr = DOTween.Sequence();
            sqr.AppendInterval(2f);
            sqr.AppendCallback(delegate ()
            {
                LevelProperty levelProperty = GameData.mInstance.GetCurrLevelItem(GameData.mInstance.GetLevel());
                UIManager.mInstance.ShowEggOpenPopup(0, true, levelProperty.Gold);
                if (endGameFlag)
                {
                    UIManager.mInstance.SetCallback(() =>
                    {
                        GameUI.mInstance.StartGoldAnimation(levelProperty.Gold, () =>
                        {
                        });
                        Sequence goldSqr = DOTween.Sequence();
                        goldSqr.AppendInterval(0.1f * levelProperty.Gold + 1f);
                        goldSqr.AppendCallback(delegate ()
                        {
                            int newIndex = GameData.mInstance.GetLevel();
                            newIndex += 1;
                            comboNumber = 0;
                            StartCoroutine(HandleGameWin(newIndex, egg));
                        });
                        goldSqr.Play();
                    });
                }
            });
        }
        #endregion
    }


    /// <summary>
    /// Waits 2 seconds for the board to settle, then fails the game if the fail line reports an egg
    /// still resting on it.
    /// </summary>
    IEnumerator checkEndLine()
    {
        yield return new WaitForSeconds(2f);
        if (failLine.GetComponent<FailLine>().GetStayState())
        {
            FailGame();
        }
    }


    /// <summary>
    /// Maps an order to the egg prefab name configured for the current world; orders above 13 use
    /// the order-13 name.
    /// </summary>
    string GetEggName(int index)
    {
        SceneConfigProperty scenceconfig = GameData.mInstance.getSceneItem(currWorld);
        if(index > 13)
        {
            index = 13;
        }
        string str = "";
        if(index == 1)
        {
            str = scenceconfig.Egg_1;
        }
        if(index == 2)
        {
            str = scenceconfig.Egg_2;
        }
        if (index == 3)
        {
            str = scenceconfig.Egg_3;
        }
        if (index == 4)
        {
            str = scenceconfig.Egg_4;
        }
        if (index == 5)
        {
            str = scenceconfig.Egg_5;
        }
        if (index == 6)
        {
            str = scenceconfig.Egg_6;
        }
        if (index == 7)
        {
            str = scenceconfig.Egg_7;
        }
        if (index == 8)
        {
            str = scenceconfig.Egg_8;
        }
        if (index == 9)
        {
            str = scenceconfig.Egg_9;
        }
        if (index == 10)
        {
            str = scenceconfig.Egg_10;
        }
        if (index == 11)
        {
            str = scenceconfig.Egg_11;
        }
        if (index == 12)
        {
            str = scenceconfig.Egg_12;
        }
        if (index == 13)
        {
            str = scenceconfig.Egg_13;
        }
        return str;
    }

    public void FailGame()
    {
        // Every merge checks the line, so the game stops at the first fail and shows one popup;
        // a replay starts it again.
        if(!endGameFlag && !stopGameFlag)
        {
            StopGame();
            UIManager.mInstance.ShowPlayerFailed(GameUI.mInstance.GetScore());
        }
    }


    /// <summary>
    /// Schedules the same delayed fail-line check that a merge does.
    /// </summary>
    public void CheckUnmatch()
    {
        StartCoroutine(checkEndLine());
    }


    #region handle balls match
    public void CheckMatch(GameObject first,GameObject second)
    {
        // A pair already pending in either order is ignored, so (B, A) after (A, B) queues one
        // merge when both eggs report the same contact. Pairs already moved to handleBalls are not
        // searched; for ordinary eggs, the handleFlag test in HandleMatch skips them instead.
        bool same = false;
        for (int i = 0; i < matchBalls.Count; i++)
        {
            Dictionary<GameObject, GameObject> temp = matchBalls[i];
            if (temp.ContainsKey(first)&&temp[first]==second)
            {
                same = true;
                break;
            }
            if (temp.ContainsKey(second) && temp[second] == first)
            {
                same = true;
                break;
            }
        }
        if (!same)
        {
            Dictionary<GameObject, GameObject> item = new Dictionary<GameObject, GameObject>();
            item.Add(first, second);
            matchBalls.Add(item);
            StartCoroutine(CheckHanleBalls());
        }
    }

    IEnumerator CheckHanleBalls()
    {
        // Waits for the running batch to finish, then moves every pending pair into handleBalls at
        // once so they are processed as one batch.
        yield return new WaitUntil(() => { return handleFinishFlag; });
        handleBalls.AddRange(matchBalls);
        matchBalls.RemoveAll(it => handleBalls.Contains(it));
        StartCoroutine(HandleMatch(0));
    }

    IEnumerator HandleMatch(int index)
    {
        // Each pair holds one entry. A special egg upgrades its partner in place with no slide.
        // Two ordinary eggs, both unhandled, merge by sliding the higher egg onto the lower one
        // over 0.2 s, and a next-order egg appears where the lower one is: order-3 eggs at y 100
        // and y 40 give an order-4 egg at y 40. A pair where either egg was already merged in this
        // batch is skipped, so an egg touching two partners merges once.
        for(int i = index; i < handleBalls.Count; i++)
        {
            Dictionary<GameObject, GameObject> hash = handleBalls[i];
            if (hash.Count != 1)
            {
                break;
            }
            foreach (KeyValuePair<GameObject,GameObject> pair in hash)
            {
                GameObject first = pair.Key;
                GameObject second = pair.Value;
                if(first.GetComponent<SpecialBall>() !=null)
                {
                    first.GetComponent<SpecialBall>().HideSpecialBall();
                    int orderindex = second.GetComponent<Ball>().orderIndex;
                    second.GetComponent<Ball>().handleFlag = true;
                    second.gameObject.GetComponent<Ball>().handleCollision();
                    handleFinishFlag = false;
                    comboNumber++;
                    orderindex += 1;
                    // A new highest order raises unlockIndex, saves it, and shows the first-time
                    // popup for that egg.
                    if (unlockIndex < orderindex)
                    {
                        unlockIndex = orderindex;
                        GameData.mInstance.SetEggUnlockIndex(unlockIndex);
                        UIManager.mInstance.ShowEggFirstPopup(orderindex);
                    }
                    second.GetComponent<Ball>().handleDisable();
                    UpgradeBall(orderindex, second.transform.localPosition, second.transform.localRotation);
                    Debug.Log("SpecialBall match " + second.GetComponent<Ball>().orderIndex);
                }
                else
                {
                    if (first.GetComponent<Ball>().handleFlag == false && second.GetComponent<Ball>().handleFlag == false)
                    {
                        int orderindex = first.GetComponent<Ball>().orderIndex;
                        second.GetComponent<Ball>().handleFlag = true;
                        first.GetComponent<Ball>().handleFlag = true;
                        handleFinishFlag = false;
                        comboNumber++;
                        if (first.transform.localPosition.y > second.transform.localPosition.y)
                        {

                            second.gameObject.GetComponent<Ball>().handleCollision();
                            first.gameObject.GetComponent<Ball>().handleCollision();
                            first.transform.DOLocalMove(second.transform.localPosition, 0.2f);
                            yield return new WaitForSeconds(0.2f);

                            first.GetComponent<Ball>().handleDisable();
                            orderindex += 1;
                            if(unlockIndex < orderindex)
                            {
                                unlockIndex = orderindex;
                                GameData.mInstance.SetEggUnlockIndex(unlockIndex);
                                UIManager.mInstance.ShowEggFirstPopup(orderindex);
                            }
                            Vector3 pos = second.transform.localPosition;

                            second.GetComponent<Ball>().handleDisable();
                            UpgradeBall(orderindex, pos, second.transform.rotation);
                        }
                        else
                        {
                            second.gameObject.GetComponent<Ball>().handleCollision();
                            first.gameObject.GetComponent<Ball>().handleCollision();
                            second.transform.DOLocalMove(first.transform.localPosition, 0.2f);
                            yield return new WaitForSeconds(0.2f);

                            second.GetComponent<Ball>().handleDisable();
                            orderindex += 1;
                            if (unlockIndex < orderindex)
                            {
                                unlockIndex = orderindex;
                                GameData.mInstance.SetEggUnlockIndex(unlockIndex);
                                UIManager.mInstance.ShowEggFirstPopup(orderindex);
                            }
                            Vector3 pos = first.transform.localPosition;
                            first.GetComponent<Ball>().handleDisable();
                            UpgradeBall(orderindex, pos, first.transform.rotation);
                        }

                        // Combo text appears from the second merge. Sounds Combo1 to Combo4 follow
                        // the count, and five or more merges reuse Combo4.
                        if (comboNumber >= 2)
                        {
                            GameUI.mInstance.ShowCombo(comboNumber);
                        }

                        if (comboNumber < 5 && comboNumber > 0)
                        {
                            string op = "Combo" + comboNumber;
                            SoundManager.mInstance.Play(op, first);
                        }
                        else if(comboNumber >= 5)
                        {
                            SoundManager.mInstance.Play("Combo4", first);
                        }
                    }
                }
            }
        }
        // After a short pause the batch is marked finished and the eggs are cleaned up. Special
        // pairs are destroyed, while ordinary pairs that merged go into freeBalls for reuse
        // instead of being destroyed.
        yield return new WaitForSeconds(0.3f);
        handleFinishFlag = true;
        for (int i = 0; i < handleBalls.Count; i++)
        {
            Dictionary<GameObject, GameObject> hash = handleBalls[i];
            if (hash.Count != 1)
            {
                continue;
            }
            foreach (KeyValuePair<GameObject, GameObject> pair in hash)
            {
                GameObject first = pair.Key;
                GameObject second = pair.Value;
                if (first.GetComponent<SpecialBall>() != null)
                {
                    Destroy(first);
                    Destroy(second);
                }
                else
                {
                    if (first.GetComponent<Ball>().handleFlag == true && second.GetComponent<Ball>().handleFlag == true)
                    {
                        if(!freeBalls.Contains(first))
                        {
                            freeBalls.Add(first);
                        }
                        if(!freeBalls.Contains(second))
                        {
                            freeBalls.Add(second);
                        }
                    }
                }
            }
        }
        handleBalls.Clear();

        // Saves every live egg except the held one and any at local y −10000, in the
        // order_position_rotation form initLastBalls reads back. The position is local and the
        // rotation is world.
        List<string> list = new List<string>();
        for (int i = 0; i < gameBalls.Count; i++)
        {
            GameObject ball = gameBalls[i];
            if(ball != null && ball.GetComponent<Ball>() != null)
            {
                if(ball.transform.localPosition.y != -10000 && ball != currBall)
                {
                    int ballIndex = ball.GetComponent<Ball>().orderIndex;
                    Vector3 pos = ball.transform.localPosition;
                    string info = ballIndex + "_" + pos + "_" + ball.transform.rotation;
                    list.Add(info);
                }
            }
        }
        GameData.mInstance.SetGameBalls(list);

    }
    
    public void CheckSpecialBalls(GameObject first,GameObject second)
    {

    }
    #endregion

    public void showBallsNumber(bool show)
    {
        // Toggles the order number on every tracked egg, and keeps the setting for
        // getShowBallNumberFlag.
        showBallsNumberFlag = show;
        foreach (var ball in gameBalls)
        {
            if (ball != null && ball.GetComponent<Ball>() != null)
            {
                ball.GetComponent<Ball>().showOrderNumber(show);
            }
        }
    }


    public bool getShowBallNumberFlag()
    {
        return showBallsNumberFlag;
    }


    IEnumerator HandleGameWin(int index,GameObject egg)
    {
        // Waits until no merges are pending, then builds the next level half its own height below
        // the origin, doubles the goal (128 becomes 256) and saves it. The old level rises by its
        // own height over 3 s. Only after that is nextLevel set, which hands the new level's rise
        // to FixedUpdate.
        yield return new WaitUntil(() => { return matchBalls.Count == 0; });
        yield return new WaitForSeconds(1f);
        int curr = GameData.mInstance.GetCurrWorld();
        // Level numbers wrap in blocks of five: 5 stays 5, 6 becomes 1, and 12 becomes 12 − 10 =
        // 2. GameData stores the wrapped value, so CreateLevel and the next win always see 1 to 5.
        index = index - (index-1)/5*5;
        GameObject level = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefab/level/Level" + curr+"_bottom_"+ index));
        level.transform.parent = levelNode.transform;
        level.transform.localPosition = new Vector2(0, 0 - level.GetComponent<RectTransform>().sizeDelta.y / 2);
        level.transform.localScale = new Vector3(1, 1, 1);
        level.GetComponent<Level>().ShowBarrier();
        currGoal = currGoal * 2;
        level.GetComponent<Level>().SetGoalNumber(currGoal);
        GameData.mInstance.SetGoalNumber(currGoal);
        Sequence sqr = DOTween.Sequence();
        sqr.AppendCallback(delegate {
            currLevel.GetComponent<Level>().unlockLevel();
        });
        sqr.Append(currLevel.transform.DOLocalMoveY(currLevel.GetComponent<RectTransform>().sizeDelta.y, 3f).SetEase(Ease.InOutBack));
        sqr.AppendCallback(delegate
        {
            nextLevel = level;
            nextLevel.GetComponentInChildren<Level>().startUp = true;
        });
        sqr.Play();
        GameData.mInstance.SetLevel(index);
        // The held egg is removed during the level change; FixedUpdate schedules the next one once
        // the new level arrives.
        if(currBall != null)
        {
            Destroy(currBall);
            currBall = null;
        }
    }

    private void FixedUpdate()
    {
        // Moves the incoming level upward on each physics step; Time.deltaTime here is the fixed
        // step. Its barrier hides once y passes −1300. At y ≥ 0 it replaces currLevel, the end
        // flags clear so input resumes, and a new egg is scheduled.
        if (nextLevel != null)
        {
            nextLevel.transform.Translate(Vector3.up * Time.deltaTime*10f,Space.Self);
            if (nextLevel.transform.localPosition.y > -1300)
            {
                nextLevel.GetComponent<Level>().HideBarrier();
            }
            if (nextLevel.transform.localPosition.y >= 0)
            {
                int index = 1;
                if (unlockIndex <= 3)
                {
                    index = UnityEngine.Random.Range(1, unlockIndex + 1);
                }
                else
                {
                    index = UnityEngine.Random.Range(1, 4);
                }
                nextLevel.GetComponentInChildren<Level>().startUp = false;
                Destroy(currLevel);
                currLevel = null;
                currLevel = nextLevel;
                endGameFlag = false;
                endingFlag = false;

                StartCoroutine(NextCreate(index));
                nextLevel = null;
            }
        }
    }


    #region 道具相关
    /// <summary>
    /// 激活机械爪
    /// </summary>
    public void StartClaw()
    {
        // Puts touch input in claw mode: moves drive the claw's x, and a release inside the band
        // calls StartClawDown.
        clawNode.GetComponent<Claw>().ShowClaw();
        clawFlag = true;
        clawMode = true;
        if(currBall != null)
        {
            Destroy(currBall);
            currBall = null;
            // A pending NextCreate sees clawMode and spawns no egg while the claw is active; the
            // merges, the fail check and a level win go on.
        }
    }

    public void StartClawDown()
    {
        clawNode.GetComponent<Claw>().StartDown();
    }

    public void HandleClaw(GameObject first,GameObject second)
    {
        Debug.Log("HandleClaw");
        // Reacts only to a claw body touching an egg. The egg is removed and the claw pulls up an
        // egg of the same order. Destroy is deferred to the end of the frame, so orderIndex can
        // still be read on the next line.
        if (first.GetComponent<ClawBody>() != null && second.GetComponent<Ball>() != null)
        {
            Destroy(second);
            clawNode.GetComponent<Claw>().StartPull(second.GetComponent<Ball>().orderIndex);
        }
    }

    public void FinishClaw()
    {
        // Leaves claw mode and schedules the next egg; NextCreate's own checks still apply.
        clawFlag = false;
        clawMode = false;
        int index = 1;
        if (unlockIndex <= 3)
        {
            index = UnityEngine.Random.Range(1, unlockIndex + 1);
        }
        else
        {
            index = UnityEngine.Random.Range(1, 4);
        }
        StartCoroutine(NextCreate(index));
    }


    public void StartMagent()
    {

        // The held egg is discarded, and a magnet flies from the magnet button to the spawn point
        // over 1 s. Only then is magentFlag set, so Update sends moves and the release to the
        // magnet. Until then, touches find no held egg and do nothing.
        if (currBall != null)
        {
            Destroy(currBall);
            currBall = null;
        }
        guideLine.SetActive(false);
        GameObject magent = Instantiate(Resources.Load<GameObject>("prefab/egg/egg_magnet"));
        magent.transform.parent = ballsNode.transform;
        magent.transform.localPosition = megentBtn.transform.localPosition;
        magent.transform.localScale = new Vector3(100, 100, 100);
        currMagent = magent;

        Sequence sqr = DOTween.Sequence();
        sqr.Append(magent.transform.DOLocalMove(new Vector3(0, 600, 0), 1f));
        sqr.AppendCallback(() =>
        {
            magent.GetComponent<SpecialBall>().ShowMagentInAnimation();
            magentFlag = true;
        });
        sqr.Play();
    }

    public void CheckMagent(GameObject magent)
    {
        // Considers only dynamic eggs, sorts them by squared distance to the magnet, and walks
        // outward until some egg has a partner of the same order. FindAll keeps the sorted order,
        // so the two nearest eggs of that order are pulled to the magnet's x at y 300 over 1 s.
        // Example: orders 3, 2, 3 at distances 1, 4, 9 pair the two order-3 eggs.
        List<GameObject> newball = new List<GameObject>();

        Debug.Log("gameBalls.Count = "+gameBalls.Count);
        for (int i = 0; i < gameBalls.Count; i++)
        {
            GameObject ball = gameBalls[i];
            if(ball != null && ball.GetComponent<Ball>() != null && ball.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic)
            {
                newball.Add(ball);
            }
        }

        if (newball.Count >= 2)
        {
            newball.Sort((x, y) =>
            {
                float resX = (magent.transform.position - x.transform.position).sqrMagnitude;
                float resY = (magent.transform.position - y.transform.position).sqrMagnitude;
                return resX.CompareTo(resY);
            });
            Debug.Log("new count = " +newball.Count);
            int index = 0;
            bool flag = false;
            for (int i = 0; i < newball.Count; i++)
            {
                Debug.Log("index = " + i);
                var balls = newball.FindAll(it => it.GetComponent<Ball>().orderIndex == newball[i].GetComponent<Ball>().orderIndex);
                if (balls.Count >= 2)
                {
                    flag = true;
                    balls[0].transform.DOLocalMove(new Vector3(magent.transform.localPosition.x, 300, 0), 1f);
                    balls[1].transform.DOLocalMove(new Vector3(magent.transform.localPosition.x, 300, 0), 1f);
                    // Colliders stay off during the pull and are turned back on after 1 s, once
                    // both eggs are at the same spot.
                    balls[0].GetComponent<PolygonCollider2D>().enabled = false;
                    balls[1].GetComponent<PolygonCollider2D>().enabled = false;

                    Sequence sqr = DOTween.Sequence();
                    sqr.AppendInterval(1f);
                    sqr.AppendCallback(() =>
                    {

                        balls[0].GetComponent<PolygonCollider2D>().enabled = true;
                        balls[1].GetComponent<PolygonCollider2D>().enabled = true;
                        // On every path the magnet is destroyed and magentFlag cleared before
                        // NextCreate runs, because NextCreate spawns nothing while the flag is
                        // set.
                        Destroy(magent);
                        magentFlag = false;
                        index = 1;
                        if (unlockIndex <= 3)
                        {
                            index = UnityEngine.Random.Range(1, unlockIndex + 1);
                        }
                        else
                        {
                            index = UnityEngine.Random.Range(1, 4);
                        }

                        StartCoroutine(NextCreate(index));
                    });
                    break;
                }
            }

            // With no matching pair, a message popup appears, and each of its two callbacks does
            // the same cleanup and spawn.
            if (!flag)
            {
                UIManager.mInstance.ShowMessahePopup("没有可合成的蛋", () =>
                {

                    Destroy(magent);
                    magentFlag = false;
                    index = 1;
                    if (unlockIndex <= 3)
                    {
                        index = UnityEngine.Random.Range(1, unlockIndex + 1);
                    }
                    else
                    {
                        index = UnityEngine.Random.Range(1, 4);
                    }

                    StartCoroutine(NextCreate(index));

                }, () =>
                {
                    Destroy(magent);
                    magentFlag = false;
                    index = 1;
                    if (unlockIndex <= 3)
                    {
                        index = UnityEngine.Random.Range(1, unlockIndex + 1);
                    }
                    else
                    {
                        index = UnityEngine.Random.Range(1, 4);
                    }

                    StartCoroutine(NextCreate(index));
                });

            }
        }
        else
        {
            // Fewer than two dynamic eggs leads to the same popup and the same cleanup.
            UIManager.mInstance.ShowMessahePopup("没有可合成的蛋", () =>
            {

                Destroy(magent);
                magentFlag = false;
                int index = 1;
                if (unlockIndex <= 3)
                {
                    index = UnityEngine.Random.Range(1, unlockIndex + 1);
                }
                else
                {
                    index = UnityEngine.Random.Range(1, 4);
                }

                StartCoroutine(NextCreate(index));
            }, () =>
            {
                Destroy(magent);
                magentFlag = false;
                int index = 1;
                if (unlockIndex <= 3)
                {
                    index = UnityEngine.Random.Range(1, unlockIndex + 1);
                }
                else
                {
                    index = UnityEngine.Random.Range(1, 4);
                }

                StartCoroutine(NextCreate(index));
            });
        }
        
        
    }


    public void ChangeToSPBall()
    {
        // Replaces the held egg with a special egg at the spawn point, scale 70, made kinematic so
        // it stays put while being dragged. After 0.5 s specialFlag turns on. That lets a release
        // drop the egg and stops NextCreate from spawning an ordinary egg until StopSecial clears
        // the flag.
        if (currBall != null)
        {
            Destroy(currBall);
            currBall = null;
        }
        GameObject spball = Instantiate(Resources.Load<GameObject>("prefab/egg/egg_SPball"));
        spball.transform.SetParent(ballsNode.transform);
        spball.transform.localPosition = new Vector3(0, 600, 0);
        spball.transform.localScale = new Vector3(70, 70, 70);
        spball.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        currBall = spball;
        Sequence sqr = DOTween.Sequence();
        sqr.AppendInterval(0.5f);
        sqr.AppendCallback(() =>
        {
            specialFlag = true;
        });
    }


    #endregion
}
