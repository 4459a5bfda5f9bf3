namespace FUIFramework
{
    /// <summary>
    /// A group of windows sharing packages: the packages to load and the window shown first.
    /// </summary>
    public abstract class PanelBase
    {
        public abstract string FirstWinName { get; }

        /// <summary>Whether its package is removed when another panel is opened.</summary>
        public abstract bool IsUnLoad { get; }
        public abstract string PackageName { get; }

        /// <summary>Resources paths of the package files.</summary>
        public abstract string[] AssetsGroup { get; }
    }
}
