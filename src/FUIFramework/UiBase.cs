/*
 * Builds a window's content when it is initialised: it creates component WinName from the panel's
 * package, sizes it to the screen and keeps it sized with GRoot. It also indexes the direct
 * children, controllers and listed transitions by name. Showing can scale the window in first, and
 * then only the latest show reaches OnShown.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

namespace FUIFramework
{
    /// <summary>
    /// A window whose content is the component WinName from the package of the panel PanelName.
    /// </summary>
    public abstract class UiBase : Window
    {
        public abstract string WinName { get; }
        public abstract string PanelName { get; }
        /// <summary>
        /// Names of transitions to fetch into UiTions; none by default.
        /// </summary>
        public virtual string[] TionNameArray => new string[0];

        /// <summary>When set, the window scales in before OnShown.</summary>
        public bool IsNeedShowAni;
        /// <summary>
        /// Holds only direct children of the content pane; a later child with the same name
        /// replaces an earlier one.
        /// </summary>
        public readonly Dictionary<string, GObject> UiObjs = new Dictionary<string, GObject>();
        public readonly Dictionary<string, Controller> UiCtrls = new Dictionary<string, Controller>();
        public readonly Dictionary<string, Transition> UiTions = new Dictionary<string, Transition>();
        int showCount;

        protected override void OnInit()
        {
            name = WinName;
            PanelBase panel = PanelManager.Instance.GetPanel(PanelName);
            // When the panel has not been opened through PanelManager, PanelName itself is used as
            // the package name.
            contentPane = UIPackage.CreateObject(panel != null ? panel.PackageName : PanelName, WinName).asCom;
            contentPane.SetSize(GRoot.inst.width, GRoot.inst.height);
            // The size relation keeps the pane at the root's size when the screen size changes.
            contentPane.AddRelation(GRoot.inst, RelationType.Size);
            for (int i = 0; i < contentPane.numChildren; i++)
            {
                UiObjs[contentPane.GetChildAt(i).name] = contentPane.GetChildAt(i);
            }
            foreach (Controller c in contentPane.Controllers)
            {
                UiCtrls[c.name] = c;
            }
            foreach (string t in TionNameArray)
            {
                UiTions[t] = contentPane.GetTransition(t);
            }
        }

        protected override void DoShowAnimation()
        {
            if (!IsNeedShowAni)
            {
                OnShown();
                return;
            }
            // Only the latest showing reaches OnShown, and only while still shown.
            int n = ++showCount;
            scale = new Vector2(0.8f, 0.8f);
            TweenScale(Vector2.one, 0.25f).OnComplete(() =>
            {
                if (n == showCount && isShowing)
                {
                    OnShown();
                }
            });
        }
    }
}
