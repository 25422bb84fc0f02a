using System;
using System.Reflection;

namespace BaseLibrary
{
    /// <summary>
    /// <para> - basic support for logging</para>
    /// </summary>
    public class Class
    {
        public static bool ShowNamespace { get; set; }
        /// <summary>
        /// <para> - replace typeof(.).GetType() </para>
        /// <example>
        /// <code>
        ///     string name = BaseLibrary.Class.GetType(5).Name;
        /// </code>
        /// </example>
        /// </summary>
        /// <typeparam name="T">- value type</typeparam>
        /// <param name="value">- Any value</param>
        public static Type GetType<T>(T value)
        {
            Type result;

            // Null falls back to the static type; otherwise the runtime type is returned, e.g. an
            // object holding a string gives String.
            if (null != value)
                result = value.GetType();
            else
                result = typeof(T);

            return result;
        }
        /// <summary>
        /// <para> - Prints information about method execution</para>
        /// </summary>
        /// <param name="method">MethodBase object containing information about the method</param>
        /// <param name="parameter">List of all parameters whether the method is called with 0, 1, or more</param>
        public static string Location(MethodBase method, string parameter = null)
        {
            // A method without a declaring type gives an empty string.
            if (null != method?.DeclaringType)
            {
                string PATH = "";

                if (ShowNamespace)
                {
                    PATH = method.DeclaringType.Namespace + ".";
                }

                PATH = PATH + method.DeclaringType.Name;

                string result = (PATH + "." + method.Name);

                // Null parameter means unknown arguments, "(..)"; empty means none, "()"; e.g.
                // "Files.IsLocked(a.txt)".
                if (parameter == null)
                    result += "(..)";
                else if (parameter.Length == 0)
                    result += "()";
                else
                    result = result + ("(" + parameter) + ")";

                return result;
            }
            else
                return "";
        }
    }
}
