/*
 * Decorates navigator entries for the composer: of the four extension getters, only the extra
 * rendering getter returns a callback. For each node, that callback asks GenH whether the object
 * is auto generated; if so, it adds a decorating icon and turns the text dark green. For multi
 * slot objects it also appends the number of connected modules to the text.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Navigator control extension to display auto generated module instances.
	/// </summary>
	[TypeGuid("{C828EF1F-E444-4B3E-A8F5-FAA21DC52CD8}")]
	public class ComposerNavigatorControlExtension: INavigatorControlExtension3
	{
		#region INavigatorControlExtension3 members

		/// <summary>
		/// Returning null contributes no project rendering callback.
		/// </summary>
		public NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control)
		{
			return null;
		}
		
		public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control)
		{
			return null;
		}
		
		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
		{
			return null;
		}
		
		/// <summary>
		/// Every ref parameter may already carry values from other renderers, so this method
		/// adjusts them in place rather than replacing them wholesale.
		/// </summary>
		public void RenderingCallback(INavigatorControl control, IMetaObjectStub metaObject,
			object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle,
			ref Icon[] decoratingIcons)
		{
			IMetaObjectStub mosModule;						// unused
			// A non-null property marks the object as an auto generated module instance; its
			// Editable flag picks between the edited and plain icons.
			var agp = GenH.GetAutoGenProperty(metaObject.ProjectHandle, metaObject.ObjectGuid, out mosModule);
			if (agp != null) {
				// auto generated MIO
				Icon icon;
				if (agp.Editable) {						// edited instance
					icon = MiscHelpers.LoadIcon("AutoGenEdited.ico");
				} else {								// normal auto generated instance
					icon = MiscHelpers.LoadIcon("AutoGen.ico");
				}
				// add icon
				if (decoratingIcons == null) {
					decoratingIcons = new Icon[1];
				} else {
					Array.Resize(ref decoratingIcons, decoratingIcons.Length + 1);
				}
				decoratingIcons[decoratingIcons.Length - 1] = icon;
				// change color
				foreColor = Color.DarkGreen;
			}

			// append number of submodules for multi slots
			if (typeof(IModuleSlotObject).IsAssignableFrom(metaObject.ObjectType)) {
				var mso = metaObject.Resolve<IModuleSlotObject>();
				if (mso.IsMultiSlot()) {
					// A multi slot named "Slot" holding three modules is shown as "Slot [3]".
					stText += " [" + mso.Modules.Count + "]";
				}
			}
		}
		
		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
		{
			return RenderingCallback;
		}
		
		#endregion
	}
}
