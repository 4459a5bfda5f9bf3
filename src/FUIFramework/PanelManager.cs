/*
 * Keeps one instance per panel name, created by reflection from the type of that name. Each
 * GoToPanel removes the previous panel's package if that panel asks for it, adds the new panel's
 * packages, and shows its first window through UiManager. UiBase looks panels up here to pick its
 * package.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

namespace FUIFramework
{
    /// <summary>
    /// Opens panels (the PanelBase subclass named like it): loads its packages and shows its first window.
    /// </summary>
    public class PanelManager : Singleton<PanelManager>
    {
        readonly Dictionary<string, PanelBase> panels = new Dictionary<string, PanelBase>();
        /// <summary>
        /// The panel opened last; its package is the one removed when the next panel opens.
        /// </summary>
        PanelBase current;

        public PanelBase GetPanel(string name)
        {
            panels.TryGetValue(name, out PanelBase panel);
            return panel;
        }

        public void GoToPanel(string name)
        {
            if (!panels.TryGetValue(name, out PanelBase panel))
            {
                // Type.GetType needs the full type name; a name it cannot resolve gives null and
                // CreateInstance throws.
                panels[name] = panel = (PanelBase)Activator.CreateInstance(Type.GetType(name));
            }
            // Opening the same panel again still removes its package first, and the loop below
            // adds it back.
            if (current != null && current.IsUnLoad)
            {
                UIPackage.RemovePackage(current.PackageName);
            }
            foreach (string path in panel.AssetsGroup)
            {
                UIPackage.AddPackage(path);
            }
            current = panel;
            UiManager.Instance.ShowWind(panel.FirstWinName);
        }
    }
}
