/*
 * Defines the contract for one state of a runtime connection. Transition methods return the next
 * state through an out parameter, which RuntimeConnectionBase stores as its current state, and the
 * properties report what the connection can do while in this state.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Abstraction of the current state of an RuntimeConnection
	/// </summary>
	public abstract class RuntimeConnectionStateBase
	{
		private RuntimeConnectionBase _connection;

		protected RuntimeConnectionStateBase(RuntimeConnectionBase connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			_connection = connection;
		}
		protected RuntimeConnectionBase Connection
		{
			get
			{
				return _connection;
			}
		}

		/// <summary>
		/// Returning true makes RuntimeConnectionBase.Connect call Connect again on the follow-up
		/// state.
		/// </summary>
		public abstract bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp);
		public abstract void Disconnected(out RuntimeConnectionStateBase followUp);
		public abstract uint ExternClientId
		{
			get;
		}

		public abstract bool Connected
		{
			get;
		}

		public abstract bool RunningConnection
		{
			get;
		}

		public abstract RuntimeConnectionState ConnectionState
		{
			get;
		}

		public abstract InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp);
		public abstract void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp);
		public abstract bool PostEventSupported
		{
			get;
		}
		/// <summary>
		/// RuntimeConnectionBase keeps calling SendGetPaintData until this reports true.
		/// </summary>
		public abstract bool SendGetPaintDataFinished
		{
			get;
		}
		public abstract string ErrorMessage
		{
			get;
		}
		public abstract RuntimeConnnectionErrorStates ErrorReasons
		{
			get;
		}
	}
}
