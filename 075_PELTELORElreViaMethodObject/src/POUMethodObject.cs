using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// A method of a POU: a declaration and an implementation in any language.
	/// </summary>
	[TypeGuid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}")]
	[StorageVersion("3.3.0.0")]
	public class POUMethodObject : AbstractMethodObject, IPOUMethodObject
	{
		[DefaultSerialization("Implementation")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IImplementationObject _implementation;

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

		public override IEmbeddedObject[] EmbeddedObjects
		{
			get { return new IEmbeddedObject[] { Interface, _implementation }; }
		}

		/// <summary>
		/// A POU method lives under a POU.
		/// </summary>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is IPOUObject;
		}

		protected override void AttachEmbeddedObjects()
		{
			base.AttachEmbeddedObjects();
			if (_implementation != null)
				_implementation.OwnerObject = this;
		}
	}

	/// <summary>
	/// A method declared in an interface: a declaration only.
	/// </summary>
	[TypeGuid("{F89F7675-27F1-46b3-8ABB-B7DA8E774FFD}")]
	[StorageVersion("3.3.0.0")]
	public class InterfaceMethodObject : AbstractMethodObject, IInterfaceMethodObject
	{
		public override IEmbeddedObject[] EmbeddedObjects
		{
			get { return new IEmbeddedObject[] { Interface }; }
		}

		/// <summary>
		/// An interface method lives under an interface.
		/// </summary>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is PELTELOR.ElreVia.InterfaceObject.IInterfaceObject;
		}
	}
}
