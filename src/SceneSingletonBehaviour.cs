using UnityEngine;

/// <summary>
/// A manager that lives in a scene. Instance finds it on first use and runs Init once, with
/// Instance already set; Awake does the same when nobody asked first.
/// </summary>
public abstract class SceneSingletonBehaviour<T> : MonoBehaviour where T : SceneSingletonBehaviour<T>
{
    private static T instance;
    private bool initialized;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found != null)
                {
                    found.Initialize();
                }
            }

            return instance;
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
