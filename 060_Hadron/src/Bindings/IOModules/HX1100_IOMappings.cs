/*
 * Declares attribute-only bindings for the 074B HX1100 device on connector Pelrito.WHSB. The first
 * class is an empty subclass of IOMappingAbstract that declares four digital-input channels. The
 * second class holds 65 exportable properties: 32 bools on parameter id 1627394064, 32 bools on id
 * 1627394065 and one int on id 1627394066. Each property's ParameterBind pairs one of those ids
 * with a path string. Nothing in this file reads the attributes; the classes only carry metadata
 * and hold values, and the meta object is handed in later through SetDeviceBinding.
 */
using PELTELOR.ElreVia;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.VarDeclObject;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
	#region DataBindings

	/// <summary>
	/// Both classes in this file carry the same DeviceBind and ConnectorBind strings. The mapping
	/// class adds only the channel type and the count 4 through IOMappingBind, and any behavior
	/// comes from IOMappingAbstract.
	/// </summary>
	[DeviceBind("074B HX1100")]
	[IOMappingBind(ChannelType.DigitalInput, 4)]
	[DeviceExportable("HX1100_Mappings", true)]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX1100MappingBinding : IOMappingAbstract { }

	[DeviceBind("074B HX1100")]
	[DeviceExportable("HX1100_Parameters", true)]
	[ConnectorBind("Pelrito.WHSB")]
	public class HX1100ParametersBinding : IDeviceBinding
	{
		#region IParameters

		/// <summary>
		/// The 32 InEvtInput properties share id 1627394064 and differ only in the path, Value/Bit0
		/// through Value/Bit31. The bit number in the path equals the property's two-digit suffix,
		/// e.g. InEvtInput07 pairs with Value/Bit7, so adding or renaming one means keeping both in
		/// step.
		/// </summary>
		[ParameterBind(1627394064, "Value/Bit0")]
		[Exportable]
		public bool InEvtInput00 { get; set; }

		[ParameterBind(1627394064, "Value/Bit1")]
		[Exportable]
		public bool InEvtInput01 { get; set; }

		[ParameterBind(1627394064, "Value/Bit2")]
		[Exportable]
		public bool InEvtInput02 { get; set; }

		[ParameterBind(1627394064, "Value/Bit3")]
		[Exportable]
		public bool InEvtInput03 { get; set; }

		[ParameterBind(1627394064, "Value/Bit4")]
		[Exportable]
		public bool InEvtInput04 { get; set; }

		[ParameterBind(1627394064, "Value/Bit5")]
		[Exportable]
		public bool InEvtInput05 { get; set; }

		[ParameterBind(1627394064, "Value/Bit6")]
		[Exportable]
		public bool InEvtInput06 { get; set; }

		[ParameterBind(1627394064, "Value/Bit7")]
		[Exportable]
		public bool InEvtInput07 { get; set; }

		[ParameterBind(1627394064, "Value/Bit8")]
		[Exportable]
		public bool InEvtInput08 { get; set; }

		[ParameterBind(1627394064, "Value/Bit9")]
		[Exportable]
		public bool InEvtInput09 { get; set; }

		[ParameterBind(1627394064, "Value/Bit10")]
		[Exportable]
		public bool InEvtInput10 { get; set; }

		[ParameterBind(1627394064, "Value/Bit11")]
		[Exportable]
		public bool InEvtInput11 { get; set; }

		[ParameterBind(1627394064, "Value/Bit12")]
		[Exportable]
		public bool InEvtInput12 { get; set; }

		[ParameterBind(1627394064, "Value/Bit13")]
		[Exportable]
		public bool InEvtInput13 { get; set; }

		[ParameterBind(1627394064, "Value/Bit14")]
		[Exportable]
		public bool InEvtInput14 { get; set; }

		[ParameterBind(1627394064, "Value/Bit15")]
		[Exportable]
		public bool InEvtInput15 { get; set; }

		[ParameterBind(1627394064, "Value/Bit16")]
		[Exportable]
		public bool InEvtInput16 { get; set; }

		[ParameterBind(1627394064, "Value/Bit17")]
		[Exportable]
		public bool InEvtInput17 { get; set; }

		[ParameterBind(1627394064, "Value/Bit18")]
		[Exportable]
		public bool InEvtInput18 { get; set; }

		[ParameterBind(1627394064, "Value/Bit19")]
		[Exportable]
		public bool InEvtInput19 { get; set; }

		[ParameterBind(1627394064, "Value/Bit20")]
		[Exportable]
		public bool InEvtInput20 { get; set; }

		[ParameterBind(1627394064, "Value/Bit21")]
		[Exportable]
		public bool InEvtInput21 { get; set; }

		[ParameterBind(1627394064, "Value/Bit22")]
		[Exportable]
		public bool InEvtInput22 { get; set; }

		[ParameterBind(1627394064, "Value/Bit23")]
		[Exportable]
		public bool InEvtInput23 { get; set; }

		[ParameterBind(1627394064, "Value/Bit24")]
		[Exportable]
		public bool InEvtInput24 { get; set; }

		[ParameterBind(1627394064, "Value/Bit25")]
		[Exportable]
		public bool InEvtInput25 { get; set; }

		[ParameterBind(1627394064, "Value/Bit26")]
		[Exportable]
		public bool InEvtInput26 { get; set; }

		[ParameterBind(1627394064, "Value/Bit27")]
		[Exportable]
		public bool InEvtInput27 { get; set; }

		[ParameterBind(1627394064, "Value/Bit28")]
		[Exportable]
		public bool InEvtInput28 { get; set; }

		[ParameterBind(1627394064, "Value/Bit29")]
		[Exportable]
		public bool InEvtInput29 { get; set; }

		[ParameterBind(1627394064, "Value/Bit30")]
		[Exportable]
		public bool InEvtInput30 { get; set; }

		/// <summary>
		/// Bit31 is the last path on id 1627394064; the next block starts again at Bit0 on the
		/// following id.
		/// </summary>
		[ParameterBind(1627394064, "Value/Bit31")]
		[Exportable]
		public bool InEvtInput31 { get; set; }

		/// <summary>
		/// The InFltInput block repeats the same 32-path layout on id 1627394065, e.g. InFltInput15
		/// pairs with Value/Bit15 of this id; the paths match the InEvtInput block but the id keeps
		/// the two blocks apart.
		/// </summary>
		[ParameterBind(1627394065, "Value/Bit0")]
		[Exportable]
		public bool InFltInput00 { get; set; }

		[ParameterBind(1627394065, "Value/Bit1")]
		[Exportable]
		public bool InFltInput01 { get; set; }

		[ParameterBind(1627394065, "Value/Bit2")]
		[Exportable]
		public bool InFltInput02 { get; set; }

		[ParameterBind(1627394065, "Value/Bit3")]
		[Exportable]
		public bool InFltInput03 { get; set; }

		[ParameterBind(1627394065, "Value/Bit4")]
		[Exportable]
		public bool InFltInput04 { get; set; }

		[ParameterBind(1627394065, "Value/Bit5")]
		[Exportable]
		public bool InFltInput05 { get; set; }

		[ParameterBind(1627394065, "Value/Bit6")]
		[Exportable]
		public bool InFltInput06 { get; set; }

		[ParameterBind(1627394065, "Value/Bit7")]
		[Exportable]
		public bool InFltInput07 { get; set; }

		[ParameterBind(1627394065, "Value/Bit8")]
		[Exportable]
		public bool InFltInput08 { get; set; }

		[ParameterBind(1627394065, "Value/Bit9")]
		[Exportable]
		public bool InFltInput09 { get; set; }

		[ParameterBind(1627394065, "Value/Bit10")]
		[Exportable]
		public bool InFltInput10 { get; set; }

		[ParameterBind(1627394065, "Value/Bit11")]
		[Exportable]
		public bool InFltInput11 { get; set; }

		[ParameterBind(1627394065, "Value/Bit12")]
		[Exportable]
		public bool InFltInput12 { get; set; }

		[ParameterBind(1627394065, "Value/Bit13")]
		[Exportable]
		public bool InFltInput13 { get; set; }

		[ParameterBind(1627394065, "Value/Bit14")]
		[Exportable]
		public bool InFltInput14 { get; set; }

		[ParameterBind(1627394065, "Value/Bit15")]
		[Exportable]
		public bool InFltInput15 { get; set; }

		[ParameterBind(1627394065, "Value/Bit16")]
		[Exportable]
		public bool InFltInput16 { get; set; }

		[ParameterBind(1627394065, "Value/Bit17")]
		[Exportable]
		public bool InFltInput17 { get; set; }

		[ParameterBind(1627394065, "Value/Bit18")]
		[Exportable]
		public bool InFltInput18 { get; set; }

		[ParameterBind(1627394065, "Value/Bit19")]
		[Exportable]
		public bool InFltInput19 { get; set; }

		[ParameterBind(1627394065, "Value/Bit20")]
		[Exportable]
		public bool InFltInput20 { get; set; }

		[ParameterBind(1627394065, "Value/Bit21")]
		[Exportable]
		public bool InFltInput21 { get; set; }

		[ParameterBind(1627394065, "Value/Bit22")]
		[Exportable]
		public bool InFltInput22 { get; set; }

		[ParameterBind(1627394065, "Value/Bit23")]
		[Exportable]
		public bool InFltInput23 { get; set; }

		[ParameterBind(1627394065, "Value/Bit24")]
		[Exportable]
		public bool InFltInput24 { get; set; }

		[ParameterBind(1627394065, "Value/Bit25")]
		[Exportable]
		public bool InFltInput25 { get; set; }

		[ParameterBind(1627394065, "Value/Bit26")]
		[Exportable]
		public bool InFltInput26 { get; set; }

		[ParameterBind(1627394065, "Value/Bit27")]
		[Exportable]
		public bool InFltInput27 { get; set; }

		[ParameterBind(1627394065, "Value/Bit28")]
		[Exportable]
		public bool InFltInput28 { get; set; }

		[ParameterBind(1627394065, "Value/Bit29")]
		[Exportable]
		public bool InFltInput29 { get; set; }

		[ParameterBind(1627394065, "Value/Bit30")]
		[Exportable]
		public bool InFltInput30 { get; set; }

		[ParameterBind(1627394065, "Value/Bit31")]
		[Exportable]
		public bool InFltInput31 { get; set; }

		/// <summary>
		/// Binds the whole Value path of id 1627394066 to an int, so this is the only non-bool
		/// property and the only one whose path names no Bit.
		/// </summary>
		[ParameterBind(1627394066, "Value")]
		[Exportable]
		public int InFltTimeConstValue { get; set; }

		#endregion

		#region IDeviceBinding Members

		/// <summary>
		/// Public get and private set mean SetDeviceBinding is the only way to assign it, and it
		/// stays null until that method has run.
		/// </summary>
		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Stores the given meta object as it is, with no null check, and replaces any earlier
		/// value on a repeated call; none of the bound properties are touched.
		/// </summary>
		public void SetDeviceBinding(IMetaObject metaObject)
		{
			MetaObject = metaObject;
		}
		#endregion
	}
	#endregion
}
