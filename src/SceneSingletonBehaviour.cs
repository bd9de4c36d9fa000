using UnityEngine;

/// <summary>A scene manager: Instance finds it on first use and runs Init once (Awake too, if nobody asked first).</summary>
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
                FindObjectOfType<T>()?.Initialize();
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
