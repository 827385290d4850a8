/*
 * Reuses poolable objects. Awake sets the static Instance, so the most recently woken pool wins.
 * SetInPool marks an object dead and stores it. GetFromPool takes the first stored object whose Id
 * matches the prefab and falls back to Instantiate, marking the result alive either way.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps spent poolables and hands them out again for prefabs with the same Id.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
    private readonly List<IPoolable> pool = new List<IPoolable>();

    public static GameObjectPool Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public T GetFromPool<T>(T prefab) where T : Component, IPoolable
    {
        // If an item with the same Id has another type, the cast gives null; a new copy is made
        // and the old item stays in the pool.
        T item = pool.Find(x => x.Id == prefab.Id) as T;
        if (item != null)
        {
            pool.Remove(item);
        }
        else
        {
            item = Instantiate(prefab);
        }

        item.IsAlive = true;
        item.OnGetFromPool();
        return item;
    }

    public void SetInPool(IPoolable poolable)
    {
        poolable.IsAlive = false;
        poolable.OnSetInPool();
        pool.Add(poolable);
    }
}
