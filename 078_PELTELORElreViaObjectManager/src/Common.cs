using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Helpers of the project storage.
	/// </summary>
	static class Common
	{
		/// <summary>A new, empty string table for the new binary archives of a project.</summary>
		public static ISharedDataStorage CreateSharedDataStorage()
		{
			return new SharedDataStorage();
		}

		/// <summary>
		/// A reader of an entry of the project: the new binary reader when the project has a
		/// shared data storage, else the binary reader. A missing type fails the read only when
		/// bThrowIfTypeIsMissing.
		/// </summary>
		public static IArchiveReader CreateArchiveReader(Stream stream, bool bSharedDataStorage, bool bThrowIfTypeIsMissing)
		{
			if (null == stream)
				throw new ArgumentNullException("stream");
			IArchiveReader reader = bSharedDataStorage ? APEnvironment.CreateNewBinaryArchiveReader() : APEnvironment.CreateBinaryArchiveReader();
			reader.ThrowIfTypeIsMissing = bThrowIfTypeIsMissing;
			reader.Initialize(stream);
			return reader;
		}
	}
}
