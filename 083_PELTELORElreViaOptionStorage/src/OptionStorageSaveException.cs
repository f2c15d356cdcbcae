using System;
using System.IO;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
	/// <summary>
	/// Thrown when an option root or key tree cannot be written to a stream; the cause is the inner
	/// exception.
	/// </summary>
	public class OptionStorageSaveException : Exception
	{
		public OptionStorageSaveException(OptionRoot root, Stream stream, Exception innerException)
			: base(string.Format("The options of the root '{0}' could not be saved: {1}", root, innerException.Message), innerException)
		{
			Root = root;
			Stream = stream;
		}

		public OptionRoot Root { get; private set; }

		public Stream Stream { get; private set; }
	}
}
