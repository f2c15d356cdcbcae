// Stand-in for the platform's generic comparer of objects made of embedded objects (declaration,
// implementation): two objects are equal when their embedded objects hold equal values; texts may
// be compared without whitespace or comments.
using System;
using System.Collections;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{9ee72152-98c3-437b-81ad-fe91fcc3dd99}")]
    public class GenericEmbeddedObjectComparer : IObjectComparer
    {
        static readonly Regex s_comments = new Regex(@"\(\*.*?\*\)|//[^\r\n]*", RegexOptions.Singleline);
        static readonly Regex s_whitespace = new Regex(@"\s+");

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(IObject).IsAssignableFrom(objectType) && embeddedObjectTypes != null;
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            if (leftObject == null || rightObject == null)
                return leftObject == rightObject;
            if (leftObject.GetType() != rightObject.GetType())
                return false;
            IEmbeddedObject[] left = leftObject.EmbeddedObjects ?? new IEmbeddedObject[0];
            IEmbeddedObject[] right = rightObject.EmbeddedObjects ?? new IEmbeddedObject[0];
            if (left.Length != right.Length)
                return false;
            for (int i = 0; i < left.Length; i++)
            {
                if (!ValuesEqual(left[i], right[i], bIgnoreWhitespace, bIgnoreComments))
                    return false;
            }
            if (!bIgnoreProperties && leftObject.MetaObject != null && rightObject.MetaObject != null)
                return ValuesEqual(leftObject.MetaObject.Properties, rightObject.MetaObject.Properties, bIgnoreWhitespace, bIgnoreComments);
            return true;
        }

        static bool ValuesEqual(object left, object right, bool bIgnoreWhitespace, bool bIgnoreComments)
        {
            if (left == null || right == null)
                return left == right;
            if (left is ITextDocument && right is ITextDocument)
                return TextsEqual(((ITextDocument)left).Text, ((ITextDocument)right).Text, bIgnoreWhitespace, bIgnoreComments);
            if (left is string && right is string)
                return TextsEqual((string)left, (string)right, bIgnoreWhitespace, bIgnoreComments);
            if (left.GetType() != right.GetType())
                return false;
            IArchivable leftArchivable = left as IArchivable;
            if (leftArchivable != null)
            {
                IArchivable rightArchivable = (IArchivable)right;
                foreach (string stName in leftArchivable.SerializableValueNames)
                {
                    if (!ValuesEqual(leftArchivable.GetSerializableValue(stName), rightArchivable.GetSerializableValue(stName), bIgnoreWhitespace, bIgnoreComments))
                        return false;
                }
                return true;
            }
            IEnumerable leftItems = left as IEnumerable;
            if (leftItems != null)
            {
                IEnumerator rightItems = ((IEnumerable)right).GetEnumerator();
                foreach (object item in leftItems)
                {
                    if (!rightItems.MoveNext() || !ValuesEqual(item, rightItems.Current, bIgnoreWhitespace, bIgnoreComments))
                        return false;
                }
                return !rightItems.MoveNext();
            }
            return left.Equals(right);
        }

        static bool TextsEqual(string left, string right, bool bIgnoreWhitespace, bool bIgnoreComments)
        {
            if (bIgnoreComments)
            {
                left = s_comments.Replace(left, " ");
                right = s_comments.Replace(right, " ");
            }
            if (bIgnoreWhitespace)
            {
                left = s_whitespace.Replace(left, "");
                right = s_whitespace.Replace(right, "");
            }
            return string.Equals(left, right, StringComparison.Ordinal);
        }
    }
}
