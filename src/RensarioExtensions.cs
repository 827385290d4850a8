using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

public static class RensarioExtensions
{
    /// <summary>
    /// Allows to get an array of all methods of that type that have a param of the specified type
    /// </summary>
    /// <param name="type"></param>
    /// <param name="offType">The type of the method param</param>
    /// <returns></returns>
    public static System.Collections.Generic.IEnumerable<MethodInfo> GetMethodsOffType(this Type type, Type offType)
    {
        // Only public methods are searched, and a parameter matches only when its type equals
        // offType exactly, not a subtype.
        return type.GetMethods().Where(method => method.GetParameters().Any(param => param.ParameterType == offType));
    }

    /// <summary>
    /// Allows to deep clone an object
    /// </summary>
    /// <param name="obj">The object to clone</param>
    /// <typeparam name="T">The type of the object to clone</typeparam>
    /// <returns>Returns a deep clone</returns>
    public static T DeepClone<T>(this T obj)
    {
        using var ms = new MemoryStream();
        var formatter = new BinaryFormatter();
        formatter.Serialize(ms, obj);
        // Rewind so Deserialize reads from the start of what was just written.
        ms.Position = 0;

        return (T) formatter.Deserialize(ms);
    }
}
