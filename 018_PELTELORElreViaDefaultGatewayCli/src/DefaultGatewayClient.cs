using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using System.Collections;
using System.IO;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Identifies this client to the plug-in framework; changing the GUID makes it a different
	/// component.
	/// </summary>
	[TypeGuid("{4bd7c207-e9d3-4f66-9361-898dceeec2b7}")]
	public class DefaultGatewayClient : IGatewayClient
	{
		///<summary>track if initialized</summary>
		private Boolean _bInitialized;

		[DllImport("kernel32.dll")]
		private static extern IntPtr LoadLibrary(string fileName);

		/// <summary>
		/// Gets the GatewayDrivers.
		/// </summary>
		/// <returns>Supported gateways</returns>
		public IGatewayDriver[] GetGatewayDrivers()
		{
			// Initialization is lazy, so the native library is loaded and the version checked on
			// the first public call.
			if (!_bInitialized)
			{
				Initialize();
			}
			if (_gatewayDrivers == null)
			{
				_gatewayDrivers = new ArrayList(2);

				// The native enumeration calls GatewayDriverCallback once per driver, and the list
				// is built only once, so later calls return the cached drivers.
				GatewayClientDll.EnumCommDrivers(new GatewayClientDll.EnumCommDriversCallback(GatewayDriverCallback));
			}
			// A fresh array is returned each time, so callers cannot alter the cached list.
			GatewayDriver[] drivers = new GatewayDriver[_gatewayDrivers.Count];
			_gatewayDrivers.CopyTo(drivers);

			return drivers;
		}


		/// <summary>
		/// Creates and returns a new IGatewayConnection for the specified driver and parameters.
		/// </summary>
		/// <param name="driver">The driver.</param>
		/// <param name="parameter">The parameters.</param>
		/// <returns></returns>
		public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter)
		{
			if (!_bInitialized)
			{
				Initialize();
			}
			return new DefaultGatewayConnection(driver, this, parameter);
		}

		/// <summary>
		/// Compares major first, then minor; for example 1.5 meets 1.4 and 2.0 meets 1.9, but 1.3
		/// fails 1.4.
		/// </summary>
		internal Boolean CheckVersion(ushort wMinVersionMajor, ushort wMinVersionMinor)
		{
			if (_wVersionMajor > wMinVersionMajor) return true;
			if (_wVersionMajor < wMinVersionMajor) return false;

			return _wVersionMinor >= wMinVersionMinor;

		}


		/// <summary>
		/// Initialize this client. This function is called within the
		/// first call to IGatewarClient methods. (CreateConnection or
		/// GetGatewayDrivers)
		/// </summary>
		private void Initialize()
		{

			// get absolute path from installation
			string strPath = System.IO.Path.Combine(ComponentManager.Singleton.CommonFolder,
				"GWClient.dll");
            // The library is loaded from the installation folder by full path before any call into
            // it, so later imports by name bind to this copy.
            loadLib = LoadLibrary(strPath);
            if (loadLib == IntPtr.Zero)
            {
                // Without a frame, a missing library is only written to the console and
                // initialization continues.
                if (APEnvironment.Engine.Frame != null)
                {
                    throw new DllNotFoundException(Strings.ErrGwClientDllNotFound);
                }
                else
                {
					Console.WriteLine(Strings.ErrGwClientDllNotFound);
				}
            }
			// MainClientInit is called only when the interface version is 1.x with a minor version
			// of at least 4.
			if (CheckVersionOfGwClientDll())
			{
				GatewayClientDll.MainClientInit();
			}
            // Ensures the native client is shut down when the engine exits.
            APEnvironment.Engine.Exiting += new EngineStateHandler(OnEngineExiting);
			_bInitialized = true;
		}


		private void OnEngineExiting()
        {
            try
            {
                // Failures during shutdown are ignored so that exiting is not interrupted.
                GatewayClientDll.MainClientExit();
            }
            catch (Exception)
            {
            }
        }

        private IntPtr loadLib = IntPtr.Zero;


		/// <summary>
		/// The callback called by the c function GwListNetworkDrivers for each driver
		/// </summary>
		/// <param name="hDriver"></param>
		/// <param name="pGuid"></param>
		/// <param name="pstName"></param>
		/// <param name="pParams"></param>
		/// <param name="bLast"></param>
		/// <param name="nMinPingInterval"></param>
		private void GatewayDriverCallback(UInt32 hDriver,
			[In]ref GUID pGuid,
			[In][MarshalAs(UnmanagedType.LPWStr)] string pstName,
			[In] ref PARAMDEFLIST pParams,
			Byte bLast,
			Int32 nMinPingInterval)
		{
			_gatewayDrivers.Add(new GatewayDriver(hDriver, pGuid, pstName, pParams, nMinPingInterval));
		}


		///<summary>save all available gateway drivers</summary>
        private ArrayList _gatewayDrivers;


		///<summary>native major version of client dll</summary>
		ushort _wVersionMajor;

		///<summary>native minor version of client dll</summary>
		ushort _wVersionMinor;


		///<summary>Check the GWClient version to ensure that all required functions are available</summary>
		private bool CheckVersionOfGwClientDll()
		{
			try
			{
				// The version fields are written here and read later by CheckVersion.
				GatewayClientDll.GetInterfaceVersion(out _wVersionMajor, out _wVersionMinor);
				// Check if dll is in the required verion
				if (_wVersionMajor != 1)
				{
					// Throwing sends every failure, including a failed native call, to the single
					// error message and false result below.
					throw new System.Exception("");
				}
				// Check the required minor version
				if (_wVersionMinor < 4)
				{
					throw new System.Exception("");
				}
				return true;
			}
			catch (System.Exception)
			{
				APEnvironment.MessageStorage.AddMessage(OnlineMessageCategory.Singleton,
					new OnlineMessage(Strings.ErrGwClientDllInvalid, Severity.Error));
				// A rejected library is reported to the message storage rather than thrown, and
				// _bInitialized is still set.
				return false;
			}
		}

	}
}
