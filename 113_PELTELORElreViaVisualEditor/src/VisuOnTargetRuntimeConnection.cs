using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// ConnectionObject which represents a custom communication with a visualization on target
	/// </summary>
	public class VisuOnTargetRuntimeConnection : RuntimeConnectionBase
	{
		/// <summary>
		/// Assigned by the offline state's Connect before registration starts; the getter throws
		/// until then, so only states reached after Connect may read it.
		/// </summary>
		private IOnlineDevice _onlineDevice = null;    // the online device on which the application, containing the visualization, lies

		public VisuOnTargetRuntimeConnection( Guid appGuid, OnlineRenderer rend )
			: base( appGuid, rend )
		{
		}

		//override properties from base class
		//------------------------------------------------------------------------
		protected override RuntimeConnectionStateBase CreateInitialState()
		{
			// Every connection starts offline; Connect on that state is the only path to
			// registration.
			return new VisuOnTargetOfflineState( this );
		}

		#region internal access

		/// <summary>
		/// Fails fast instead of returning null, so a state that reads the device too early
		/// surfaces as an InvalidOperationException rather than a null dereference later.
		/// </summary>
		internal IOnlineDevice OnlineDevice
		{
			get
			{
				if ( _onlineDevice == null )
					throw new InvalidOperationException( "OnlineDevice not yet assigned; probably call from invalid state!" );

				return _onlineDevice;
			}
			set
			{
				if ( value == null )
					throw new ArgumentNullException( "OnlineDevice" );

				_onlineDevice = value;
			}
		}

		#endregion internal access
	}

}
