/*
 * Turns parsed GSDML profile data into builder types and values, and works out which modules or
 * submodules each slot or subslot may hold. LegacyTypeFactory creates a module struct type with
 * one virtual-submodule struct per submodule item, each holding parameter record data components;
 * CreateSubmoduleValues then builds the matching value tree under the same names.
 * CreateModuleType2 instead names types by their record-length layout, so modules and submodules
 * with equal layouts share one type. SlotManager and SubslotManager read slot lists from a device
 * access point or module item and return one config per physical slot, marked fixed or listing
 * allowed and used modules. StructBuilderHelper adds struct components whose text references are
 * prefixed with the struct name.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// Builds types and values for a module's virtual submodules from a list of GsdSubmodule
	/// entries; the builder and text factory passed in are shared with every TypeFactory and
	/// ValueFactory it creates.
	/// </summary>
	internal class LegacyTypeFactory
	{
		private IBuilder2 builder;
		private StringRefFactory textFactory;
		private ISO15745Profile gsd;

		internal LegacyTypeFactory(ISO15745Profile gsd, IBuilder2 builder, StringRefFactory textFactory)
		{
			this.gsd = gsd;
			this.builder = builder;
			this.textFactory = textFactory;
		}
		
		/// <summary>
		/// Only the identifier and value reach the shared text factory; the language argument is
		/// not passed on.
		/// </summary>
		private IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return textFactory.CreateStringRef(stIdentifier, stValue);
		}
		
		private IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			return textFactory.GetStringRef(stIdentifier, stValue);
		}
		
		/// <summary>
		/// The result is TModuleParameter, an underscore, then the device ID that GsdmlUtil derives
		/// from the profile and module item.
		/// </summary>
		internal string CreateModuleTypeName(ObjectT moduleItem)
		{
			string deviceID = GsdmlUtil.CreateDevdescDeviceID(gsd, moduleItem);
			return Types.TModuleParameter + "_" + deviceID;
		}
		
		
		/// <summary>
		/// Submodules with a null submoduleItem are skipped. For each remaining one, a submodule
		/// struct is created and added to the module as VirtualSubmoduleN, and each of its records
		/// becomes a RecordDataItemN component typed by record length.
		/// </summary>
		internal void CreateModuleType(string moduleParameterTypeName, List<GsdSubmodule> gsdSubmodules)
		{
			TypeFactory typeFactory = new TypeFactory(builder, textFactory);
			IBuilderStructType moduleType = typeFactory.CreateModuleType(moduleParameterTypeName);
			// Counts only submodules that are kept, so names stay dense: items [A, null, B] give
			// VirtualSubmodule0 and VirtualSubmodule1. CreateSubmoduleValues counts the same way,
			// so its element names match these components.
			int numberSubmoduleType = 0;
			for (int submoduleIndex = 0; submoduleIndex < gsdSubmodules.Count; submoduleIndex++)
			{
				GsdSubmodule gsdSubmodule = gsdSubmodules[submoduleIndex];
				ModuleItemT moduleItem = gsdSubmodule.submoduleItem;
				int subslotNumber = gsdSubmodule.subslotNumber;
				if (gsdSubmodule.submoduleItem != null)
				{
					string typeName = CreateSubmoduleTypeName(moduleParameterTypeName, numberSubmoduleType);
					IBuilderStructType virtualSubmoduleType = typeFactory.CreateSubmoduleType(typeName);
					string name = "VirtualSubmodule" + numberSubmoduleType;
					IBuilderStringRef stringRef = GetStringRef("", name, name);
					moduleType.AddComponent(name, typeName, null, stringRef);
					for (int n = 0; n < gsdSubmodule.recordData.Count; n++)
					{
						// The cast throws InvalidCastException if a recordData entry is not a
						// GsdRecordData.
						GsdRecordData gsdRecordData = (GsdRecordData)gsdSubmodule.recordData[n];
						string recordDataTypeName = Types.TParameterRecordData + gsdRecordData.length;
						// The record type name is TParameterRecordData followed by the byte
						// length, so records of equal length share one type.
						typeFactory.CreateRecordDataType(gsdRecordData.length);
						string recordName = "RecordDataItem" + n.ToString();
						IBuilderStringRef recordStringRef = GetStringRef("", recordName, recordName);
						virtualSubmoduleType.AddComponent(recordName, recordDataTypeName, null, recordStringRef);
					}
					numberSubmoduleType++;
				}
			}
		}
		
		/// <summary>
		/// Returns a type name that encodes the layout rather than the device. Each kept submodule
		/// adds "V" plus "R" and its length for every record. Two submodules, the first with
		/// records of length 4 and 8 and the second with none, give TModuleParameter + "_MVR4R8V".
		/// The caller must use the returned name, because no other name is created.
		/// </summary>
		internal string CreateModuleType2(List<GsdSubmodule> gsdSubmodules)
		{
			Dictionary<GsdSubmodule, string> cacheNames = new Dictionary<GsdSubmodule, string>();
			string moduleTypeKey = Types.TModuleParameter + "_M";
			foreach (GsdSubmodule submodule in gsdSubmodules)
			{
				if (submodule.submoduleItem != null)
				{
					string name = "V";
					foreach (var record in submodule.recordData)
						name += "R" + record.length;

					// Keeps each submodule's signature so the second pass can name its shared
					// submodule type without rebuilding the string.
					cacheNames[submodule] = name;
					moduleTypeKey += name;
				}
			}
			
			TypeFactory typeFactory = new TypeFactory(builder, textFactory);
			// A module with the same layout already registered is reused as-is. No component or
			// submodule type is added in that case.
			if (!builder.ContainsTypeName(moduleTypeKey))
			{
				IBuilderStructType moduleType = typeFactory.CreateModuleType(moduleTypeKey);
				int numberSubmoduleType = 0;
				foreach (GsdSubmodule submodule in gsdSubmodules)
				{
					int subslotNumber = submodule.subslotNumber;
					if (submodule.submoduleItem != null)
					{
						// The submodule type is named by its own signature, for example
						// TVirtualSubmodule + "_VR4R8", so equal submodules across different
						// modules share it.
						string subtypeName = Types.TVirtualSubmodule + "_" + cacheNames[submodule];
						// Record components are added only when the shared submodule type is
						// created. The module still gets its VirtualSubmoduleN component either
						// way.
						if (!builder.ContainsTypeName(subtypeName))
						{
							IBuilderStructType virtualSubmoduleType = typeFactory.CreateSubmoduleType(subtypeName);
							for (int n = 0; n < submodule.recordData.Count; n++)
							{
								GsdRecordData gsdRecordData = (GsdRecordData)submodule.recordData[n];
								string recordDataTypeName = Types.TParameterRecordData + gsdRecordData.length;
								typeFactory.CreateRecordDataType(gsdRecordData.length);
								string recordName = "RecordDataItem" + n.ToString();
								IBuilderStringRef recordStringRef = GetStringRef("", recordName, recordName);
								virtualSubmoduleType.AddComponent(recordName, recordDataTypeName, null, recordStringRef);
							}
						}
						string name = "VirtualSubmodule" + numberSubmoduleType;
						IBuilderStringRef stringRef = GetStringRef("", name, name);
						moduleType.AddComponent(name, subtypeName, null, stringRef);
						numberSubmoduleType++;
					}
				}
			}

			return moduleTypeKey;
		}
		
		private static string CreateSubmoduleTypeName(string moduleParameterTypeName, int submoduleCounter)
		{
			string name = moduleParameterTypeName + "_VirtualSubmodule" + submoduleCounter;
			return name;
		}
		
		
		/// <summary>
		/// Adds to moduleValue one VirtualSubmoduleN value per kept submodule, each holding
		/// RecordDataItemN values, and returns the same moduleValue. Type names come from
		/// CreateSubmoduleTypeName, so they match the types from CreateModuleType and not those
		/// from CreateModuleType2. Callers should pass the same moduleParameterTypeName and list
		/// they gave CreateModuleType.
		/// </summary>
		internal IBuilderValueType CreateSubmoduleValues(string moduleParameterTypeName, IBuilderValueType moduleValue, List<GsdSubmodule> gsdSubmodules)
		{
			ValueFactory valueFactory = new ValueFactory(builder);
			int subSubmoduleValue = 0;
			for (int submoduleIndex = 0; submoduleIndex < gsdSubmodules.Count; submoduleIndex++)
			{
				GsdSubmodule gsdSubmodule = gsdSubmodules[submoduleIndex];
				ModuleItemT moduleItem = gsdSubmodule.submoduleItem;
				int subslotNumber = gsdSubmodule.subslotNumber;
				if (gsdSubmodule.submoduleItem != null)
				{
					string typeName = CreateSubmoduleTypeName(moduleParameterTypeName, subSubmoduleValue);
					string name = "VirtualSubmodule" + subSubmoduleValue;
					IBuilderValueType submoduleValue = valueFactory.CreateSubmoduleValue(typeName, gsdSubmodule);

					for (int n = 0; n < gsdSubmodule.recordData.Count; n++)
					{
						GsdRecordData gsdRecordData = (GsdRecordData)gsdSubmodule.recordData[n];

						string recordDataTypeName = Types.TParameterRecordData + gsdRecordData.length;
						string recordName = "RecordDataItem" + n.ToString();
						IBuilderValueType recordDataValue = valueFactory.CreateRecordDataValue(gsdRecordData);
						submoduleValue.AddElementValue(recordName, recordDataValue);
					}
					moduleValue.AddElementValue(name, submoduleValue);
					subSubmoduleValue++;
				}
			}
			return moduleValue;		
		}
	}
	
	
	
	/// <summary>
	/// Wraps one builder struct type so each added component also gets a text reference whose
	/// identifier is Prefix plus the component name and whose text is the bare name.
	/// </summary>
	internal class StructBuilderHelper
	{
		private IBuilder2 _builder;
		private IBuilderStructType _structType;
		
		/// <summary>
		/// Create sets this to the struct name plus a dot, so component "Speed" in struct "Drive"
		/// gets text identifier "Drive.Speed".
		/// </summary>
		public string Prefix
		{
			get { return _prefix; }
			set { _prefix = value; }
		}
		private string _prefix = string.Empty;
		
		public StructBuilderHelper(IBuilder2 builder, IBuilderStructType structType)
		{
			_builder = builder;
			_structType = structType;
		}
		
		internal IBuilderComponent AddComponent(string name, string type)
		{
			_builder.AddStringRef("", Prefix + name, name);
			// The cast picks the IBuilderValueType overload; a bare null would be ambiguous among
			// the IConvertible, string and IBuilderValueType overloads.
			return AddComponent(name, type, (IBuilderValueType)null);
		}
		
		/// <summary>
		/// Always creates a value of the component type. A default is set only for a non-null value
		/// and is written with ToString, so 5 becomes "5".
		/// </summary>
		internal IBuilderComponent AddComponent(string name, string type, IConvertible defaultValue)
		{
			IBuilderValueType defaultValueType = null;
			defaultValueType = _builder.CreateValueType(type);
			
			if (defaultValue != null)
			{
				defaultValueType.SetDefaultValue(defaultValue.ToString());
			}
			return AddComponent(name, type, defaultValueType);
		}
		
		/// <summary>
		/// Null or empty text gives the component no value at all. Other text is wrapped in single
		/// quotes, so abc becomes 'abc'.
		/// </summary>
		internal IBuilderComponent AddComponent(string name, string type, string defaultValue)
		{
			IBuilderValueType defaultValueType = null;
			
			if (!string.IsNullOrEmpty(defaultValue))
			{
				defaultValueType = _builder.CreateValueType(type);
				defaultValueType.SetDefaultValue("'" + defaultValue + "'");
			}
			
			return AddComponent(name, type, defaultValueType);
		}
		
		/// <summary>
		/// Every other overload ends here, where the text reference is added and the component is
		/// attached to the wrapped struct.
		/// </summary>
		internal IBuilderComponent AddComponent(string name, string type, IBuilderValueType defaultValue)
		{
			IBuilderStringRef stringRef = _builder.AddStringRef("", Prefix + name, name);
			return _structType.AddComponent(name, type, defaultValue, stringRef);
		}
		
		/// <summary>
		/// Registers a new struct type with the builder and returns a helper already set with that
		/// struct's name prefix.
		/// </summary>
		static internal StructBuilderHelper Create(IBuilder2 builder, string structName)
		{
			IBuilderStructType structType = builder.AddStructType(structName);
			return new StructBuilderHelper(builder, structType) { Prefix = structName + "." };
		}
	}

	/// <summary>
	/// Slot settings for one physical subslot: fixed or free, the fixed or used submodule, and the
	/// candidate submodules.
	/// </summary>
	internal class SubslotConfig
	{
		public SlotType slotType;
		public int physicalSlot;
		public SubmoduleItemT fixedModule;
		public SubmoduleItemT usedModule;
		public List<SubmoduleItemT> possibleModules;

		/// <summary>
		/// Two configs match when both candidate lists are null, or when they have the same count
		/// and every entry of this list is found in the other by List.Contains.
		/// </summary>
		internal bool MatchPossibleModules(SubslotConfig config)
		{
			bool thisListIsNull = (this.possibleModules == null);
			bool otherListIsNull = (config.possibleModules == null);

			if (thisListIsNull && otherListIsNull)
				return true;
			// Because the both-null case has already returned, this is true exactly when one list
			// is null and the other is not.
			if ((thisListIsNull && !otherListIsNull) || !thisListIsNull && otherListIsNull != false)
				return false;
			if (this.possibleModules.Count != config.possibleModules.Count)
				return false;

			foreach(var A in this.possibleModules)
			{
				if (!config.possibleModules.Contains(A))
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Module counterpart of SubslotConfig. It compares candidates through a lookup filled by
	/// BuildBuffer instead of scanning the list.
	/// </summary>
	internal class SlotConfig
	{
		public SlotType slotType;
		public int physicalSlot;
		public ModuleItemT fixedModule;
		public ModuleItemT usedModule;
		public List<ModuleItemT> possibleModules;

		/// <summary>
		/// Maps each candidate module to its ID. It stays empty until BuildBuffer runs.
		/// </summary>
		Dictionary<ModuleItemT, string> matchMap = new Dictionary<ModuleItemT, string>();
		/// <summary>
		/// Reads config.matchMap, not config.possibleModules, so the other config must already have
		/// had BuildBuffer called. Otherwise any non-empty list fails to match.
		/// </summary>
		internal bool MatchPossibleModules(SlotConfig config)
		{
			bool thisListIsNull = (this.possibleModules == null);
			bool otherListIsNull = (config.possibleModules == null);

			if (thisListIsNull && otherListIsNull)
				return true;
			if ((thisListIsNull && !otherListIsNull) || !thisListIsNull && otherListIsNull != false)
				return false;
			if (this.possibleModules.Count != config.possibleModules.Count)
				return false;

			foreach (var A in this.possibleModules)
			{
				if (!config.matchMap.ContainsKey(A))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Throws NullReferenceException if possibleModules is null. SlotManager.GetSlotConfig
		/// always sets a list first.
		/// </summary>
		internal void BuildBuffer()
		{
			foreach (var A in this.possibleModules)
			{
				matchMap[A] = A.ID;
			}
		}
	}

	/// <summary>
	/// Finds the possible, fixed and used submodules for each physical subslot of one module item.
	/// </summary>
	internal class SubslotManager
	{
		private ModuleItemT moduleItem;
		private ISO15745Profile gsd;
		private List<int> physicalSubslots;

		public ISO15745Profile Gsd
		{
			get { return gsd; }
		}
		
		public List<int> PhysicalSubslots
		{
			get { return physicalSubslots; }
		}

		public SubslotManager(ModuleItemT moduleItem, ISO15745Profile gsd)
		{
			this.moduleItem = moduleItem;
			this.gsd = gsd;
			// The subslot numbers are sorted ascending, so GetSlotConfig returns configs in
			// subslot order.
			this.physicalSubslots = Helpers.ValueListT_to_Int_List(moduleItem.PhysicalSubslots);
			physicalSubslots.Sort();
		}

		public List<SubslotConfig> GetSlotConfig()
		{
			List<SubslotConfig> slotConfigList = new List<SubslotConfig>();
			foreach (int physicalSubslot in PhysicalSubslots)
			{
				SubslotConfig config = new SubslotConfig();
				config.physicalSlot = physicalSubslot;
				
				// A fixed submodule makes it the only candidate. Allowed and used submodules are
				// then not looked up.
				SubmoduleItemT fixedModule = FindFixedModule(physicalSubslot);
				if (fixedModule != null)
				{
					config.fixedModule = fixedModule;
					config.possibleModules = new List<SubmoduleItemT>();
					config.possibleModules.Add(fixedModule);
					config.slotType = SlotType.Fixed;
				}
				else
				{
					List<SubmoduleItemT> possibleModules = FindAllowedModules(physicalSubslot);
					SubmoduleItemT usedModule = FindUsedModule(physicalSubslot);
					config.possibleModules = possibleModules;
					config.usedModule = usedModule;
					config.slotType = SlotType.Slot;
				}
				
				slotConfigList.Add(config);
			}
			return slotConfigList;
		}
		
		internal SubmoduleItemT FindFixedModule(int slotNr)
		{
			foreach (UseableSubmodulesTSubmoduleItemRef modRef in this.moduleItem.UseableSubmodules)
			{
				// References that do not resolve to a SubmoduleItemT are skipped.
				SubmoduleItemT subModule = this.gsd.GetSubmoduleItem(modRef) as SubmoduleItemT;
				if (subModule != null)
				{
					List<int> allowedInSlots = Helpers.ValueListT_to_Int_List(modRef.FixedInSubslots);
					if (allowedInSlots.Contains(slotNr))
					{
						return subModule;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A reference with no AllowedInSubslots text is allowed in every subslot. The dictionary
		/// keeps one entry per submodule ID, and a later reference with the same ID replaces an
		/// earlier one.
		/// </summary>
		internal List<SubmoduleItemT> FindAllowedModules(int slotNr)
		{
			Dictionary<string, SubmoduleItemT> dict = new Dictionary<string, SubmoduleItemT>();

			foreach (UseableSubmodulesTSubmoduleItemRef modRef in this.moduleItem.UseableSubmodules)
			{
				SubmoduleItemT subModule = this.gsd.GetSubmoduleItem(modRef) as SubmoduleItemT;
				if (subModule != null)
				{
					bool addModuleToList = true;
					if (!string.IsNullOrEmpty(modRef.AllowedInSubslots))
					{
						List<int> allowedInSlots = Helpers.ValueListT_to_Int_List(modRef.AllowedInSubslots);
						addModuleToList = allowedInSlots.Contains(slotNr);
					}
					if (addModuleToList)
						dict[subModule.ID] = subModule;
				}
			}
			return new List<SubmoduleItemT>(dict.Values);
		}
		
		/// <summary>
		/// Returns the first resolved submodule whose UsedInSubslots lists the subslot, or null
		/// when none does.
		/// </summary>
		internal SubmoduleItemT FindUsedModule(int slotNr)
		{
			foreach (UseableSubmodulesTSubmoduleItemRef modRef in this.moduleItem.UseableSubmodules)
			{
				SubmoduleItemT subModule = this.gsd.GetSubmoduleItem(modRef) as SubmoduleItemT;
				if (subModule != null)
				{
					List<int> usedInSlots = Helpers.ValueListT_to_Int_List(modRef.UsedInSubslots);
					if (usedInSlots.Contains(slotNr))
					{
						return subModule;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Parses a module reference's slot lists once, so slot lookups don't parse them again for
	/// every slot.
	/// </summary>
	internal class ModuleRef
	{
		internal string moduleItemTarget;
		internal bool isAllowed;
		internal List<int> allowedInSlots;
		internal List<int> usedInSlots;
		internal List<int> fixedInSlots;

		internal ModuleRef(UseableModulesTModuleItemRef modRef)
		{
			moduleItemTarget = modRef.ModuleItemTarget;
			// An empty AllowedInSlots means no restriction, so FindAllowedModules accepts this
			// module in every slot without checking allowedInSlots.
			isAllowed = string.IsNullOrEmpty(modRef.AllowedInSlots);
			allowedInSlots = Helpers.ValueListT_to_Int_List(modRef.AllowedInSlots);
			usedInSlots = Helpers.ValueListT_to_Int_List(modRef.UsedInSlots);
			fixedInSlots = Helpers.ValueListT_to_Int_List(modRef.FixedInSlots);
		}
	}
	/// <summary>
	/// Finds the possible, fixed and used modules for each physical slot of a device access point,
	/// leaving out the slot the access point itself occupies.
	/// </summary>
	internal class SlotManager
	{
		private DeviceAccessPointItemT dapItem;
		private ISO15745Profile gsd;
		private List<int> physicalSlots;
		private ushort dapSlot;

		List<ModuleRef> moduleRefs = new List<ModuleRef>();

		public ISO15745Profile Gsd
		{
			get { return gsd; }
		}

		public List<int> PhysicalSlots
		{
			get { return physicalSlots; }
		}

		public ushort DapSlot
		{
			get { return dapSlot; }
		}

		public SlotManager(DeviceAccessPointItemT dapItem, ISO15745Profile gsd)
		{
			this.dapItem = dapItem;
			this.gsd = gsd;
			this.physicalSlots = Helpers.ValueListT_to_Int_List(dapItem.PhysicalSlots);
			physicalSlots.Sort();
			// The first value of the access point's FixedInSlots is taken as its own slot and
			// removed from the physical slots. Physical slots [0,1,2,3] with FixedInSlots starting
			// at 0 give configs for slots 1, 2 and 3 only.
			ushort[] temp = Primitives.ReadValueList<ushort>(dapItem.FixedInSlots, part => { return ushort.Parse(part); });
			this.dapSlot = temp[0];
			physicalSlots.Remove(dapSlot);

			// With no usable modules, every slot gets an empty candidate list, a null used module
			// and slot type Slot.
			if (dapItem.UseableModules != null)
			{
				foreach (UseableModulesTModuleItemRef modRef in dapItem.UseableModules)
				{
					ModuleRef moduleRef = new ModuleRef(modRef);
					moduleRefs.Add(moduleRef);
				}
			}
		}

		public List<SlotConfig> GetSlotConfig()
		{
			List<SlotConfig> slotConfigList = new List<SlotConfig>();
			foreach (int slotNr in PhysicalSlots)
			{
				SlotConfig config = new SlotConfig();
				config.physicalSlot = slotNr;

				ModuleItemT fixedModule = FindFixedModule(slotNr);
				if (fixedModule != null)
				{
					config.fixedModule = fixedModule;
					config.possibleModules = new List<ModuleItemT>();
					config.possibleModules.Add(fixedModule);
					config.slotType = SlotType.Fixed;
				}
				else
				{
					List<ModuleItemT> possibleModules = FindAllowedModules(slotNr);
					ModuleItemT usedModule = FindUsedModule(slotNr);
					config.possibleModules = possibleModules;
					config.usedModule = usedModule;
					config.slotType = SlotType.Slot;
				}
				// Fills the lookup that MatchPossibleModules reads on the other config, so every
				// returned config can be compared with any other.
				config.BuildBuffer();

				slotConfigList.Add(config);
			}
			return slotConfigList;
		}

		/// <summary>
		/// Returns the first resolved module whose fixed-slot list contains the slot. Unresolved
		/// targets are skipped.
		/// </summary>
		internal ModuleItemT FindFixedModule(int slotNr)
		{
			foreach(ModuleRef modref in moduleRefs)
			{
				ModuleItemT item = this.gsd.GetModuleItem(modref.moduleItemTarget);
				if (item != null)
				{
					List<int> allowedInSlots = modref.fixedInSlots;
					if (allowedInSlots.Contains(slotNr))
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Deduplicated by module ID, as for submodules. A reference with an empty allowed list
		/// passes without its slot list being checked.
		/// </summary>
		internal List<ModuleItemT> FindAllowedModules(int slotNr)
		{
			Dictionary<string, ModuleItemT> dict = new Dictionary<string, ModuleItemT>();
			foreach (ModuleRef modref in moduleRefs)
			{
				ModuleItemT item = this.gsd.GetModuleItem(modref.moduleItemTarget);
				if (item != null)
				{
					bool addModuleToList = modref.isAllowed;
					if (!addModuleToList)
					{
						List<int> allowedInSlots = modref.allowedInSlots;
						addModuleToList = allowedInSlots.Contains(slotNr);
					}
					if (addModuleToList)
						dict[item.ID] = item;
				}
			}
			return new List<ModuleItemT>(dict.Values);
		}

		/// <summary>
		/// Returns the first resolved module whose UsedInSlots contains the slot, or null when none
		/// does.
		/// </summary>
		internal ModuleItemT FindUsedModule(int slotNr)
		{
			foreach (ModuleRef modref in moduleRefs)
			{
				ModuleItemT item = this.gsd.GetModuleItem(modref.moduleItemTarget);
				if (item != null)
				{
					List<int> allowedInSlots = modref.usedInSlots;
					if (allowedInSlots.Contains(slotNr))
					{
						return item;
					}
				}
			}
			return null;
		}
	}
}
