/*
 * One row of the trend wizard table: a flat node with no children that holds whether a control
 * element is chosen, its description, location, visual element and instance name. The table reads
 * and writes cells by column index through GetValue and SetValue, and each SetValue notifies the
 * owning model twice, once for the row and once for the wizard as a whole. The internal properties
 * expose the row's current values to other code in the assembly.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	internal sealed class TrendWizardTreeTableNode : ITreeTableNode
	{
		private TrendWizardTreeTableModel	_owningModel;	//owning model
		private	bool						_bSelected;							//selected ?
		private	TrendControlElement			_trendControlElement;				//control element
		private	string						_stControlElementDescription;		//description of the control element
		private string						_stInstanceName;					//instance name for variable
		private VisualElementDescription	_visuElement;						//visualization element
		private AttachedElementLocationDescription	_location;					//location of the visualization element

		/// <summary>
		/// Only the selection column index is visible outside the class; the other indices are
		/// private.
		/// </summary>
		internal const int	COLIDX_SELECTED				= 0; //column index for selected property
		private const int	COLIDX_CONTROL_ELEMENT		= 1; //column index for control element description
		private const int	COLIDX_LOCATION				= 2; //column index for location
		private const int	COLIDX_VISU_ELEMENT			= 3; //column index for the used visualization element
		private const int	COLIDX_INSTANCE_NAME		= 4; //column index instance name

		internal TrendWizardTreeTableNode(TrendWizardTreeTableModel owningModel, bool bSelected, TrendControlElement trendControlElement, string stControlElementDescription, string stInstanceName, VisualElementDescription visuElement, AttachedElementLocationDescription location)
		{
			_owningModel  = owningModel;
			_bSelected = bSelected;
			_trendControlElement = trendControlElement;
			_stControlElementDescription = stControlElementDescription;
			_stInstanceName = stInstanceName;
			_visuElement = visuElement;
			_location = location;
		}

		#region IModelNode members

		public int ChildCount
		{
			get{
				return 0;
			}
		}

		/// <summary>
		/// Rows are flat, so a node's index is looked up on the model's sentinel rather than among
		/// this node's own children, which it never has.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return _owningModel.Sentinel.GetIndex(node);
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public object GetValue(int nColumnIndex)
		{
			// Unknown column indices return an empty string rather than null.
			object value = string.Empty;

			switch(nColumnIndex)
			{
				case COLIDX_SELECTED:
					value = _bSelected;
					break;
				case COLIDX_CONTROL_ELEMENT:
					value = _stControlElementDescription;
					break;
				case COLIDX_LOCATION:
					value = _location;
					break;
				case COLIDX_VISU_ELEMENT:
					value = _visuElement;
					break;
				case COLIDX_INSTANCE_NAME:
					value = _stInstanceName;
					break;
			}

			return value;
		}

		public bool HasChildren
		{
			get{
				return false;
			}
		}

		/// <summary>
		/// Location and instance name are editable only while the row is selected, the description
		/// is never editable, and unknown columns are read-only; for example, an unselected row
		/// allows only columns 0 and 3.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			bool bEditable = false;

			switch(nColumnIndex)
			{
				case COLIDX_SELECTED:
					bEditable = true;
					break;
				case COLIDX_CONTROL_ELEMENT:
					bEditable = false;
					break;
				case COLIDX_LOCATION:
					bEditable = _bSelected;
					break;
				case COLIDX_VISU_ELEMENT:
					bEditable = true;
					break;
				case COLIDX_INSTANCE_NAME:
					bEditable = _bSelected;
					break;
			}

			return bEditable;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// The casts are unchecked, so a value of the wrong type throws InvalidCastException;
			// for an unknown index no field changes, but both change events are still raised.
			switch(nColumnIndex)
			{
				case COLIDX_SELECTED:
					_bSelected = (bool) value;
					break;
				case COLIDX_CONTROL_ELEMENT:
					_stControlElementDescription = (string) value;
					break;
				case COLIDX_LOCATION:
					_location = (AttachedElementLocationDescription) value;
					break;
				case COLIDX_VISU_ELEMENT:
					_visuElement = (VisualElementDescription) value;
					break;
				case COLIDX_INSTANCE_NAME:
					_stInstanceName = (string) value;
					break;
			}

			// Raised after the field is assigned, so handlers read the new value.
			_owningModel.RaiseChanged(this);
			_owningModel.RaiseTrendWizardChanged();
		}

		/// <summary>
		/// Does nothing, since the node has no children to swap.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion

		#region Internal Properties
		
		internal bool Selected
		{
			get{
				return _bSelected;
			}
		}

		internal TrendControlElement TrendControlElement
		{
			get {
				return _trendControlElement;
			}
		}

		internal string InstanceName
		{
			get{
				return _stInstanceName;
			}
		}

		internal AttachedElementLocation Location
		{
			get{
				// Unwraps the description to its enum value; a null description throws here.
				return _location.Location;
			}
		}

		internal VisualElementDescription VisuElement
		{
			get{
				return _visuElement;
			}
		}
		
		#endregion
	
	}
}
