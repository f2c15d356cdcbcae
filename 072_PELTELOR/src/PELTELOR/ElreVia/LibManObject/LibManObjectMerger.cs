using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Merges a pasted library manager object into an existing one: each library of the source
	/// that the target does not list by name is added to the target as a copy.
	/// </summary>
	internal class LibManObjectMerger : IObjectMerger
	{
		public void Merge(IObject sourceObject, int nProjectHandle, Guid objectGuid)
		{
			ILibManObject source = sourceObject as ILibManObject;
			if (source == null)
				throw new ArgumentException("The source is no library manager object.", "sourceObject");

			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
			try
			{
				LibManObject target = (LibManObject)metaObject.Object;
				foreach (ILibManItem item in source.GetAllLibraries(false))
				{
					if (target.IndexOf(item.Name) < 0)
						target.Add((ILibManItem)((ICloneable)item).Clone());
				}
			}
			finally
			{
				APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
			}
		}
	}
}
