/*
 * Object factory through which the host creates library manager objects. It supplies a localized
 * name and description, small and large icons from embedded resources, and one wizard page reused
 * for every creation. Both Create overloads return a new LibManObject, and the batch arguments are
 * ignored.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}")]
	public class LibManObjectFactory : IObjectFactory
	{
		// Fields
		// ======
		private LibManWizardPage _wizardPage = new LibManWizardPage();

		// Properties
		// ==========
		public Guid Namespace
		{
			// The factory reports Guid.Empty as its namespace.
			get { return Guid.Empty; }
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectName");
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectDescription");
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectLarge.ico");
			}
		}

		public Control WizardPage
		{
			get { return _wizardPage; }
		}

		public Control ObjectNameControl
		{
			get { return _wizardPage.ObjectNameControl; }
		}

		// Methods
		// =======
		/// <summary>
		/// Creates the new library manager object.
		/// </summary>
		public IObject Create()
		{
			return new LibManObject();
		}

		/// <summary>
		/// Creates the new library manager object in batch mode.
		/// </summary>
		/// <param name="stBatchArguments">The wizard args.</param>
		/// <returns></returns>
		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{}

		/// <summary>
		/// The decision uses the primary project's handle, not a handle taken from the parent
		/// object.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, parentObject);
		}

		public Type ObjectType
		{
			get { return typeof(LibManObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			// No embedded object types are declared.
			get { return null; }
		}

		public string ObjectBaseName
		{
			// The base name for new objects is the same localized string as Name.
			get { return Name; }
		}
	}
}
