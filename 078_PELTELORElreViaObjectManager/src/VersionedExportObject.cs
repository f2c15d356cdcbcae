/*
 * Bundles a meta-object, its object and a ProfileInformation into one serializable export; every
 * field carries the same storage version attribute.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// An object exported on its own: its meta-object and object together with the storage profile
	/// they were written for.
	/// </summary>
	[TypeGuid("{3E5B7C1A-0D2F-4A8B-9C6E-1F2A3B4C5D6E}")]
	[StorageVersion("3.3.0.0")]
	class VersionedExportObject : GenericObject2
	{
		[DefaultSerialization("MetaObject")]
		[StorageVersion("3.3.0.0")]
		private IMetaObject _metaObject;

		[DefaultSerialization("Object")]
		[StorageVersion("3.3.0.0")]
		private IObject _object;

		[DefaultSerialization("ProfileInformation")]
		[StorageVersion("3.3.0.0")]
		private ProfileInformation _profileInformation;

		/// <summary>
		/// Leaves all three fields null.
		/// </summary>
		private VersionedExportObject()
		{
		}

		public VersionedExportObject(IMetaObject metaObject, ProfileInformation profileInformation)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");
			_metaObject = metaObject;
			// An IUnknownObject is not stored, so Object is null while MetaObject still refers to
			// it. profileInformation is kept even when it is null.
			_object = metaObject.Object is IUnknownObject ? null : metaObject.Object;
			_profileInformation = profileInformation;
		}

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
		}

		public IObject Object
		{
			get { return _object; }
		}

		public ProfileInformation ProfileInformation
		{
			get { return _profileInformation; }
		}
	}
}
