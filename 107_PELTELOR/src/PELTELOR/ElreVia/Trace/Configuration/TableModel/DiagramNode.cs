/*
 * Top node of one diagram's subtree in the trace tree table. It wraps an ITraceDiagram whose name
 * is shown and renamed in the table. Up to two children are assigned after construction through
 * the internal setters: the Y-axis node at index 0 and the shown-variables node at index 1.
 * ChildCount counts only the children that are set. A rename is written to the diagram and
 * reported to the owning model through RaiseChanged. Duplicate builds a new diagram inside a
 * working-copy trace record, copying appearance, name and variables, and wraps it in a fresh node
 * on the same model. The child nodes are not carried over.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	[TypeGuidAttribute("{C0736F53-11F1-4582-B7E5-B342156A5C1D}")]
	[StorageVersion("3.5.11.0")]
	public sealed class DiagramNode : GenericObject2, IArchivable, ITraceNode
	{
		/// <summary>
		/// Fixed child slots. GetChild and GetIndex both rely on them, so they must stay in step.
		/// </summary>
		private const int INDEX_YAXIS = 0;
		private const int INDEX_SHOWNVARIABLES = 1;
		[DefaultSerialization("Diagram")]
		[StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private PELTELOR.ElreVia.TraceObject.ITraceDiagram _traceDiagram;
		
		private TracePresentationTreeTableModel _model;
		
		private PELTELOR.ElreVia.Controls.Controls.ITreeTableNode _yAxisNode;
		private PELTELOR.ElreVia.Controls.Controls.ITreeTableNode _shownVariablesNode;

		/// <summary>
		/// public constructor for Runtime Instantiation mechanism.
		/// </summary>
		public DiagramNode()
		{
		}

		internal DiagramNode(PELTELOR.ElreVia.TraceObject.ITraceDiagram traceDiagram, TracePresentationTreeTableModel model)
		{
			_traceDiagram = traceDiagram;
			_model = model;
		}

		internal PELTELOR.ElreVia.TraceObject.ITraceDiagram Diagram
		{
			get{ return _traceDiagram; }
			set{ _traceDiagram = value; }
		}

		internal PELTELOR.ElreVia.Controls.Controls.ITreeTableNode YAxisNode
		{ 
			set {_yAxisNode = value;}
		}

		internal PELTELOR.ElreVia.Controls.Controls.ITreeTableNode ShownVariablesNode
		{ 
			get { return _shownVariablesNode; } 
			set { _shownVariablesNode = value;}
		}

		internal TracePresentationTreeTableModel OwningModel
		{
			set{ _model = value; }
		}

		#region ITreeTableModel Members

		public object GetValue(int nColumnIndex)
		{
			// The same value is returned for every column index.
			return new TraceTreeData(_traceDiagram.Name);
		}

		public void SetValue(int nColumnIndex, object value)
		{
			TraceTreeData checkValue = value as TraceTreeData; 
			// Values that are not TraceTreeData are ignored without any change event. So is any
			// value when no diagram is attached.
			if ((null != checkValue)&&(null != _traceDiagram))
			{
				_traceDiagram.Name = checkValue.Text;
				_model.RaiseChanged(this);
			}
		}

		public bool HasChildren
		{
			get
			{
				return 0 < ChildCount;
			}
		}

		public int ChildCount
		{
			get
			{
				// Counts the children that are set. For example, with only the shown-variables
				// node assigned, the result is 1.
				int iCount = 0;
				if (null != _yAxisNode)
				{
					iCount = iCount + 1;
				}
				if (null != _shownVariablesNode)
				{
					iCount = iCount + 1;
				}
				return iCount;
			}
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			switch(nIndex)
			{
				// The stored field is returned as it is, including null when that child was never
				// set.
				case INDEX_YAXIS :
				{
					return _yAxisNode;
				}
				case INDEX_SHOWNVARIABLES :
				{
					return _shownVariablesNode;
				}
				default :
					{
						throw new System.ArgumentOutOfRangeException();
					}
			}
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			// A diagram node is the top of its subtree, so it has no parent.
			get{ return null; }
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			int iIndex = -1;
			// Compares references. Any node other than the two stored children yields -1.
			if (node == _yAxisNode)
			{
				iIndex = INDEX_YAXIS;
			}
			else if(node == _shownVariablesNode)
			{
				iIndex = INDEX_SHOWNVARIABLES;
			}
			return iIndex;
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Whether the name can be edited depends only on the diagram's CanRename. The column
			// index is ignored.
			return ((null != _traceDiagram) && (_traceDiagram.CanRename));
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			//diagram node has no children permutation
		}

		public EKindOfNode WhichNode
		{
			get{ return EKindOfNode.Diagram; }
		}

		/// <summary>
		/// The new diagram is created inside the working-copy record. Each variable is looked up
		/// again through GetVariable(traceRecordWorkingCopy), so the clone refers to that record's
		/// variables and not to the ones in the source record.
		/// </summary>
		internal ITraceNode Duplicate(PELTELOR.ElreVia.TraceObject.ITraceRecord6 traceRecordWorkingCopy)
		{
		    PELTELOR.ElreVia.TraceObject.ITraceDiagram clone = traceRecordWorkingCopy.Diagrams.CreateDiagram();
			Configuration.Appearance.AppearanceSettingsControlController.CopyTo(
				this._traceDiagram.Appearance.DiagramSettings,					
				clone.Appearance.DiagramSettings);
		    Configuration.Appearance.Axis.AxisSettingsControlController.CopyTo(
                this._traceDiagram.Appearance.YAxisDefault,
                clone.Appearance.YAxisDefault);

            clone.Name = this._traceDiagram.Name;

            foreach (PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable origVar in this._traceDiagram.Variables)
            {
                PELTELOR.ElreVia.TraceObject.ITraceDiagramVariable cloneVar = clone.Variables.CreateVar(origVar.GetVariable(traceRecordWorkingCopy));
                // CreateVar builds the entry, and this call is what puts it into the clone's
                // variable list.
                clone.Variables.Add(cloneVar);
            }

		    // The returned node has no Y-axis or shown-variables child until the caller assigns
		    // them.
		    return new DiagramNode(clone, this._model);
		}


		#endregion
	}
}
