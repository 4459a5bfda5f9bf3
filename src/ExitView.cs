/*
 * Exit-confirmation window: btnExit calls Application.Quit and then hides the window, btnNO only
 * hides it, and each showing calls AdControl's HideMessageAd. Application.Quit is ignored in the
 * Unity editor.
 */
using FairyGUI;
using FUIFramework;
using UnityEngine;
using Util;

public class ExitView : UiBase
{
    public override string WinName => "ExitView";

    public override string PanelName => "MainPanel";

    protected override void OnInit()
    {
        base.OnInit();
        UiObjs["btnExit"].asButton.onClick.Add(OnExit);
        UiObjs["btnNO"].asButton.onClick.Add(OnNo);
    }
    void OnNo()
    {
        HideImmediately();
    }
    void OnExit()
    {
        Application.Quit();
        HideImmediately();
    }
    protected override void OnShown()
    {
        base.OnShown();
        HideAD();
    }
    void HideAD()
    {
        
        Util.Singleton<AdControl>.Instance.HideMessageAd();
    }
}
