using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Factory class that creates the RecipeManObject of an application (the factory guid that
	/// 059's persistent variables ask for when they create a recipe manager).
	/// </summary>
	[TypeGuid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}")]
	public class RecipeManObjectFactory : IObjectFactory
	{
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public Control ObjectNameControl
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		public string Description
		{
			get { return Strings.RecipeManObject_Name; }
		}

		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public IObject Create()
		{
			return new RecipeManObject();
		}

		public string ObjectBaseName
		{
			get { return "RecipeManager"; }
		}

		public Type ObjectType
		{
			get { return typeof(RecipeManObject); }
		}

		public string Name
		{
			get { return Strings.RecipeManObject_Name; }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Control WizardPage
		{
			get { return null; }
		}

		/// <summary>Below an application that holds no recipe manager yet.</summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObjectRecipeMan(parentObject, true);
		}
	}
}
