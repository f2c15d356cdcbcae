using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualElemRepository
{
	[TypeGuid("{C611E400-7FB9-4c35-B9AC-4E314B599643}")]
	[StorageVersion("3.4.1.0")]
	public class VersionInfo : GenericObject2, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo
	{
		[DefaultSerialization("MajorVersion"),
			StorageVersion("3.4.1.0"),
			DefaultDuplication(DuplicationMethod.Deep)]
		private int _iMajorVersion;
		[DefaultSerialization("MinorVersion"),
			StorageVersion("3.4.1.0"),
			DefaultDuplication(DuplicationMethod.Deep)]
		private int _iMinorVersion;
		[DefaultSerialization("Legacy"),
			StorageVersion("3.4.1.0"),
			DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bLegacy = true;
		public VersionInfo()
		{
		}
		public VersionInfo(string stVersion)
		{
			try
			{
				// Parses "major.minor"; any further parts are ignored. Fewer than two parts, a
				// null string or a non-numeric part leaves 0.0 with legacy set, because the
				// exception is swallowed.
				string[] astVersion = stVersion.Split('.');
				if(astVersion.Length >= 2)
				{
					_iMajorVersion = int.Parse(astVersion[0].Trim());
					_iMinorVersion = int.Parse(astVersion[1].Trim());
					_bLegacy = false;
				}
			}
			catch{}
		}
		public VersionInfo(string stFilePath, System.Text.Encoding encoding)
		{
			if(!AuthFile.Exists(stFilePath))
				return;	// then version 1.0 is to assume
			string stVersions = AuthFile.ReadAllText(stFilePath, encoding);
			string[] stVersionParts = stVersions.Split('.');
			if(stVersionParts.Length >= 2)
			{
				// Unlike the string constructor, parse errors here propagate to the caller, and
				// parts are not trimmed.
				_iMajorVersion = int.Parse(stVersionParts[0]);
				_iMinorVersion = int.Parse(stVersionParts[1]);
				_bLegacy = false;
			}
		}


		#region IVersionInfo Members
		public int MajorVersion
		{
			get
			{
				return _iMajorVersion;
			}
		}
		public int MinorVersion
		{
			get
			{
				return _iMinorVersion;
			}
		}
		public bool LegacyOnly
		{
			get
			{
				return _bLegacy;
			}
		}
		public bool InterfaceVersionInfo
		{
			get
			{
				// Both parts are tested separately, so 3.1 gives false while 2.2 and 3.2 give
				// true.
				return _iMajorVersion >= 2 && _iMinorVersion >= 2;
			}
		}
		public bool IsEqual(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo vi)
		{
			return _iMajorVersion == vi.MajorVersion && _iMinorVersion == vi.MinorVersion;
		}
		/// <summary>
		/// Compares the version with the given version.
		/// </summary>
		/// <param name="nMajor">Major part of version to compare with.</param>
		/// <param name="nMinor">Minor part of version to compare with.</param>
		/// <returns>Returns true, if the current version is higher or equal to the given version.</returns>
		public bool GE(int nMajor, int nMinor)
		{
			// Lexicographic order: GE(2, 3) is true for 2.3, 2.5 and 3.0, false for 2.2.
			return (_iMajorVersion == nMajor && _iMinorVersion >= nMinor) || _iMajorVersion > nMajor;
		}
		
		/// <summary>
		/// Compares the version with the given version.
		/// </summary>
		/// <param name="vi">The version to compare with.</param>
		/// <returns>Returns true, if the current version is greater than the given version.</returns>
		public bool Greater(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo vi)
		{
			// Lexicographic order: 2.5 and 3.0 are greater than 2.3, 2.3 is not.
			return _iMajorVersion == vi.MajorVersion && _iMinorVersion > vi.MinorVersion || _iMajorVersion > vi.MajorVersion;
		}
		/// <summary>
		/// Compares the version with the given version.
		/// </summary>
		/// <param name="vi">The version to compare with.</param>
		/// <returns>Returns true, if the current version is higher or equal to the given version.</returns>
		public bool GE(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo vi)
		{
			return _iMajorVersion == vi.MajorVersion && _iMinorVersion >= vi.MinorVersion || _iMajorVersion > vi.MajorVersion;
		}
		#endregion
	}
}
