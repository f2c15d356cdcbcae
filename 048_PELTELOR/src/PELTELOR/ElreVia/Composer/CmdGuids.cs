/*
 * Holds fixed GUID identifiers for the standard editing commands (undo, redo, cut, copy, paste,
 * delete, select all) and for editing or exporting an object. Code that receives a command GUID
 * compares it against these read-only fields.
 */
using System;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// The fields are static readonly rather than const because Guid cannot be a compile-time
	/// constant.
	/// </summary>
	static class CmdGuids
	{
		public static readonly Guid EditUndo       = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid EditRedo       = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid EditCut        = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid EditCopy       = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditPaste      = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid EditDelete     = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid EditSelectAll  = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
		public static readonly Guid EditObject     = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");
		public static readonly Guid ExportObject   = new Guid("{2B5CA59B-BA1D-457d-8F49-0016A3F0E4D7}");
	}
}
