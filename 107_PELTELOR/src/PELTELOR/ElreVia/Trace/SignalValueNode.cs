/*
 * A leaf tree-table row that shows cursor readings for one trace signal, along with the index
 * given at construction. Like SignalNode it is childless and read-only: SetValue and GetChild
 * throw InvalidOperationException, GetIndex returns -1 and SwapChildren does nothing.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
	/// <summary>
	/// A value node displays the cursor values of the signal.
	/// </summary>
	sealed class SignalValueNode : ISignalNode, ITreeTableNode
	{
		TraceSignal m_ts;
		/// <summary>
		/// Called on each GetValue, so the cell shows what the delegate yields at that moment
		/// rather than a stored value.
		/// </summary>
		GetCursorsDrawInfo m_getCursorsDrawInfo;
		ITreeTableNode m_ndParent;

		#region ITreeTableNode Implementation

		public SignalValueNode( TraceSignal ts, GetCursorsDrawInfo getCursorsDrawInfo, ITreeTableNode ndParent, int signalIndex )
		{
			m_ts = ts;
			m_getCursorsDrawInfo = getCursorsDrawInfo;
			m_ndParent = ndParent;
			SignalIndex = signalIndex;
		}

		/// <summary>
		/// The column index is ignored; VariableTTVRenderer draws an FCursorsDrawInfo value as
		/// cursor values with their difference, and throws if the value is neither that nor a
		/// TraceSignal.
		/// </summary>
		public object GetValue( int nColumnIndex )
		{
			return m_getCursorsDrawInfo( m_ts );
		}

		public void SetValue( int nColumnIndex, object value )
		{
			throw new InvalidOperationException();
		}

		public bool HasChildren
		{
			get
			{ return false; } // this variable node has no child
		}

		public int ChildCount
		{
			get
			{ return 0; }
		}

		public ITreeTableNode GetChild( int nIndex )
		{
			throw new InvalidOperationException();
		}

		public ITreeTableNode Parent
		{
			get
			{ return m_ndParent; }
		}

		public int GetIndex( ITreeTableNode node )
		{
			return -1;
		}

		public bool IsEditable( int nColumnIndex )
		{
			return false;
		}

		public void SwapChildren( int nIndex1, int nIndex2 )
		{
		}

		#endregion


		#region ISignalNode Implementation

		public TraceSignal Signal
		{
			get { return m_ts; }
		}

		public int SignalIndex
		{
			get;
		}

		#endregion

	}
}
