/// <summary>
/// Creates one T lazily on the first read of Instance. Every constructor call runs the virtual
/// Init, which derived classes can override.
/// </summary>
public class Singleton<T> where T : class, new()
{
    protected static T _instance;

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

    public Singleton()
    {
        Init();
    }

    public virtual void Init()
    {
    }
}
