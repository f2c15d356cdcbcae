using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Asks the objects themselves whether a child may go below a parent.
	/// </summary>
	class ObjectRelationshipChecker
	{
		public bool AcceptsChildObject(int nProjectHandle, IObject parentObject, Type childObjectType, Type[] embeddedObjectTypes)
		{
			if (null == parentObject)
				throw new ArgumentNullException("parentObject");
			return parentObject.AcceptsChildObject(childObjectType);
		}

		public bool AcceptsChildObject(int nProjectHandle, IOrderedSubObjects parentObject, Type childObjectType, Type[] embeddedObjectTypes, int nIndex)
		{
			if (null == parentObject)
				throw new ArgumentNullException("parentObject");
			return parentObject.AcceptsChildObject(childObjectType, nIndex);
		}

		/// <summary>A null parent stands for the top level.</summary>
		public bool AcceptsParentObject(int nProjectHandle, IObject obj, IObject parentObject)
		{
			if (null == obj)
				throw new ArgumentNullException("obj");
			return obj.AcceptsParentObject(parentObject);
		}

		/// <summary>0 when the parent accepts its own parent and these children.</summary>
		public int CheckRelationships(IObject parentObject, IObject grandParentObject, IObject[] childObjects)
		{
			if (null == parentObject)
				throw new ArgumentNullException("parentObject");
			return parentObject.CheckRelationships(grandParentObject, childObjects);
		}
	}
}
