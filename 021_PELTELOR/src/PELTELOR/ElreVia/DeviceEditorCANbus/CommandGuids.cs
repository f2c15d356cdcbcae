/*
 * Holds one fixed Guid per edit command (undo, redo, cut, copy, paste, delete, select all) as
 * static readonly fields, so callers that exchange or compare these commands share one identifier
 * each.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Each Guid string is parsed once, when the class is first used; changing a string changes the
    /// identifier that every caller matches against.
    /// </summary>
    public static class CommandGuids
    {
        public static readonly Guid GUID_EDITUNDO			= new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");	// Edit Undo
        public static readonly Guid GUID_EDITREDO			= new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");	// Edit Redo
        public static readonly Guid GUID_EDITCUT			= new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");	// Edit Cut
        public static readonly Guid GUID_EDITCOPY			= new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");	// Edit Copy
        public static readonly Guid GUID_EDITPASTE			= new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");	// Edit Paste
        public static readonly Guid GUID_EDITDELETE			= new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");	// Edit Delete
        public static readonly Guid GUID_EDITSELECTALL      = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");   // Select All
    }
}
