using System.Text.RegularExpressions;
using System;
using UnityEngine;

public class ScriptReferenceHelper
{
    /// <summary>
    /// Returns null for a missing asset, a text with no class, or a class name that Type.GetType
    /// cannot resolve.
    /// </summary>
    public static Type GetScriptType(TextAsset scriptReference)
    {
        if (scriptReference == null)
        {
            return null;
        }

        string className = GetClassNameFromCsFile(scriptReference.text);
        return className == null ? null : Type.GetType(className);
    }

    private static string GetClassNameFromCsFile(string code)
    {
        // Takes the first "class Name" in the text, wherever it appears.
        Regex regex = new Regex(@"class\s+(\w+)");
        Match match = regex.Match(code);

        if (match.Success)
        {
            return match.Groups[1].Value;
        }
        return null;
    }
}
