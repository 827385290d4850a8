/*
 * Card asset base with sprite, title, description and price; subclasses supply the GetStats text.
 */
using UnityEngine;

public class BaseStats : ScriptableObject
{
    public Sprite Sprite;
    public string Title;
    public string Description;
    public int Price;

    public virtual string GetStats()
    {
        return "";
    }
}
