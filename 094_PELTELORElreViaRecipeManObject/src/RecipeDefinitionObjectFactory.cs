/*
 * Creates recipe definition objects for the host's object framework and describes them with a
 * name, a description, icons, a namespace and a base name. A single wizard page instance serves
 * both as WizardPage and, through its name control, as ObjectNameControl. After an object is
 * created, ObjectCreated asks Common to try inserting the recipe library into the project.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Factory class that creates RecipeDefinitionObject.
	/// </summary>
	[TypeGuid( "{9A012DC5-D96A-468E-B79B-735DAE2DBD47}" )]
	public class RecipeDefinitionObjectFactory : PELTELOR.ElreVia.Core.Objects.IObjectFactory
	{
		#region IObjectFactory Members

		public void ObjectCreated( int nProjectHandle, Guid guidObject )
		{
			Common.TryToInsertRecipeLibrary( nProjectHandle, guidObject );
		}

		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizard.NameControl; }
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.RecipeManObject.Resources.RecipeDefinitionLarge.ico"); }
		}

		public string Description
		{
			get { return Strings.RecipeDefinitionObject_Description; }
		}

		public Guid Namespace
		{
			get { return RecipeDefinitionObject.GUID_POUNAMESPACE; }
		}

		/// <summary>
		/// Batch arguments are ignored; the result is the same as Create().
		/// </summary>
		public IObject Create( string[] stBatchArguments )
		{
			return Create();
		}

		public IObject Create()
		{
			return new RecipeDefinitionObject();
		}

		public string ObjectBaseName
		{
			get { return "Recipes"; }
		}

		public Type ObjectType
		{
			get { return typeof( RecipeDefinitionObject ); }
		}

		public string Name
		{
			get { return Strings.RecipeDefinitionObject_Name; }
		}

		/// <summary>
		/// Returns null, not an empty array.
		/// </summary>
		public System.Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.RecipeManObject.Resources.RecipeDefinitionSmall.ico"); }
		}

		public System.Windows.Forms.Control WizardPage
		{
			get { return _wizard; }
		}

		/// <summary>
		/// The check is delegated to Common with the second argument fixed to false.
		/// </summary>
		public bool AcceptsParentObject( PELTELOR.ElreVia.Core.Objects.IObject parentObject )
		{
			return Common.AcceptsParentObjectRecipeDef( parentObject, false );
		}

		#endregion

		#region local stuff

		/// <summary>
		/// Created once per factory instance and shared by WizardPage and ObjectNameControl.
		/// </summary>
		RecipeDefinitionConfigWizardPage _wizard = new RecipeDefinitionConfigWizardPage();

		#endregion
	}
}
