/*
 * Numeric codes for the visualization protocol: command group and command numbers, error codes,
 * event tags, reserved client ids, and the tag numbers used within each command. Each enum has an
 * explicit ushort or uint base type.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	internal enum CommandGroup : ushort
	{
		Visualization		= 4,
		/// <summary>
		/// 132 is the 4 of Visualization with bit 0x80 set.
		/// </summary>
		VisualizationResp	= 132
	}

	internal enum VisualizationCommands : ushort
	{
		RegisterVisuClient	= 1,
		RemoveVisuClient	= 2,
		GetClientId			= 3,
		GetPaintData		= 4,
		IsValidClientID		= 5
	}

	internal enum Error
	{
		Ok					= 0,
		Failed				= 1,
		Parameter			= 2,
		NotInitialized		= 3,
		Pending				= 10,
		InvalidId			= 13
	}

	public enum EventTags : uint
	{
		Nothing							= 0x00000000,
		Monitoring						= 0x00000001,
		MouseDown						= 0x00000002,
		MouseUp							= 0x00000004,
		MouseDblClk						= 0x00000008,
		MouseMove						= 0x00000010,
		KeyDown							= 0x00000080,
		KeyUp							= 0x00000100,
		/// <summary>
		/// EventTags is not a flags enum, and its values overlap: Char 0x101 contains the bits of
		/// KeyUp 0x100 and Monitoring 0x1, so compare tags for equality rather than testing bits.
		/// </summary>
		Char							= 0x00000101,
		EditboxReturn					= 0x00000200,
		InvalidateTooltip				= 0x00000201,
		Invalidate						= 0x00100000,
		SetClientSize					= 0x00000204,
		CallNativeContolMethodResult	= 0x00000203
	}

	internal enum ExternalClientIds : uint
	{
		InvalidId			= 0xFFFFFFFF,
		UpdateInterval		= 0xFFFFFFFE,
		InvalidApplication	= 0xFFFFFFFD,
		NoMoreMemory		= 0xFFFFFFFC,
		ErrorRangeStart		= 0xB0000000
	}

	internal enum IecClientIds : ushort
	{
		UnsetId		= 0xFFFE,
		InvalidId	= 0xFFFF
	}

	internal enum GetClientIdResults : ushort
	{
		Succeeded,
		NotYetSet,
		Failed,
		InvalidExternId
	}

	internal enum GetClientIdTags : uint
	{
		ExternalId = 3
	}

	internal enum GetPaintDataTags : uint
	{
		/// <summary>
		/// Several names share a value, such as StartAnswer and AdditionalEventData at 2, so
		/// converting a value back to a name can give either.
		/// </summary>
		GetPaintData			= 132,
		EventDescription		= 1,
		AdditionalEventData		= 2,
		OptionalInvalidRect		= 3,
		Continuation			= 4,
		StartAnswer				= 2,
		DataAnswer				= 3,
		EndAnswer				= 4,
		ErrorReturn				= 1
	}

	internal enum IsValidClientIDTags : uint
	{
		Tag = 5
	}

	internal enum RegisterVisuClientTags : uint
	{
		ApplName = 1
	}

	internal enum RemoveClientTags : uint
	{
		ExternId = 2
	}

	public enum ResultFlags : uint
	{
		Commit	= 0x00000001,
		Escape	= 0x00000002
	}

	public enum SetClientSizeFlags : uint
	{
		Nothing					= 0x00000000,
		SET_CLIENT_DISPLAY_SIZE	= 0x00000001
	}
}
