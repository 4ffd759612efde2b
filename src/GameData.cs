/*
 * Loads the egg, level, hatch, collection and scene tables from JSON text assets under
 * Resources/config into lists during Awake, then works out which collections are still locked from
 * saved state. Lookups scan those lists by id and return the first match or null. Everything else
 * is thin PlayerPrefs access for saved progress. Several Set methods add to or increment the
 * stored value rather than replace it, so callers pass a delta. Other components reach the
 * instance through the static mInstance, which Awake sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;


public class GameData : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake sets this; later instances leave it unchanged but still
    /// parse their own tables.
    /// </summary>
    public static GameData mInstance;

    //  所有鸡蛋列表
    public List<Egg> eggcConfig = new List<Egg>();
    //  等级列表
    public List<LevelProperty> levelcConfig = new List<LevelProperty>();
    //  冷却时间列表
    public List<HatchProperty> hatchcConfig = new List<HatchProperty>();
    //  收藏品列表
    public List<CollectionProperty> collectionConfig = new List<CollectionProperty>();

    public List<SceneConfigProperty> sceneConfig = new List<SceneConfigProperty>();

    public bool RedOpenFlag;   // 开红点标志位

    /// <summary>
    /// Rebuilt by initCollections: the ids whose saved state is 0, and every collection id in table
    /// order.
    /// </summary>
    public List<int> lockCollections;
    public List<int> allCollections;


    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {

    }
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
        // The collection table must be parsed before initCollections walks it. Each parse appends
        // to its list without clearing it.
        ParseEggConfig();
        ParseLevelConfig();
        ParseHatchConfig();
        ParseCollectionConfig();
        ParseSceneConfig();
        initCollections();
    }

    public void initCollections()
    {
        // Both lists must be non-null here. Clearing lets the method be rerun after states change.
        // For ids 1, 2, 3 with only item 2 saved as 1, lockCollections becomes [1,3] and
        // allCollections becomes [1,2,3].
        this.lockCollections.Clear();
        this.allCollections.Clear();
        for (int i = 0; i < collectionConfig.Count; i++)
        {
            int id = collectionConfig[i].Id;
            if (GetCollectItemState(id) == 0)
            {
                this.lockCollections.Add(id);
            }
            this.allCollections.Add(id);
        }
    }

    /**
     * 初始化egg配置
     */
    public void ParseEggConfig()
    {
        // The (int) and (String) casts on JsonData require each field to hold that JSON type; a
        // mismatch throws InvalidCastException.
        String eggConfigStr = Resources.Load<TextAsset>("config/eggConfig").text;

        JsonData json = JsonMapper.ToObject(eggConfigStr);
        for (int i = 0; i < json.Count; i++)
        {
            int id = (int)json[i]["id"];
            String name = (String)json[i]["name"];
            String info = (String)json[i]["info"];
            String quality = (String)json[i]["quality"];
            // prob goes through ToString, so an integer JSON number and a fractional one both
            // become text for float.Parse.
            String prob = json[i]["prob"].ToString();

            Egg egg = new Egg();
            egg.SetEggInfo(id, name, info, quality, float.Parse(prob));
            eggcConfig.Add(egg);
        }
    }

    /**
     * 初始化level配置
     */
    public void ParseLevelConfig()
    {
        String levelConfigStr = Resources.Load<TextAsset>("config/levelConfig").text;

        JsonData json = JsonMapper.ToObject(levelConfigStr);
        for (int i = 0; i < json.Count; i++)
        {
            int level = (int)json[i]["level"];
            int requireEXP = (int)json[i]["requireEXP"];
            int gold = (int)json[i]["gold"];
            LevelProperty levelProperty = new LevelProperty();
            levelProperty.setLevelInfo(level, requireEXP,gold);
            levelcConfig.Add(levelProperty);
        }
    }

    /**
       * 初始化hatch配置
       */
    public void ParseHatchConfig()
    {
        String hatchConfigStr = Resources.Load<TextAsset>("config/hatchConfig").text;

        JsonData json = JsonMapper.ToObject(hatchConfigStr);
        for (int i = 0; i < json.Count; i++)
        {
            int collectionNum = (int)json[i]["collectionNum"];
            int coolTime = (int)json[i]["coolTime"];
            HatchProperty hatchProperty = new HatchProperty();
            hatchProperty.setHatchInfo(collectionNum, coolTime);
            hatchcConfig.Add(hatchProperty);
        }
    }

    public void ParseCollectionConfig()
    {
        String collectionConfigStr = Resources.Load<TextAsset>("config/collectionConfig").text;

        JsonData json = JsonMapper.ToObject(collectionConfigStr);

        for (int i = 0; i < json.Count; i++)
        {

            int id = (int)json[i]["id"];
            String icon = (String)json[i]["icon"];
            String name = (String)json[i]["name"];
            String info = (String)json[i]["info"];
            Int32 star = (Int32)json[i]["star"];
            Int32 requireLv = (Int32)json[i]["requireLv"];
            CollectionProperty cProperty = new CollectionProperty();
            cProperty.setCollectionInfo(id, icon,star, requireLv, name, info);
            collectionConfig.Add(cProperty);
        }
    }

    public void ParseSceneConfig()
    {
        String eggConfigStr = Resources.Load<TextAsset>("config/sceneConfig").text;

        JsonData json = JsonMapper.ToObject(eggConfigStr);


        for (int i = 0; i < json.Count; i++)
        {
            Debug.Log("i == " + i);
            int id = (int)json[i]["id"];
            string name = (string)json[i]["name"];
            int requrieCol = (int)json[i]["requireCollection"];
            int factor1 = (int)json[i]["factor1"];

            // factor2 must be stored as a JSON string such as "1.5", because a JSON number fails
            // the string cast. The table's dot is read as the decimal point in every culture.
            Single factor2 = Single.Parse((string)json[i]["factor2"], CultureInfo.InvariantCulture);
            // Each of the thirteen Egg_n keys must hold a JSON string; the values are copied
            // unparsed into the matching properties.
            string egg_1 = (string)json[i]["Egg_1"];
            string egg_2 = (string)json[i]["Egg_2"];
            string egg_3 = (string)json[i]["Egg_3"];
            string egg_4 = (string)json[i]["Egg_4"];
            string egg_5 = (string)json[i]["Egg_5"];
            string egg_6 = (string)json[i]["Egg_6"];
            string egg_7 = (string)json[i]["Egg_7"];
            string egg_8 = (string)json[i]["Egg_8"];
            string egg_9 = (string)json[i]["Egg_9"];
            string egg_10 = (string)json[i]["Egg_10"];
            string egg_11 = (string)json[i]["Egg_11"];
            string egg_12 = (string)json[i]["Egg_12"];
            string egg_13 = (string)json[i]["Egg_13"];
            SceneConfigProperty sceneConfigProperty = new SceneConfigProperty();
            sceneConfigProperty.Id = id;
            sceneConfigProperty.Name = name;
            sceneConfigProperty.RequireCollection = requrieCol;
            sceneConfigProperty.Factor1 = factor1;
            sceneConfigProperty.Factor2 = factor2;
            sceneConfigProperty.Egg_1 = egg_1;
            sceneConfigProperty.Egg_2 = egg_2;
            sceneConfigProperty.Egg_3 = egg_3;
            sceneConfigProperty.Egg_4 = egg_4;
            sceneConfigProperty.Egg_5 = egg_5;
            sceneConfigProperty.Egg_6 = egg_6;
            sceneConfigProperty.Egg_7 = egg_7;
            sceneConfigProperty.Egg_8 = egg_8;
            sceneConfigProperty.Egg_9 = egg_9;
            sceneConfigProperty.Egg_10 = egg_10;
            sceneConfigProperty.Egg_11 = egg_11;
            sceneConfigProperty.Egg_12 = egg_12;
            sceneConfigProperty.Egg_13 = egg_13;

            sceneConfig.Add(sceneConfigProperty);
        }
    }

    public void setAdsNum()
    {
        // Raises the saved ad counter by one; getAdsNum reads it, with 0 before any call.
        int adsnum = PlayerPrefs.GetInt("AdsNum", 0);
        adsnum++;
        PlayerPrefs.SetInt("AdsNum", adsnum);
    }

    public int getAdsNum()
    {
        return PlayerPrefs.GetInt("AdsNum", 0);
    }

    /**
     * 获取当前Egg的信息
     */
    public Egg getEggInfoWithID(int eggid)
    {
        // Linear scan: the first egg with this id wins, and null means none matched, so callers
        // must check.
        Egg egg = null;
        for (int i = 0; i < this.eggcConfig.Count; i++)
        {
            Egg temp_egg = this.eggcConfig[i];
            if (temp_egg.Id == eggid)
            {
                egg = temp_egg;
                break;
            }
        }
        return egg;
    }

    /**
     * 获取当前等级的冷却时间，以收藏的鸡蛋的时间为准
     */
    public HatchProperty getHatchInfoWithNum()
    {
        // Matches only a hatch row whose collectionNum equals the saved count exactly, so 3
        // collected picks the row with collectionNum 3. A count with no row returns null.
        int currcollnum = GetCollectionNum();
        HatchProperty hatchProperty = null;

        for (int i = 0; i < this.hatchcConfig.Count; i++)
        {
            HatchProperty temp_hatch = this.hatchcConfig[i];
            if (temp_hatch.CollectionNum == currcollnum)
            {
                hatchProperty = temp_hatch;
                break;
            }
        }
        return hatchProperty;
    }

    // 获取收藏item
    public CollectionProperty getCollecttionItem(int index)
    {
        // Same first-match scan over collectionConfig; index is compared with Id and is not used
        // as a list position.
        CollectionProperty collectProperty = null;

        for (int i = 0; i < this.collectionConfig.Count; i++)
        {
            CollectionProperty temp_collect = this.collectionConfig[i];
            if (temp_collect.Id == index)
            {
                collectProperty = temp_collect;
                break;
            }
        }
        return collectProperty;
    }
    // 获取scene item
    public SceneConfigProperty getSceneItem(int index)
    {
        // Returns the first scene whose Id equals index, or null.
        SceneConfigProperty property = null;

        for (int i = 0; i < this.sceneConfig.Count; i++)
        {
            SceneConfigProperty temp_collect = this.sceneConfig[i];
            if (temp_collect.Id == index)
            {
                property = temp_collect;
                break;
            }
        }
        return property;
    }

    /**
     * 当前玩家等级的信息
     */
    public LevelProperty GetCurrLevelItem(int level)
    {
        // Matches on the table's Level field and returns null for a level absent from levelConfig.
        LevelProperty temp_levelProperty = null;

        for (int i = 0; i < this.levelcConfig.Count; i++)
        {
            LevelProperty levelProperty = this.levelcConfig[i];
            if (levelProperty.Level == level)
            {
                temp_levelProperty = levelProperty;
                break;
            }
        }
        return temp_levelProperty;
    }

    //  得到开蛋剩余时间
    public int GetOpenEggTime(int index)
    {
        // Stays 0 when no time is stored or it was cleared to an empty string.
        int LeftTime = 0;
        String tem_time = PlayerPrefs.GetString("OpenEggTime" + index, "");
        if (tem_time.Length > 0)
        {
            DateTime now_temp = DateTime.Now;
            DateTime last_temp = DateTime.Parse(tem_time, CultureInfo.InvariantCulture);
            TimeSpan last_span = new TimeSpan(last_temp.Ticks);
            TimeSpan curr_span = new TimeSpan(now_temp.Ticks);
            // Duration makes the gap non-negative whichever time is later. The result is the
            // absolute number of seconds between the saved moment and now.
            System.TimeSpan ts3 = last_span.Subtract(curr_span).Duration();
            // Summing the parts gives whole seconds and drops milliseconds: 1 day 2 h 3 min 4 s
            // gives 4 + 180 + 7200 + 86400 = 93784.
            LeftTime = ts3.Seconds + ts3.Minutes * 60 + ts3.Hours * 60 * 60 + ts3.Days * 24 * 60 * 60;
        }
        return LeftTime;
    }
    //  设置当前开启鸡蛋的时间
    public void SetOpenEggLeftTime(int index)
    {
        DateTime currTime = DateTime.Now;
        // Written with DateTime.ToString and read back with DateTime.Parse, both in the invariant
        // culture format, so a change of the device's language or region reads the same time.
        String temp_str = currTime.ToString(CultureInfo.InvariantCulture);
        PlayerPrefs.SetString("OpenEggTime" + index, temp_str);
    }

    //  清除当前开启的鸡蛋时间
    public void ClearOpenEggTime(int index)
    {
        // GetOpenEggTime treats an empty string as no timer, so it then returns 0.
        PlayerPrefs.SetString("OpenEggTime" + index, "");
    }

    // 储存全部时间
    public void SetOpenEggAllTime(int index, int alltime)
    {
        // Kept per index under "AllEggTime" plus the index; getOpenEggAllTime reads it back with 0
        // as the default.
        PlayerPrefs.SetInt("AllEggTime" + index, alltime);
    }

    public int getOpenEggAllTime(int index)
    {
        return PlayerPrefs.GetInt("AllEggTime" + index, 0);
    }


    /**
     * 储存收藏品开启状态
     */
    public void SetOpeningEgg(int index, int state)
    {
        // One int per index under "OpeningEgg" plus the index; unset slots read as 0.
        PlayerPrefs.SetInt("OpeningEgg" + index, state);
    }

    public int GetOpeningEgg(int index)
    {
        return PlayerPrefs.GetInt("OpeningEgg" + index, 0);
    }

    //  设置开启蛋的顺序
    public void SetOpeningEggOrderIndex(int index, int order)
    {
        // Stored per slot; unset slots read as order 0.
        PlayerPrefs.SetInt("OpeningEggOrder" + index, order);
    }

    public int GetOpeningEggOrderIndex(int index)
    {
        return PlayerPrefs.GetInt("OpeningEggOrder" + index, 0);
    }

    /**
     * 记录当前已经收藏鸡蛋的数量
     */
    public void SetCollectionNum()
    {
        // Adds one per call; getHatchInfoWithNum uses this count to pick its hatch row.
        int coll_num = PlayerPrefs.GetInt("CollectNum", 0);
        coll_num++;
        PlayerPrefs.SetInt("CollectNum", coll_num);
    }

    public int GetCollectionNum()
    {
        return PlayerPrefs.GetInt("CollectNum", 0);
    }
    /**
     * 记录当前小鸡的能量
     */
    public void SetCurrEggEnergy(int score)
    {
        // Adds score to the stored energy rather than replacing it: 40 stored plus
        // SetCurrEggEnergy(25) leaves 65. ClearCurrEggEnergy resets it to 0.
        PlayerPrefs.SetInt("CurrEggEnergy", score + GetCurrEggEnergy());
    }

    public int GetCurrEggEnergy()
    {
        return PlayerPrefs.GetInt("CurrEggEnergy", 0);
    }

    /**
     * 清除小鸡能量(ps:清除时间意味着立刻收取开蛋包)
     */
    public void ClearCurrEggEnergy()
    {
        PlayerPrefs.SetInt("CurrEggEnergy", 0);
    }

    /**
     * 记录当前玩家等级
     */
    public void SetLevel(int level)
    {
        // PlayerLevel, MainPlayerLevel and CurrPlayerLevel are three separate keys, with defaults
        // 1, 1 and 0.
        PlayerPrefs.SetInt("PlayerLevel", level);
    }

    public int GetLevel()
    {
        return PlayerPrefs.GetInt("PlayerLevel", 1);
    }
    // 目标值
    public void SetGoalNumber(int level)
    {
        PlayerPrefs.SetInt("GoalNumber", level);
    }

    public int GetGoalNumber()
    {
        // Defaults to 128 until SetGoalNumber stores a value.
        return PlayerPrefs.GetInt("GoalNumber", 128);
    }

    public void SetMainLevel(int level)
    {
        PlayerPrefs.SetInt("MainPlayerLevel", level);
    }

    public int GetMainLevel()
    {
        return PlayerPrefs.GetInt("MainPlayerLevel", 1);
    }

    /*
     * 鸡蛋解锁
     **/
    public void SetEggUnlockIndex(int unlockindex)
    {
        PlayerPrefs.SetInt("EggUnlockIndex", unlockindex);
    }
    public int GetEggUnlockIndex()
    {
        // Defaults to 1 when unset.
        return PlayerPrefs.GetInt("EggUnlockIndex", 1);
    }

    //  存储收藏品的状态
    public void SetCollectItemState(int index, int state)
    {
        // State 0, the default for an unset key, is what initCollections counts as locked.
        PlayerPrefs.SetInt("ColectionItem" + index, state);
    }
    //  得到收藏品的状态
    public int GetCollectItemState(int index)
    {
        return PlayerPrefs.GetInt("ColectionItem" + index, 0);
    }
    /*
     * 准备随机金币数
     **/
    public int minGold;
    public int maxGold;
    public int getGold()
    {
        // The int overload of Random.Range excludes the maximum: minGold 10 and maxGold 20 yield
        // 10 to 19, and equal bounds return minGold.
        return UnityEngine.Random.Range(minGold, maxGold);
    }

    /**
     * 游戏中彩球的颜色序列
     * note: 颜色序列用*进行分隔，如：0*1*3*0
     * 储存9个空白球
     */
    public void SetGameBalls(List<String> balls)
    {
        // An empty list stores an empty string, which reads the same as the value CleatGameBalls
        // leaves.
        String ballStr = String.Join("*", balls.ToArray());
        PlayerPrefs.SetString("GameBalls", ballStr);
    }

    public String GetGameBalls()
    {
        return PlayerPrefs.GetString("GameBalls", "");
    }

    public void CleatGameBalls()
    {
        PlayerPrefs.SetString("GameBalls", "");
    }

    public int EggEnergy = 100;


    // 储存玩家当先金币
    public void SetPlayerGold(int gold)
    {
        // Adds gold to the saved total rather than replacing it, and a negative argument lowers
        // it: 100 saved plus SetPlayerGold(-30) leaves 70.
        PlayerPrefs.SetInt("PlayerGold", gold + GetPlayerGold());
    }

    public int GetPlayerGold()
    {
        return PlayerPrefs.GetInt("PlayerGold", 0);
    }

    public void SetCurrWorld(int index)
    {
        PlayerPrefs.SetInt("CurrWorld", index);
    }

    public int GetCurrWorld()
    {
        // World 1 when never set; BackgroundManager.Play builds its track name from this.
        return PlayerPrefs.GetInt("CurrWorld", 1);
    }

    // 储存玩家当先等级
    public void SetPlayerLevel()
    {
        // Each call raises CurrPlayerLevel by one from a default of 0, so the first call stores 1.
        PlayerPrefs.SetInt("CurrPlayerLevel", GetPlayerLevel() + 1);
    }

    public int GetPlayerLevel()
    {
        return PlayerPrefs.GetInt("CurrPlayerLevel", 0);
    }
    // 玩家当前经验值
    public void SetPlayerExp(int index)
    {
        // Adds to the stored experience; the argument is a delta, not a total.
        PlayerPrefs.SetInt("CurrPlayerExp", index + GetPlayerExp());
    }

    public int GetPlayerExp()
    {
        return PlayerPrefs.GetInt("CurrPlayerExp", 0);
    }

    public void SetGuideState(int index, int state)
    {
        // One int per guide index under "PlayerGuide" plus the index, 0 when unset.
        PlayerPrefs.SetInt("PlayerGuide" + index, state);
    }

    public int GetGuideState(int index)
    {
        return PlayerPrefs.GetInt("PlayerGuide" + index, 0);
    }

    public void SetMegentNumber(int number)
    {
        // Adds number to a total that starts at 1, so the first SetMegentNumber(2) stores 3;
        // SetSpeicialNumber works the same way.
        PlayerPrefs.SetInt("MegentNumber", GetMegentNumber() + number);
    }

    public int GetMegentNumber()
    {
        return PlayerPrefs.GetInt("MegentNumber", 1);
    }

    public void SetSpeicialNumber(int number)
    {
        PlayerPrefs.SetInt("SpeicialNumber", GetSpeicialNumber() + number);
    }

    public int GetSpeicialNumber()
    {
        return PlayerPrefs.GetInt("SpeicialNumber", 1);
    }



}
