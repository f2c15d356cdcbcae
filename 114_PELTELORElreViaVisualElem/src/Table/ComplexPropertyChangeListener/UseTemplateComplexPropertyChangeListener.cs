/*
 * Shows or hides a table template when its boolean property is toggled in the property view, by
 * handing the new flag to TreeBuilder together with the tree stored in the member for the node's
 * root. Replace does nothing, because this property has no text to edit.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener
{
	[TypeGuid("{A509E76F-1070-4059-9409-F92636A540D9}")]
	internal sealed class UseTemplateComplexPropertyChangeListener : IComplexPropertyChangeListener
	{
		#region IComplexPropertyChangeListener Members

		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
		{
			bool bValueChanged = false;

			// The member is looked up by the CRC id of the root of the edited node with an empty
			// path; its value is used as the template tree.
			IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(Utilities.FindRoot(typeNode).CRCIdNumber, string.Empty, false, null);
			object data = visualElemMember.Value;

			// Only a boolean value changes anything; any other value leaves the tree untouched and
			// returns false.
			if(currentValue != null && currentValue is bool)
			{
				TreeBuilder.Instance.SetTemplateVisible(typeNode, (ITypeNode) data, (bool) currentValue);
				bValueChanged = true;
			}

			return bValueChanged;
		}

		public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
		}

		#endregion
	}
}
