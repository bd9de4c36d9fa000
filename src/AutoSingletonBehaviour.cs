using UnityEngine;

/// <summary>A service that makes its own GameObject on first use and keeps it across scene loads; Init runs once.</summary>
public abstract class AutoSingletonBehaviour<T> : MonoBehaviour where T : AutoSingletonBehaviour<T>
{
    private static T instance;
    private bool initialized;

    public static T Instance
    {
        get
        {
            InstantiateAutoSingleton();
            return instance;
        }
    }

    protected static void InstantiateAutoSingleton()
    {
        if (instance == null)
        {
            GameObject singletonObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(singletonObject);
            // Covers an Awake that is deferred.
            singletonObject.AddComponent<T>().Initialize();
        }
    }

    protected abstract void Init();

    protected virtual void Awake()
    {
        if (instance == null)
        {
            Initialize();
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Initialize()
    {
        instance = (T)this;
        if (!initialized)
        {
            initialized = true;
            Init();
        }
    }
}
