/*
 * Holds a serialized ICloneable object. Callers can read that shared object or get their own clone
 * of it.
 */
using System;
using UnityEngine;
[Serializable]
public class ScriptReference<T> where T : class, ICloneable
{

    [SerializeReference] private T script;

    [SerializeField] private TextAsset scriptAsset;

    public T GetReference()
    {
        return this.script;
    }

    public T GetInstance()
    {
        T result = null;

        // The result is null when nothing is stored, or when Clone returns an object that is not a
        // T.
        if (this.script != null)
        {
            result = this.script.Clone() as T;
        }

        return result;
    }
}
