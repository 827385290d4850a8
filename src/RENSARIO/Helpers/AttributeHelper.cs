/*
 * Reflection helpers for attribute-driven wiring. They find methods or properties that carry a
 * given attribute, and turn methods into delegates whose type matches each method's own signature.
 * The static overload throws on bad input, while the instance overload returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Reflection;

namespace RENSARIO.Helpers
{
    public class AttributeHelper
    {
        public static Delegate CreateDelegate(MethodInfo method)
        {
            if(method == null)
                throw new ArgumentNullException(nameof(method));

            if(method.IsStatic == false)
                throw new ArgumentException("The provided method must be static.", nameof(method));

            if(method.IsGenericMethod)
                throw new ArgumentException("The provided method must not be generic.", nameof(method));

            // GetDelegateType takes the parameter types followed by the return type: int Add(int,
            // float) gives Func<int, float, int>, and void M(string) gives Action<string>.
            return method.CreateDelegate(Expression.GetDelegateType(method.GetParameters()
                                                    .Select(parameter => parameter.ParameterType)
                                                    .Concat(new [] { method.ReturnType })
                                                    .ToArray()
                                                    ));
        }

        public static Delegate CreateDelegate(MethodInfo method, object target)
        {
            if(method == null 
            || target == null)
                return null;

            // Only non-generic instance methods with a non-null target are accepted; anything else
            // returns null instead of throwing.
            if(method.IsStatic)
                return null;

            if(method.IsGenericMethod)
                return null;

            return method.CreateDelegate(Expression.GetDelegateType(method.GetParameters()
                                                    .Select(parameter => parameter.ParameterType)
                                                    .Concat(new [] { method.ReturnType })
                                                    .ToArray()
                                                    ), target);
        }

        public static IEnumerable<MethodInfo> GetMethodAttributes<TType>(Assembly assembly)
        {
            // Lazy: types are scanned only as the caller enumerates, and GetTypes throws if a type
            // in the assembly cannot be loaded.
            foreach (Type type in assembly.GetTypes())
            {
                // GetMethods with no flags returns public methods only, so non-public marked
                // methods are never found.
                foreach (MethodInfo method in type.GetMethods())
                {
                    // With inherit set to true, this also matches subclasses of TType and
                    // attributes on overridden base methods.
                    if (method.GetCustomAttributes(typeof(TType), true).Length > 0)
                    {
                        yield return method;
                    }
                }
            }
        }

        public static IEnumerable<MethodInfo> GetMethodAttributes<TType>(Type type)
        {
            foreach (MethodInfo method in type.GetMethods())
            {
                if (method.GetCustomAttributes(typeof(TType), true).Length > 0)
                {
                    yield return method;
                }
            }
        }

        /// <summary>
        /// The same public-only lookup as the method versions, applied to properties.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetPropertyAttributes<TType>(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.GetCustomAttributes(typeof(TType), true).Length > 0)
                {
                    yield return property;
                }
            }
        }
    }
}
