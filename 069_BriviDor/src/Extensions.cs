/*
 * Returns the first custom attribute of type T on an assembly, or null when there is none.
 */
using System.Linq;
using System.Reflection;

namespace BriviDor
{
    public static class Extensions
    {
        public static T GetAttribute<T>(this Assembly assembly) where T : System.Attribute
        {
            return assembly.GetCustomAttributes(typeof(T), true).FirstOrDefault() as T;
        }
    }
}
