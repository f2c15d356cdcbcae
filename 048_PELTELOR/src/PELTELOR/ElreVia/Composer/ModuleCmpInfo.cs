/*
 * Holds the declarations a module describes: its standard tasks, custom tasks, visualizations and
 * proxies. It also provides an equality comparer for number-and-text pairs. Each declaration class
 * receives all its values through its constructor and exposes them only through getters, so
 * nothing in these classes changes an instance afterwards. The comparer treats two pairs as equal
 * when the numbers match and GenH.StrEqCI accepts the two strings, and it hashes them in a way
 * that ignores case.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.LogicObject;
	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.Utilities;

	[DebuggerDisplay("TI Name: {Name}, Flags: {Flags}, Desc: {Description} ")]
	class ModuleStandardTaskInfo : IModuleStandardTaskInfo
	{
		string m_stName;
		string m_stDesc;
		EModuleStandardTaskFlags m_flags;

		public ModuleStandardTaskInfo(string stName, string stDesc, EModuleStandardTaskFlags flags)
		{
			m_stName = stName; 
			m_stDesc = stDesc;
			m_flags = flags;
		}

		public string Name { get {return m_stName;}}
		public string Description { get {return m_stDesc;}}
		public EModuleStandardTaskFlags Flags { get {return m_flags;}}
	}


	[DebuggerDisplay("STI Method: {MethodName}, Prio: {Priority}, Interval: {CycleTime},  Flags: {Flags}")]
	class ModuleCustomTaskInfo : IModuleCustomTaskInfo
	{
		/// <summary>
		/// A byte limits the priority to the range 0 to 255.
		/// </summary>
		byte m_byPrio;
		TimeSpan m_tsInterval;
		string m_stMethodName;
		EModuleCustomTaskFlags m_flags;

		public ModuleCustomTaskInfo(byte byPrio, TimeSpan tsInterval, string stMethodName, EModuleCustomTaskFlags flags)
		{
			m_byPrio = byPrio;
			m_tsInterval = tsInterval;
			m_stMethodName = stMethodName;
			m_flags = flags;
		}

		public byte Priority { get {return m_byPrio;}}
		public TimeSpan Interval { get {return m_tsInterval;}}
		public string MethodName { get {return m_stMethodName;}}
		public EModuleCustomTaskFlags Flags { get {return m_flags;}}
	}

	[DebuggerDisplay("ToplevelTab: {ToplevelTab}, Embedded: {ListH.ToStr(m_embedded)}, Pages: {ListH.ToStr(m_pages)}, Up: {ListH.ToStr(m_ups)}")]
	class ModuleVisuDecl : IExtensionDecl
	{
		bool m_bToplevelTab;

		List<string> m_embedded;
		List<string> m_pages;


		public ModuleVisuDecl(bool bToplevelTab, IEnumerable<string> embedded, IEnumerable<string> pages)
		{
			m_bToplevelTab = bToplevelTab;
			m_embedded = ListH.Create<string>(embedded);
			m_pages = ListH.Create<string>(pages);
		}

		/// <summary>
		/// The Id does not come from the constructor but from ModuleVisuDeclCreator.ID, so every
		/// instance reports the same Id.
		/// </summary>
		public string Id
		{
			[DebuggerStepThrough()]
			get { return ModuleVisuDeclCreator.ID; }
		}

		public bool ToplevelTab { 
			[DebuggerStepThrough()]
			get { return m_bToplevelTab; }
		}

		
		public ICollection<string> EmbeddedVisus
		{
			// AsReadOnly returns a wrapper around the internal list, so callers can read the list
			// but cannot add or remove entries through it.
			[DebuggerStepThrough()]
			get { return m_embedded.AsReadOnly(); }
		}

		public ICollection<string> PageVisus
		{
			[DebuggerStepThrough()]
			get { return m_pages.AsReadOnly(); }
		}

	}

	[DebuggerDisplay("Proxy {Id} FB={FBDecl.Name}")]
	class ModuleProxyDecl : IModuleProxyDecl2, IModuleProxyDecl
	{
		string m_stId;
		IDecl m_dcl;
		IDictionary<string, IInstanceAccess> m_mirrorVars;

		public ModuleProxyDecl(string stId, IDecl dcl, IDictionary<string, IInstanceAccess> mirrorVars)
		{
			// The mirrorVars dictionary is stored as the same reference, so any later changes the
			// caller makes to it show through mirrorVariables.
			m_stId = stId;
			m_dcl = dcl;
			m_mirrorVars = mirrorVars;
		}

		public string Id
		{
			get { return m_stId; }
		}

		public IDecl FBDecl
		{
			get { return m_dcl; }
		}


		// IModuleProxyDecl2 Members

		public IDictionary<string, IInstanceAccess> mirrorVariables
		{
			get { return m_mirrorVars; }
		}
	}

	class CmpMDecl : IEqualityComparer<Pair<int, string>>
	{
		public bool Equals(Pair<int, string> x, Pair<int, string> y)
		{
			// The numbers are compared first, so the string comparison runs only when the numbers
			// are equal.
			return x.first == y.first && GenH.StrEqCI(x.second, y.second);
		}

		public int GetHashCode(Pair<int, string> obj)
		{
			// The hash XORs the number's hash with a case-insensitive ordinal hash of the string,
			// so (3, "Abc") and (3, "ABC") get the same hash. A null string makes
			// StringComparer.GetHashCode throw ArgumentNullException.
			return obj.first.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(obj.second);
		}
	}
}
