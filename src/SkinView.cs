/*
 * Shows 18 skins that the c1 controller splits into three tabs of six: ids 0-5 cost 1000 diamonds,
 * 6-11 cost 3000 and 12-17 cost 5000. A click equips an owned skin or unlocks a video-flagged one
 * through a rewarded ad. The unlock button buys a random unowned skin from the current tab.
 * OnChange updates the tab's price panel, and OnItemRenderer and Refresh redraw the slots. Slot
 * index i maps to skin id i, config row i + 1 and icon name i + 1.
 */
using EasyExcelGenerated;
using FairyGUI;
using FUIFramework;
using System.Collections.Generic;
using UnityEngine;
 
public class SkinView : UiBase
{

    public override string WinName
    {
        get { return nameof(SkinView); }
	}

    public override string PanelName { get => "MainPanel"; }
    GList list;
    /// <summary>
    /// Holds the last config read; each render or click overwrites it.
    /// </summary>
    SkinConfig config;
    int currSelectedIndex;
    /// <summary>
    /// Holds the unowned skin ids of the current tab. OnUnlock fills it, and it is shuffled before
    /// the reveal animation.
    /// </summary>
    List<int> currLockSkin;

    protected override void OnInit()
    {
        base.OnInit(); 
        UiObjs["btnClose"].asButton.onClick.Add(OnClose);
        UiObjs["btnVideo"].asButton.onClick.Add(OnVideo);
        UiObjs["btnUnlock"].asButton.onClick.Add(OnUnlock);
        list = UiObjs["list"].asList;
        list.itemRenderer = OnItemRenderer;
        list.onClickItem.Add(OnClickItem);
        // All 18 slots exist from init, which lets Refresh reach them by index.
        list.numItems = 18;
        UiCtrls["c1"].selectedIndex = 0;
        UiCtrls["c1"].onChanged.Add(OnChange);
        UiObjs["iconShow"].asLoader.url = UIPackage.GetItemURL("MainPanel", "W" + (MyGameInfo.Instance.currSkin + 1).ToString());
        currLockSkin = new List<int>();
    }

    /// <summary>
    /// Grays the unlock button when diamonds are below the tab price. For example, a balance of
    /// 2500 grays tab 1 (3000) but not tab 0 (1000). The price panel shows only if the tab still
    /// has an unowned skin.
    /// </summary>
    void OnChange()
    {
        currSelectedIndex = UiCtrls["c1"].selectedIndex;
        UiObjs["Unlock"].asGroup.visible = false;
        if (currSelectedIndex == 0)
        {
            UiObjs["bgIcon"].asLoader.url = UIPackage.GetItemURL("MainPanel", "common");
            if (MyGameInfo.Instance.diamonds < 1000)
            {
                UiObjs["btnUnlock"].asButton.grayed = true;
            }
            else
            {
                UiObjs["btnUnlock"].asButton.grayed = false;
            }
            for (int i = 0; i < 6; i++)
            {
                if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
                {
                    UiObjs["Unlock"].asGroup.visible = true;
                    UiObjs["txtPrice"].asTextField.text = "1000";
                    break;
                }
            }
        }
        if (currSelectedIndex == 1)
        {
            UiObjs["bgIcon"].asLoader.url = UIPackage.GetItemURL("MainPanel", "rare");
            if (MyGameInfo.Instance.diamonds < 3000)
            {
                UiObjs["btnUnlock"].asButton.grayed = true;
            }
            else
            {
                UiObjs["btnUnlock"].asButton.grayed = false;
            }

            for (int i = 6; i < 12; i++)
            {
                if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
                {
                    UiObjs["Unlock"].asGroup.visible = true;
                    UiObjs["txtPrice"].asTextField.text = "3000";
                    break;
                }
            }
        }

        if (currSelectedIndex == 2)
        {
           
            UiObjs["bgIcon"].asLoader.url = UIPackage.GetItemURL("MainPanel", "legendary");
            if (MyGameInfo.Instance.diamonds < 5000)
            {
                UiObjs["btnUnlock"].asButton.grayed = true;
            }
            else
            {
                UiObjs["btnUnlock"].asButton.grayed = false;
            }

            for (int i = 12; i < 18; i++)
            {
                if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
                {
                    UiObjs["Unlock"].asGroup.visible = true;
                    UiObjs["txtPrice"].asTextField.text = "5000";
                    break;
                }
            }
        }
    }

    void OnClickItem(EventContext context)
    {

        int index = list.GetChildIndex(context.data as GComponent);

        // Owned skins are equipped. An unowned skin reacts only if its config marks it as a video
        // unlock; other locked skins do nothing on click.
        if (MyGameInfo.Instance.HaveSkin(index.ToString()))
        {
            MyGameInfo.Instance.currSkin = index;
            Refresh();
            return;
        }
        config = MyGameInfo.Instance.GetSkinConfig(index + 1);
        if (config.isVideo)
        {
            AdControl.Instance.ShowRwAd("shop_skin_video", () => {
                MyGameInfo.Instance.UnlockSkin(index.ToString());
                MyGameInfo.Instance.currSkin = index;
                Refresh();
            });
        }
    }

    void Refresh()
    {
        for (int i = 0; i < 18; i++)
        {
            OnItemRenderer(i, list.GetChildAt(i));
        }
        UiObjs["iconShow"].asLoader.url = UIPackage.GetItemURL("MainPanel", "W" + (MyGameInfo.Instance.currSkin + 1).ToString());
    }
    /// <summary>
    /// An owned slot hides the lock and ad marks and gets a grey background if equipped, or the
    /// equip background if not. An unowned slot shows the lock mark or the ad mark according to its
    /// config.
    /// </summary>
    void OnItemRenderer(int index, GObject item)
    {
        if (MyGameInfo.Instance.HaveSkin(index.ToString()))
        {
            item.asCom.GetChild("imgLock").asImage.visible = false;
            item.asCom.GetChild("imgAD").asImage.visible = false;
            if (MyGameInfo.Instance.currSkin == index)
            {
                item.asCom.GetChild("bgIcon").asLoader.url = UIPackage.GetItemURL("MainPanel", "grey");
            }
            else
            {
                item.asCom.GetChild("bgIcon").asLoader.url = UIPackage.GetItemURL("MainPanel", "equip");
            }
        }
        else
        {
            config = MyGameInfo.Instance.GetSkinConfig(index+1);
            if (!config.isVideo)
            {
                item.asCom.GetChild("imgLock").asImage.visible = true;
                item.asCom.GetChild("imgAD").asImage.visible = false;
            }
            else
            {
                item.asCom.GetChild("imgLock").asImage.visible = false;
                item.asCom.GetChild("imgAD").asImage.visible = true;
            }
            item.asCom.GetChild("bgIcon").asLoader.url = UIPackage.GetItemURL("MainPanel", "pitch");

        }
        item.asCom.GetChild("skinIcon").asLoader.url = UIPackage.GetItemURL("MainPanel",  (index + 1).ToString());
    }

    /// <summary>
    /// When diamonds are short of the tab price, the video button pulses to 1.2 scale for half a
    /// second and then resets. Otherwise the tab's unowned ids are collected and one is bought.
    /// </summary>
    void OnUnlock()
    {
        if (currSelectedIndex == 0)
        {
            if (MyGameInfo.Instance.diamonds < 1000)
            {
                UiObjs["btnVideo"].asButton.TweenScale(new Vector2(1.2f, 1.2f), 0.5f).OnComplete(() => {
                    UiObjs["btnVideo"].asButton.scale = new Vector2(1, 1);
                });
                return;
            }

            currLockSkin.Clear();
            for (int i = 0; i < 6; i++)
            {
                if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
                {
                    currLockSkin.Add(i);
                }
            }

            // The price is taken only when a candidate is found.
            if (currLockSkin.Count > 0)
            {
                MyGameInfo.Instance.diamonds -= 1000;
                RandomUnlockSkin();
            }
        }
        if (currSelectedIndex == 1)
        {
            if (MyGameInfo.Instance.diamonds < 3000)
            {
                UiObjs["btnVideo"].asButton.TweenScale(new Vector2(1.2f, 1.2f), 0.5f).OnComplete(() => {
                    UiObjs["btnVideo"].asButton.scale = new Vector2(1, 1);
                });
                return;
            }
            currLockSkin.Clear();
            for (int i = 6; i < 12; i++)
            {
                if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
                {
                    currLockSkin.Add(i);
                }
            }

            if (currLockSkin.Count > 0)
            {
                MyGameInfo.Instance.diamonds -= 3000;
                RandomUnlockSkin();
            }
        }
        if (currSelectedIndex == 2)
        {

            if (MyGameInfo.Instance.diamonds < 5000)
            {
                UiObjs["btnVideo"].asButton.TweenScale(new Vector2(1.2f, 1.2f), 0.5f).OnComplete(() => {
                    UiObjs["btnVideo"].asButton.scale = new Vector2(1, 1);
                });
                return;
            }
            currLockSkin.Clear();
            for (int i = 12; i < 18; i++)
            {
                if (!MyGameInfo.Instance.HaveSkin(i.ToString()))
                {
                    currLockSkin.Add(i);
                }
            }

            if (currLockSkin.Count > 0)
            {
                MyGameInfo.Instance.diamonds -= 5000;
                RandomUnlockSkin();
            }
        }
    }
    void RandomUnlockSkin()
    {
        // The button stays untouchable until MyTweenMove reaches the last id, so a second purchase
        // cannot start during the animation.
        UiObjs["btnUnlock"].asButton.touchable = false;
        currLockSkin = ListRandom(currLockSkin);
        MyTweenMove(0);
    }

    /// <summary>
    /// Pulses each shuffled candidate in turn, with each pulse's completion starting the next, then
    /// unlocks and equips the last one. With candidates shuffled to [4, 2, 5], slots 4 and 2 pulse
    /// and skin 5 is granted. A single candidate is granted at once, with no pulse.
    /// </summary>
    void MyTweenMove(int id)
    {
        if (id == currLockSkin.Count -1)
        {
            MyGameInfo.Instance.UnlockSkin(currLockSkin[id].ToString());
            MyGameInfo.Instance.currSkin = currLockSkin[id];
            UiObjs["btnUnlock"].asButton.touchable = true;
            OnChange();
            Refresh();
            return;
        }
        list.GetChildAt(currLockSkin[id]).TweenScale(new Vector2(1.1f, 1.1f), 0.5f).OnComplete(() => {
            list.GetChildAt(currLockSkin[id]).scale = new Vector2(1, 1);
            id += 1;
            MyTweenMove(id);
        });
    }

    /// <summary>
    /// Shuffles in place by swapping each position with a random index drawn from the whole list,
    /// and returns that same list.
    /// </summary>
    List<int> ListRandom(List<int> myList)
    {
        System.Random ra = new System.Random();
        int idx;
        int temp;
        for (int i = 0; i < myList.Count; i++)
        {
            idx = ra.Next(0, myList.Count);
            if (idx != i)
            {
                temp = myList[i];
                myList[i] = myList[idx];
                myList[idx] = temp;
            }
        }
        return myList;
    }
    void OnVideo()
    {
        AdControl.Instance.ShowRwAd("home_video", () => {
            // OnChange reruns so the unlock button's gray state matches the new balance.
            MyGameInfo.Instance.diamonds += 250;
            OnChange();
        });
    }

    protected override void OnShown()
    {
        base.OnShown();
        // These rebuild the price panel and all slots from the current diamonds and owned skins
        // each time the view appears.
        OnChange();
        Refresh();
    }

    void OnClose()
    {
        Hide();
    }
}
