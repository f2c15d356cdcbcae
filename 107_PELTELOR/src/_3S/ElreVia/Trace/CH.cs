/*
 * Static helpers for the trace commands: a syntax-only check of a path string, and a test of
 * whether a trace editor is the view a command should act on.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Trace
{
	public static class CH
	{
		public static bool IsSyntacticallyValidPath(string stFilePath)
		{
			if (stFilePath == null || stFilePath.Trim() == "" || stFilePath.IndexOfAny(Path.GetInvalidPathChars()) != -1)
			{
				return false;
			}
			// The parse results are discarded; if any of these calls throws, the path counts as
			// invalid, and nothing here touches the disk.
			try
			{
				string stExtension = Path.GetExtension(stFilePath);
				string stName = Path.GetFileName(stFilePath); // name
				string stDir = Path.GetDirectoryName(stFilePath); // only the folder
			}
			catch 
			{
				return false;
			}
			return true;
		}
		
		public static bool TraceInFrontOrActiveForContextMenu(bool bContextMenu)
		{
			// A context menu follows the active view, while menus and toolbars follow the editor
			// view in front.
			return bContextMenu ? 
				APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView is ITraceEditor : 
				APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront is ITraceEditor; 
		}	
	} //public static class CH
}
