/*
 * Drives the in-level HUD: settings toggles for sound and vibration, the skin, skip and restart
 * buttons, and the diamond, level and key displays. OnShown subscribes to the game manager's win,
 * fail and line-draw events and to the diamond update event. OnHide removes the win, fail and
 * diamond handlers. A win or a fail hides this view and opens the matching result window, while
 * restart and skip run only from an ad callback.
 */
using FairyGUI;
using FUIFramework;
using UnityEngine;
 
using DG.Tweening;
using Util;

public class MainView : UiBase
{
    public override string WinName
    {
        get
        {
            return nameof(MainView);
        }
    }

    public override string PanelName { get => "MainPanel"; }

    GGroup settingGroup;
    int startD;
    protected override void OnInit()
    {
        base.OnInit();
        IsNeedShowAni = true;
        UiObjs["btnSkin"].asButton.onClick.Add(OnShowSkin);
        UiObjs["btnSkip"].asButton.onClick.Add(OnSkip);
        UiObjs["btnRestart"].asButton.onClick.Add(OnRestart);


        UiCtrls["sound"].SetSelectedIndex(1);
        UiCtrls["shake"].SetSelectedIndex(0);
        settingGroup = UiObjs["setting"].asGroup;
        settingGroup.visible = false;
        UiObjs["btnSetting"].asButton.onClick.Add(() => {
            settingGroup.visible = !settingGroup.visible;
        });

        UiObjs["btnCloseSound"].asButton.onClick.Add(() => {
            // Sound is silenced in both the audio controller and FairyGUI's own sound volume, so
            // sounds from either side stop.
            AudioController.SetGlobalVolume(0);
            GRoot.inst.soundVolume = 0;
        });
        UiObjs["btnOpenSound"].asButton.onClick.Add(() => {
            AudioController.SetGlobalVolume(1);
            GRoot.inst.soundVolume = 1;
        });

        UiObjs["btnOpenShake"].asButton.onClick.Add(() => {
            MyGameInfo.Instance.IsShake = true;
        });
        UiObjs["btnCloseShake"].asButton.onClick.Add(() => {
            MyGameInfo.Instance.IsShake = false;
        });
    }

    void OnRestart(EventContext context)
    {
        // The view hides and the level restarts only inside the interstitial's callback.
        AdControl.Instance.ShowIntAd("restart_game", () => {

            HideImmediately();
            MyGameManager.Instance.ReStart();
        });
    }

    void OnSkip()
    {
        // Moving to the next level happens only in the rewarded ad's callback.
        AdControl.Instance.ShowRwAd("skip_video",()=> {
            HideImmediately();
            MyGameManager.Instance.NextLevel();
        });
    }

    void OnShowSkin()
    {
        UiManager.Instance.ShowWind("SkinView");
    }
    void OnClickStart()
    {
        UiManager.Instance.ShowWind("GameView");
        HideImmediately();
    }

    protected override void OnShown()
    {
        base.OnShown();

        startD = MyGameInfo.Instance.diamonds;
        // This subscription is made each time the view is shown, and OnHide removes it.
        MyGameInfo.Instance.UpdateDiamond += Instance_UpdateDiamond;


        UiObjs["needHind"].visible = true;
        UiObjs["txtDiamond"].asTextField.text = MyGameInfo.Instance.diamonds.ToString();
        UiObjs["txtLevel"].asTextField.text = MyGameInfo.Instance.currLevel.ToString();


        // Lights one key icon per key held, up to three.
        for (int i = 1; i < 4; i++)
        {
            if (MyGameInfo.Instance.boxKey >= i)
            {
                UiObjs["key" + i].asImage.visible = true;
            }
            else
            {
                UiObjs["key" + i].asImage.visible = false;
            }
        }

        MyGameManager.Instance.win += ShowWin;
        MyGameManager.Instance.fail += ShowFail;
        // This handler removes itself on its first call, so the needHind group hides once per
        // show.
        MyGameManager.Instance.line.StartDraw += Line_StartDraw;

        // Converts the n18 element's position to screen pixels, then flips y because Unity screen
        // space counts up from the bottom. The matching world point is stored in DiamondPos.
        Vector2 pos = GRoot.inst.LocalToGlobal(UiObjs["n18"].position);
        pos.y = Screen.height - pos.y;
        MyGameManager.Instance.DiamondPos = Camera.main.ScreenToWorldPoint(pos);
    }

    private void Instance_UpdateDiamond()
    {
        // Counts up from the displayed value to the new total over 1.5 seconds; the label must
        // hold an integer for int.Parse.
        int cur = int.Parse(UiObjs["txtDiamond"].asTextField.text);
        DOTween.To(() => cur, (a) => cur = a, MyGameInfo.Instance.diamonds, 1.5f).OnUpdate(() => {
            UiObjs["txtDiamond"].asTextField.text = cur.ToString();
        });
    }

    private void Line_StartDraw()
    {
        UiObjs["needHind"].visible = false;
        MyGameManager.Instance.line.StartDraw -= Line_StartDraw;
    }
    /// <summary>
    /// 赢了
    /// </summary>
    private void ShowWin()
    {
        UiManager.Instance.ShowWind("WinView");
        HideImmediately();
    }
    /// <summary>
    /// 输了
    /// </summary>
    public void ShowFail()
    {
        UiManager.Instance.ShowWind("FaildView");
        HideImmediately();
    }

    protected override void OnHide()
    {
        // Removing these handlers keeps a hidden view from reacting to later wins, losses or
        // diamond changes.
        base.OnHide();
        MyGameManager.Instance.win -= ShowWin;
        MyGameManager.Instance.fail -= ShowFail; 
        MyGameInfo.Instance.UpdateDiamond -= Instance_UpdateDiamond;
    }


}
