using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Stands for an object that could not be read back (its type is not loaded, or its data is
	/// broken). It is neither saved nor changed; the stored data stays as it was.
	/// </summary>
	[TypeGuid("{9B0F2B5E-7C2D-4E64-A1C3-5D8E6F7A0B21}")]
	class UnknownObject : GenericObject, IUnknownObject
	{
		public UnknownObject()
		{
		}

		public UnknownObject(Exception loadException)
		{
			LoadException = loadException;
		}

		/// <summary>Why the object could not be read, when known.</summary>
		public Exception LoadException { get; private set; }

		public IMetaObject MetaObject { get; set; }

		public Guid Namespace
		{
			get { return MetaObject != null ? MetaObject.Namespace : Guid.Empty; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public bool CanRename
		{
			get { return false; }
		}

		public bool CheckName(string stName)
		{
			return !string.IsNullOrEmpty(stName);
		}

		public void HandleRenamed()
		{
		}

		/// <summary>Nothing is known of the object, so it stays where it was put.</summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return true;
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return 0;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		public string GetPositionText(long nPosition)
		{
			return null;
		}
	}
}
