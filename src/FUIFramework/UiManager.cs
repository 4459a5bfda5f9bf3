using System;
using System.Collections.Generic;

namespace FUIFramework
{
    /// <summary>
    /// Makes each window (the UiBase subclass named like it) once and shows it.
    /// </summary>
    public class UiManager : Singleton<UiManager>
    {
        readonly Dictionary<string, UiBase> wins = new Dictionary<string, UiBase>();

        public UiBase ShowWind(string name)
        {
            if (!wins.TryGetValue(name, out UiBase win))
            {
                wins[name] = win = (UiBase)Activator.CreateInstance(Type.GetType(name));
            }
            win.Show();
            return win;
        }
    }
}
