/*
 * Runs the level-win window: on show it credits the level's diamonds and one box key, plays a
 * pooled victory effect and advances the skin progress bar. When the bar's tween ends it may open
 * the skin unlock or lucky box window, hiding the message ad. OnInit must run before OnShown,
 * which spawns from the pool it fetches.
 */
using DG.Tweening;
using FUIFramework;
using FairyGUI;
using UnityEngine;
using Util;
using PathologicalGames;

public class WinView : UiBase
{
    public override string WinName
    {
        get { return "WinView"; }
    }

    public override string PanelName
    {
        get { return "MainPanel"; }
    }
    /// <summary>
    /// Index of the first unowned skin, set by HaveSkin and used to size the progress step.
    /// </summary>
    int UnlockSkin;
    SpawnPool pool;
    protected override void OnInit()
    {
        base.OnInit();
        UiObjs["btnGetTen"].asButton.onClick.Add(OnGetTen);
        UiObjs["btnNext"].asButton.onClick.Add(OnNext);
        UiObjs["progressSkin"].asProgress.value = 0;
        pool = PoolManager.Pools["obj"];
 
    }
    void OnNext()
    {
        Singleton<MyGameManager>.Instance.NextLevel();
        Close();
    }
    /// <summary>
    /// Diamonds credited for this win, set in OnShown and reused by the ad reward.
    /// </summary>
    int levelD=0;
    void OnGetTen()
    {

        Util.Singleton<AdControl>.Instance.ShowRwAd("double_video", ()=> {
            // OnShown already added levelD, so adding nine more times makes ten times in total: a
            // levelD of 20 gives 20, then 180, matching the 200 label.
            Singleton<MyGameInfo>.Instance.diamonds+= levelD*9;
            OnNext();
        }, null, null);
    }
    private void Close()
    {
        GameObject.Destroy(wrapper.gameObject);
        HideImmediately();
        HideAD();
    }
    GoWrapper wrapper;
    protected override void OnShown()
    {
        base.OnShown();
        // A pending levelDiamonds value takes priority and is cleared so it is not credited twice;
        // otherwise the level config's newresult is used.
        levelD = 0;
        if (Singleton<MyGameInfo>.Instance.levelDiamonds!=0)
        {
            levelD = Singleton<MyGameInfo>.Instance.levelDiamonds;
            Singleton<MyGameInfo>.Instance.levelDiamonds = 0;
        }
        else {
            levelD = Singleton<MyGameManager>.Instance.currLevelConfig.newresult;
        }
        
        UiObjs["txtAddDiamond"].asTextField.text = "+" + levelD;
        Singleton<MyGameInfo>.Instance.diamonds += levelD;
        UiObjs["txtAddKey"].asTextField.text =   "+1";
        Singleton<MyGameInfo>.Instance.boxKey += 1;
        UiObjs["txtAddTen"].asTextField.text =  (levelD*10).ToString();

        GGraph holder = UiObjs["holder"].asGraph;

        Transform effect = pool.Spawn("effect_shengli", holder.position, Quaternion.identity);
        effect.localScale = new Vector3(50, 50,0);
        // Despawns back under the pool after half a second.
        pool.Despawn(effect, 0.5f, pool.transform);
        effect.localPosition = new Vector3(0, 0, 0);
        wrapper = new GoWrapper(effect.gameObject);
        holder.SetNativeObject(wrapper);

        if (HaveSkin())
        {
            // Later skins fill more slowly: index 7 adds 15, index 13 adds 8, and index 0 adds
            // nothing.
            if (UnlockSkin>11)
            {
                Singleton<MyGameInfo>.Instance.currSkinProgress += 8;
            }
            else if (UnlockSkin > 5)
            {
                Singleton<MyGameInfo>.Instance.currSkinProgress += 15;
            }
            else if (UnlockSkin > 0)
            {
                Singleton<MyGameInfo>.Instance.currSkinProgress += 30;
            }

            if (Singleton<MyGameInfo>.Instance.currSkinProgress>=100)
            {
                // Clamped so the bar never overshoots; the completion callback then subtracts 100.
                Singleton<MyGameInfo>.Instance.currSkinProgress = 100;
            }
            UiObjs["progressSkin"].asProgress.TweenValue(Singleton<MyGameInfo>.Instance.currSkinProgress,1f).OnComplete(()=> {
                if (Singleton<MyGameInfo>.Instance.currSkinProgress>=100)
                {
                    Singleton<MyGameInfo>.Instance.currSkinProgress -= 100;
                    UiObjs["progressSkin"].asProgress.value = 0f;
                    Singleton<UiManager>.Instance.ShowWind("SkinUnlockView");
                    HideAD();
                }
                else if (Singleton<MyGameInfo>.Instance.boxKey>=3)
                {
                    Singleton<UiManager>.Instance.ShowWind("LuckyBoxView");
                    HideAD();
                }
            });
        }
        else {
            UiObjs["n3"].asGroup.visible = false;
            // With no skin left, this one-second fade acts as the delay before the lucky box
            // check.
            UiObjs["n3"].asGroup.TweenFade(1, 1).OnComplete(()=> {
                if (Singleton<MyGameInfo>.Instance.boxKey>=3)
                {
                    Singleton<UiManager>.Instance.ShowWind("LuckyBoxView");
                    HideAD();
                }
            });
        }
        UiObjs["btnNext"].asButton.visible = false;
        // Keeps the next button hidden until the three-second fade finishes.
        UiObjs["btnNext"].asButton.TweenFade(1, 3).OnComplete(() => {
            UiObjs["btnNext"].asButton.visible = true;
        });
        ShowAD();
    }
    bool HaveSkin()
    {
        // Checks skin ids 0 to 17 in order; if all are owned it returns false and sets UnlockSkin
        // to 0.
        for (int i = 0; i < 18; i++)
        {
            if (!Singleton<MyGameInfo>.Instance.HaveSkin(i.ToString()))
            {
                UnlockSkin = i;
                return true;
            }
        }

        UnlockSkin = 0;
        return false;
    }
    void ShowAD()
    {
        Util.Singleton<AdControl>.Instance.ShowMessageAd("Msg", 0, 0, null, null, null);
    }
    void HideAD()
    {
        Util.Singleton<AdControl>.Instance.HideMessageAd();
    }
}
