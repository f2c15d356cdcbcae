/*
 * Collects the Guids the editor uses to name commands and to request components, for example
 * through ComponentManager.CreateInstance in Common. Each value is a static readonly field,
 * because Guid cannot be const, so all are built once when the type is first used. A malformed
 * string here would make the first access to any member fail with TypeInitializationException.
 * Values are written either as strings, with or without braces and in either letter case, or with
 * the numeric constructor; both forms give equal Guid values.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Abstract with a protected constructor, so the type serves only as a holder for its static
  /// fields and cannot be created directly.
  /// </summary>
  internal abstract class Guids
  {
    protected Guids() {}

    #region Standard actions.

    /// <summary>
    /// Identifiers for the standard edit actions. Comparison is by Guid value, so braces and
    /// lower-case hex in the strings do not matter.
    /// </summary>
    public static readonly Guid EditUndo					= new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
    public static readonly Guid EditRedo					= new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

    public static readonly Guid EditCut						= new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
    public static readonly Guid EditCopy					= new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
    public static readonly Guid EditPaste					= new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
    public static readonly Guid EditDelete				= new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
    public static readonly Guid EditSelectAll			= new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

    #endregion

    #region Various other guids:

    /// <summary>
    /// Numeric form: one int, two shorts, then eight bytes. A literal with fewer digits, such as
    /// 0x752, is the same as 0x0752.
    /// </summary>
    public static readonly Guid PropertyModel	= new Guid(0x17bf6225, 0x752, 0x49f2, 0xab, 0x48, 0xdf, 0xd7, 0x20, 0x3e, 0x25, 0xbc);
    public static readonly Guid ProjectInfoObject	= new Guid(0x11c0fc3a, 0x9bcf, 0x4dd8, 0xac, 0x38, 0xef, 0xb9, 0x33, 0x63, 0xe5, 0x21);
    /// <summary>
    /// 0x9f6e846 has seven hex digits and equals 0x09f6e846.
    /// </summary>
    public static readonly Guid BinaryArchiveWriter	= new Guid(0x9f6e846, 0x4a4c, 0x42b7, 0xa1, 0x8a, 0xfc, 0x6b, 0x59, 0x10, 0x81, 0xd8);
    public static readonly Guid BinaryArchiveReader	= new Guid(0xfc219efa, 0xad09, 0x425e, 0x9f, 0x61, 0xdd, 0x7d, 0x29, 0x12, 0x45, 0xd0);
    public static readonly Guid ToolboxViewFactory				= new Guid(0x1C243B97, 0x28C7, 0x494b, 0xBF, 0x6C, 0x4b, 0x15, 0x83, 0x42, 0xFA, 0x86);
    public static readonly Guid PropertyViewFactory				= new Guid(0x458169A4, 0x3ABD, 0x4340, 0xAB, 0x70, 0x8B, 0x75, 0x49, 0x6D, 0x76, 0xAA);

    //IECTextEditor View
    public static readonly Guid IECTextEditor							= new Guid(0x92EABB95, 0x1C9A, 0x4b26, 0x90, 0x12, 0x3D, 0x9E, 0x8A, 0x47, 0x0B, 0xE5);
   
    /// <summary>
    /// Requested by Common.CreateSourcePosition. Its result is then cast to the numbered
    /// IVisualSourcePosition interfaces.
    /// </summary>
    public static readonly Guid VisualSourcePosition									= new Guid("{9396B9A4-7FBE-41C6-A8AA-ACA7F0FDC04F}");
    /// <summary>
    /// Common.GetQualifiedName requests VisualObjectSearchAlgorithms below, not these Old-prefixed
    /// identifiers.
    /// </summary>
    public static readonly Guid OldVisualObjectSearchAlgorithms							= new Guid(0xd94606df, 0x6b19, 0x45c3, 0xaa, 0x6e, 0x4f, 0x55, 0x14, 0x17, 0xdd, 0xc);
    public static readonly Guid OldCachingVisualObjectSearchAlgorithms							= new Guid(0xe5d9579d, 0xf504, 0x427e, 0xb3, 0x79, 0x68, 0xf2, 0x68, 0x5f, 0x20, 0xe2);
	/// <summary>
	/// Written without braces; it parses the same as the braced strings.
	/// </summary>
	public static readonly Guid VisualObjectSearchAlgorithms						= new Guid("A27D413D-C3A5-4A98-8CD6-CAD2D059DA44");
	public static readonly Guid CachingVisualObjectSearchAlgorithms						= new Guid("BDF35711-9D78-4929-A9B3-FBEA729D6915");

		
    public static readonly Guid CommandReaderUtlitiy									= new Guid("{1FE8715E-840B-44A3-A057-EA1CF1969F79}");  
    public static readonly Guid VisualElementPainter	    = new Guid("{417E3EB5-BBB3-410a-82BD-3FB019091184}");
    public static readonly Guid SingleLineIECTextEditor = new Guid(0xcaa263f7, 0x7301, 0x49c4, 0x87, 0x77, 0x36, 0xd1, 0x30, 0x0a, 0xfb, 0xb5);
    public static readonly Guid ImagePoolSearcher       = new Guid(0x9FA073FA, 0x1519, 0x4c3e, 0x96, 0x95, 0x62, 0x47, 0x12, 0xFC, 0x4C, 0x88);
    public static readonly Guid ImagePoolInputAssistantHelper       = new Guid("1BA3A6F6-3831-4FEA-8B62-1610BA6FB0C2");

    public static readonly Guid VisualInterfaceVariablesService			= new Guid("45B724B3-D433-4D3D-BD0D-71042292ED0B");
    public static readonly Guid FlatVisualElemList = new Guid("{E9944537-8140-42d4-AEA4-CE359EE646D6}");
	public static readonly Guid TextPropertiesService = new Guid("{EE8E55F8-7453-465a-91B1-D65E9D19FA43}");
    #endregion

	#region Objects

    /// <summary>
    /// Requested by Common.VisualizationIECFactory.
    /// </summary>
    public static readonly Guid VisualizationIecImplementation = new Guid("{2D9B075C-3559-46f3-A808-85B34D288459}");

    public static readonly Guid VisualElemListNodeItemFactory = new Guid("{35B39768-8F53-45ad-9733-C3B111F8ECE0}");
    public static readonly Guid HotkeysNameChecker = new Guid("{74BA1014-AC96-4c3a-A2D6-96EE1B1B32CF}");
    public static readonly Guid VisualInformationService = new Guid("7124FF99-556F-4800-8928-EDE4382006C8");
    public static readonly Guid VisuGeneratedMessageManager = new Guid("C1B63568-C6DC-4256-8A7B-10553E13585D");
    public static readonly Guid VisuGeneratedOnlineManager = new Guid("{273BA86B-9D3D-4b17-AD3B-7B5EDB45B102}");
    public static readonly Guid VisualizationCollector = new Guid("09191FF4-5789-4796-B0CC-722E42482299");
    public static readonly Guid VisuGeneratedVisualizationData = new Guid("{E5935BCE-6235-4547-B20C-888FB52A8F24}");
    public static readonly Guid VisuGeneratedOnlineVarRefCreateArgumentsFactory = new Guid("{1E9011EE-880F-4362-81A5-3A06F7AF69B4}");
	public static readonly Guid InitializeAssignmentsCollector = new Guid("{26E9EA20-C60C-48e2-911D-9D80F5490348}");
	public static readonly Guid VisualPropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");
	public static readonly Guid VisualizationInstantiation = new Guid("{7AE54BE6-CD78-4286-9CBD-383353F06682}");
	/// <summary>
	/// Requested by Common.StyleUtilities, which returns null if the created object lacks
	/// IStyleUtilities.
	/// </summary>
	public static readonly Guid StyleUtilities = new Guid("{7E7C31CB-C794-49bf-9B2C-A600D0E832E8}");

	#endregion
    /// <summary>
    /// Because Guids itself is internal, these internal fields and the public ones reach exactly
    /// the same code, the containing assembly.
    /// </summary>
    internal static readonly Guid TREND_RECORDING_MANAGER = new Guid(0x49395b8d, 0x29d2, 0x40db, 0xa6, 0x55, 0xea, 0xe6, 0xa5, 0x62, 0x76, 0x11);
    internal static readonly Guid TREND_RECORDING = new Guid(0xabf325da, 0xedef, 0x4010, 0x9b, 0x49, 0x0d, 0xe4, 0xec, 0x1b, 0xb6, 0x53);

    internal static readonly Guid TRACE_MGR_PACKET = new Guid(0xfee3662d, 0x4a4f, 0x4476, 0xa6, 0x6f, 0xbb, 0xab, 0x47, 0x23, 0xd8, 0x27);

    internal static readonly Guid STORAGE_SIZE_LIMIT = new Guid(0x852d9f11, 0x9705, 0x4f18, 0xa8, 0xb2, 0x25, 0x05, 0xaf, 0xbd, 0x9b, 0xf1);

    internal static readonly Guid TRACE_CONFIG_DIALOG = new Guid(0x1243f3ea, 0x108c, 0x458f, 0xb4, 0x26, 0x2f, 0xd6, 0x49, 0x58, 0x71, 0x8d);
    /// <summary>
    /// String form without braces, mixed among numeric-form neighbours; both forms are equivalent.
    /// </summary>
    internal static readonly Guid NAME_GUID_OBJECT = new Guid("289D3E01-52C3-479d-B6DD-583809FA4592");
    internal static readonly Guid TASK_CONFIG_UTILITIES = new Guid(0x2e14c805, 0x0529, 0x4776, 0xa9, 0x6f, 0xec, 0x74, 0x46, 0x11, 0x3c, 0xb4);
    internal static readonly Guid OBJECT_MANAGER_UTILITIES = new Guid(0x41892AE0, 0x6612, 0x4007, 0x99, 0x31, 0xdd, 0x54, 0x40, 0x13, 0x76, 0x5f);

    internal static readonly Guid TABLE_ELEMENT_DATA_ARRAY_UPDATER = new Guid(0x7CC6AC06, 0xA9C0, 0x4224, 0xAA, 0x73, 0x90, 0xDF, 0x22, 0xA8, 0x5D, 0x18);
    internal static readonly Guid GENERIC_TABLE_ELEMENT_DATA_ARRAY_UPDATER = new Guid("C8EF9CDB-E204-4382-AAAD-687D97488A83");

    internal static readonly Guid VisuNavigatorControl = new Guid("{5E1693DA-81D9-4633-A0F4-0561923CD6C5}");
    internal static readonly Guid StructuredViewDevices = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
    internal static readonly Guid StructuredViewPous    = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

    internal static readonly Guid NodeItemFactory = new Guid("2464F36C-FAA7-4680-AB6D-44DA67CA9035");

    // AccessRights Guids
    public static readonly Guid InputHelperAccessRightsDialog = new Guid("A73CC1AF-193D-4757-815E-01562EF43E94");
    public static readonly Guid OptionHelperAccessRightHierarchy = new Guid("C796178B-2B9F-47D2-AD29-0A5CDFC2AD1A");

	internal static readonly Guid TokenBasedReplacer = new Guid("5AD43649-7A58-4136-9D10-E30374E5B9C5");
	internal static readonly Guid LanguageManager = new Guid("{50EEA1A7-0A78-4893-910D-52DFFBA94ED6}");
	/// <summary>
	/// 0x798 in the first short position is 0x0798.
	/// </summary>
	internal static readonly Guid HotkeyAccessInfo = new Guid(0xA3B6B8FE, 0x798, 0x47B4, 0x87, 0xEC, 0x1B, 0x2A, 0xF4, 0x44, 0xEB, 0x76);


	#region Diff snippets
	/// <summary>
	/// Identifiers related to showing differences.
	/// </summary>
	internal static readonly Guid DiffModificationsTable = new Guid("4F50D56B-3093-4C7B-840B-5A0F4C5AC66E");
	internal static readonly Guid DiffListModificationAlgorithm = new Guid(0x86434326, 0xe182, 0x4aca, 0x91, 0x53, 0xbe, 0x64, 0x73, 0x40, 0x4a, 0x00);
	internal static readonly Guid InputActionsFromHotkeysDiffSnippetProvider = new Guid("{3DFD2224-8690-4496-B5F4-764241F03952}");
	internal static readonly Guid GenericDiffViewer = new Guid("4AB31B8F-5888-43B3-AE11-04940ADFB1AA");
	#endregion
  }
}
