/*
 * Marker attribute: static methods that carry it become console commands under their method name.
 */
using System;

namespace RENSARIO.Console
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ConsoleCommand : Attribute
    {
        public ConsoleCommand() { }
    }
}
