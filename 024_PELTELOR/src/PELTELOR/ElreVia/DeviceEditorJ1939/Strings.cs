/*
 * Holds the J1939 editor's display and error texts as static properties that fetch them by name
 * from this assembly's Strings resources. Each property hands its own name to Get, which asks a
 * shared ResourceManager, created on first use, for the text in the chosen Culture. Nothing is
 * cached per text, so every read does a fresh lookup. The other classes here read these texts:
 * CustomPGModel for its validation errors and ECUEditorPage for its labels and page name.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	/// <summary>
	/// The texts of the J1939 editor, from the Strings resources of this assembly.
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Stays null until the first lookup; the ResourceManager property then creates it and
		/// reuses it for every later text.
		/// </summary>
		private static ResourceManager s_resourceManager;

		/// <summary>
		/// The base name is the class's full name, PELTELOR.ElreVia.DeviceEditorJ1939.Strings,
		/// looked up in the assembly that holds this class, so the embedded resources must carry
		/// exactly that name or lookups fail.
		/// </summary>
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Left null, ResourceManager.GetString uses the thread's current UI culture; setting it
		/// changes the language of every text read afterwards, because each property looks its text
		/// up again on each access.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		private static string Get(string stName)
		{
			// GetString returns null when the resources hold no entry of that name, so a key that
			// does not match gives a null text, not an exception.
			return ResourceManager.GetString(stName, Culture);
		}

		/// <summary>
		/// Every key below is the property's own name as written, so renaming a property or its
		/// resource entry alone breaks the match; DataTypeDecription, for one, must keep that
		/// spelling on both sides.
		/// </summary>
		internal static string BitPosition { get { return Get("BitPosition"); } }
		internal static string BitPositionDescription { get { return Get("BitPositionDescription"); } }
		internal static string BitSizeDescription { get { return Get("BitSizeDescription"); } }
		internal static string Broadcast { get { return Get("Broadcast"); } }
		internal static string ByteOrder { get { return Get("ByteOrder"); } }
		internal static string ByteOrderBigEnd { get { return Get("ByteOrderBigEnd"); } }
		internal static string ByteOrderDescription { get { return Get("ByteOrderDescription"); } }
		internal static string ByteOrderLittleEnd { get { return Get("ByteOrderLittleEnd"); } }
		internal static string BytePosition { get { return Get("BytePosition"); } }
		internal static string BytePositionDescription { get { return Get("BytePositionDescription"); } }
		internal static string ConversionCategory { get { return Get("ConversionCategory"); } }
		internal static string CycleTimeFactor { get { return Get("CycleTimeFactor"); } }
		internal static string DataType { get { return Get("DataType"); } }
		internal static string DataTypeDecription { get { return Get("DataTypeDecription"); } }
		internal static string DatabasePageName { get { return Get("DatabasePageName"); } }
		internal static string Description { get { return Get("Description"); } }
		internal static string DescriptionDescription { get { return Get("DescriptionDescription"); } }
		internal static string DestinationAddress { get { return Get("DestinationAddress"); } }
		internal static string DeviceRxSignalsPageName { get { return Get("DeviceRxSignalsPageName"); } }
		internal static string DeviceTxSignalsPageName { get { return Get("DeviceTxSignalsPageName"); } }
		internal static string Double { get { return Get("Double"); } }
		/// <summary>
		/// ECUName, ECUPageName, ECUSupervision, LifeTime, LocalDevice and PreferredAddress are the
		/// labels and page name that ECUEditorPage shows next to its bound controls.
		/// </summary>
		internal static string ECUName { get { return Get("ECUName"); } }
		internal static string ECUPageName { get { return Get("ECUPageName"); } }
		internal static string ECUSupervision { get { return Get("ECUSupervision"); } }
		internal static string EnableColumn { get { return Get("EnableColumn"); } }
		internal static string EnableConv { get { return Get("EnableConv"); } }
		internal static string EnableConvDescription { get { return Get("EnableConvDescription"); } }
		internal static string ErrorEmptyText { get { return Get("ErrorEmptyText"); } }
		/// <summary>
		/// Returned by CustomPGModel when a group's length is below 1 or above 1785 bytes, e.g. for
		/// a length of 0 or 1786.
		/// </summary>
		internal static string ErrorLength { get { return Get("ErrorLength"); } }
		internal static string ErrorNoDoubleValue { get { return Get("ErrorNoDoubleValue"); } }
		/// <summary>
		/// Returned by CustomPGModel when the group's name is null or empty; it is the first error
		/// checked, so it hides the others in Error.
		/// </summary>
		internal static string ErrorNoName { get { return Get("ErrorNoName"); } }
		/// <summary>
		/// Returned by CustomPGModel when the PDU format is below 240 and the PDU specific byte is
		/// not 0, e.g. for PGN 0xEF12, whose PDU format 0xEF is 239 and whose PDU specific byte is
		/// 0x12.
		/// </summary>
		internal static string ErrorPDUSpecific { get { return Get("ErrorPDUSpecific"); } }
		/// <summary>
		/// Returned by CustomPGModel when the priority is above 7, e.g. for 8.
		/// </summary>
		internal static string ErrorPriority { get { return Get("ErrorPriority"); } }
		internal static string Float { get { return Get("Float"); } }
		internal static string GeneralCategory { get { return Get("GeneralCategory"); } }
		internal static string IECDataType { get { return Get("IECDataType"); } }
		internal static string IECDataTypeDescription { get { return Get("IECDataTypeDescription"); } }
		internal static string IndustryGroup0 { get { return Get("IndustryGroup0"); } }
		internal static string IndustryGroup1 { get { return Get("IndustryGroup1"); } }
		internal static string IndustryGroup2 { get { return Get("IndustryGroup2"); } }
		internal static string IndustryGroup3 { get { return Get("IndustryGroup3"); } }
		internal static string IndustryGroup4 { get { return Get("IndustryGroup4"); } }
		internal static string IndustryGroup5 { get { return Get("IndustryGroup5"); } }
		internal static string IndustryGroup67 { get { return Get("IndustryGroup67"); } }
		internal static string Length { get { return Get("Length"); } }
		internal static string LengthBits { get { return Get("LengthBits"); } }
		internal static string LifeTime { get { return Get("LifeTime"); } }
		internal static string LocalDevice { get { return Get("LocalDevice"); } }
		internal static string MaxValue { get { return Get("MaxValue"); } }
		internal static string MaxValueDescription { get { return Get("MaxValueDescription"); } }
		internal static string MinValue { get { return Get("MinValue"); } }
		internal static string MinValueDescription { get { return Get("MinValueDescription"); } }
		internal static string Name { get { return Get("Name"); } }
		internal static string Offset { get { return Get("Offset"); } }
		internal static string OffsetDescription { get { return Get("OffsetDescription"); } }
		internal static string PGN { get { return Get("PGN"); } }
		internal static string PGNSPNColumn { get { return Get("PGNSPNColumn"); } }
		internal static string PGTypeColumn { get { return Get("PGTypeColumn"); } }
		internal static string Peer2Peer { get { return Get("Peer2Peer"); } }
		internal static string PreferredAddress { get { return Get("PreferredAddress"); } }
		internal static string Priority { get { return Get("Priority"); } }
		internal static string SPN { get { return Get("SPN"); } }
		internal static string SPNDescription { get { return Get("SPNDescription"); } }
		internal static string Scaling { get { return Get("Scaling"); } }
		internal static string ScalingDescription { get { return Get("ScalingDescription"); } }
		internal static string SignalNameDescription { get { return Get("SignalNameDescription"); } }
		internal static string Signed { get { return Get("Signed"); } }
		/// <summary>
		/// Like the rest, read afresh on every access, so a caller that stores the returned text
		/// keeps the language that was current when it read it.
		/// </summary>
		internal static string TransmissionCategory { get { return Get("TransmissionCategory"); } }
		internal static string TransmissionMode { get { return Get("TransmissionMode"); } }
		internal static string TransmissionModeCoS { get { return Get("TransmissionModeCoS"); } }
		internal static string TransmissionModeCyclic { get { return Get("TransmissionModeCyclic"); } }
		internal static string TransmissionModeOnRequest { get { return Get("TransmissionModeOnRequest"); } }
		internal static string TransmissionModeTriggered { get { return Get("TransmissionModeTriggered"); } }
		internal static string Unit { get { return Get("Unit"); } }
		internal static string UnitDescription { get { return Get("UnitDescription"); } }
		internal static string Unsigned { get { return Get("Unsigned"); } }
	}
}
