using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal static partial class Common
	{
		/// <summary>
		/// True for an absolute folder path without characters a path cannot hold.
		/// </summary>
		internal static bool CheckValidPathSpecification(string stPath)
		{
			if (string.IsNullOrEmpty(stPath) || stPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				return false;
			return Path.IsPathRooted(stPath);
		}

		/// <summary>
		/// Deletes the file in the background, trying again for a while when it is still in use.
		/// </summary>
		internal static Task DeleteFileAsync(string stFile)
		{
			return Task.Run(() =>
			{
				for (int i = 0; i < 50; i++)
				{
					try
					{
						DirectoryOperation.DeleteFileSync(stFile);
						return;
					}
					catch (IOException)
					{
						Thread.Sleep(100);
					}
				}
			});
		}
	}
}
