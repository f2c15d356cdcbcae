/*
 * Creates global variable lists: it supplies the wizard page, icons, localized name and
 * description shown when a list is added, and builds each new list with its declaration text set
 * to an empty VAR_GLOBAL block. It accepts only an application as parent, the same rule the list
 * itself applies.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Factory for global variable lists; a new list holds an empty VAR_GLOBAL block.
	/// </summary>
	[TypeGuid("{B4E7A1D2-5C93-4F68-8A0B-6D2E91C47F35}")]
	public class GVLObjectFactory : IObjectFactory
	{
		private const string INTERFACE = "VAR_GLOBAL\r\nEND_VAR";

		private GVLWizardPage _wizardPage = new GVLWizardPage();

		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizardPage.ObjectNameControl; }
		}

		public System.Windows.Forms.Control WizardPage
		{
			get { return _wizardPage; }
		}

		public System.Drawing.Icon LargeIcon
		{
			// The small icon is reused as the large one.
			get { return SmallIcon; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLObject.Resources.GVLSmall.ico"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLObjectName"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLObjectDescription"); }
		}

		public Guid Namespace
		{
			get { return GVLObject.NamespaceGuid; }
		}

		public string ObjectBaseName
		{
			get { return "GVL"; }
		}

		public IObject Create(string[] stBatchArguments)
		{
			// Batch arguments are ignored; batch creation gives the same empty list.
			return Create();
		}

		public IObject Create()
		{
			GVLObject gvl = new GVLObject();
			((ITextVarDeclObject)gvl.Interface).TextDocument.Text = INTERFACE;
			return gvl;
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is IApplicationObject;
		}

		public Type ObjectType
		{
			get { return typeof(GVLObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return new Type[] { typeof(IVarDeclObject) }; }
		}
	}
}
