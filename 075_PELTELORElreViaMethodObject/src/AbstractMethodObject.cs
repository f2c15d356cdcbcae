using System;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// What the method kinds share: a declaration ("METHOD Name : Type" and its variables) in a
	/// variable declaration object, an identifier as name, and the binding to the object manager.
	/// </summary>
	public abstract class AbstractMethodObject : GenericObject2, IObject
	{
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		private static readonly Regex s_identifier = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$");

		[DefaultSerialization("Interface")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IVarDeclObject _interface;

		protected IMetaObject _metaObject;

		private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		protected AbstractMethodObject()
		{
			_interface = APEnvironment.CreateVarDeclObject();
			_interface.OwnerObject = this;
		}

		/// <summary>
		/// An IEC identifier: a letter or underscore, then letters, digits and underscores.
		/// </summary>
		public static bool CheckIdentifier(string stName)
		{
			return stName != null && s_identifier.IsMatch(stName);
		}

		public IVarDeclObject Interface
		{
			get { return _interface; }
		}

		/// <summary>
		/// The id generator's state is stored with the object, so ids stay unique after loading.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.3.0.0")]
		private string UniqueIdGeneratorState
		{
			get { return _idGen.StoreToString(); }
			set { _idGen.RestoreFromString(value); }
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			AttachEmbeddedObjects();
		}

		public override void AfterClone()
		{
			base.AfterClone();
			AttachEmbeddedObjects();
		}

		protected virtual void AttachEmbeddedObjects()
		{
			if (_interface != null)
				_interface.OwnerObject = this;
		}

		#region IObject

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		public abstract IEmbeddedObject[] EmbeddedObjects { get; }

		/// <summary>
		/// Methods share the POU namespace of the language model with the units that hold them.
		/// </summary>
		public static Guid NamespaceGuid
		{
			get { return GUID_POUNAMESPACE; }
		}

		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}

		public bool CanRename
		{
			get { return true; }
		}

		public bool CheckName(string stName)
		{
			return CheckIdentifier(stName);
		}

		public abstract bool AcceptsParentObject(IObject parentObject);

		/// <summary>
		/// A method holds no objects.
		/// </summary>
		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// 0 for an accepted parent without children, -1 otherwise.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (childObjects != null && childObjects.Length > 0)
				return -1;
			return AcceptsParentObject(parentObject) ? 0 : -1;
		}

		/// <summary>
		/// The declaration follows the new name of the object.
		/// </summary>
		public void HandleRenamed()
		{
			if (_interface != null)
				_interface.HandleRenamed();
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		#endregion

		/// <summary>
		/// Exposes the platform's generator through the interface.
		/// </summary>
		private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
		{
		}
	}
}
