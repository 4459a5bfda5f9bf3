namespace Util
{
    /// <summary>
    /// Lazily created single instance; Init runs once, from the constructor.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }

        protected Singleton()
        {
            Init();
        }

        protected virtual void Init()
        {
        }
    }
}
