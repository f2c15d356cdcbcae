/*
 * Lets the platform create trend recording editors. It accepts any object type assignable to
 * ITrendRecordingObject2 and supplies icons and localized texts for the view.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
	[TypeGuid("{B92DA5F2-BDE1-4AFC-9DE9-2BAA3E23CAD4}")]
	internal sealed class TrendRecordingObjectViewFactory : IModelessEditorViewFactory
	{
		/// <summary>
		/// Each call returns a new view, and that view builds its own controller in its
		/// constructor.
		/// </summary>
		public IEditorView Create()
		{
			return new TrendRecordingObjectEditorView();
		}

		/// <summary>
		/// embeddedObjectTypes is ignored, so only the main object's type decides whether the type
		/// is accepted.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return typeof(ITrendRecordingObject2).IsAssignableFrom(objectType);
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingLarge.ico");
			}
		}

		public string Description
		{
			get
			{
				return Strings.TrendRecordingObjectEditor_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.TrendRecordingObject_Name;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingSmall.ico");
			}
		}
	}
}
