using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// What a copy writes to a stream: the copied objects, each followed by what lies below it.
	/// </summary>
	[TypeGuid("{8D2C6A4F-1E3B-4B7D-9F05-3A6C2E8B1D47}")]
	[StorageVersion("3.3.0.0")]
	class ObjectStream : GenericObject2, IPSObjectStream
	{
		[DefaultSerialization("Entries")]
		private List<SVObjectStreamEntry> _entries = new List<SVObjectStreamEntry>();

		public IEnumerable<SVObjectStreamEntry> Entries
		{
			get { return _entries; }
		}

		/// <summary>Adds the node's object (and, when recursive, all objects below it in its view).</summary>
		internal void AddNode(ISVNode node, bool bRoot, bool bRecursive, StructuredViewCopyNodeEventHandler copyHandler, object sender)
		{
			if (null == node)
				throw new ArgumentNullException("node");
			LList<string> path = new LList<string>();
			for (ISVNode parent = node.Parent; null != parent; parent = parent.Parent)
				path.Insert(0, parent.Name);
			_entries.Add(new SVObjectStreamEntry(node, bRoot, path.ToArray()));
			if (null != copyHandler)
				copyHandler(sender, new StructuredViewCopyNodeEventArgs(node));
			if (!bRecursive)
				return;
			SortedSVNodeListAdapter children = new SortedSVNodeListAdapter(node.Children);
			for (int i = 0; i < children.Count; i++)
				AddNode(children[i], false, true, copyHandler, sender);
		}

		/// <summary>Reads what CopyToStream wrote, with the archive reader of that type guid.</summary>
		internal static ObjectStream Read(Stream stream, Guid archiveReaderGuid)
		{
			IArchiveReader reader = APEnvironment.CreateArchiveReader(archiveReaderGuid);
			reader.Initialize(stream);
			ObjectStream objectStream = reader.Load() as ObjectStream;
			if (null == objectStream)
				throw new InvalidDataException("The stream holds no copied objects.");
			return objectStream;
		}

		/// <summary>The copied objects are pasted below that node.</summary>
		internal void SetRootParent(Guid parentSVNodeGuid)
		{
			foreach (SVObjectStreamEntry entry in _entries.Where(e => e.IsRoot))
				entry.ParentSVNodeGuid = parentSVNodeGuid;
		}

		/// <summary>The copied objects are pasted below the parents they came from, or at the top level where those are gone.</summary>
		internal void KeepRootParents(Func<Guid, bool> exists)
		{
			foreach (SVObjectStreamEntry entry in _entries.Where(e => e.IsRoot && !exists(e.ParentSVNodeGuid)))
				entry.ParentSVNodeGuid = Guid.Empty;
		}

		#region IPSObjectStream Members

		public int EntryCount
		{
			get { return _entries.Count; }
		}

		public void AddEntry(IPSObjectStreamEntry entry)
		{
			_entries.Add((SVObjectStreamEntry)entry);
		}

		public IPSObjectStreamEntry GetEntry(int i)
		{
			return _entries[i];
		}

		/// <summary>Takes the entries of the copy that the stream holds (read with the archive reader of that type guid).</summary>
		public void Read(AuthFileStream stream, Guid archiveReaderGuid)
		{
			_entries = new List<SVObjectStreamEntry>(Read((Stream)stream, archiveReaderGuid).Entries);
		}

		#endregion
	}
}
