/*
 * Offers the first skin the player lacks in exchange for a rewarded ad. Leaving, by claiming or by
 * declining, opens the lucky box when at least three keys are held and shows a message ad
 * otherwise.
 */
using DG.Tweening;
using FairyGUI;
using FUIFramework;
using UnityEngine;
using Util;

public class SkinUnlockView : UiBase
{
    public override string WinName
    {
        get
        {
            return nameof(SkinUnlockView);
        }
    }

    public override string PanelName { get => "MainPanel"; }
    int UnlockId;
    protected override void OnInit()
    {
        base.OnInit(); 
        UiObjs["butGet"].asButton.onClick.Add(OnGet);
        UiObjs["btnNo"].asButton.onClick.Add(OnGoOn);
    }

    protected override void OnShown()
    {
        base.OnShown();
        GetSkinID();
        // An UnlockId of 0 results both when skin 0 is missing and when all 18 are owned, and
        // either case skips the offer.
        if (UnlockId == 0)
        {
            OnGoOn();
            return;
        }
        UiObjs["icon"].asLoader.url = UIPackage.GetItemURL("MainPanel", (UnlockId +1).ToString());

        // The decline button stays hidden until its 3 second fade completes.
        UiObjs["btnNo"].asButton.visible = false;
        UiObjs["btnNo"].asButton.TweenFade(1f, 3).OnComplete(() => {
            UiObjs["btnNo"].asButton.visible = true;
        });
    }

    void GetSkinID()
    {
        UnlockId = 0;
        for (int i = 0; i < 18; i++)
        {
            if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
            {
                UnlockId = i;
                return;
            }
        }
    }

    void OnGet()
    {
        // OnGoOn runs before the unlock, so the next window opens first, and then the skin is
        // granted and equipped.
        AdControl.Instance.ShowRwAd("skin_video", () => {
            OnGoOn();
            MyGameInfo.Instance.UnlockSkin(UnlockId.ToString());
            MyGameInfo.Instance.currSkin = UnlockId;
        });
    }

    void OnGoOn()
    {
        HideImmediately();
        if (MyGameInfo.Instance.boxKey >= 3)
        {
            UiManager.Instance.ShowWind("LuckyBoxView");
        }
        else
        {
            ShowAD();
        }
    }

    void ShowAD()
    {
        AdControl.Instance.ShowMessageAd("Msg", 0, 0, null, null, null);
    }
}
