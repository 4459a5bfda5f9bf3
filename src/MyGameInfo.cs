/*
 * Keeps persistent player data in PlayerPrefs behind properties and methods, plus skin sprites and
 * level and skin configs. OnInit must run before the sprite arrays or config lookups are used. It
 * seeds missing keys, marks level 1 unlocked, loads config data and sprites, and unlocks skins 0
 * and 1. The diamonds and currSkin setters notify other code, through the UpdateDiamond event and
 * MyGameManager.UpdateSkin respectively.
 */
using UnityEngine;
using EasyExcel;
using EasyExcelGenerated;
using Util;

public delegate void DiamondDelegate();
public class MyGameInfo : Singleton<MyGameInfo>
{
    /// <summary>
    /// IsUnlocked treats levels above this as locked, and MyGameManager replays random levels once
    /// the count goes past it.
    /// </summary>
    public int MaxLevel = 200;
    public event DiamondDelegate UpdateDiamond;
    public float lineWidth=8;
    public Sprite[] skinsStandMen;
    public Sprite[] skinsSlingMen;
    public Sprite[] skinsStandWomen;
    public Sprite[] skinsSlingWomen;
    public int levelDiamonds;
    readonly EEDataManager _eeDataManager = new EEDataManager(null);
    public void OnInit()
    {
        // Defaults are written only when a key is missing, so saved progress survives repeated
        // calls.
        if (!PlayerPrefs.HasKey("currLevel"))
        {
            PlayerPrefs.SetInt("currLevel", 1);
        }
        if (!PlayerPrefs.HasKey("damonds"))
        {
            PlayerPrefs.SetInt("damonds", 0);
        }
        if (!PlayerPrefs.HasKey("boxKey"))
        {
            PlayerPrefs.SetInt("boxKey", 0);
        }
        if (!PlayerPrefs.HasKey("currSkinProgress"))
        {
             PlayerPrefs.SetInt("currSkinProgress", 0);
        }
        PlayerPrefs.SetInt("lock" + 1, 1);
        _eeDataManager.Load();
        skinsStandMen = new Sprite[18];
        skinsSlingMen = new Sprite[18];
        skinsSlingWomen = new Sprite[18];
        skinsStandWomen = new Sprite[18];
        // File numbers 1 to 18 fill slots 0 to 17; for example, Skin/Stand/1man goes to
        // skinsStandMen[0]. Resources.Load returns null for a missing file.
        for (int i = 1; i < 19; i++)
        {
            skinsStandMen[i - 1] = Resources.Load< Sprite>("Skin/Stand/" + i + "man");
            skinsSlingMen[i - 1] = Resources.Load<Sprite>("Skin/Sling/" + i + "man");
            skinsStandWomen[i - 1] = Resources.Load<Sprite>("Skin/Stand/" + i + "woman");
            skinsSlingWomen[i - 1] = Resources.Load<Sprite>("Skin/Sling/" + i + "woman");
        }
        UnlockSkin("0");
        UnlockSkin("1");
    }

    public int currLevel
    {
        // OnInit seeds this key to 1, so the 0 fallback appears only if OnInit has not run.
        get { return PlayerPrefs.GetInt("currLevel", 0); }
        set
        {
            PlayerPrefs.SetInt("currLevel", value);
        }
    }
    public void UnLock()
    {
        // Unlocks the level after the saved one; for example, currLevel 5 sets lock6 to 1.
        int i = currLevel + 1;
        PlayerPrefs.SetInt("lock" + i, 1);
    }
    public bool IsUnlocked(int level)
    {
        // Levels above MaxLevel read as locked even if their lock key was set. Otherwise only a
        // stored 1 counts.
        if (level > MaxLevel)
        {
            return false;
        }
        if (PlayerPrefs.GetInt("lock" + level) == 1)
        {
            return true;
        }
        return false;
    }
    public int diamonds
    {
        get {
            return PlayerPrefs.GetInt("damonds");
        }
        // Each assignment saves the value first and then raises UpdateDiamond for listeners.
        set { PlayerPrefs.SetInt("damonds", value);
            UpdateDiamond?.Invoke();
        }
    }
    public int randomLevel
    {
        get
        {
            return PlayerPrefs.GetInt("leve",0);
            
        }
        set
        {
            PlayerPrefs.SetInt("leve", value);

        }
    }
    public int boxKey
    {
        get { return PlayerPrefs.GetInt("boxKey"); }
        set {
            // The value is clamped to 0..3 before saving, so 5 stores 3 and -1 stores 0.
            if(value >= 3)
            {
                value = 3;
            }
            if(value < 0)
            {
                value = 0;
            }
            PlayerPrefs.SetInt("boxKey", value); }
    }
    public int currSkin
    {
        // Defaults to 1 when unset. Assigning saves the value and immediately refreshes every
        // character's skin through MyGameManager.
        get { return PlayerPrefs.GetInt("currSkin", 1); }
        set {
        PlayerPrefs.SetInt("currSkin", value); 
            Singleton<MyGameManager>.Instance.UpdateSkin();
        }
    }
    public int currSkinProgress
    {
        get { return PlayerPrefs.GetInt("currSkinProgress", 0); }
        set
        {
            PlayerPrefs.SetInt("currSkinProgress", value);
        }
    }

    public void UnlockSkin(string id)
    {
        
        // Skin ownership is stored under the raw id as a PlayerPrefs key holding 1.
        PlayerPrefs.SetInt(id, 1);
    }
    public bool HaveSkin(string id)
    {
        // Only a stored value of exactly 1 counts as owned; unset keys read as 0.
        if(PlayerPrefs.GetInt(id, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SetSkinProgress(string id,float v)
    {

        PlayerPrefs.SetFloat(id, v);
    }
    public float GetSkinProgress(string id)
    {
        return PlayerPrefs.GetFloat(id, 0); 
    }
    //获取关卡信息
    public LevelsConfig GetLevelConfig(int level)
    {
        return _eeDataManager.Get<LevelsConfig>(level);
    }
    public SkinConfig GetSkinConfig(int id)
    {
        return _eeDataManager.Get<SkinConfig>(id);
    }

    public bool IsShake
    {
        get
        {
            // Any nonzero stored value reads as on, while the setter writes only 0 or 1.
            if (PlayerPrefs.GetInt("Shake", 0) != 0)
            {
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("Shake", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Shake", 0);
            }
        }
    }
}
