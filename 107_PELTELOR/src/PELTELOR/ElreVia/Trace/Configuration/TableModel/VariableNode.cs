using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
	/// <summary>
	/// A tree table node to visualize a <see cref="T:TraceObject.ITraceVariable">TraceVariable</see>.
	/// </summary>
	[TypeGuid("{9AB9A0B4-C60C-42EE-B20A-85DEF1A50685}"), StorageVersion("3.5.11.0")]
	public sealed class VariableNode : GenericObject2, IArchivable, ITraceNode
	{
		/// <summary>
		/// Only the variable reference is serialized. Duplication copies the reference rather than
		/// the variable itself.
		/// </summary>
		[DefaultSerialization("Variable"),
		StorageVersion("3.5.11.0"),
		DefaultDuplication(DuplicationMethod.ForeignReference)]
		private ITraceVariable _traceVariable;

		private AbstractTreeTableModel _model;
		/// <summary>
		/// Unfortunately, the structuring model for the tree table model has been implemented separately,
		/// so we need a parent node which contains this ITreeTableNode.
		/// </summary>
		private ITreeTableNode _nodeParent;

		/// <summary>
		/// Parameterless constructor used when the node is created without arguments. The variable,
		/// parent and model stay unset until assigned.
		/// </summary>
		public VariableNode()
		{
		}
		/// <summary>
		/// The parent is set here, but the node is not added to the parent; the caller must call
		/// AddChild.
		/// </summary>
		internal VariableNode(ITraceVariable traceVariable, ITraceNode parentNode, AbstractTreeTableModel model)
		{
			_traceVariable = traceVariable;
			Parent = parentNode;
			_model = model;
		}

		internal AbstractTreeTableModel OwningModel
		{
			set
			{
				_model = value;
			}
		}
		internal ITraceVariable Variable
		{
			get { return _traceVariable; }
		}
		#region ITreeTableNode Members

		/// <summary>
		/// Retrieve the value for the cell the node represents.
		/// </summary>
		/// <param name="nColumnIndex">The index of the cell represented by the node.</param>
		/// <returns>The value of the cell.</returns>
		public object GetValue(int nColumnIndex)
		{
			string stName = _traceVariable.stVariableName;

			// Parameter location names are shown by their visible name instead of the stored name.
			if (APEnvironment.ParamHelper.IsParamLoc(stName))
			{
				stName = APEnvironment.ParamHelper.VisibleName(stName, false);
			}
			// The stored color integer is read as ARGB, so its alpha byte comes from the stored
			// value too.
			return new TraceTreeData(System.Drawing.Color.FromArgb(_traceVariable.nGraphColor), stName, true, Common.Utils.IsEnabled(_traceVariable));
		}

		/// <summary>
		/// Sets a new value for the cell of the node in <paramref name="nColumnIndex"/>.
		/// </summary>
		/// <param name="nColumnIndex">The column to update the cell for.</param>
		/// <param name="value">The new value. The type of this object depends on the implementation of the editor, returning this value.</param>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="nColumnIndex"/> is less than zero or equal to or larger than ColumnCount</exception>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Is there any TreeTableNode below this node in the tree?
		/// </summary>
		public bool HasChildren
		{
			// A variable node is always a leaf. ChildCount is 0, GetChild throws, and GetIndex
			// returns -1.
			get { return false; }
		}

		/// <summary>
		/// How many TreeTableNodes are below this node in the tree?
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Retrieve a child node on base of its index within the direct children collection.
		/// </summary>
		/// <param name="nIndex">The index of the tree table node to be retrieved - usually starting with zero.</param>
		/// <returns>The desired node.</returns>
		/// <exception cref="ArgumentOutOfRangeException">If index is less than zero or equal to or larger than ChildCount.</exception>
		/// <remarks>A node which has no child nodes (<seealso cref="HasChildren" />) needs to throw this exception to indicate the fact</remarks>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Retrieve a parent node for this node.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return _nodeParent; }
			set { _nodeParent = value; }
		}

		/// <summary>
		/// Retrieve the index of a node within this nodes collection of direct child nodes.
		/// </summary>
		/// <param name="node">The node object to retrieve the index for.</param>
		/// <returns>The index of node within the collection of direct child nodes.
		/// Usually starts with zero. A value of -1 indicates the node is not within
		/// the collection of child nodes.
		/// </returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Is this node editable for the cell represented by <paramref name="nColumnIndex"/>?
		/// </summary>
		/// <returns>True: Editable. False: Not changeable.</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Swaps two child nodes.
		/// </summary>
		/// <param name="nIndex1">One child node to swap.</param>
		/// <param name="nIndex2">The other child node to swap.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		#endregion

		#region ITraceNode Members

		public EKindOfNode WhichNode
		{
			get { return EKindOfNode.Variable; }
		}

		#endregion

		/// <summary>
		/// Copies the settings into a new trace variable. A unique buffer gets a new guid, so
		/// guid-based lookups treat it as a separate variable; otherwise it shares the source's
		/// guid. The copy has no parent until it is inserted.
		/// </summary>
		internal ITraceNode Duplicate(bool bUniqueBuffer)
		{
			ITraceVariable varNew = APEnvironment.CreateTraceVariable();

			Configuration.Variable.VariableSettingsControlController.CopyTo(_traceVariable, varNew);

			if (bUniqueBuffer)
			{
				varNew.guid = Guid.NewGuid();
			}

			return new VariableNode(varNew, null, _model);
		}
	}
}
