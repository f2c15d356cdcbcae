/*
 * Project-compare comparers for property accessors and property objects. Each states which
 * combinations of object type and embedded-object types it handles, and hands equality checking to
 * the environment's generic embedded-object comparer, passing the whitespace, comment and property
 * flags through unchanged.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.PropertyObject {
    #region "Accessors"

    [TypeGuid("{17117834-A5B8-48c3-895C-3E528D6712D1}")]
    public class PropertyAccessorObjectComparer : IObjectComparer {

        #region IObjectComparer Members
        /// <summary>
        /// Matches the shapes the accessor factories declare: an implementation accessor with
        /// exactly a declaration then an implementation, or an interface accessor with exactly one
        /// declaration. Any other count or order, or a null argument, is refused.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
            if (objectType == null || embeddedObjectTypes == null) {
                return false;
            }

            if (typeof(IPropertyAccessorObject).IsAssignableFrom(objectType)) {
                if (embeddedObjectTypes.Length == 2) {
                    if (typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])) {
                        if (typeof(IImplementationObject).IsAssignableFrom(embeddedObjectTypes[1])) {
                            return true;
                        }
                    }
                }         
            } else if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(objectType)) {
                if (embeddedObjectTypes.Length == 1) {
                    if (typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])) {
                        return true;                            
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Element-by-element comparison is left to the generic comparer; this class only decides
        /// applicability.
        /// </summary>
        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) {
            return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        #endregion
    }
    #endregion

    #region "Properties"
    [TypeGuid("{0EFC3C40-23F9-4d94-B1A4-494AD1110DBC}")]
    public class PropertyObjectComparer : IObjectComparer {

        #region IObjectComparer Members

        /// <summary>
        /// Accepts property types whose only embedded object is a declaration, matching
        /// AbstractPropertyObjectFactory.EmbeddedObjectTypes; objectType must be non-null.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
            if (objectType != null
                && typeof(IPropertyObject).IsAssignableFrom(objectType)) {
                if (embeddedObjectTypes.Length == 1) {
                    if (typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties) {
            return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }
        #endregion

    }

    #endregion
}
