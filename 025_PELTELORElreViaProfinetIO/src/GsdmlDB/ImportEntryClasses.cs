/*
 * Plain data holders for modules and submodules: a module keeps its ident number, ID, allowed,
 * used and fixed slot lists and its virtual submodules, each adding a subslot to a submodule's ID
 * and ident number.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
	internal class ModuleEntry
	{
		internal uint moduleIdentNr;
		internal string moduleID;
		internal ValueList<ushort> allowedSlots;
		internal ValueList<ushort> usedSlots;
		internal ValueList<ushort> fixedSlots;
		/// <summary>
		/// Starts as an empty list, so callers can add entries without a null check.
		/// </summary>
		internal List<VirtualSubmoduleEntry> virtualSubmodules = new List<VirtualSubmoduleEntry>();
	}

	internal class SubmoduleEntry
	{
		internal uint submoduleIdentNr;
		internal string submoduleID;
	}

	internal class VirtualSubmoduleEntry : SubmoduleEntry
	{
		internal ushort subslot;
	}
}
