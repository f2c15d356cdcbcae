using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// The base of the writers of one section of a core dump (a data area, the call stack, the raw
	/// stack, the device log): the tag of its table of contents entry, the offset it is written
	/// at, the entry's flags, and the request to stop a long creation.
	/// </summary>
	internal abstract class CoreDumpSectionCreator
	{
		private TOC_TAGS _tag;
		private TocEntryFlags _flags = TocEntryFlags.None;

		protected CoreDumpSectionCreator(TOC_TAGS tag)
		{
			_tag = tag;
		}

		/// <summary>Writes the section's content; false when it could not be created.</summary>
		protected abstract bool CreateSection(BinaryWriter binWriter);

		internal TOC_TAGS Tag
		{
			get { return _tag; }
		}

		/// <summary>Where the section starts in the dump.</summary>
		internal uint Offset { get; set; }

		internal TocEntryFlags Flags
		{
			get { return _flags; }
		}

		/// <summary>Set to stop the creation; what was written so far stays.</summary>
		internal bool AbortCreation { get; set; }

		protected void SetSectionFlag(TocEntryFlags flag)
		{
			_flags |= flag;
		}
	}
}
