/*
 * Read-only data records for modules. Each class stores its constructor arguments in private
 * fields and exposes them through getter-only properties that implement the module interfaces.
 * Module is the root record. It holds a name, a declaration, flags, metadata, optional toplevel
 * info, lists of parameter, slot, IO, variable-array, instance-reference and proxy declarations,
 * and extension declarations indexed by Id. Most collection properties return List.AsReadOnly
 * wrappers, so callers cannot add or remove entries through the interfaces. String path properties
 * are rendered from the stored IInstanceAccess by ToString on each access, while the
 * VarInstancePath-style properties return that object itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Data class for IModule data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("MODULE {ModuleName} (implemented by {FBDeclaration.Name})")]
	internal class Module : IModule
    {
    	//	---	ifc IModule --------------------------------------------------
    	string m_stName;
		/// <summary>
		/// see <see cref="IModule.ModuleName"/>
		/// </summary>
		public string ModuleName { get { return m_stName; } }

		/// <summary>
		/// The declaration object that implements the module, shown as FBDeclaration.Name in the
		/// debugger display.
		/// </summary>
		IDecl m_fbDecl;
		/// <summary>
		/// see <see cref="IModule.FBDeclaration"/>
		/// </summary>
		public IDecl FBDeclaration { get { return m_fbDecl; } }

		EModuleFlags m_flags;
		/// <summary>
		/// see <see cref="IModule.Flags"/>
		/// </summary>
		public EModuleFlags Flags { get { return m_flags; } }

		IModuleMetaData m_metaData;
		/// <summary>
		/// see <see cref="IModule.MetaData"/>
		/// </summary>
		public IModuleMetaData MetaData { get { return m_metaData; } }

		IModuleToplevelInfo m_tli;
		/// <summary>
		/// see <see cref="IModule.ToplevelInfo"/>
		/// </summary>
		public IModuleToplevelInfo ToplevelInfo { get { return m_tli; } }

		/// <summary>
		/// This list backs Params. Each get wraps it in a new read-only view, so callers cannot
		/// change it through the interface, but the view still reflects the list held here.
		/// </summary>
		List<IModuleParamDecl> m_params;
		/// <summary>
		/// see <see cref="IModule.Params"/>
		/// </summary>
		public System.Collections.Generic.ICollection<IModuleParamDecl> Params { get { return m_params.AsReadOnly(); } }

		List<IModuleSlotDecl> m_slots;
		/// <summary>
		/// see <see cref="IModule.Slots"/>
		/// </summary>
		public System.Collections.Generic.ICollection<IModuleSlotDecl> Slots { get { return m_slots.AsReadOnly(); } }

		List<IModuleIoDecl> m_ios;
		/// <summary>
		/// see <see cref="IModule.Ios"/>
		/// </summary>
		public System.Collections.Generic.ICollection<IModuleIoDecl> Ios { get { return m_ios.AsReadOnly(); } }

		List<IModuleVarArray> m_varArrays;
		/// <summary>
		/// see <see cref="IModule.VarArrays"/>
		/// </summary>
		public System.Collections.Generic.ICollection<IModuleVarArray> VarArrays { get { return m_varArrays.AsReadOnly(); } }

		List<IModuleInstRefDecl> m_instRefs;
		/// <summary>
		/// see <see cref="IModule.InstanceRefs"/>
		/// </summary>
		public System.Collections.Generic.ICollection<IModuleInstRefDecl> InstanceRefs { get { return m_instRefs.AsReadOnly(); } }

		List<IModuleProxyDecl> m_proxyDecls;
		/// <summary>
		/// see <see cref="IModule.ProxyDecls"/>
		/// </summary>
		public System.Collections.Generic.ICollection<IModuleProxyDecl> ProxyDecls { get { return m_proxyDecls.AsReadOnly(); } }

		/// <summary>
		/// Keyed by IExtensionDecl.Id with an invariant-culture, case-insensitive comparer, so
		/// lookups for "Foo" and "FOO" find the same entry.
		/// </summary>
		Dictionary<string, IExtensionDecl> m_extDecls;
		/// <summary>
		/// see <see cref="IModule.GetExtensionDecl"/>
		/// </summary>
		public IExtensionDecl GetExtensionDecl(string stDeclId)
		{
			// Both null and empty ids are rejected with ArgumentNullException before any lookup is
			// tried.
			if (string.IsNullOrEmpty(stDeclId))
				throw new ArgumentNullException("stDeclId");

			IExtensionDecl extDecl = null;
			// An unknown id leaves extDecl null, so the method returns null rather than throwing.
			m_extDecls.TryGetValue(stDeclId, out extDecl);
			return extDecl;
		}

		//	---	ifc IModuleInfo ------------------------------------------
		IMDecl m_mdcl;
		/// <summary>
		/// see <see cref="IModule.Declaration"/>
		/// </summary>
		public IMDecl Declaration { get { return m_mdcl; } }

		//	---	ctor ------------------------------------------------------
		public Module(string stName, IDecl fbDecl, EModuleFlags flags, IModuleMetaData metaData, IModuleToplevelInfo tli, IEnumerable<IModuleParamDecl> parameters, IEnumerable<IModuleSlotDecl> slots, IEnumerable<IModuleIoDecl> ios, IEnumerable<IModuleVarArray> varArrays, IEnumerable<IModuleInstRefDecl> instRefs, IEnumerable<IModuleProxyDecl> proxyDecls,IEnumerable<IExtensionDecl> extDecls,IMDecl mdcl)
		{
			m_stName = stName;
			m_fbDecl = fbDecl;
			m_flags = flags;
			m_metaData = metaData;
			m_tli = tli;
			// ListH.Create turns each sequence into a List that this object keeps for its
			// lifetime; the public collection properties only wrap these lists.
			m_params = ListH.Create<IModuleParamDecl>(parameters);
			m_slots = ListH.Create<IModuleSlotDecl>(slots);
			m_ios = ListH.Create<IModuleIoDecl>(ios);
			m_varArrays = ListH.Create<IModuleVarArray>(varArrays);
			m_instRefs = ListH.Create<IModuleInstRefDecl>(instRefs);
			m_proxyDecls = ListH.Create<IModuleProxyDecl>(proxyDecls);
			// Built after the other collections. Two extension declarations whose Ids differ only
			// in letter case make the constructor fail here.
			m_extDecls = CreateExtDeclDict(extDecls);
			m_mdcl = mdcl;
		}

		/// <summary>
		/// Indexes extension declarations by Id. Because Dictionary.Add rejects duplicate keys, ids
		/// "Log" and "log" collide under the case-insensitive comparer and throw ArgumentException,
		/// which aborts the Module constructor.
		/// </summary>
		private static Dictionary<string, IExtensionDecl> CreateExtDeclDict(IEnumerable<IExtensionDecl> ds)
		{
			var d = new Dictionary<string, IExtensionDecl>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var decl in ds)
			{
				d.Add(decl.Id, decl);
			}
			return d;
		}

		private static bool NonNull<T>(IEnumerable<T> e)
		{
			return e != null && Fun.ForAll<T>(e, new Fun1<T, bool>(t => !Object.Equals(t, default(T))));			
		}
	}

	/// <summary>
	/// Data class for IModuleMetaData data
	/// </summary>
	internal class ModuleMetaData : IModuleMetaData2
    {
        /// <summary>
        /// All six fields are assigned once in the constructor and are only read afterwards.
        /// </summary>
        private string m_stDesc;
        private string m_stCategory;
		/// <summary>
		/// The icons are stored as they are passed in; this class neither loads nor disposes them.
		/// </summary>
		private System.Drawing.Icon m_iconSmall;
		private System.Drawing.Icon m_iconLarge;
		private string m_stInstPrefix;
		private string m_defaultInstName;

		//	---	ifc IModuleMetaData -----------------------------------
		/// <summary>
		/// see <see cref="IModuleMetaData.Description"/>
		/// </summary>
		public string Description { get { return m_stDesc; } }
		/// <summary>
		/// see <see cref="IModuleMetaData.Category"/>
		/// </summary>
		public string Category { get { return m_stCategory; } }
		/// <summary>
		/// <see cref="IModuleMetaData.SmallIcon"/>
		/// </summary>
		public System.Drawing.Icon SmallIcon { get { return m_iconSmall; } } 
		/// <summary>
		/// <see cref="IModuleMetaData.LargeIcon"/>
		/// </summary>
		public System.Drawing.Icon LargeIcon { get { return m_iconLarge; } }
		/// <summary>
		/// <see cref="IModuleMetaData.InstPrefix"/>
		/// </summary>
		public string InstPrefix { get { return m_stInstPrefix; } }
		/// <summary>
		/// see <see cref="IModuleMetaData.DefaultInstName"/>
		/// </summary>
		public string DefaultInstName { get { return m_defaultInstName; } }

		//	---	ctor -----------------------------------
        public ModuleMetaData(string stDesc, string stCategory, System.Drawing.Icon iconSmall,  System.Drawing.Icon iconLarge, string stInstPrefix, string defaultInstName) 
        {
            m_stDesc = stDesc;
            m_stCategory = stCategory;
        	m_iconSmall = iconSmall;
        	m_iconLarge = iconLarge;
        	m_stInstPrefix = stInstPrefix;
			m_defaultInstName = defaultInstName;
        }

    }

	/// <summary>
	/// Data class for IModuleParamDecl data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Name} : {Type}")]
	internal class ModuleParamDecl : IModuleParamDecl3
    {
        private string m_stId;
        private string m_stName;
		private string m_stDesc;
		/// <summary>
		/// Kept as an IInstanceAccess. VarPath renders it with ToString on every get, while
		/// VarInstancePath (version 3 of the interface) returns the object itself.
		/// </summary>
		private IInstanceAccess m_varPath;
		private string m_stType;
		private string m_stInitialValue;
        private bool m_bDefaultOverridden;
        private List<string> m_Modifiers;
		/// <summary>
		/// Min and Max stay as strings. They are not parsed, and they are not checked against each
		/// other or against InitialValue.
		/// </summary>
		private string m_stMax;
		private string m_stMin;

		//	---	ifc IModuleParamDecl -----------------------------
		public string Id { get { return m_stId; } }
		public string Name { get { return m_stName; } }
		public string Description { get { return m_stDesc; } }
		public string VarPath { get { return m_varPath.ToString(); } }
		public string Type { get { return m_stType; } }
		public string InitialValue { get { return m_stInitialValue; } }
        public bool DefaultOverridden {get { return m_bDefaultOverridden;} }
        public IList<string> Modifiers { get { return m_Modifiers.AsReadOnly(); } }

		//	---	ifc IModuleParamDecl 3 -----------------------------
		public IInstanceAccess VarInstancePath { get { return m_varPath; } }
		public string Min { get { return m_stMin; }	}
		public string Max { get { return m_stMax; } }


        /// <summary>
        /// Note the argument order: stMax comes before stMin, so callers must pass the maximum
        /// first. For example, (…, "100", "0") gives Max "100" and Min "0".
        /// </summary>
        public ModuleParamDecl(string stId, string stName, string stDesc, IInstanceAccess varPath, string stType, string stInitV, bool bDefaultOverridden, IList<string> modifiers, string stMax, string stMin)
        {
            m_stId = stId;
            m_stName = stName;
            m_stDesc = stDesc;
            m_varPath = varPath;
            m_stType = stType;
            m_stInitialValue = stInitV;
            m_bDefaultOverridden = bDefaultOverridden;
            m_Modifiers = ListH.Create<string>(modifiers);
            
            m_stMax = stMax;
            m_stMin = stMin;
        }

       
    }

	/// <summary>
	/// Data class for IModuleSlotDecl data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{VarPath} : {Type}, [{MinConnections}..{MaxConnections}]")]
	internal class ModuleSlotDecl : IModuleSlotDecl2
    {
        private string m_stId;
        private ESlotType m_slotType;
        /// <summary>
        /// The connection bounds are stored as given; the constructor does not check that m_iMin is
        /// at most m_iMax.
        /// </summary>
        private int m_iMin;
        private int m_iMax;
        private IIECUserDefType m_itfType;
        private ESlotOwnership m_owner;
        private string m_stInstPrefix;
        private string m_stRole;
		private IInstanceAccess m_varPath;
		/// <summary>
		/// This path is optional. The string form maps null to an empty string, while
		/// ArraySizeVarInstancePath returns null unchanged.
		/// </summary>
		private IInstanceAccess m_arraySizeVarPath;
        private List<IModuleDefaultAllocation> m_defAllocs;
        private List<string> m_pragmas;
        private List<string> m_Modifiers;
		private string m_defaultInstName;

		//	---	ifc IModuleSlotDecl -------------------------------------
		public string Id { get { return m_stId; } }
		public ESlotType SlotType { get { return m_slotType; } }
		public int MinConnections { get { return m_iMin; } }
		public int MaxConnections { get { return m_iMax; } }
		public IIECUserDefType Type { get { return m_itfType; } }
		public ESlotOwnership Ownership { get { return m_owner; } }
		public string InstPrefix { get { return m_stInstPrefix; } }
		public string Role { get { return m_stRole; } }
		public string VarPath { get { return m_varPath.ToString(); } }
		/// <summary>
		/// With no size path, callers get "" rather than null, so they can test for emptiness
		/// without a null check.
		/// </summary>
		public string ArraySizeVarPath { get { return m_arraySizeVarPath == null ? "" : m_arraySizeVarPath.ToString(); } }
		public ICollection<IModuleDefaultAllocation> DefaultAllocations { get { return m_defAllocs.AsReadOnly(); } }
		public ICollection<string> Pragmas { get { return m_pragmas.AsReadOnly(); } }
		public IList<string> Modifiers { get { return m_Modifiers.AsReadOnly(); } }
		public string DefaultInstName { get { return m_defaultInstName; } }
		
		//	---	ifc IModuleSlotDecl 2 -------------------------------------
		public IInstanceAccess VarInstancePath { get { return m_varPath; } }
		public IInstanceAccess ArraySizeVarInstancePath { get { return m_arraySizeVarPath; } }

        public ModuleSlotDecl(string stId, ESlotType slotType, int iMin, int iMax,  IIECUserDefType itfType, ESlotOwnership owner, string stInstPrefix, string stRole, 
			IInstanceAccess varPath, IInstanceAccess arraySizeVarPath, IEnumerable<IModuleDefaultAllocation2> defAllocs, IEnumerable<string> pragmas, IList<string> modifiers, string defaultInstName)
        {
            m_stId = stId;
            m_slotType = slotType;
            m_iMin = iMin;
            m_iMax = iMax;
            m_itfType = itfType;
            m_owner = owner;
            m_stInstPrefix = stInstPrefix;
            m_stRole = stRole;
            m_varPath = varPath;
            m_arraySizeVarPath = arraySizeVarPath;
            // The allocations arrive typed as IModuleDefaultAllocation2. Fun.Cast converts them to
            // IModuleDefaultAllocation so they fit the element type exposed by DefaultAllocations.
            m_defAllocs = ListH.Create<IModuleDefaultAllocation>(Fun.Cast<IModuleDefaultAllocation>(defAllocs));
            m_pragmas = ListH.Create<string>(pragmas);
            m_Modifiers = ListH.Create<string>(modifiers);
        	m_defaultInstName = defaultInstName;
        }

     }

	/// <summary>
	/// Data class for IModuleDefaultAllocation data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("DefaultAllocation {DefaultModuleName} : {DefaultModule}")]
	internal class ModuleDefaultAllocation : IModuleDefaultAllocation2
    {
		private string m_stDefaultModule;
		private string m_stDefaultName;
		/// <summary>
		/// An optional callback from the creator; it is the only way SetDefaultModuleInstance
		/// passes an instance out of this object.
		/// </summary>
		private SetDefModuleInstance m_setDef;

		//	---	ifc IModuleDefaultAllocation -----------------------------------
		public string DefaultModulePath { get { return m_stDefaultModule; } }
		
		public string DefaultModuleName { get { return m_stDefaultName; } }

		/// <summary>
		/// Forwards mio to the stored callback. With no callback the call does nothing, and this
		/// object never keeps mio.
		/// </summary>
		public void SetDefaultModuleInstance(IModuleInstanceObject mio)
		{
			if (m_setDef != null)
				m_setDef(mio);
		}

        public ModuleDefaultAllocation(string stDefaultModule,string stDefaultName, SetDefModuleInstance setDef)
		{
			m_stDefaultModule = stDefaultModule;
			m_stDefaultName= stDefaultName;
			m_setDef = setDef;
		}
    }

	/// <summary>
	/// Data class for IModuleInstRefDecl data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{VarPath} : {Type}, [{MinConnections}..{MaxConnections}]")]
	internal class ModuleInstRefDecl : IModuleInstRefDecl2
    {
        private string m_stId;
        private EInstRefType m_type;
		private IInstanceAccess m_varPath;
        private int m_iMin;
        private int m_iMax;
		private IIECUserDefType m_tud;
        /// <summary>
        /// Reported as IsInterfaceType, stored exactly as passed alongside the type in m_tud.
        /// </summary>
        private bool m_bIsInterface;
        private string m_stDesc;
		private IInstanceAccess m_arraySizeVarPath;
        private List<string> m_Modifiers;
		//	---	ifc IModuleInstRefDecl -----------------------------------
		public string Id { get { return m_stId; } }
		public EInstRefType InstRefType { get { return m_type; } }
		public string VarPath { get { return m_varPath.ToString(); } }
		public int MinConnections { get { return m_iMin; } }
		public int MaxConnections { get { return m_iMax; } }
		public IIECUserDefType Type { get { return m_tud; } }
		public bool IsInterfaceType { get { return m_bIsInterface; } }
		public string Description { get { return m_stDesc; } }
		/// <summary>
		/// As for slots, a missing size path yields an empty string here, while
		/// ArraySizeVarInstancePath returns null.
		/// </summary>
		public string ArraySizeVarPath { get { return m_arraySizeVarPath == null ? "" : m_arraySizeVarPath.ToString(); } }
		public IList<string> Modifiers { get { return m_Modifiers.AsReadOnly(); } }

		//	---	ifc IModuleInstRefDecl 2 -------------------------------------
		public IInstanceAccess VarInstancePath { get { return m_varPath; } }
		public IInstanceAccess ArraySizeVarInstancePath { get { return m_arraySizeVarPath; } }

        public ModuleInstRefDecl(string stId, EInstRefType type, IInstanceAccess varPath, int iMin, int iMax,IIECUserDefType tud, bool bIsInterface, string stDesc, IInstanceAccess arraySizeVarPath, IList<string> modifiers)
        {
            m_stId = stId;
            m_type = type;
            m_varPath = varPath;
            m_iMin = iMin;
            m_iMax = iMax;
            m_tud = tud;
            m_bIsInterface = bIsInterface;
            m_stDesc = stDesc;
            m_arraySizeVarPath = arraySizeVarPath;
            m_Modifiers = ListH.Create<string>(modifiers);
        }


    }

	/// <summary>
	/// Data class for IModuleIoDecl data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{VarPath} : {Type}, {Dir}")]
	internal class ModuleIoDecl : IModuleIoDecl2
    {
        private string m_stId;
        private string m_stDisplayName;
        private string m_stDescription;
        private EModuleIo m_dir;
        private string m_stType;
		private IInstanceAccess m_varPath;
		private List<string> m_Modifiers;
		/// <summary>
		/// The task reference for this IO, available only through version 2 of the interface via
		/// IoTask.
		/// </summary>
		private IModuleTaskRef m_ioTask;

		//	---	ifc IModuleIoDecl -----------------------------------
		public string Id { get { return m_stId; } }
		public string DisplayName { get { return m_stDisplayName; } }
		public string Description { get { return m_stDescription; } }
		public EModuleIo Dir { get { return m_dir; } }
		public string Type { get { return m_stType; } }
		public string VarPath { get { return m_varPath.ToString(); } }
		public IList<string> Modifiers { get { return m_Modifiers.AsReadOnly(); } }

		//	---	ifc IModuleIoDecl 2 -------------------------------------
		public IInstanceAccess VarInstancePath { get { return m_varPath; } }
		public IModuleTaskRef IoTask { get { return m_ioTask; } }

        public ModuleIoDecl(string stId, string stDisplayName, string stDescription, EModuleIo dir, string stType, IInstanceAccess varPath, IList<string> modifiers, IModuleTaskRef ioTask)
        {
            m_stId = stId;
            m_stDisplayName = stDisplayName;
            m_stDescription = stDescription;
            m_dir = dir;
            m_stType = stType;
            m_varPath = varPath;
            m_Modifiers = ListH.Create<string>(modifiers);
            m_ioTask = ioTask;
        }

    }

	/// <summary>
	/// Data class for IModuleVarArray data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{VarPath} : ARRAY[0 .. {ArraySizeVarPath}-1] OF {Type}")]
	internal class ModuleVarArray : IModuleVarArray2 
    {
        private string m_stId;
		private IInstanceAccess m_varPath;
        /// <summary>
        /// Typed IIECType, the element type of the array described by the debugger display, unlike
        /// the IIECUserDefType stored by slots and instance references.
        /// </summary>
        private IIECType m_type;
		private IInstanceAccess m_arraySizeVarPath;
        private string m_stInstanceName;
        private List<string> m_pragmas;

		//	---	ifc IModuleVarArray -----------------------------------
		public string Id { get { return m_stId; } }
		public string VarPath { get { return m_varPath.ToString(); } }
		public IIECType Type { get { return m_type; } }
		public string ArraySizeVarPath { get { return m_arraySizeVarPath.ToString(); } }
		public string InstanceName { get { return m_stInstanceName; } }
		public ICollection<string> Pragmas { get { return m_pragmas; } }

		//	---	ifc IModuleVarArray 2 -----------------------------
		public IInstanceAccess VarInstancePath { get { return m_varPath; } }
		public IInstanceAccess ArraySizeVarInstancePath { get { return m_arraySizeVarPath; } }

        public ModuleVarArray(string stId, IInstanceAccess varPath, IIECType type,IInstanceAccess arraySizeVarPath,string stInstanceName,IEnumerable<string> pragmas)
        {
            m_stId = stId;
            m_varPath = varPath;
            m_type = type;
            m_arraySizeVarPath = arraySizeVarPath;
            m_stInstanceName = stInstanceName;
            m_pragmas = ListH.Create<string>(pragmas);
        }

    }

	/// <summary>
	/// Data class for IDeclAttrib data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Key} : {Value}")]
	internal class Attr : IDeclAttrib
    {
		/// <summary>
		/// Key and value pair, stored once and exposed read-only.
		/// </summary>
		private string m_stKey;
		private string m_stValue;

		//	---	ifc IDeclAttrib -----------------------------------
		public string Key { get { return m_stKey; } }
		public string Value { get { return m_stValue; } }

        public Attr(string stKey, string stValue)
        {
            m_stKey = stKey;
            m_stValue = stValue;
        }


    }
	/// <summary>
	/// Data class for IModuleToplevelInfo data
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("TLI Home: {DefaultHome}, GVL: {GVLName}")]
	internal class ModuleToplevelInfo : IModuleToplevelInfo
	{
		//	---	ifc IModuleToplevelInfo -----------------------------
		string m_stDefaultHome;
		public string DefaultHome { get { return m_stDefaultHome; } }

		string m_stGVLName;
		public string GVLName { get { return m_stGVLName; } }

		/// <summary>
		/// Maps the three standard task levels to their stored infos. Any other enum value returns
		/// null, and so does a level whose info was passed to the constructor as null. Example:
		/// GetStandardTaskinfo(EStandardTask.Low) with a null tiLow yields null.
		/// </summary>
		public IModuleStandardTaskInfo GetStandardTaskinfo(EStandardTask task)
		{
			switch (task)
			{
				case EStandardTask.High :
					return m_tiHigh;
				case EStandardTask.Medium:
					return m_tiMedium;
				case EStandardTask.Low:
					return m_tiLow;
			}
			return null;
		}

		/// <summary>
		/// Each of these may be null, per the constructor's parameter notes.
		/// </summary>
		IModuleStandardTaskInfo m_tiHigh;
		IModuleStandardTaskInfo m_tiMedium;
		IModuleStandardTaskInfo m_tiLow;

		/// <summary>
		/// CustomTasks exposes this list itself as an ICollection.
		/// </summary>
		List<IModuleCustomTaskInfo> m_customTasks;
		public System.Collections.Generic.ICollection<IModuleCustomTaskInfo> CustomTasks { get { return m_customTasks; } }


		List<string> m_pragmas;
		public ICollection<string> Pragmas { get { return m_pragmas; } }

		//	---	ctor -----------------------------
		/// <param name="tiHigh">can be null</param>
		/// <param name="tiMedium">can be null</param>
		/// <param name="tiLow">can be null</param>
		public ModuleToplevelInfo(string stDefaultHome, string stGVLName, IModuleStandardTaskInfo tiHigh, IModuleStandardTaskInfo tiMedium, IModuleStandardTaskInfo tiLow, IEnumerable<IModuleCustomTaskInfo> customTasks, IEnumerable<string> pragmas)
		{
			m_stDefaultHome = stDefaultHome;
			m_stGVLName = stGVLName;
			m_tiHigh = tiHigh;
			m_tiMedium = tiMedium;
			m_tiLow = tiLow;
			m_customTasks = ListH.Create<IModuleCustomTaskInfo>(customTasks);
			m_pragmas = ListH.Create<string>(pragmas);
		}
	}

}
