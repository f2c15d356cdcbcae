/*
 * Creates method objects for the object manager, either from what the user entered on a wizard
 * page or from batch arguments. The abstract factory holds both paths and the wizard page. The POU
 * and interface subclasses supply the object type, the names, the parent check, the number of
 * batch arguments and the empty object. Both paths end in the private Create, which builds the
 * object through DoCreate and then writes the declaration text into its interface.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// Creates method objects from the method wizard page or from batch arguments; argument 0 is
	/// the declaration text.
	/// </summary>
	public abstract class AbstractMethodObjectFactory : IObjectFactory
	{
		/// <summary>
		/// Built on first use and kept, so WizardPage, ObjectNameControl and Create() all work with
		/// the same page.
		/// </summary>
		private MethodWizardPage _wizardPage;

		/// <summary>
		/// True for methods of a POU, whose page offers the implementation language.
		/// </summary>
		protected abstract bool POUMethod { get; }

		protected abstract int BatchArgumentCount { get; }

		/// <summary>
		/// Builds an empty method; a POU method gets its implementation from the factory.
		/// </summary>
		protected abstract AbstractMethodObject DoCreate(IImplementationObjectFactory implFactory);

		public abstract Type ObjectType { get; }

		public abstract Type[] EmbeddedObjectTypes { get; }

		public abstract string Name { get; }

		public abstract string Description { get; }

		public abstract bool AcceptsParentObject(IObject parentObject);

		private MethodWizardPage GetWizardPage()
		{
			if (_wizardPage == null)
			{
				_wizardPage = new MethodWizardPage();
				// Initialize runs once, before any caller receives the page.
				_wizardPage.Initialize(POUMethod);
			}
			return _wizardPage;
		}

		public Guid Namespace
		{
			get { return AbstractMethodObject.NamespaceGuid; }
		}

		public string ObjectBaseName
		{
			get { return "Method"; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		public Control WizardPage
		{
			get { return GetWizardPage(); }
		}

		public Control ObjectNameControl
		{
			get { return GetWizardPage().ObjectNameControl; }
		}

		public IObject Create()
		{
			MethodWizardPage page = GetWizardPage();
			// Reads the declaration text and the chosen implementation factory from the same page
			// the user filled in.
			return Create(page.InterfaceText, page.ImplementationObjectFactory);
		}

		public IObject Create(string[] stBatchArguments)
		{
			if (stBatchArguments == null)
				throw new ArgumentNullException("stBatchArguments");
			// Extra arguments are ignored, and too few throw: one argument to the POU factory
			// fails because 1 < 2.
			if (stBatchArguments.Length < BatchArgumentCount)
				throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, BatchArgumentCount);
			IImplementationObjectFactory implFactory = null;
			// Only the POU factory reads argument 1, and new Guid throws on a malformed guid
			// string.
			if (BatchArgumentCount > 1)
				implFactory = APEnvironment.CreateImplementationObjectFactory(new Guid(stBatchArguments[1]));
			// A null declaration becomes empty text.
			return Create(stBatchArguments[0] ?? string.Empty, implFactory);
		}

		private IObject Create(string stInterface, IImplementationObjectFactory implFactory)
		{
			AbstractMethodObject method = DoCreate(implFactory);
			((ITextVarDeclObject)method.Interface).TextDocument.Text = stInterface;
			return method;
		}

		public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
		{
		}
	}

	/// <summary>
	/// Factory of the methods of POUs. Batch arguments: 0 declaration text, 1 type guid of the
	/// implementation object factory.
	/// </summary>
	[TypeGuid("{6D2D77C4-2B7E-4A58-9D1C-3F2E0B5C7A11}")]
	public class POUMethodObjectFactory : AbstractMethodObjectFactory
	{
		protected override bool POUMethod
		{
			get { return true; }
		}

		protected override int BatchArgumentCount
		{
			get { return 2; }
		}

		protected override AbstractMethodObject DoCreate(IImplementationObjectFactory implFactory)
		{
			POUMethodObject method = new POUMethodObject();
			// With a null factory the method gets no implementation object.
			if (implFactory != null)
				method.Implementation = implFactory.Create();
			return method;
		}

		public override Type ObjectType
		{
			get { return typeof(POUMethodObject); }
		}

		public override Type[] EmbeddedObjectTypes
		{
			// A new array on every read.
			get { return new Type[] { typeof(IVarDeclObject), typeof(IImplementationObject) }; }
		}

		public override string Name
		{
			// Looked up in the engine's resource manager on every read.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUMethodObjectName"); }
		}

		public override string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUMethodObjectDescription"); }
		}

		public override bool AcceptsParentObject(IObject parentObject)
		{
			// Only IPOUObject parents accept these methods.
			return parentObject is IPOUObject;
		}
	}

	/// <summary>
	/// Factory of the methods of interfaces. Batch argument: 0 declaration text.
	/// </summary>
	[TypeGuid("{0C5E8F3A-7B41-4E29-A6D8-52F1C9B3E760}")]
	public class InterfaceMethodObjectFactory : AbstractMethodObjectFactory
	{
		protected override bool POUMethod
		{
			get { return false; }
		}

		protected override int BatchArgumentCount
		{
			get { return 1; }
		}

		protected override AbstractMethodObject DoCreate(IImplementationObjectFactory implFactory)
		{
			// implFactory is ignored here, and EmbeddedObjectTypes lists only the declaration.
			return new InterfaceMethodObject();
		}

		public override Type ObjectType
		{
			get { return typeof(InterfaceMethodObject); }
		}

		public override Type[] EmbeddedObjectTypes
		{
			get { return new Type[] { typeof(IVarDeclObject) }; }
		}

		public override string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InterfaceMethodObjectName"); }
		}

		public override string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InterfaceMethodObjectDescription"); }
		}

		public override bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is PELTELOR.ElreVia.InterfaceObject.IInterfaceObject;
		}
	}
}
