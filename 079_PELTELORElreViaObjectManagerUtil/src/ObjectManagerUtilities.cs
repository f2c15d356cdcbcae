/*
 * Answers questions about a project's object tree using the object manager's stubs. It walks up
 * from an object through parent guids, walks down through sub-object guids depth first, or scans
 * all objects of the project. Each stub is kept only if the requested type is assignable from its
 * object type. Only GetAllObjects and the first FindObject load objects for reading, and only
 * after the stub search has chosen them. Every call resolves the object manager anew from
 * APEnvironment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// Searches of the objects of a project by their type and place in the tree, through the
	/// object manager. A type is matched against the type of the object, so searching needs no
	/// object to be loaded.
	/// </summary>
	[TypeGuid("{41892AE0-6612-4007-9931-DD544013765F}")]
	public class ObjectManagerUtilities : IObjectManagerUtilities3
	{
		private static IObjectManager ObjectMgr
		{
			get { return APEnvironment.ObjectMgr; }
		}

		private static bool IsOfType(IMetaObjectStub stub, Type type)
		{
			// A null type matches nothing; derived types and implementers of an interface match.
			return null != type && type.IsAssignableFrom(stub.ObjectType);
		}

		/// <summary>The object and its ancestors, the object first.</summary>
		private static IEnumerable<IMetaObjectStub> SelfAndAncestors(int nProjectHandle, Guid objectGuid)
		{
			// A lazy walk that ends at Guid.Empty or at a guid the project does not hold. The
			// starting object itself is yielded first when it exists.
			for (Guid guid = objectGuid; Guid.Empty != guid && ObjectMgr.ExistsObject(nProjectHandle, guid); )
			{
				IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				yield return stub;
				guid = stub.ParentObjectGuid;
			}
		}

		private static IEnumerable<IMetaObjectStub> Descendants(int nProjectHandle, Guid parentObjectGuid)
		{
			// Pre-order: each child comes before its own children, and the parent itself is never
			// yielded.
			foreach (Guid childGuid in ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid).SubObjectGuids)
			{
				IMetaObjectStub child = ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
				yield return child;
				foreach (IMetaObjectStub descendant in Descendants(nProjectHandle, childGuid))
					yield return descendant;
			}
		}

		private static IEnumerable<IMetaObjectStub> AllStubs(int nProjectHandle)
		{
			return ObjectMgr.GetAllObjects(nProjectHandle).Select(g => ObjectMgr.GetMetaObjectStub(nProjectHandle, g));
		}

		public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type ownerType)
		{
			// The nearest match wins, and that may be the object itself.
			return SelfAndAncestors(nProjectHandle, objectGuid).FirstOrDefault(s => IsOfType(s, ownerType));
		}

		public List<IMetaObjectStub> FindOwningObjects(int nProjectHandle, Guid objectGuid, Type ownerType)
		{
			return SelfAndAncestors(nProjectHandle, objectGuid).Where(s => IsOfType(s, ownerType)).ToList();
		}

		public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type objectType)
		{
			return AllStubs(nProjectHandle).Where(s => IsOfType(s, objectType)).ToList();
		}

		public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type objectType, Guid parentObjectGuid)
		{
			// Guid.Empty is the project itself; a parent the project does not hold has no objects below it.
			if (Guid.Empty != parentObjectGuid && !ObjectMgr.ExistsObject(nProjectHandle, parentObjectGuid))
				return new List<IMetaObjectStub>();
			// Guid.Empty searches every object; any other parent searches only below it, and the
			// parent itself is excluded.
			return (Guid.Empty == parentObjectGuid ? AllStubs(nProjectHandle) : Descendants(nProjectHandle, parentObjectGuid)).Where(s => IsOfType(s, objectType)).ToList();
		}

		public List<IObject> GetAllObjects(int nProjectHandle, Type objectType)
		{
			return GetAllMetaObjectStubs(nProjectHandle, objectType).Select(s => ObjectMgr.GetObjectToRead(nProjectHandle, s.ObjectGuid).Object).ToList();
		}

		public List<IObject> GetAllObjects(int nProjectHandle, Type objectType, Guid parentObjectGuid)
		{
			return GetAllMetaObjectStubs(nProjectHandle, objectType, parentObjectGuid).Select(s => ObjectMgr.GetObjectToRead(nProjectHandle, s.ObjectGuid).Object).ToList();
		}

		public bool HasParent(IMetaObjectStub metaObjectStub, IMetaObjectStub parentStub)
		{
			if (null == metaObjectStub || null == parentStub || metaObjectStub.ProjectHandle != parentStub.ProjectHandle)
				return false;
			// The walk starts at the parent, so an object is not its own parent. Any ancestor
			// counts, not only the direct one.
			return SelfAndAncestors(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid).Any(s => s.ObjectGuid == parentStub.ObjectGuid);
		}

		public int GetChildObjectCount(IObject parentObject, Type childType)
		{
			IMetaObject metaObject = parentObject.MetaObject;
			// Counts direct children only.
			return metaObject.SubObjectGuids.Count(g => IsOfType(ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, g), childType));
		}

		public string GetFullApplicationName(IMetaObjectStub applicationStub)
		{
			return ObjectMgr.GetDottedFullName(applicationStub.ProjectHandle, applicationStub.ObjectGuid);
		}

		public bool HaveSameParent(IMetaObject metaObject1, IMetaObject metaObject2, Type ownerType)
		{
			IMetaObjectStub owner1 = FindOwningObject(metaObject1.ProjectHandle, metaObject1.ObjectGuid, ownerType);
			IMetaObjectStub owner2 = FindOwningObject(metaObject2.ProjectHandle, metaObject2.ObjectGuid, ownerType);
			// Both objects must have an owner of the type (the objects themselves included), and
			// the two owners must be the same object in the same project.
			return null != owner1 && null != owner2 && owner1.ProjectHandle == owner2.ProjectHandle && owner1.ObjectGuid == owner2.ObjectGuid;
		}

		public IMetaObject FindObject(int nProjectHandle, Type objectType, string stName)
		{
			// Names compare ordinal and case-insensitive; the first match in GetAllObjects order
			// is the one read.
			IMetaObjectStub stub = AllStubs(nProjectHandle).FirstOrDefault(s => IsOfType(s, objectType) && string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));
			return null != stub ? ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid) : null;
		}

		public IMetaObjectStub FindObject(int nProjectHandle, Type objectType, string stName, List<Type> pathTypes)
		{
			return AllStubs(nProjectHandle).FirstOrDefault(s => IsOfType(s, objectType)
				&& string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase)
				&& SelfAndAncestors(nProjectHandle, s.ParentObjectGuid).All(owner => pathTypes.Any(t => IsOfType(owner, t))));
		}
	}
}
