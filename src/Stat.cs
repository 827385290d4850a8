/*
 * One modifier with an amount and an operation, applied to a running total and rendered as card
 * text.
 */
using System;
using UnityEngine;

[Serializable]
public class Stat
{
    public float value;
    public Type type;

    /// <summary>
    /// Multiply with a value of zero or less returns the total unchanged; e.g. Multiply 0.5 on 10
    /// gives 5.
    /// </summary>
    public float GetStat(float stat)
    {
        switch (type)
        {
            case Type.Add:
                stat += value;
                break;
            case Type.Subtract:
                stat -= value;
                break;
            case Type.Multiply:
                if (value > 0)
                {
                    stat *= value;
                }
                break;
        }

        return stat;
    }

    /// <summary>
    /// A zero value yields false and empty text, so callers skip that stat.
    /// </summary>
    public virtual bool GetStatString(string name, out string text)
    {
        text = "";
        if (value == 0)
        {
            return false;
        }
        switch (type)
        {
            case Type.Add:
                text = name + ": + " + value.ToString();
                break;
            case Type.Subtract:
                text = name + ": - " + value.ToString();
                break;
            case Type.Multiply:
                text = name + ": x " + value.ToString();
                break;
        }

        return true;
    }

    public enum Type
    {
        Add,
        Subtract,
        Multiply
    }
}
