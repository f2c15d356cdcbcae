/*
 * Supplies defaults for integrated runtime states that are neither connected nor running: no
 * error, no paint data to fetch and no posting of events. A disconnect from any such state leads
 * to a new offline state, and subclasses override only what differs.
 */
using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	/// <summary>
	/// A basic state inside the integrated visualization(local runtime)
	/// </summary>
	public abstract class IntegratedVisuRuntimeConnectionStateBase : RuntimeConnectionStateBase
	{
		public IntegratedVisuRuntimeConnectionStateBase(IntegratedVisuRuntimeConnection connection)
			: base(connection)
		{ }
		protected IntegratedVisuRuntimeConnection IntegratedVisuConnection
		{
			get
			{
				// The cast holds because the constructor only accepts an
				// IntegratedVisuRuntimeConnection.
				return (IntegratedVisuRuntimeConnection)Connection;
			}
		}

		public override string ErrorMessage
		{
			get { return null; }
		}

		public override RuntimeConnnectionErrorStates ErrorReasons
		{
			get { return RuntimeConnnectionErrorStates.None; }
		}
		public override void Disconnected(out RuntimeConnectionStateBase followUp)
		{
			followUp = new IntegratedVisuOfflineState(IntegratedVisuConnection);
		}


		public override bool Connected
		{
			get
			{
				return false;
			}
		}

		public override bool RunningConnection
		{
			get
			{
				return false;
			}
		}

		public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			// RuntimeConnectionBase only asks for paint data while RunningConnection is true,
			// which these defaults report as false.
			throw new InvalidOperationException("The method SendGetPaintData must not be called on the current state");
		}

		public override bool SendGetPaintDataFinished
		{
			get { return true; }
		}

		public override bool PostEventSupported
		{
			get { return false; }
		}


		public override void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			throw new NotSupportedException("The mehtod PostEvent is not supported in this state");
		}
	}
}
