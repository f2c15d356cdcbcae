using PELTELOR.ElreVia.Core.Objects;
using System.Linq;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>Provides extension methods to simplify work with TextLists.</summary>
    static class ExtensionMethods
    {
        /// <summary>Retrieves the TextListObject with the specified name from the specified IMetaObject.</summary>
        /// <param name="mo">MetaObject to retrieve TextListObject from.</param>
        /// <param name="textListName">The name of the TextListObject.</param>
        /// <returns>The TextListObject with the specifit name or null if no such implementation exists.</returns>
        internal static TextListObject RetrieveTextListObject(this IMetaObject mo, string textListName)
        {
            // Containers hold several named text lists; the first one whose name matches exactly
            // is returned.
            if (mo.Object is ITextListObjectContainer)
            {
                var tloi = (mo.Object as ITextListObjectContainer).TextListObjectImplementations.FirstOrDefault(t => string.Equals(t.TextListName, textListName));

                // Null when no implementation has that name or it is not a TextListObject.
                return tloi != null ? (tloi.TextListObject as TextListObject) : null;
            }
            else
            {
                //backwards compat: before container was introduced there were no names, so the object itself is the textlist.
                return mo.Object as TextListObject;
            }
        }

        /// <summary>
        /// Swaps two entries in place; both indexes must be within the array, and equal indexes
        /// leave it unchanged.
        /// </summary>
        internal static void SwapElements<T>(this T[] array, int iElementA, int iElementB)
        {
            T elmA = array[iElementA];
            array[iElementA] = array[iElementB];
            array[iElementB] = elmA;
        }
    }
}
