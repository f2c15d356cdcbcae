using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>Helper class for file delete functionality.</summary>
	internal static class FileUtilities
	{
		/// <summary>Deletes all files and folders in a directory.</summary>
		/// <param name="stPath">The path of the directory, from which the content should be deleted.</param>
		public static void DeleteFolderContents(string stPath)
		{
			if(stPath == null)
				throw new ArgumentNullException("stPath");
			// Each deletion goes through the undo manager so a failure part-way restores
			// everything deleted so far.
			UndoManager undoMan = new UndoManager();

			try
			{
				DeleteOldFiles(stPath, undoMan);
				DeleteOldFolders(stPath, undoMan);

			}
			catch(Exception e)
			{
				Debug.WriteLine(e.Message);
				// Restore runs before the exception is rethrown; Finish always runs afterwards, on
				// success or failure.
				undoMan.RestoreState();
				throw;
			}
			finally
			{
				undoMan.Finish();
			}
		}

		/// <summary>Deletes all files in a given directory.</summary>
		/// <param name="stPath">The folder, for the files in this given folder.</param>
		public static void DeleteOldFiles(string stPath, UndoManager undoMan)
		{
			string[] files = Directory.GetFiles(stPath);
			foreach(string file in files)
				undoMan.DoAction(new DeleteFileAction(file));
		}
		/// <summary>Deletes all folders in a given directory.</summary>
		/// <param name="stPath">The folder, for the folders in this given folder.</param>
		public static void DeleteOldFolders(string stPath, UndoManager undoMan)
		{
			string[] folders = Directory.GetDirectories(stPath);
			foreach(string folder in folders)
				undoMan.DoAction(new DeleteFolderAction(folder));
		}
	}
}
