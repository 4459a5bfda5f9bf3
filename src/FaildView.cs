/*
 * Level-failed window. btnAgain restarts the level at once, while btnResurgence revives only
 * inside the rewarded-ad callback. Both routes end in Close, which hides the window and then calls
 * HideMessageAd, pairing with ShowMessageAd on each showing.
 */
using FairyGUI;
using FUIFramework;
using UnityEngine;
using Util;
public class FaildView : UiBase
{
    public override string WinName => "FaildView";

    public override string PanelName => "MainPanel";

    protected override void OnInit()
    {
        base.OnInit();
        UiObjs["btnAgain"].asButton.onClick.Add(OnAgain);
        UiObjs["btnResurgence"].asButton.onClick.Add(OnResurgence);
    }

    void OnResurgence()
    {
        // If this callback is not invoked, neither Resurgence nor Close runs and the window stays
        // open.
        Util.Singleton<AdControl>.Instance.ShowRwAd("level_fail_video", () => {
            Singleton<MyGameManager>.Instance.Resurgence();
            Close();

        });
        
    }
    void OnAgain()
    {
        Singleton<MyGameManager>.Instance.ReStart();
        Close();
    }

    void Close()
    {
        HideImmediately();
        HideAD();
    }
    protected override void OnShown()
    {
        base.OnShown();
        UiObjs["btnAgain"].asButton.visible = false;
        // The retry button stays hidden while a 3-second fade to full alpha runs, and it becomes
        // visible only when the tween completes.
        UiObjs["btnAgain"].asButton.TweenFade(1, 3).OnComplete(() => UiObjs["btnAgain"].asButton.visible = true);
        ShowAD();
    }
    void ShowAD()
    {
        // Shown on open and hidden on every close path through Close.
        Util.Singleton<AdControl>.Instance.ShowMessageAd();
    }
    void HideAD()
    {

        Util.Singleton<AdControl>.Instance.HideMessageAd();
    }
}
