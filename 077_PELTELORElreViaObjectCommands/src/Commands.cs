/*
 * Supplies the category that the object commands in this namespace report, with its Guid read from
 * its own TypeGuid attribute and its texts from string resources, plus static helpers those
 * commands share. The helpers turn a project handle and object Guid into a meta object stub and
 * open an editor for it. They also decide context-menu visibility from the frame's active
 * navigator view and its selection.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Contains our command category.
	/// </summary>
	[TypeGuid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}")]
	public class ObjectCommandCategory :
		ICommandCategory
	{
		/// <summary>
		/// Read through reflection on every access. The [0] index depends on the TypeGuid attribute
		/// above being present.
		/// </summary>
		public static Guid Guid
		{
			get
			{
				return ((TypeGuidAttribute)(typeof(ObjectCommandCategory).GetCustomAttributes(
					typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectCategoryDescription"); }
		}

		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectCategoryText"); }
		}
	}

	/// <summary>
	/// A helper class with common methods for the commands defined
	/// in this assembly.
	/// </summary>
	internal abstract class ObjectCommandHelper
	{
		public static void EditObject(int nProjectHandle, Guid objectGuid)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			Debug.Assert(mos != null);
			Debug.Assert(APEnvironment.Engine.Frame != null);
			// The frame's view factory manager chooses the factory from the object type and its
			// embedded object types.
			Guid factoryGuid = GetDefaultEditorViewFactory(mos);
			APEnvironment.Engine.Frame.OpenEditorView(mos, factoryGuid, null);
		}

		public static void EditObjectWith(int nProjectHandle, Guid objectGuid)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			Debug.Assert(mos != null);
			Debug.Assert(APEnvironment.Engine.Frame != null);
			// Passing Guid.Empty instead of a default factory leaves the choice of editor to
			// OpenEditorView.
			APEnvironment.Engine.Frame.OpenEditorView(mos, Guid.Empty, null);
		}
		/// <summary>
		/// Returns false when no navigator view is active, or for a modifying command on a
		/// read-only navigator. With transient checking, returns true only if some selected node
		/// has no transient object on its path to the root, so an empty selection gives false.
		/// </summary>
		public static bool IsVisibleInContextMenu(bool bModifyingCommand, bool bConsiderTransientObjects)
		{
			INavigatorControl control = APEnvironment.Engine.Frame != null
				? APEnvironment.Engine.Frame.ActiveView as INavigatorControl : null;

			if (control != null)
			{
				if (bModifyingCommand && control.ReadOnly)
					return false;

				if (bConsiderTransientObjects)
				{
					foreach (ISVNode node in control.SelectedSVNodes)
					{
						if (!IsTransientNode(node))
							return true;
					}
					return false;
				}
				return true;
			}
			return false;
		}

		public static bool IsTransientNode(ISVNode svNode)
		{
			Debug.Assert(svNode != null);
			// Walks up the Parent chain, so a node also counts as transient when any ancestor's
			// object implements ITransientObject.
			for (; svNode != null; svNode = svNode.Parent)
			{
				IMetaObjectStub mos = svNode.GetMetaObjectStub();
				Debug.Assert(mos != null);
				if (typeof(ITransientObject).IsAssignableFrom(mos.ObjectType))
					return true;
			}
			return false;
		}

		private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			Debug.Assert(APEnvironment.Engine.Frame != null);
			Type objectType = mos.ObjectType;
			Type[] embeddedObjectTypes = mos.EmbeddedObjectTypes;
			return APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, embeddedObjectTypes);
		}
	}
}
