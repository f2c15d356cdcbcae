using System;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// A program organisation unit (program, function block or function): a declaration in a
	/// variable declaration object and a body in an implementation object of any language.
	/// </summary>
	[TypeGuid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
	[StorageVersion("3.3.0.0")]
	public class POUObject : GenericObject2, IPOUObject2
	{
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		private static readonly Regex s_identifier = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$");

		[DefaultSerialization("Interface")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IVarDeclObject _interface;

		[DefaultSerialization("Implementation")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IImplementationObject _implementation;

		[DefaultSerialization("Level")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private POULevel _level;

		private IMetaObject _metaObject;

		private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		public POUObject()
		{
			_interface = APEnvironment.CreateVarDeclObject();
			_interface.OwnerObject = this;
			// Pasted methods and accessors are converted for their target once any POU exists.
			CopyPasteHelper.CheckInstance();
		}

		/// <summary>
		/// All POU kinds share the POU namespace of the language model.
		/// </summary>
		public static Guid NamespaceGuid
		{
			get { return GUID_POUNAMESPACE; }
		}

		/// <summary>
		/// An IEC identifier: a letter or underscore, then letters, digits and underscores.
		/// </summary>
		public static bool CheckIdentifier(string stName)
		{
			return stName != null && s_identifier.IsMatch(stName);
		}

		/// <summary>
		/// A qualified name such as <c>Lib.FB</c>: identifiers joined by dots.
		/// </summary>
		public static bool CheckIdentifierPathComponents(string stPath)
		{
			if (stPath == null)
				return false;
			foreach (string stComponent in stPath.Split('.'))
			{
				if (!CheckIdentifier(stComponent.Trim()))
					return false;
			}
			return true;
		}

		/// <summary>
		/// A comma-separated list of qualified names, such as <c>I1, Lib.I2</c>.
		/// </summary>
		public static bool CheckIdentifierPathList(string stList)
		{
			if (stList == null)
				return false;
			foreach (string stPath in stList.Split(','))
			{
				if (!CheckIdentifierPathComponents(stPath.Trim()))
					return false;
			}
			return true;
		}

		public IVarDeclObject Interface
		{
			get { return _interface; }
		}

		public IImplementationObject Implementation
		{
			get { return _implementation; }
			set
			{
				_implementation = value;
				if (_implementation != null)
					_implementation.OwnerObject = this;
			}
		}

		public POULevel Level
		{
			get { return _level; }
			set { _level = value; }
		}

		/// <summary>
		/// Only check functions have a kind; a plain POU keeps none.
		/// </summary>
		public virtual CheckFunctionSelection KindOfCheckFunction
		{
			get { return default(CheckFunctionSelection); }
			set { }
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

		private void AttachEmbeddedObjects()
		{
			if (_interface != null)
				_interface.OwnerObject = this;
			if (_implementation != null)
				_implementation.OwnerObject = this;
		}

		#region IObject

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return new IEmbeddedObject[] { _interface, _implementation }; }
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

		public virtual bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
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
	}
}
