using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCObject
{
	#region ImplementationObjectFactory

	/// <summary>
	/// Creates objects.
	/// </summary>
	[TypeGuid("{BA020298-5C00-4558-8DA5-551CFF5B4AA9}")]
	public class SFCImplementationObjectFactory : IImplementationObjectFactory, IRequiresState
	{
		#region Implementation of IResource.
		/// <summary>
		/// Gets the large icon for this implementation.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets a description for this implementation.
		/// </summary>
		public string Description
		{
			get
			{
				return Name;
			}
		}

		#endregion
		#region Implementation of ISolutionObjectFactory

		/// <summary>
		/// Creates an object.
		/// </summary>
		/// <returns></returns>
		public IImplementationObject Create()
		{
			SFCImplementationObject io = new SFCImplementationObject();
			// Categories and attributes must be added before Root is filled.
			io.AddCategoriesAndAttributes();
			SFCElementFactory factory = new SFCElementFactory();

			ISFCStep step = factory.CreateStep();
			step.Name.Value.Value = "Init";
			// InitStep can only be set after the factory has added the mandatory attribute,
			// otherwise the lookup fails.
			step.InitStep = true;

			ISFCTransition trans = factory.CreateTransition();
			trans.Name.Value.Value = "TRUE";

			ISFCJump jump = factory.CreateJump();
			jump.Name.Value.Value = "Init";

			// Order sets the chart flow: initial step, always-true transition, then a jump back to
			// "Init", giving a closed loop.
			io.Root.AppendElement(step);
			io.Root.AppendElement(trans);
			io.Root.AppendElement(jump);
			
			return io;
		}

		/// <summary>
		/// Gets the name of this factory.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.GetString("Factory.Name");
			}
		}

		/// <summary>
		/// Gets the small icon for this implementation.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return Strings.GetIcon("SFCSmall.ico");
			}
		}
		#endregion

		public static Guid TypeGuid(Type type)
		{
			// Only attributes declared on the type itself count, not inherited ones; a type
			// without one gives Guid.Empty.
			TypeGuidAttribute[] attrs = type.GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
			if (attrs != null && attrs.Length != 0)
				return attrs[0].Guid;
			return Guid.Empty;
		}
	}
	#endregion

}
