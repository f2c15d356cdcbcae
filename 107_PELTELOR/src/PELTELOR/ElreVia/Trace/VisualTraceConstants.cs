using System;

namespace PELTELOR.ElreVia.Trace
{
	/// <summary>Central definition of command guids and identifiers for menu and toolbar items.</summary>
	/// <remarks>
	/// The command guids must be unique in the whole target system application.
	/// If a component implements a command defined in this class it must declare that it does so. You can do that by adding an 
	/// attribute <see cref="CommandHandlerDescriptionAttribute"/> for each guid to your component class:
	/// <example>
	/// [CommandHandlerDescription(Define1CmdGuids.Cmd1Guid)]
	/// class Engine1 : ...
	/// </example>
	/// Your component must then implement the interface IMenuCmdTarget for each declared guid.
	/// </remarks>
	internal static class CmdGuids
    {
		/// <summary>
		/// Fixed identifiers for the edit commands; command handlers declare these exact guids, so
		/// the values must not change.
		/// </summary>
		public static readonly Guid EditCut = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
    }
}
