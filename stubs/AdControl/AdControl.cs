// Stand-in for the game's ad and analytics service: prints each call with its placement; a rewarded video
// counts as watched and an interstitial as closed at once, and their callbacks run.
using System;
using UnityEngine;

public class AdControl : Util.Singleton<AdControl>
{
    public void GetAdInfo()
    {
        Debug.Log("[ad] info");
    }

    public void ShowSplash()
    {
        Debug.Log("[ad] splash");
    }

    public void ShowBanner()
    {
        Debug.Log("[ad] banner");
    }

    public void ShowIntAd(string placement, Action closed = null)
    {
        Debug.Log("[ad] interstitial " + placement);
        closed?.Invoke();
    }

    public void ShowRwAd(string placement, Action rewarded, Action failed = null, Action closed = null)
    {
        Debug.Log("[ad] rewarded " + placement);
        rewarded?.Invoke();
    }

    public void ShowMessageAd(string placement = "", float x = 0, float y = 0, Action shown = null, Action clicked = null, Action closed = null)
    {
        Debug.Log("[ad] message " + placement);
    }

    public void HideMessageAd()
    {
        Debug.Log("[ad] hide message");
    }

    public void SendEvent(string name, string value)
    {
        Debug.Log("[ad] event " + name + " " + value);
    }

    public void CallShake()
    {
        Debug.Log("[ad] shake");
        Shake.SetShake("AdControl");
    }
}
