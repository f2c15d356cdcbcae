/*
 * Minimal base object that holds a meta-object reference and a namespace Guid. It reports no text,
 * no embedded objects and no id generator, and it checks relationships against one parent type and
 * a list of child types given at construction.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
    internal class SimpleBaseObject : GenericObject2 {
        private IMetaObject m_metaObject;
        private Type m_tParent;
        private Type[] m_tChildren;
        private Guid m_gdNamespace;

        public SimpleBaseObject(Type tParent, Type[] tChildren, Guid gdNamespace) {
            this.m_metaObject = null;
            this.m_tParent = tParent;
            this.m_tChildren = tChildren;
            this.m_gdNamespace = gdNamespace;
        }

        /// <summary>
        /// Uses Common.GUID_VARDECLOBJECT as the namespace when none is given.
        /// </summary>
        public SimpleBaseObject(Type tParent, Type[] tChildren) 
            : this(tParent, tChildren, Common.GUID_VARDECLOBJECT) {}

	    #region IGenericObject Members

	    public IMetaObject MetaObject {
		    get { return m_metaObject; }
		    set { m_metaObject = value; }
	    }

	    #endregion

        public Guid Namespace {
            get { return m_gdNamespace; }
        }

	    #region ITextObject Members

	    public virtual string GetPositionText(long nPosition) {
		    return "";
	    }

	    public string GetContentString(ref long nPosition, ref int nLength, bool bWord) {
		    return "";
	    }

	    #endregion

        #region IObject Members

        public IEmbeddedObject[] EmbeddedObjects {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator {
            get { return null; }
        }

        /// <summary>
        /// A null parent type means the object must have no parent; otherwise the runtime type of
        /// the parent must be assignable to the configured type.
        /// </summary>
        public virtual bool AcceptsParentObject(IObject parentObj) {
            if (m_tParent == null) {
                return (parentObj == null);
            }
            else {
                return (parentObj != null) && m_tParent.IsAssignableFrom(parentObj.GetType());
            }
        }

        public virtual bool AcceptsChildObject(Type childObjectType) {
            // A child type passes if any configured type is assignable from it, so an empty list
            // accepts no children.
            foreach (Type tChild in m_tChildren) {
                if (tChild.IsAssignableFrom(childObjectType))
                    return true;
            }
            return false;
        }

        public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects) {
            if (!AcceptsParentObject(parentObject)) {
                return -1;
            }
            // Returns -1 when the parent is rejected, otherwise the 1-based position of the first
            // rejected child, otherwise 0. Example: children that are accepted, rejected and
            // rejected give 2.
            int i = 1;
            foreach (IObject childObject in childObjects) {
                if (!AcceptsChildObject(childObject.GetType())) {
                    return i;
                }
                i++;
            }
            return 0;
        }

        #endregion
    }
}
