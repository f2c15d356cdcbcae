/*
 * Decides whether two library manager objects hold the same set of libraries, regardless of order.
 * Each side's libraries are gathered into a map keyed by name, and the two maps must have the same
 * keys. Each pair of same-named items must then match on namespace, attribute set, default
 * resolution and parameter values. Parameter values are compared by their expression text. Items
 * that lack the optional item interfaces fall back to an empty parameter map and an empty default
 * resolution.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManEditor;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Compare two objects of the type ILibManObject.
    /// </summary>
    [TypeGuid("{17EA3C00-15DB-4df1-9632-381427672BAB}")]
    public class LibManObjectComparer : IObjectComparer
    {
        #region IObjectComparer Members

        /// <summary>
        /// Accepts only types that implement ILibManObject and carry no embedded object types; a
        /// null array and an empty array both count as none.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(ILibManObject).IsAssignableFrom(objectType) && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // When the left side is not a library manager object, the result is true only if the
            // right side is not one either, so two nulls compare equal.
            if (leftObject is ILibManObject == false)
            {
                return ((rightObject as ILibManObject) == null);
            }
            else if (rightObject is ILibManObject == false)
            {
                return false;
            }

            ILibManObject libManObjLeft = leftObject as ILibManObject;
            ILibManObject libManObjRight = rightObject as ILibManObject;
            Debug.Assert(libManObjLeft != null);
            Debug.Assert(libManObjRight != null);

            // Reduces each side to a name-keyed map, so library order does not matter, and only
            // the last item seen for a repeated name takes part.
            IDictionary<string, ILibManItem> mapLeft = CollectItems(libManObjLeft);
            IDictionary<string, ILibManItem> mapRight = CollectItems(libManObjRight);

            // Different counts mean some name exists on only one side, so the item walk can be
            // skipped.
            if (mapLeft.Count != mapRight.Count)
            {
                return false;
            }

            foreach (KeyValuePair<string, ILibManItem> element in mapLeft)
            {
                if (!mapRight.ContainsKey(element.Key))
                {
                    return false;
                }

                ILibManItem lmiLeft = element.Value;
                ILibManItem lmiRight = mapRight[element.Key];

                if (!ItemEquals(lmiLeft, lmiRight))
                {
                    return false;
                }
            }

            foreach (KeyValuePair<string, ILibManItem> element in mapRight)
            {
                if (!mapLeft.ContainsKey(element.Key))
                {
                    return false;
                }
            }

            // the items have been examined and are considered to be equal
            return true;
        }

        #endregion

        /// <summary>
        /// Fills the map through the indexer, so an item whose name was already seen replaces the
        /// earlier one.
        /// </summary>
        private static IDictionary<string, ILibManItem> CollectItems(ILibManObject lmo)
        {
            Debug.Assert(lmo != null);
            var allLibraries = lmo.GetAllLibraries(false);
            IDictionary<string, ILibManItem> result = new LDictionary<string, ILibManItem>();
            foreach (ILibManItem lmi in allLibraries)
            {
                result[lmi.Name] = lmi;
            }

            return result;
        }

        /// <summary>
        /// Compares two items field by field and returns at the first difference; the name,
        /// namespace, attribute and default resolution checks run before the parameter maps are
        /// walked.
        /// </summary>
        private static bool ItemEquals(ILibManItem lmiLeft, ILibManItem lmiRight)
        {
            Debug.Assert(lmiLeft != null);
            Debug.Assert(lmiRight != null);

            // items are obviously not equivalent, if names do not match

            if (lmiLeft.Name != lmiRight.Name)
            {
                return false;
            }

            string stLeftNamespace;
            Dictionary<string, IExpression> mapLeftParameterValues;
            ExtendedLibManItemAttributes libManItemLeftAttributes;
            string stLeftDefaultResolution;
            GetItemInfo(lmiLeft, out stLeftNamespace, out mapLeftParameterValues, out libManItemLeftAttributes, out stLeftDefaultResolution);

            string stRightNamespace;
            Dictionary<string, IExpression> mapRightParameterValues;
            ExtendedLibManItemAttributes libManItemRightAttributes;
            string stRightDefaultResolution;
            GetItemInfo(lmiRight, out stRightNamespace, out mapRightParameterValues, out libManItemRightAttributes, out stRightDefaultResolution);

            // items are obviously not equivalent, if namespaces do not match

            if (stLeftNamespace != stRightNamespace)
            {
                return false;
            }

            // features must be the same

            if (!Equals(libManItemLeftAttributes, libManItemRightAttributes))
            {
                return false;
            }

            // items are obviously not equivalent, if default resolutions do not match

            if (stLeftDefaultResolution != stRightDefaultResolution)
            {
                return false;
            }

            // item parameter values

            if (mapLeftParameterValues != null)
            {
                if (mapRightParameterValues == null)
                {
                    return false;
                }

                // parameter names obviously do not match, if keys of mapLeftParameterValues are not present in mapRightParameterValues 
                // or vice versa

                foreach (KeyValuePair<string, IExpression> element in mapLeftParameterValues)
                {
                    if (!mapRightParameterValues.ContainsKey(element.Key))
                    {
                        return false;
                    }

                    IExpression expLeft = element.Value;
                    IExpression expRight = mapRightParameterValues[element.Key];

                    // parameter values must be the same if present
                    if (expLeft != null)
                    {
                        if (expRight == null)
                        {
                            return false;
                        }

                        // Two expressions that print the same text count as equal here.
                        if (expLeft.ToString() != expRight.ToString())
                        {
                            return false;
                        }
                    }
                    else if (expRight != null)
                    {
                        return false;
                    }
                }

                foreach (KeyValuePair<string, IExpression> element in mapRightParameterValues)
                {
                    if (!mapLeftParameterValues.ContainsKey(element.Key))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (mapRightParameterValues != null && mapRightParameterValues.Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gathers the facts compared for one item. Items that are not ILibManItem3 get an empty
        /// parameter map, and items that are not IPlaceholderLibManItem get string.Empty as their
        /// default resolution, so such items can still be compared with richer ones.
        /// </summary>
        private static void GetItemInfo(
            ILibManItem lmi, out string stNamespace, out Dictionary<string, IExpression> parameterValues, out ExtendedLibManItemAttributes attributes, out string stDefaultResolution)
        {
            Debug.Assert(lmi != null);

            stNamespace = lmi.Namespace;
            parameterValues = lmi is ILibManItem3 ? ((ILibManItem3)lmi).GetParameterValues() : new Dictionary<string, IExpression>();
            attributes = ExtendedLibManItemAttributes.CreateFromItem(lmi);
            stDefaultResolution = lmi is IPlaceholderLibManItem ? ((IPlaceholderLibManItem)lmi).DefaultResolution : string.Empty;
        }
    }
}
