using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The base of the trend recording objects: an object of the object manager (an IObject through
	/// ITrendRecordingObject) that knows its meta-object and finds the object it stands below.
	/// </summary>
	internal abstract class AbstractTrendRecordingObject : GenericObject2
	{
		[NonSerialized]
		protected IMetaObject _metaObject;

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		/// <summary>
		/// The object this one stands below and the type guid of its class; null and Guid.Empty
		/// while the object is not in a project or stands at the top.
		/// </summary>
		protected void GetParentObjects(out Guid guidParentType, out IMetaObjectStub parentObject)
		{
			guidParentType = Guid.Empty;
			parentObject = null;
			if (_metaObject != null && _metaObject.ParentObjectGuid != Guid.Empty)
			{
				parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(parentObject.ObjectType);
				if (typeGuid != null)
				{
					guidParentType = typeGuid.Guid;
				}
			}
		}
	}
}
