/*
 * Declares MainView as the first window, the MainPanel package, one asset group, and IsUnLoad
 * false.
 */
using FairyGUI;
using FUIFramework;
using UnityEngine;
using Util;

public class MainPanel : PanelBase
{
    public override string FirstWinName => "MainView";

    public override bool IsUnLoad => false;

    public override string PackageName => "MainPanel";

    public override string[] AssetsGroup => new[] { "FGUI/MainPanel" };
}
