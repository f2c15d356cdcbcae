using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// The custom informational profiles that the profile extension dialog saves
	/// (Common.SaveCustomInformationalProfile): one NAME.profile file each in the folder of
	/// Common.CustomInformationalProfilePath; none while that folder does not exist.
	/// </summary>
	[TypeGuid("{6E2B9C41-7D3A-4F85-B1E0-93C4A5D8F276}")]
	public class CustomInformationalProfileService : ICustomInformationalProfileService
	{
		public IEnumerable<string> ProfileNames
		{
			get
			{
				string stFolder = Common.CustomInformationalProfilePath;
				return Directory.Exists(stFolder)
					? Directory.GetFiles(stFolder, "*.profile").Select(Path.GetFileNameWithoutExtension).ToArray()
					: new string[0];
			}
		}

		/// <summary>The profile of that name, read back as SaveProfile wrote it; null when there is none.</summary>
		public Profile GetProfile(string stProfile)
		{
			string stPath = Path.Combine(Common.CustomInformationalProfilePath, stProfile + ".profile");
			if (!File.Exists(stPath))
				return null;
			using (Stream stream = File.OpenRead(stPath))
				return (Profile)new BinaryFormatter().Deserialize(stream);
		}
	}
}
