/*
 * Reads network-variable protocol settings from the target settings of a device. Each protocol
 * lives under a numbered key prefix, and GetProtocolKey maps a protocol name to that prefix by
 * scanning the numbers 1 through ProtocolCount. Every per-protocol getter builds its key from that
 * prefix and falls back to a fixed default when the target settings, the protocol or the key is
 * missing. GetLibrary, GetLibraryDisplayName and GetLibraryDefaultName derive the library
 * identifiers used by NetVarLibrary. ScanDuration converts a TIME literal into a number using a
 * scanner shared by all instances.
 */
using System.Collections;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.ApplicationObject
{
	public class NetVarTargetSettings : INetVarTargetSetting2, INetVarTargetSettings
	{
		// target settings path for network variables
		private static string _PATH = @"networkvariables\protocols\";
		/// <summary>
		/// Formatted with a 1-based protocol number and appended to _PATH, so 2 gives
		/// networkvariables\protocols\protocol2\, to which a key such as library is then added.
		/// </summary>
		private static string _PATHPROTOCOL = @"protocol{0}\";
		private static string _KEY_NUMOFPROTOCOLS = "numofprotocols";
		private static string _KEY_PROTOCOLNAME = "protocolname";
		private static string _KEY_LIBRARY = "library";
		private static string _KEY_LIBRARYVERSION = "libraryversion";
		private static string _KEY_PACKAGESIZE = "packetsize";
		private static string _KEY_MAXNUMSENDER = "max-num-sender";
		private static string _KEY_MAXNUMRECEIVER = "max-num-receiver";
		private static string _KEY_MAXGVLSIZE = "max-gvl-size";
		private static string _KEY_MININTERVAL = "min-interval";
		private static string _KEY_MAXINTERVAL = "max-interval";

		/// <summary>
		/// Static, so one scanner and one token are shared by every instance; ScanDuration
		/// reinitializes the scanner on each call.
		/// </summary>
		private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
		private static IToken s_token;

		/// <summary>
		/// Null when no target settings exist for the device; the lookups check for this and return
		/// their defaults.
		/// </summary>
		private ITargetSettings _ts;

		public NetVarTargetSettings(IDeviceObject deviceObject)
        {
            IDeviceIdentification ident = null;
            // When the device offers it, the identification without simulation is used for the
            // settings lookup instead of DeviceIdentification.
            if (deviceObject is IDeviceObject5)
            {
                ident = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;
            }
            else
            {
                ident = deviceObject.DeviceIdentification;
            }

			_ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(ident);
		}

		public ArrayList GetProtocolNames()
		{
			ArrayList al = new ArrayList();

			if (_ts == null)
			{
				return al;
			}

			int nNumProtocols = ProtocolCount;

			for (int i = 0; i < nNumProtocols; ++i)
			{
				int iProto = i + 1;
				string stProto = _PATH + string.Format(_PATHPROTOCOL, iProto);
				string stKeyProtocolName = stProto + _KEY_PROTOCOLNAME;

				string stProtocolName = _ts.GetStringValue(stKeyProtocolName, string.Empty);

				// Protocol slots with no name are skipped, so the list can hold fewer names than
				// ProtocolCount.
				if (stProtocolName != string.Empty)
				{
					al.Add(stProtocolName);
				}
			}

			return al;
		}

		public int GetPackageSize(string stProtocol)
		{
			// Returns zero when there are no target settings, but 256 when the protocol is not
			// configured or its key is missing.
			if (_ts == null)
			{
				return 0;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return 256;
			}

			string stKeyPackageSize = stKeyBase + _KEY_PACKAGESIZE;

			return _ts.GetIntValue(stKeyPackageSize, 256);
		}

		public string GetLibrary(string stProtocol)
		{
			if (_ts == null)
			{
				return string.Empty;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return string.Empty;
			}

			string stKeyLibrary = stKeyBase + _KEY_LIBRARY;
			string stLibrary = _ts.GetStringValue(stKeyLibrary, string.Empty);

			if (stLibrary == string.Empty)
			{
				return string.Empty;
			}

			// Only the file name without directory or extension is kept, so libs\X.lib becomes X.
			stLibrary = System.IO.Path.GetFileNameWithoutExtension(stLibrary);

			return stLibrary;
		}

		public string GetLibraryDisplayName(string stProtocol)
		{
			if (_ts == null)
			{
				return string.Empty;
			}

			string stLibrary = GetLibrary(stProtocol);

			if (stLibrary == string.Empty)
			{
				return string.Empty;
			}

			// With version 1.0 this gives "X, 1.0 (System)"; when there is no version key, the
			// version part is "*".
			stLibrary = stLibrary + ", " + GetLibraryVersion(stProtocol) + " (System)";

			return stLibrary;
		}

		public string GetLibraryDefaultName(string stProtocol)
		{
			// There is no empty-library check here, so an unknown protocol yields only ", *
			// (System)"; when the version key is missing, this equals GetLibraryDisplayName.
			return GetLibrary(stProtocol) + ", * (System)";
		}

		public string GetLibraryVersion(string stProtocol)
		{
			if (_ts == null)
			{
				return string.Empty;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return string.Empty;
			}

			string stKeyLibraryVersion = stKeyBase + _KEY_LIBRARYVERSION;
			string stLibraryVersion = _ts.GetStringValue(stKeyLibraryVersion, "*");

			return stLibraryVersion;
		}

		public int GetMaxNumSender(string stProtocol)
		{
			if (_ts == null)
			{
				// Missing settings, protocol or key all give int.MaxValue, here and in the next
				// two getters.
				return int.MaxValue;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return int.MaxValue;
			}

			string stKeyMaxNumSender = stKeyBase + _KEY_MAXNUMSENDER;
			int nMaxNumSender = _ts.GetIntValue(stKeyMaxNumSender, int.MaxValue);

			return nMaxNumSender;
		}

		public int GetMaxNumReceiver(string stProtocol)
		{
			if (_ts == null)
			{
				return int.MaxValue;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return int.MaxValue;
			}

			string stKeyMaxNumReceiver = stKeyBase + _KEY_MAXNUMRECEIVER;
			int nMaxNumReceiver = _ts.GetIntValue(stKeyMaxNumReceiver, int.MaxValue);

			return nMaxNumReceiver;
		}

		public int GetMaxGVLSize(string stProtocol)
		{
			if (_ts == null)
			{
				return int.MaxValue;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return int.MaxValue;
			}

			string stKeyMaxGVLSize = stKeyBase + _KEY_MAXGVLSIZE;
			int nMaxGVLSize = _ts.GetIntValue(stKeyMaxGVLSize, int.MaxValue);

			return nMaxGVLSize;
		}

		public string GetMinInterval(string stProtocol)
		{
			if (_ts == null)
			{
				// Returns an empty string when the settings, the protocol or the key is missing,
				// as does GetMaxInterval.
				return string.Empty;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return string.Empty;
			}

			string stKeyMinInterval = stKeyBase + _KEY_MININTERVAL;
			string stMinInterval = _ts.GetStringValue(stKeyMinInterval, string.Empty);

			return stMinInterval;
		}

		public string GetMaxInterval(string stProtocol)
		{
			if (_ts == null)
			{
				return string.Empty;
			}

			string stKeyBase = GetProtocolKey(stProtocol);

			if (stKeyBase == string.Empty)
			{
				return string.Empty;
			}

			string stKeyMaxInterval = stKeyBase + _KEY_MAXINTERVAL;
			string stMaxInterval = _ts.GetStringValue(stKeyMaxInterval, string.Empty);

			return stMaxInterval;
		}

		public uint ScanDuration(string stDuration)
		{
			// NULL value returned from ScanDuration() function is interpreted as an infinite time.
			const uint uiInfiniteTime = 0;

			uint uiDuration = 0;

			bool bInvalidDuration;
		
			// T#10ms or TIME#10ms = 10 ms
			s_scanner.Initialize(stDuration);
			TokenType tt = s_scanner.GetNext(out s_token);
			// Only a TIME literal is accepted; any other first token returns 0.
			if (tt == TokenType.C_t_TIME)
			{
				bInvalidDuration = false;
				s_scanner.GetDuration(s_token, ref uiDuration, ref bInvalidDuration);
				if (bInvalidDuration == true)
				{
					return uiInfiniteTime;
				}
				// Any token after the literal makes the whole string invalid, so "T#10ms x"
				// returns 0 rather than 10.
				if (s_scanner.GetNext(out s_token) != TokenType.C_EOF)
				{
					return uiInfiniteTime;
				}

				return uiDuration;
			}
                                
			return uiInfiniteTime;
		}

		public int ProtocolCount
		{
			get
			{
				if (_ts == null)
				{
					return 0;
				}

				// Read from the shared prefix with no protocol number; when the key is absent the
				// result is 0, which leaves every protocol scan empty.
				return _ts.GetIntValue(_PATH + _KEY_NUMOFPROTOCOLS, 0);
			}
		}

		public ITargetSettings TargetSettings
		{
			get
			{
				return _ts;
			}
		}

		private string GetProtocolKey(string stProtocolName)
		{
			if (_ts == null)
			{
				return string.Empty;
			}

			int nNumProtocols = ProtocolCount;

			for (int i = 0; i < nNumProtocols; ++i)
			{
				int iProto = i + 1;
				string stProto = _PATH + string.Format(_PATHPROTOCOL, iProto);
				string stKeyProtocolName = stProto + _KEY_PROTOCOLNAME;

				string stTempProtocolName = _ts.GetStringValue(stKeyProtocolName, string.Empty);

				// The comparison is exact and case-sensitive, and the first numbered slot with
				// that name wins; an empty name never matches because empty slots are skipped.
				if (stTempProtocolName != string.Empty && stTempProtocolName == stProtocolName)
				{
					// The returned prefix ends with a backslash, so callers append a key name
					// directly.
					return stProto;
				}
			}

			return string.Empty;
		}

	}

}
