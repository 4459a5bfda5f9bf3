/*
 * Runs a nine-box reward round in which each key opens one box for a random diamond payout.
 * OnShown resets the round state (opened count, won total and opened indices) and sets the list to
 * nine items, which makes OnItemRenderer close every box. Clicking a box spends a key, reveals its
 * prize, adds it to the player's diamonds and plays a spark effect and five fly-out transitions.
 * Refresh then redraws the three key icons and animates the diamond counter. Rewarded ads refill
 * keys when they run out, and once all nine boxes are open a double button pays the round's total
 * again.
 */
using DG.Tweening;
using FairyGUI;
using FUIFramework;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using Util;

public class LuckyBoxView : UiBase
{
    public override string WinName
    {
        get
        {
            return nameof(LuckyBoxView);
        }
    }

    public override string PanelName { get => "MainPanel"; }

    public override string[] TionNameArray
    {
        get
        {
            // These names must match the five transitions that OnClickItem plays in its loop,
            // which builds them as "t" plus 0 to 4.
            return new string[] { "t0", "t1", "t2", "t3", "t4" };
        }
    }

    GList list;
    /// <summary>
    /// Counts the boxes opened this round; reaching 9 ends the round.
    /// </summary>
    int openNum;

    /// <summary>
    /// Holds the sum of diamonds won this round, which OnDouble pays out a second time.
    /// </summary>
    int addD;

    SpawnPool pool;

    /// <summary>
    /// Holds the list indices of opened boxes, so ShowItemVideo marks only the closed ones.
    /// </summary>
    List<int> openId;
    protected override void OnInit()
    {
        base.OnInit(); 
        pool = PoolManager.Pools["obj"];
        UiObjs["btnNo"].asButton.onClick.Add(() =>
        {
            MyHide();
        });
        UiObjs["btnClose"].asButton.onClick.Add(() =>
        {
            MyHide();
        });
        UiObjs["btnAddKey"].asButton.onClick.Add(OnGet);
        UiObjs["btnDouble"].asButton.onClick.Add(OnDouble);
        UiObjs["btnDouble"].asButton.visible = false;
        list = UiObjs["BoxList"].asList;
        list.itemRenderer = OnItemRenderer;
        list.onClickItem.Add(OnClickItem);
    }

    void MyHide()
    {
        HideImmediately();
    }

    void ShowAD()
    {
        AdControl.Instance.ShowMessageAd("Msg", 0, 0, null, null, null);
    }

    void OnDouble()
    {
    
        // Each box's diamonds were already added when it opened, so adding addD here doubles the
        // round. For example, boxes of 40, 80 and 120 give an addD of 240, and this grants another
        // 240.
        AdControl.Instance.ShowRwAd("boxfb_video", () => {
            MyGameInfo.Instance.diamonds += addD;
            MyHide();
        });
    }

    void OnGet()
    {
       
        AdControl.Instance.ShowRwAd("key_video", () =>
        {
            // This sets the key count to three rather than adding to it, so the reward always
            // fills the row of key icons.
            MyGameInfo.Instance.boxKey = 3;
            UiObjs["addKey"].asGroup.visible = false;
            UiObjs["key"].asGroup.visible = true;
            HideItemVideo();
            Refresh();
        });
    }

    /// <summary>
    /// Runs when a closed box is clicked with no keys. It starts a rewarded ad whose callback adds
    /// two keys. Without waiting for that callback, it adds one key and reruns OnClickItem with the
    /// stored click, so that box opens at once.
    /// </summary>
    void OnGet2()
    {
        AdControl.Instance.ShowRwAd("key_video", () =>
        {
            MyGameInfo.Instance.boxKey += 2;
            UiObjs["addKey"].asGroup.visible = false;
            // The key group shows again only while boxes remain unopened.
            UiObjs["key"].asGroup.visible = openNum < 9;
            HideItemVideo();
            Refresh();
        });

        MyGameInfo.Instance.boxKey += 1;
        OnClickItem(mycontext);


    }
    EventContext mycontext;
    /// <summary>
    /// The checks run in order. With no keys, a closed box goes to OnGet2; an opened box, whose
    /// btnBox is hidden, is ignored; only after both checks is a key spent. The box index is the
    /// clicked child's position in the list.
    /// </summary>
    void OnClickItem(EventContext context)
    {
        GButton btn = (context.data as GComponent).GetChild("btnBox").asButton;
        if (MyGameInfo.Instance.boxKey <= 0 && btn.visible)
        {
            mycontext = context;
            OnGet2();
            return;
        }
        
        if (!btn.visible)
        {
            return;
        }
        int index = list.GetChildIndex(context.data as GComponent);
        openId.Add(index);
        MyGameInfo.Instance.boxKey -= 1;
        openNum++;
        btn.visible = false;
        (context.data as GComponent).GetChild("bgOpen").asImage.visible = false;
        (context.data as GComponent).GetChild("bgOpen").asImage.visible = true;
        
        // One roll picks both the icon name suffix and the payout at 40 diamonds per step, so a
        // roll of 3 shows Zuan3 and pays 120.
        int add = Utility.Random.GetRandom(1, 4);
        addD += add * 40;
        (context.data as GComponent).GetChild("icon").asLoader.url = UIPackage.GetItemURL("MainPanel", "Zuan" + add);

        (context.data as GComponent).GetChild("txt").asTextField.text = (add * 40).ToString();
       
        MyGameInfo.Instance.diamonds += add * 40;

        Transform diamond = pool.Spawn("effect_shanxx", (context.data as GComponent).position, Quaternion.identity);
        diamond.localScale = new Vector3(50, 50, 0);
        // The despawn is scheduled before the effect is placed, and the pool reclaims it under its
        // own transform after one second.
        pool.Despawn(diamond, 1f, pool.transform);
        GGraph holder = (context.data as GComponent).GetChild("holder").asGraph;
        diamond.localPosition = holder.position + new Vector3(30, -80, 0);
        GoWrapper wrapper = new GoWrapper(diamond.gameObject);
        holder.SetNativeObject(wrapper);


        // Input.mousePosition counts y up from the bottom, so y is flipped to count from the top.
        // The result becomes each transition's target, with its own random offset.
        int toX = (int)(Input.mousePosition.x);
        int toY = Screen.height - (int)Input.mousePosition.y;
        for (int i = 0; i < 5; i++)
        {

            UiTions["t" + i].SetValue("aa", new object[] { toX + UnityEngine.Random.Range(0,50), toY + UnityEngine.Random.Range(0,50) });
            UiTions["t" + i].Play();
        }
        Refresh();

        // With nine boxes open, the key UI hides and the close and double buttons appear.
        // Otherwise, if no keys are left, the refill prompt shows, the decline button reappears
        // only after its 3 second fade, and closed boxes get a video mark.
        if (openNum >= 9)
        {
            UiObjs["addKey"].asGroup.visible = false;
            UiObjs["key"].asGroup.visible = false;
            UiObjs["btnClose"].asButton.visible = true;
            UiObjs["btnDouble"].asButton.visible = true;
        }
        else if(MyGameInfo.Instance.boxKey <= 0)
        {
            UiObjs["addKey"].asGroup.visible = true;
            UiObjs["key"].asGroup.visible = false;
            UiObjs["btnNo"].asButton.visible = false;
            UiObjs["btnNo"].asButton.TweenFade(1f, 3).OnComplete(() => {
                UiObjs["btnNo"].asButton.visible = true;
            });
            ShowItemVideo();
        }
        
    }


    void HideItemVideo()
    {
        // This assumes all nine list items exist, which OnShown ensures by setting numItems.
        for (int i = 0; i < 9; i++)
        {
            GImage img = list.GetChildAt(i).asCom.GetChild("imgVideo").asImage;
            img.visible = false;
        }
    }

    void ShowItemVideo()
    {
        for (int i = 0; i < 9; i++)
        {
            if (!openId.Contains(i))
            {
                GImage img = list.GetChildAt(i).asCom.GetChild("imgVideo").asImage;
                img.visible = true;
            }
        }
    }

    /// <summary>
    /// Resets a slot to its closed look, with no icon, text or marks; it runs for each item when
    /// numItems is set.
    /// </summary>
    void OnItemRenderer(int index, GObject item)
    {
        item.asCom.GetChild("btnBox").asButton.visible = true;
        item.asCom.GetChild("icon").asLoader.url = null;
        item.asCom.GetChild("txt").asTextField.text = null;
        item.asCom.GetChild("imgVideo").asImage.visible = false;
        item.asCom.GetChild("bgOpen").asImage.visible = false;
    }

    void Refresh()
    {
        // Icons key1 to key3 show the key count. With two keys, key1 and key2 are visible and key3
        // is hidden.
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

        // Tweens from the number on screen to the stored total over one second; the label must
        // hold a plain integer for int.Parse.
        int cur = int.Parse(UiObjs["txtDiamond"].asTextField.text);
        DOTween.To(() => cur, (a) => cur = a, MyGameInfo.Instance.diamonds, 1).OnUpdate(()=> {
            UiObjs["txtDiamond"].asTextField.text = cur.ToString();
        });
    }
    protected override void OnShown()
    {
        base.OnShown();
        openNum = 0;
        addD = 0;
        openId = new List<int>();
        list.numItems = 9;

        UiObjs["addKey"].asGroup.visible = false;
        UiObjs["key"].asGroup.visible = true;
        UiObjs["btnClose"].asButton.visible = false;
        UiObjs["btnDouble"].asButton.visible = false;
        Refresh();
    }
}
