/*
 * Runs one level at a time. OnInit locates the pool, the rope drawing and the level root.
 * LoadLevel then tears down the previous level, instantiates the new prefab with its config and
 * resets the counters. SetGoInfo copies the drawn rope's points and length, which GoOne needs
 * before it can send characters along it. KillMen and RescueMen adjust the shared counters and
 * decide the outcome. The isFailed and isSuccessful flags let the fail and win events fire at most
 * once until the next LoadLevel clears them.
 */
using System.Collections.Generic;
using EasyExcelGenerated;
using PathologicalGames;
using UnityEngine;

public delegate void Over();
public class MyGameManager : Singleton<MyGameManager>
{
    public PolyNavDrawing line;
    private Transform levelParent;
    public Transform currLevelObj;

    /// <summary>
    /// Read once from the saved value when this instance is created. LoadLevel updates both this
    /// copy and the saved one whenever it draws a new random level.
    /// </summary>
    private int randomLevel = Singleton<MyGameInfo>.Instance.randomLevel;
    private bool isSameLevel=false;
   
    //初始小人
    public List<Character> originMen;
    //关卡内小人
    public List<Character> levelMen;
    Origin origin;
    Home home;
    /// <summary>
    /// Index of the next originMen entry to send on GoOne's default path.
    /// </summary>
    int goNum;
    bool isSuccessful;
    bool isFailed;
    private SpawnPool pool;

    public event Over win;
    public event Over fail;
    int winNum;
    /// <summary>
    /// Characters still able to reach home: originNumber plus levelNumber at load, minus deaths,
    /// plus any carried over by Resurgence.
    /// </summary>
    int currLevelMen;
    int currDeadMen;
    int currRescueMen;
    Vector3[] points;
    float length;
    float onLineMen;
    public LevelsConfig currLevelConfig;
    public Vector2 DiamondPos;
    int resurgenceNum;
    Transform pref;
    /// <summary>
    /// A level of 0 loads the saved currLevel; any other value loads that level, which LoadLevel
    /// then saves as currLevel. The config assigned here is what ClearLevel reads at the start of
    /// LoadLevel before being replaced.
    /// </summary>
    public void OnInit(int level)
    {
        // pool must be set before LoadLevel, because ClearLevel calls pool.DespawnAll.
        pool = PoolManager.Pools["obj"];
        line = GameObject.Find("Drawing").GetComponent<PolyNavDrawing>();
        levelParent = GameObject.Find("Level").transform;
        originMen = new List<Character>();
        levelMen = new List<Character>();
        if (level == 0)
        {
            currLevelConfig = Singleton<MyGameInfo>.Instance.GetLevelConfig(Singleton<MyGameInfo>.Instance.currLevel);
            LoadLevel(Singleton<MyGameInfo>.Instance.currLevel);
        }   
        else
        {
            currLevelConfig = Singleton<MyGameInfo>.Instance.GetLevelConfig(level);
            LoadLevel(level);
        }
        pref= pool.prefabs["Men"];
    }
    /// <summary>
    /// ClearLevel runs while currLevelConfig still belongs to the previous level, so its
    /// levelNumber check matches the characters being removed. The new config is assigned
    /// afterwards.
    /// </summary>
    void LoadLevel(int level)
    {
    
        //清除之前关卡遗留线条
        ClearLevel();
     
        //根据currlevel配置文件加载关卡
        if (currLevelObj != null)
        {
            // Destroy takes effect at the end of the frame, so the old prefab's objects still
            // exist for the rest of this call.
            GameObject.Destroy(currLevelObj.gameObject);
        }
        // isSameLevel is true when reloading the same level (restart or revive) after a random level
        // has been picked, so the same random level is replayed.
        if (randomLevel != 0)
        {
            // Example with MaxLevel 200: reaching 201 with randomLevel 0 picks a random level.
            // Restarting 201 compares 201 with the saved 201 and reuses that pick. NextLevel to
            // 202 compares 202 with 201 and picks again. This comparison must come before
            // currLevel is overwritten below.
            if(level==Singleton<MyGameInfo>.Instance.currLevel)
            {
                isSameLevel = true;
            }
            else
            {
                isSameLevel = false;
            }
            
        }
        // Saved before the MaxLevel check, so currLevel keeps counting past MaxLevel while
        // randomLevel picks which prefab is shown.
        Singleton<MyGameInfo>.Instance.currLevel = level;
        if (level > Singleton<MyGameInfo>.Instance.MaxLevel)
        {
            if (isSameLevel)
            {
                currLevelConfig = Singleton<MyGameInfo>.Instance.GetLevelConfig(randomLevel);
                currLevelObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level" + randomLevel), levelParent).transform;
            }
            else
            {
                // The pick is also saved to PlayerPrefs, so a restart after relaunching the app
                // replays the same prefab.
                randomLevel = Utility.Random.GetRandom(1, Singleton<MyGameInfo>.Instance.MaxLevel + 1);
                Singleton<MyGameInfo>.Instance.randomLevel = randomLevel;
                currLevelConfig = Singleton<MyGameInfo>.Instance.GetLevelConfig(randomLevel);
                currLevelObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level" + randomLevel), levelParent).transform;
            }
           
        
        }
        else
        {
            currLevelConfig = Singleton<MyGameInfo>.Instance.GetLevelConfig(level);
            currLevelObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Levels/Level" + level), levelParent).transform;
        }
        // levelMen was emptied by ClearLevel, so index i matches the Add just made, and Init
        // receives 0 and 1 alternately.
        if (currLevelConfig.levelNumber > 0)
        {
            GameObject[] menList = GameObject.FindGameObjectsWithTag("Men");
            for (int i = 0; i < menList.Length; i++)
            {
                levelMen.Add(menList[i].GetComponent<Character>());
                levelMen[i].Init(i % 2);
            }
        }
        // Find returns null when a child named Origin or Home is missing, so these calls depend on
        // both existing in the prefab.
        origin =currLevelObj.Find("Origin").GetComponent<Origin>();
        origin.Init();
        line.SetStart(origin.handPoint, origin.head);
        home = currLevelObj.Find("Home").GetComponentInChildren<Home>();


        isSuccessful = false;
        isFailed = false;
        SetLevelData(1);

        // Shows rescued over goal; for example, 0/5 right after loading a level whose homeNumber
        // is 5.
        home.Text.text = currRescueMen + "/" + winNum;

        Util.Singleton<AdControl>.Instance.SendEvent("level_start", Singleton<MyGameInfo>.Instance.currLevel.ToString());

    }

    /// <summary>
    /// Resets the per-level counters from currLevelConfig; the argument is not read. Example:
    /// originNumber 6 and levelNumber 2 give currLevelMen 8.
    /// </summary>
    void SetLevelData(int v)
    {
        winNum = currLevelConfig.homeNumber;
        currLevelMen = currLevelConfig.originNumber + currLevelConfig.levelNumber;

        currDeadMen = 0;
        currRescueMen = 0;
        goNum = 0;
        onLineMen = 0;
    }
    /// <summary>
    /// 下一关
    /// </summary>
    public void NextLevel()
    {
        // LoadLevel stores currLevel + 1 as the new currLevel, and MainView is shown again
        // afterwards.
        LoadLevel(Singleton<MyGameInfo>.Instance.currLevel + 1);
        Singleton<FUIFramework.UiManager>.Instance.ShowWind("MainView");
    }
    /// <summary>
    /// 重开
    /// </summary>
    public void ReStart()
    {

        LoadLevel(Singleton<MyGameInfo>.Instance.currLevel);
        Singleton<FUIFramework.UiManager>.Instance.ShowWind("MainView");
    }
    /// <summary>
    /// 复活
    /// </summary>
    public void Resurgence()
    {
        // The rescued count is saved before ReStart zeroes it, then given back to home and added
        // to currLevelMen. Example: goal 5, 6 starting characters and 3 rescued gives, after
        // revival, 3 rescued and currLevelMen 9, so two more rescues reach the goal.
        resurgenceNum = currRescueMen;
        ReStart();
        home.StartMen(resurgenceNum);
        currRescueMen = resurgenceNum;
        home.Text.text = currRescueMen + "/" + winNum;
        currLevelMen += resurgenceNum;
    }



    /// <summary>
    /// 物体开始运动
    /// </summary>
    public void SetGoInfo()
    {
        // Must run before GoOne, which reads points and length. The rope is then switched to gray
        // and the origin head is set to state 3.
        points = line.line.points3.ToArray();
        length = line.lineLen;
        origin.SetHead(3);
        line.SetGray();
    }

    /// <summary>
    /// 小人出发
    /// </summary>
    public void GoOne(Vector3 p = default(Vector3))
    {
        // With no argument, the next character in originMen order starts from the rope's first
        // point and goNum advances. With a point, the last character starts there and is removed
        // from the list, which lowers Count. Returns early once goNum reaches Count.
        if (goNum >= originMen.Count)
        {
            return;
        }
           
        if (p == default(Vector3))
        {
            originMen[goNum].GoHome(points, length, points[0]);
            goNum++;
           
        }
        else
        {
            originMen[originMen.Count-1].GoHome(points, length, p);
            originMen.Remove(originMen[originMen.Count - 1]);
        }
        
        if (Singleton<MyGameInfo>.Instance.IsShake)
        {
            Util.Singleton<AdControl>.Instance.CallShake();
        }
        // onLineMen counts characters on the rope; death and rescue decrement it.
        onLineMen++;
        
    }
    /// <summary>
    /// 线已到尽头
    /// </summary>
    /// <param name="point"></param>
    public void InEnd(Vector3 point)
    {

        // Fixes the rope end at the given point, then applies the same line and origin state that
        // SetGreen sets.
        line.SetEnd(point);
        SetGreen();
    }
    /// <summary>
    /// 线可以到达home
    /// </summary>
    void SetGreen()
    {
        // Also called from KillMen and RescueMen once no character remains on the rope.
        line.InEnd();
        origin.SetHead(2);
    }

    /// <summary>
    /// Reverses InEnd's state through line.OutEnd and origin head state 1.
    /// </summary>
    public void OutEnd()
    {
        line.OutEnd();
        origin.SetHead(1);
    }

    /// <summary>
    /// 小人死亡
    /// </summary>
    /// <param name="men"></param>
    public void KillMen(Transform men)
    {
    
        // Example: goal 5 with 6 characters. The first death leaves 5 and play continues; the
        // second leaves 4, which is below 5, so RescueFailed runs.
        AudioController.PlayMusic("Dead");
        currDeadMen++;
      
        currLevelMen--;

        // Fail fires as soon as the living count drops below the goal, possibly before all
        // characters finish; RescueFailed lets it fire once a level.
        if (currLevelMen < winNum)
        {

            RescueFailed();
        }
        onLineMen--;
        if (onLineMen <= 0)
        {
            SetGreen();
        }
    }

    /// <summary>
    /// isFailed is cleared only by LoadLevel, so deaths after a failure trigger no further events,
    /// sounds or ads.
    /// </summary>
    void RescueFailed()
    {
        if (isFailed)
        {
            return;
        }
        isFailed = true;
        fail?.Invoke();
        AudioController.Play("Fail");
        Util.Singleton<AdControl>.Instance.ShowIntAd("level_fail");
        Util.Singleton<AdControl>.Instance.SendEvent("level_lose", Singleton<MyGameInfo>.Instance.currLevel.ToString());
    }

    /// <summary>
    /// 小人接站
    /// </summary>
    /// <param name="men"></param>
    public void RescueMen(Transform men)
    {
      
        // Success is checked first, so a rescue that reaches the goal wins even when it is also
        // the last character off the rope. Otherwise, once every originMen entry has been sent and
        // none remains on the rope, the level fails.
        AudioController.PlayMusic("Home",1);
        currRescueMen++;
        home.Text.text = currRescueMen + "/" + winNum;
        home.AddMen(men);
        onLineMen--;
        if (currRescueMen >= winNum)
        {
            RescueSuccessful();
        }
        else if (goNum >= originMen.Count && onLineMen == 0)
        {
            //线已退回 小人回退
            RescueFailed();
        }
        if (onLineMen <= 0)
        {
            SetGreen();
        }

    }
    /// <summary>
    /// 救援成功
    /// </summary>
    public void RescueSuccessful()
    {
        // win is invoked before isSuccessful is set. After that, the flag makes later calls return
        // at once until LoadLevel clears it. UnLock marks currLevel + 1 as unlocked.
        if (isSuccessful)
        {
            return;
        }
        win?.Invoke();



        isSuccessful = true;

        //解锁下一关
        Singleton<MyGameInfo>.Instance.UnLock();
        AudioController.Play("Win");

        Util.Singleton<AdControl>.Instance.ShowIntAd("level_win");
        Util.Singleton<AdControl>.Instance.ShowBanner();
        Util.Singleton<AdControl>.Instance.SendEvent("level_win", Singleton<MyGameInfo>.Instance.currLevel.ToString());
    }
    /// <summary>
    /// 清除关卡遗留数据
    /// </summary>
    void ClearLevel()
    {
        // Only characters still on the rope are stopped. Both lists are then emptied and every
        // pooled object is despawned.
        for (int i = 0; i < originMen.Count; i++)
        {
            if (originMen[i].isOnLine)
            {
                originMen[i].Stop();
            }
              
        }
        if(currLevelConfig?.levelNumber>0)
        for (int i = 0; i < levelMen.Count; i++)
        {
            if (levelMen[i].isOnLine)
            {
                levelMen[i].Stop();
            }
            // Deactivated before the deferred Destroy, because FindGameObjectsWithTag in LoadLevel
            // runs in the same frame and returns only active objects.
            levelMen[i].gameObject.SetActive(false);
            GameObject.Destroy(levelMen[i].gameObject);
        }
        levelMen.Clear();
        originMen.Clear();
        pool.DespawnAll();
        

    }

    /// <summary>
    /// Called by the currSkin setter; reapplies SetSkin(0) to every character in both lists.
    /// </summary>
    public void UpdateSkin()
    {
        for (int i = 0; i < originMen.Count; i++)
        {
            originMen[i].SetSkin(0);
        }
        for (int i = 0; i < levelMen.Count; i++)
        {
            levelMen[i].SetSkin(0);
        }
    }
}
