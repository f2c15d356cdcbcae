/*
 * Holds one fixed Guid for the item selection editor factory as a shared read-only value.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	public static class CommonGuids
	{
		public static readonly Guid ItemSelectionEditorFactory = new Guid(0xDBDCEEFC, 0x47CC, 0x4406, 0x8D, 0xBF, 0x2A, 0x90, 0xE7, 0x8E, 0xC5, 0xDE);  // Factory {DBDCEEFC-47CC-4406-8DBF-2A90E78EC5DE}
	}
} // namespace
