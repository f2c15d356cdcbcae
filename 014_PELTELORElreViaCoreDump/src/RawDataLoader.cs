/*
 * Reads raw bytes from a running application by registering a temporary monitoring expression,
 * polling up to five seconds for its value, and then removing it. The address overload wraps area,
 * offset and size into an absolute VarRef. A failure surfaces as LoadingRawDataException carrying
 * the last state, which AreaDataLoader uses to choose between retrying and stopping.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core;
	using System.Windows.Forms;

	internal abstract class RawDataLoader
	{
        static internal byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, ushort area, int offset, int size)
        {
            AbsoluteAddressInfo addrInfo = new AbsoluteAddressInfo( area, offset, size );
            VarRef varRef = new VarRef(onlApp.ApplicationGuid, addrInfo);

            return LoadFromOnlineApplication( onlApp, varRef );
        }

        static internal byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, IVarRef varRef)
		{
			byte[] raw = new byte[]{};

            // The handle is created and resumed around registration so the expression is not
            // suspended when the application starts filling it.
            OnlineVariable onlVar = new OnlineVariable( varRef, varRef.AddressInfo );
            IOnlineVarRef onlVarRef = onlVar.CreateOnlineVarRef();
            onlApp.AddMonitoringExpression( onlVar );
            onlVarRef.ResumeMonitoring();

            // Returns after 5000 ms even without an Ok state; the state check below decides.
            WaitUntilGood( 5000, onlVarRef );
            onlApp.RemoveMonitoringExpression( onlVar );

            // The state is captured before suspending, because suspension can change the state the
            // handle reports.
            VarRefState varState = onlVarRef.State;
            if( onlVarRef.State == VarRefState.Ok )
            {
                raw = onlVarRef.RawValue;
            }

            onlVarRef.SuspendMonitoring();
            onlVar.ReleaseVarRef( onlVarRef );

            if( varState != VarRefState.Ok )
	        {
                throw new LoadingRawDataException( "raw data could not be loaded", varState );
	        }
	    
			return raw;
		}


		private static void WaitUntilGood( int iTimeoutMilliSeconds, IOnlineVarRef onlineVarRef )
		{
			DateTime dtStarttime = DateTime.UtcNow;

			// Each pause pumps the Windows message queue instead of blocking, so updates delivered
			// on this thread can still arrive.
			while( DateTime.UtcNow - dtStarttime < new TimeSpan( 0, 0, 0, 0, iTimeoutMilliSeconds ) )
			{
                if( onlineVarRef.State == VarRefState.Ok )
				{
					return;
				}

                ActiveWait( 50 );
			}
		}

        private static void ActiveWait( int iMilliSeconds )
        {
            DateTime dtStarttime = DateTime.UtcNow;

            while( DateTime.UtcNow - dtStarttime < new TimeSpan( 0, 0, 0, 0, iMilliSeconds ) )
			{
                Application.DoEvents();
			}
        }
	}
}
