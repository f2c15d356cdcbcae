/*
 * Finds the nearest ancestor of a project object stub that has a given kind (PLC logic,
 * application or POU), and tells whether a type is an enumeration and which items it has. The
 * three ancestor methods share one walk: they fetch the parent stub from the object manager again
 * and again and return the first match. The starting stub itself is never tested.
 * GetEnumerationItems calls IsEnumeration first. Both return false or null for null input instead
 * of throwing.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Contains some common methods or members.<br/>
	/// </summary>
	abstract class Common
	{
        /// <summary>
        /// Returns Guid.Empty when no ancestor up to the root is assignable to IPlcLogicObject. The
        /// loop stops once a stub's parent is Guid.Empty.
        /// </summary>
        public static Guid GetAncestorPlcLogicGuid(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != System.Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.ObjectGuid;
                }
            }
            return Guid.Empty;
        }
        /// <summary>
        /// Uses the same walk as GetAncestorPlcLogicGuid but matches IApplicationObject, and
        /// returns Guid.Empty if there is no match.
        /// </summary>
        public static Guid GetAncestorApplicationGuid(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != System.Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.ObjectGuid;
                }
            }
            return Guid.Empty;
        }
        /// <summary>
        /// Uses the same walk but matches IPOUObject and returns the ancestor's Name, or
        /// string.Empty when no ancestor matches.
        /// </summary>
        public static string GetAncestorPOUName(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != System.Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(IPOUObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks if a type is an enumeration
        /// </summary>
        public static bool IsEnumeration(IPreCompileContext pcc, IType type)
        {
            if (pcc == null || type == null)
            {
                return false;
            }

            switch (type.Class)
            {
                case TypeClass.Enumeration:
                    return true;
                // An alias counts as an enumeration only when its name resolves to exactly one
                // non-null signature that has the Enumeration flag. Zero or several matches fall
                // through to false.
                case TypeClass.Alias:
                    {
                        ISignature[] signs = pcc.FindSignature(type.ToString());
                        if (signs != null && signs.Length == 1 && signs[0] != null)
                        {
                            return signs[0].GetFlag(SignatureFlag.Enumeration);
                        }
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Get all items of an enumeration
        /// </summary>
        public static IIdentifierInfo[] GetEnumerationItems(IPreCompileContext pcc, Guid guidSignature, IType type)
        {
            if (pcc == null || type == null)
            {
                return null;
            }

            if (!IsEnumeration(pcc, type))
            {
                return null;
            }

            // The call overwrites the initial value. Whenever it reports true, the found items are
            // dropped and null is returned.
            bool bDummy = true;
            IIdentifierInfo[] iids = pcc.FindSubelements(guidSignature, type.ToString(), FindSubelementsFlags.Enumeration, out bDummy);
            if (bDummy)
            {
                return null;
            }
            return iids;
        }
	}
}
