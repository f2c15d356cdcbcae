/*
 * Translates ERROR result codes from device communication into localized messages or typed
 * exceptions, and supplies version numbers packed into unsigned integers. GetResultExceptionString
 * and ThrowResultException map most codes to the same Strings resources, so a caller can either
 * report a result or raise it. GetProgrammingSystemVersion caches its result in two static fields
 * after the first call, preferring an OEM customization value over the executing assembly's
 * version. WasteSomeTime waits for a given time while keeping the Windows Forms message loop
 * running.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{		
	/// <summary>
	/// Utilities needed for the Online-Manager package.
	/// </summary>
	internal class OnlineUtility
	{		
		/// <summary>
		/// Global id of the Online-Manager
		/// </summary>
		private static readonly Guid GUID_ONLINEMANAGER = new Guid("{06F73429-A723-4f3c-9B49-1B8CE52A0486}");
		
		/// <summary>
		/// Fallback returned when neither the OEM setting nor the assembly version yields a value;
		/// otherwise replaced by the first source that succeeds.
		/// </summary>
		private static uint _uiVersion = 50331905u;
		/// <summary>
		/// Set on the first call to GetProgrammingSystemVersion whether or not a source succeeded,
		/// so later calls never repeat the lookups.
		/// </summary>
		private static bool _bVersionInitialised = false;
		
		/// <summary>
		/// Get error message for exception
		/// </summary>
		/// <param name="errResult">Error result code</param>
		/// <returns>Error message</returns>
		internal static string GetResultExceptionString(ERROR errResult)
		{
			// NotSupported, L7UnknownCmd and L7UnknownCmdGrp share one message text, so the
			// returned string alone does not tell them apart.
			switch (errResult)
			{
				case ERROR.Ok:
					return "OK";
				case ERROR.NotSupported:
					return Strings.L7UnknownCmdException;
				case ERROR.L7UnknownCmd:
					return Strings.L7UnknownCmdException;
				case ERROR.L7UnknownCmdGrp:
					return Strings.L7UnknownCmdException;
				case ERROR.AppNotCreated:
					return Strings.AppInvalidException;
				case ERROR.AppBPConditionTooComplex:
					return Strings.BreakpointConditionTooComplex;
				case ERROR.AppBPInterpCodeTooComplex:
					return Strings.BreakpointCodeTooComplex;
				case ERROR.AppBPBreakpointNotSet:
					return Strings.BreakpointNotSet;
				case ERROR.NetFailed:
					return Strings.ErrNetFailed;
				case ERROR.NetMsgSize:
					return Strings.ErrNetMsgSize;
				case ERROR.NetNoRoute:
					return Strings.ErrNetNoRoute;
				case ERROR.NetNotConnected:
					return Strings.ErrNetNotConnected;
				case ERROR.NetPkgInvalid:
					return Strings.ErrNetInvalidPkg;
				case ERROR.NetTimeout:
					return Strings.ErrNetTimeout;
				case ERROR.NetProtocolid:
					return Strings.ErrNetProtocolID;
				case ERROR.TLS_INTERNAL:
				case ERROR.TLS_RAND_NOT_INIT:
				case ERROR.TLS_IO_CONNECTION_CLOSED:
				case ERROR.TLS_IO_RETRY:
				case ERROR.TLS_IO_SYSTEM:
				case ERROR.TLS_CERT_INVALID:
				case ERROR.TLS_CERT_SELFSIGNED:
				case ERROR.TLS_CERT_EXPIRED:
                    // Every TLS code uses one format with the enum member name filled in, e.g.
                    // TLS_CERT_EXPIRED puts that name into ErrTls_GeneralError.
                    return string.Format(Strings.ErrTls_GeneralError, Enum.GetName(typeof(ERROR), errResult));
				default:
					// A code with a member name is reported by name and value; any other number is
					// reported only by its integer value.
					if (Enum.IsDefined(typeof(ERROR), (int)errResult))
					{
						return string.Format(Strings.CommunicationErrorByName, Enum.GetName(typeof(ERROR),errResult), errResult);
					}
					else
					{
						return string.Format(Strings.CommunicationErrorByNumber, (int)errResult);
					}
			}
		}

		/// <summary>
		/// Throw an exception for a result code
		/// </summary>
		/// <param name="errResult">Error code</param>
		internal static void ThrowResultException(ERROR errResult)
		{
			// Ok returns without throwing, so callers can pass every result through this method
			// after each call.
			switch (errResult)
			{
				case ERROR.Ok:
					return;
				case ERROR.NotSupported:
					throw new UnknownCommandException(Strings.L7UnknownCmdException, false);
				case ERROR.L7UnknownCmd:
					throw new UnknownCommandException(Strings.L7UnknownCmdException, false);
				case ERROR.L7UnknownCmdGrp:
					// The boolean argument is true only here, marking an unknown command group
					// rather than a single unknown command.
					throw new UnknownCommandException(Strings.L7UnknownCmdException, true);
				case ERROR.AppNotCreated:
					throw new AppInvalidException(Strings.AppInvalidException, "");
				case ERROR.AppBPConditionTooComplex:
					throw new OnlineManagerException(Strings.BreakpointConditionTooComplex);
				case ERROR.AppBPInterpCodeTooComplex:
					throw new OnlineManagerException(Strings.BreakpointCodeTooComplex);
				case ERROR.AppBPBreakpointNotSet:
					throw new OnlineManagerException(Strings.BreakpointNotSet);
				case ERROR.AppBPBreakpointNotDeleted:
					throw new OnlineManagerException(Strings.BreakpointNotDeleted);
				case ERROR.NetFailed:
					throw new OnlineManagerException(Strings.ErrNetFailed);
				case ERROR.NetMsgSize:
					throw new OnlineManagerException(Strings.ErrNetMsgSize);
				case ERROR.NetNoRoute:
					throw new OnlineManagerException(Strings.ErrNetNoRoute);
				case ERROR.NetNotConnected:
					throw new OnlineManagerException(Strings.ErrNetNotConnected);
				case ERROR.NetPkgInvalid:
					throw new OnlineManagerException(Strings.ErrNetInvalidPkg);
				case ERROR.NetTimeout:
					throw new OnlineManagerException(Strings.ErrNetTimeout);
				case ERROR.NetProtocolid:
					throw new OnlineManagerException(Strings.ErrNetProtocolID);
				case ERROR.TLS_INTERNAL:
				case ERROR.TLS_RAND_NOT_INIT:
				case ERROR.TLS_IO_CONNECTION_CLOSED:
				case ERROR.TLS_IO_RETRY:
				case ERROR.TLS_IO_SYSTEM:
				case ERROR.TLS_CERT_INVALID:
				case ERROR.TLS_CERT_SELFSIGNED:
				case ERROR.TLS_CERT_EXPIRED:
					// TLS codes raise TlsCommunicationException rather than
					// OnlineManagerException, so callers can catch TLS and certificate failures
					// separately.
					throw new Core.Security.TlsCommunicationException(string.Format(Strings.ErrTls_GeneralError, Enum.GetName(typeof(ERROR), errResult)));
					default:
			        // OperationDenied and Duplicate are checked before the generic fallback so
			        // they get their own message instead of the name-and-number text.
			        if (errResult == ERROR.OperationDenied)
			        {
			            throw new OnlineManagerException(Strings.Err_OperationDenied);
			        }
					if (errResult == ERROR.Duplicate)
					{
						throw new OnlineManagerException(Strings.Err_Duplicate);
					}
					if (Enum.IsDefined(typeof(ERROR), (int)errResult))
					{
						throw new OnlineManagerException(string.Format(Strings.CommunicationErrorByName, Enum.GetName(typeof(ERROR),errResult), errResult));
					}
					else
					{
						throw new OnlineManagerException(string.Format(Strings.CommunicationErrorByNumber, (int)errResult));
					}
			}
		}
		/// <summary>
		/// Returns the compiler version which must be downloaded to the Device for Online changes. All Online Changed are compiled with the project version 
		/// </summary>
		internal static uint GetCompilerVersion()
		{
            Version cplVer = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
            return (uint)(cplVer.Major << 24 | cplVer.Minor << 16 | cplVer.Build << 8 | cplVer.Revision);
		}

		internal static uint GetProgrammingSystemVersion()
		{
			if (!_bVersionInitialised)
			{
				if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "ProgrammingSystemVersion"))
				{
					object obj = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "ProgrammingSystemVersion");
					// The OEM value is used only when it is a non-null uint; any other type falls
					// through to the assembly version.
					if ((obj != null) && typeof(uint).IsAssignableFrom(obj.GetType()))
					{
						_uiVersion = (uint)obj;
						_bVersionInitialised = true;
						return _uiVersion;
					}
				}
				// A failed conversion is swallowed, leaving _uiVersion at its earlier value, and
				// the flag below is still set.
				try
				{
					_uiVersion = ConvertHelper.ConvertVersionToNumber(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
				}
				catch
				{
				}
				_bVersionInitialised = true;
			}
			return _uiVersion;
		}

		internal static void WasteSomeTime(int nMSec)
		{
			// The loop tests before its first pass, so zero or negative nMSec returns at once.
			TimeSpan ts = new TimeSpan(0, 0, 0, 0, nMSec);
			DateTime then = DateTime.Now;

			// Busy-waits rather than sleeping and calls DoEvents on each pass so the UI stays
			// responsive; event handlers can therefore run, and re-enter calling code, during the
			// wait.
			while ((DateTime.Now - then) < ts)
				Application.DoEvents();
		}
	}
}
