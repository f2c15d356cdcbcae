/*
 * Edits a trace packet's appearance through a modal dialog instead of an in-cell control.
 * BeginEdit shows the dialog and marks the edit complete. It returns an invisible Label whose Tag
 * holds the resulting bundle, and AcceptEdit reads that Tag back as the new value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	public class TraceAppearanceTreeTableViewEditor : IPropertyViewEditor
	{
		private Guid _gdObject;
		private int _nProjectHandle;
		public TraceAppearanceTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
		}
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			ElementPacketBundle elementPacketBundle = nodeDescription.Value as ElementPacketBundle;
			DialogResult dialogResult = DialogResult.Cancel;
			ITraceMgrPacket packet = null;
			if(elementPacketBundle != null)
			{
				// Without a primary project, no dialog opens. The result stays Cancel and the
				// original bundle is kept.
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					using (AppearanceSettingsDialog dlg = new AppearanceSettingsDialog(elementPacketBundle.Packet, null, _nProjectHandle, _gdObject, ETraceMgrPacketConsumer.VisualizationManager))
					{
						dlg.ShowDialogAndStorePosition(null);
						dialogResult = dlg.DialogResult;
						packet = dlg.ModifiedPacket;
					}
				}
			}

			// The edit finishes inside BeginEdit, so no in-cell control has to stay open.
			bEditComplete = true;
			Label label = new Label();
			label.Size = new Size(0, 0); //to prevent display on the visualization
			if(DialogResult.OK == dialogResult)
			{
				// The result is a new bundle, not a modified one. It pairs the dialog's modified
				// packet with the original element, so the old value is not changed in place.
				ElementPacketBundle elementPacketBundleModified = new ElementPacketBundle();
				elementPacketBundleModified.Packet = packet;
				elementPacketBundleModified.Element = elementPacketBundle.Element;
				label.Tag = elementPacketBundleModified;
			}
			else
			{
				// On cancel, or when the value is not a bundle, the Tag holds the original value
				// or null.
				label.Tag = elementPacketBundle;
			}

			return label;
		}
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			ElementPacketBundle result = control.Tag as ElementPacketBundle;
			// A null Tag makes AcceptEdit return the current node value unchanged.
			if(result == null)
				return nodeDescription.Value;
			return result;
		}
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			// A single click starts the edit, and therefore opens the dialog.
			return true;
		}
	}
}
