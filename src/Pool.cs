using System;
using System.Collections.Generic;

/// <summary>Keeps released objects for reuse; Count and the indexer walk the objects handed out, in order.</summary>
public class Pool<T>
{
    private readonly Func<T> create;
    private readonly Action<T> destroy;
    private readonly Action<T> onGet;
    private readonly Action<T> onRelease;
    private readonly List<T> used = new List<T>();
    private readonly Stack<T> free = new Stack<T>();

    public Pool(int initialSize, Func<T> create, Action<T> destroy, Action<T> onGet, Action<T> onRelease)
    {
        this.create = create;
        this.destroy = destroy;
        this.onGet = onGet;
        this.onRelease = onRelease;
        for (int i = 0; i < initialSize; ++i)
        {
            T obj = create();
            onRelease(obj);
            free.Push(obj);
        }
    }

    public int Count => used.Count;

    public T this[int index] => used[index];

    public T GetNewObject()
    {
        T obj = free.Count > 0 ? free.Pop() : create();
        used.Add(obj);
        onGet(obj);
        return obj;
    }

    /// <summary>Releasing an object twice does nothing; an object this pool never made is destroyed.</summary>
    public void Release(T obj)
    {
        if (used.Remove(obj))
        {
            onRelease(obj);
            free.Push(obj);
        }
        else if (!free.Contains(obj))
        {
            destroy(obj);
        }
    }

    public void ReleaseAll()
    {
        for (int i = used.Count - 1; i >= 0; --i)
        {
            Release(used[i]);
        }
    }
}
