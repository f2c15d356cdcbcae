/*
 * Keeps library placeholder resolutions in two tables, one for normal and one for default
 * resolutions, plus a blacklist of display names. Each table is keyed by placeholder name first
 * and by compiler version range second. Initialize fills both tables from the profile stream of
 * every repository that supports one, and the public members call it while their table is still
 * null. Import parses an XML profile, merges it through MergeEntries with an optional overwrite
 * handler, and then Save writes the whole state back to every repository. Export writes the same
 * XML layout that LoadProfile reads.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibraryProfileManager : ILibraryProfileManager3
	{
		/// <summary>
		/// These tables stay null until Initialize runs, and code paths test for null to decide
		/// whether loading is still needed.
		/// </summary>
		private LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>> _entries;
		private LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>> _defaultResolutionEntries;
		private ILibraryProfileBlacklist _blacklist;

		public ILibraryProfileEntry Resolve(string stPlaceholderName)
		{
			return Resolve(stPlaceholderName, false);
		}

		/// <summary>
		/// Among the ranges that contain the current compiler version, the entry with the highest
		/// lower bound wins. For example, with ranges 1.0–3.0 and 2.0–4.0 and compiler 2.5, both
		/// match and the 2.0 entry is chosen; with compiler 3.5, only the 2.0 entry matches. When
		/// two lower bounds are equal, the first one enumerated is kept. The result is null when
		/// nothing matches.
		/// </summary>
		public ILibraryProfileEntry Resolve(string placeholderName, bool defaultResolution)
		{
			if (placeholderName == null)
				return null;

			// Initialize fills both tables and the blacklist in one pass, so a null table means
			// nothing has been loaded yet.
			if (GetEntryTable(defaultResolution) == null)
				Initialize();

			LDictionary<ICompilerVersionRange, ILibraryProfileEntry> entriesForPlaceholder;
			GetEntryTable(defaultResolution).TryGetValue(placeholderName, out entriesForPlaceholder);
			if (entriesForPlaceholder == null)
				return null;

			// The compiler version is fetched again on every call, so a change in the environment
			// takes effect without reloading.
			Version compilerVersionToUse = APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
			Version latestMatchingVersion = null;
			ILibraryProfileEntry latestMatchingEntry = null;

			foreach (KeyValuePair<ICompilerVersionRange, ILibraryProfileEntry> entry in entriesForPlaceholder)
			{
				if (entry.Key.FromVersion <= compilerVersionToUse && compilerVersionToUse <= entry.Key.ToVersion)
				{
					if (latestMatchingVersion == null || entry.Key.FromVersion > latestMatchingVersion)
					{
						latestMatchingVersion = entry.Key.FromVersion;
						latestMatchingEntry = entry.Value;
					}
				}
			}

			return latestMatchingEntry;
		}

		public ILibraryProfileEntry[] GetEntries()
		{
			return GetEntries(false);
		}

		/// <summary>
		/// Flattens every placeholder's entries across all version ranges, with no filtering by the
		/// current compiler version.
		/// </summary>
		public ILibraryProfileEntry[] GetEntries(bool defaultResolution)
		{
			if (GetEntryTable(defaultResolution) == null)
				Initialize();
			
			LList<ILibraryProfileEntry> allEntries = new LList<ILibraryProfileEntry>();
			foreach (LDictionary<ICompilerVersionRange, ILibraryProfileEntry> placeholderDictionary in GetEntryTable(defaultResolution).Values)
			{
				allEntries.AddRange(placeholderDictionary.Values);
			}

			return allEntries.ToArray();
		}

		public ILibraryProfileEntry[] GetEntries(string stPlaceholderName)
		{
			return GetEntries(stPlaceholderName, false);
		}

		/// <summary>
		/// A null name throws, while an unknown name gives an empty array.
		/// </summary>
		public ILibraryProfileEntry[] GetEntries(string placeholderName, bool defaultResolution)
		{
			if (placeholderName == null)
				throw new ArgumentNullException("stPlaceholderName");

			if (GetEntryTable(defaultResolution) == null)
				Initialize();
			
			LList<ILibraryProfileEntry> allEntries = new LList<ILibraryProfileEntry>();
			LDictionary<ICompilerVersionRange, ILibraryProfileEntry> entriesForPlaceholder;
			GetEntryTable(defaultResolution).TryGetValue(placeholderName, out entriesForPlaceholder);
			if (entriesForPlaceholder != null)
				allEntries.AddRange(entriesForPlaceholder.Values);

			return allEntries.ToArray();
		}

		public ILibraryProfileEntry GetEntry(string stPlaceholderName, Version compilerVersion)
		{
			return null;
		}

		public void SetEntry(string stPlaceholderName, Version compilerVersion, string stResolution, string stGroupName)
		{
		}

		/// <summary>
		/// Reading the blacklist forces the first load, so the returned object is the live set that
		/// Import and Save use.
		/// </summary>
		public ILibraryProfileBlacklist Blacklist
		{
			get
			{
				if (_blacklist == null)
					Initialize();

				return _blacklist;
			}
		}

		public ILibraryProfileEntry[] Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler)
		{
			ILibraryProfileEntry[] importedEntries;
			ILibraryProfileBlacklist blacklist;
			Import(stream, overwriteHandler, out importedEntries, out blacklist);
			return importedEntries;
		}

		public void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries)
		{
			Export(stream, entries, (ILibraryProfileBlacklist)null);
		}

		/// <summary>
		/// Writes the normal entries, the default entries and the blacklist to each repository that
		/// supports profile streams. Other repositories are skipped. An error in one repository is
		/// swallowed, so the remaining repositories are still written.
		/// </summary>
		private void Save()
		{
			IManagedLibraryManager managedLibMgr = APEnvironment.ManagedLibraryMgr;
			foreach (IManagedLibraryRepository repository in managedLibMgr.GetAllRepositories())
			{
				if (repository is IManagedLibraryRepository3)
				{
					try
					{
						using (Stream output = ((IManagedLibraryRepository3)repository).CreateLibraryProfileStream())
						{
							Export(output, GetEntries(false), GetEntries(true), Blacklist);
						}
					}
					catch { } // silently ignore any errors during export to library repository
				}
			}
		}

		/// <summary>
		/// A null or empty stream gives empty arrays and an empty blacklist. Only the direct child
		/// elements of the root are examined. Elements whose name is not Resolution,
		/// DefaultResolution or BlacklistEntry are ignored.
		/// </summary>
		private static void LoadProfile(Stream stream, out ILibraryProfileEntry[] entries, out ILibraryProfileEntry[] defaultResolutionEntries, out ILibraryProfileBlacklist blacklist)
		{
			LList<ILibraryProfileEntry> tmpEntries = new LList<ILibraryProfileEntry>();
			LList<ILibraryProfileEntry> tmpDefaultResolutionEntries = new LList<ILibraryProfileEntry>();
			blacklist = new LibraryProfileBlacklist();

			if (stream != null && stream.Length > 0)
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, external entities and DTDs that the XML refers to are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(stream);

				foreach (XmlNode profileEntryNode in doc.DocumentElement.ChildNodes)
				{
					XmlElement profileEntryElement = profileEntryNode as XmlElement;
					if (profileEntryElement != null)
					{
						if (profileEntryElement.Name == "Resolution" || profileEntryElement.Name == "DefaultResolution")
						{
							string stPlaceholderName = profileEntryElement.GetAttribute("PlaceholderName");
							string stCompilerVersionRange = profileEntryElement.GetAttribute("CompilerVersion");
							string stGroupName = profileEntryElement.GetAttribute("GroupName");

							// The element text is the resolution value, and an absent attribute is
							// read as an empty string.
							string stResolution = profileEntryElement.InnerText;

							CompilerVersionRange compilerVersionRange;
							// An entry whose CompilerVersion attribute the range constructor
							// rejects is dropped without notice, and parsing continues with the
							// next element.
							try
							{
								compilerVersionRange = new CompilerVersionRange(stCompilerVersionRange);
							}
							catch
							{
								continue;
							}

							LibraryProfileEntry entry = new LibraryProfileEntry(stPlaceholderName, stResolution, compilerVersionRange, stGroupName);
							if (profileEntryElement.Name == "Resolution")
								tmpEntries.Add(entry);
							else
								tmpDefaultResolutionEntries.Add(entry);
						}
						else if (profileEntryElement.Name == "BlacklistEntry")
						{
							string displayName = profileEntryElement.InnerText;
							// Blank or whitespace-only names are skipped, but other names are
							// stored without trimming.
							if (displayName.Trim().Length > 0)
								blacklist.Add(displayName);
						}
					}
				}
			}

			entries = tmpEntries.ToArray();
			defaultResolutionEntries = tmpDefaultResolutionEntries.ToArray();
		}

		/// <summary>
		/// Writes each entry into the chosen table under its placeholder and range, creating the
		/// per-placeholder table when needed. If an entry already exists at that range with a
		/// different resolution or group, the handler decides. A false result keeps the old entry
		/// and leaves the new one out of the returned array. With no handler, or when the values
		/// are equal, the new entry replaces the old one. Later entries in the same input overwrite
		/// earlier ones at an equal range. The target table must already exist, which callers
		/// ensure by running Initialize first.
		/// </summary>
		private ILibraryProfileEntry[] MergeEntries(ILibraryProfileEntry[] entries, bool defaultResolutions, LibraryProfileImportOverwriteHandler2 overwriteHandler)
		{
			LList<ILibraryProfileEntry> merged = new LList<ILibraryProfileEntry>();
			if (entries != null && entries.Length > 0)
			{
				foreach (ILibraryProfileEntry entry in entries)
				{
					LDictionary<ICompilerVersionRange, ILibraryProfileEntry> entriesForPlaceholder;
					GetEntryTable(defaultResolutions).TryGetValue(entry.PlaceholderName, out entriesForPlaceholder);
					if (entriesForPlaceholder == null)
					{
						entriesForPlaceholder = new LDictionary<ICompilerVersionRange, ILibraryProfileEntry>();
						GetEntryTable(defaultResolutions)[entry.PlaceholderName] = entriesForPlaceholder;
					}

					ICompilerVersionRange range;
					if (entry is ILibraryProfileEntry2)
						range = ((ILibraryProfileEntry2)entry).CompilerVersionRange;
					else
						range = new CompilerVersionRange(entry.CompilerVersion, null);

					ILibraryProfileEntry existingEntry;
					entriesForPlaceholder.TryGetValue(range, out existingEntry);
					if (existingEntry != null)
					{
						if (existingEntry.Resolution != entry.Resolution || existingEntry.GroupName != entry.GroupName)
						{
							if (overwriteHandler != null)
							{
								bool bOverwrite = overwriteHandler(existingEntry, entry, defaultResolutions);
								if (!bOverwrite)
									continue;
							}
						}
					}

					entriesForPlaceholder[range] = entry;
					merged.Add(entry);
				}
			}
			return merged.ToArray();
		}

		/// <summary>
		/// Adds imported names to the live blacklist, which must already exist, so the result is a
		/// union.
		/// </summary>
		private void MergeBlacklist(ILibraryProfileBlacklist blacklist)
		{
			if (blacklist != null)
			{
				var entries = blacklist.GetEntries();
				foreach (var entry in entries)
					_blacklist.Add(entry);
			}
		}

		/// <summary>
		/// Only normal resolutions are merged here: default resolutions in the stream are parsed
		/// but not merged. The blacklist out value is the imported set, not the merged one. The
		/// handler is wrapped so that it ignores the default-resolution flag.
		/// </summary>
		public void Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler, out ILibraryProfileEntry[] entries, out ILibraryProfileBlacklist blacklist)
		{
			if (GetEntryTable(false) == null || _blacklist == null)
				Initialize();

			ILibraryProfileEntry[] tmpEntries, tmpDefaultResolutionEntries;
			LoadProfile(stream, out tmpEntries, out tmpDefaultResolutionEntries, out blacklist);
			LibraryProfileImportOverwriteHandler2 handler = null;
			if (overwriteHandler != null)
			{
				handler = (existingEntry, newEntry, defaultResolution) => overwriteHandler(existingEntry, newEntry);
			}
			entries = MergeEntries(tmpEntries, false, handler);
			MergeBlacklist(blacklist);
			Save();
		}

		/// <summary>
		/// Merges normal and default resolutions with the same handler, then merges the blacklist
		/// and saves the result to every repository.
		/// </summary>
		public void Import(Stream stream, LibraryProfileImportOverwriteHandler2 overwriteHandler, out ILibraryProfileEntry[] entries, out ILibraryProfileEntry[] defaultResolutionEntries, out ILibraryProfileBlacklist blacklist)
		{
			if (GetEntryTable(false) == null || GetEntryTable(true) == null || _blacklist == null)
				Initialize();

			ILibraryProfileEntry[] tmpEntries, tmpDefaultResolutionEntries;
			LoadProfile(stream, out tmpEntries, out tmpDefaultResolutionEntries, out blacklist);
			entries = MergeEntries(tmpEntries, false, overwriteHandler);
			defaultResolutionEntries = MergeEntries(tmpDefaultResolutionEntries, true, overwriteHandler);
			MergeBlacklist(blacklist);
			Save();
		}

		public void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries, ILibraryProfileBlacklist blacklist)
		{
			// Delegates with an empty default list, so the written profile has no
			// DefaultResolution elements.
			Export(stream, entries, new ILibraryProfileEntry[0], blacklist);
		}

		/// <summary>
		/// Builds the whole XML document in a memory buffer and writes it to the target in one
		/// call. A failure while writing the XML therefore leaves the target stream unchanged. A
		/// null stream or entry list throws, but a null blacklist just omits the BlacklistEntry
		/// elements.
		/// </summary>
		public void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries, IEnumerable<ILibraryProfileEntry> defaultResolutionEntries, ILibraryProfileBlacklist blacklist)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (entries == null)
				throw new ArgumentNullException("entries");
			if (defaultResolutionEntries == null)
				throw new ArgumentNullException("defaultResolutionEntries");

			using (ChunkedMemoryStream tmpStream = new ChunkedMemoryStream())
			{
				// The writer's using block ends before ToArray, so the writer's buffered output is
				// flushed into the buffer first.
				using (XmlTextWriter writer = new XmlTextWriter(tmpStream, Encoding.UTF8))
				{
					writer.Formatting = Formatting.Indented;
					writer.WriteStartDocument();
					writer.WriteStartElement("LibraryProfile");

					foreach (ILibraryProfileEntry entry in entries)
					{
						writer.WriteStartElement("Resolution");
						writer.WriteAttributeString("PlaceholderName", entry.PlaceholderName);
						// Range-aware entries write their range only when it formats as non-blank
						// text. Other entries write their single version only when it is set and
						// not the minimum version.
						if (entry is PELTELOR.ElreVia.Core.LanguageModel.ILibraryProfileEntry2)
						{
							var range = ((PELTELOR.ElreVia.Core.LanguageModel.ILibraryProfileEntry2)entry).CompilerVersionRange.ToString();
							if (!string.IsNullOrWhiteSpace(range))
								writer.WriteAttributeString("CompilerVersion", range);
						}
						else if (entry.CompilerVersion != null && entry.CompilerVersion != CompilerVersionRange.MIN_VERSION)
							writer.WriteAttributeString("CompilerVersion", entry.CompilerVersion.ToString());
						// An empty or null group is omitted, and it reads back as an empty string,
						// since a missing attribute is read that way.
						if (!string.IsNullOrEmpty(entry.GroupName))
							writer.WriteAttributeString("GroupName", entry.GroupName);
						writer.WriteString(entry.Resolution);
						writer.WriteEndElement();
					}

					foreach (ILibraryProfileEntry entry in defaultResolutionEntries)
					{
						writer.WriteStartElement("DefaultResolution");
						writer.WriteAttributeString("PlaceholderName", entry.PlaceholderName);
						if (entry is PELTELOR.ElreVia.Core.LanguageModel.ILibraryProfileEntry2)
						{
							var range = ((PELTELOR.ElreVia.Core.LanguageModel.ILibraryProfileEntry2)entry).CompilerVersionRange.ToString();
							if (!string.IsNullOrWhiteSpace(range))
								writer.WriteAttributeString("CompilerVersion", range);
						}
						else if (entry.CompilerVersion != null && entry.CompilerVersion != CompilerVersionRange.MIN_VERSION)
							writer.WriteAttributeString("CompilerVersion", entry.CompilerVersion.ToString());
						if (!string.IsNullOrEmpty(entry.GroupName))
							writer.WriteAttributeString("GroupName", entry.GroupName);
						writer.WriteString(entry.Resolution);
						writer.WriteEndElement();
					}

					if (blacklist != null)
					{
						string[] entriesOnBlacklist = blacklist.GetEntries();
						foreach (var entryOnBlacklist in entriesOnBlacklist)
						{
							writer.WriteStartElement("BlacklistEntry");
							writer.WriteString(entryOnBlacklist);
							writer.WriteEndElement();
						}
					}

					writer.WriteEndElement();
					writer.WriteEndDocument();
				}

				byte[] bytes = tmpStream.ToArray();
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		/// <summary>
		/// Replaces both tables and the blacklist with fresh ones, which discards any state held in
		/// memory, then merges each repository's profile in enumeration order with no handler. So
		/// for a conflicting range, a later repository's entry wins. LoadProfile finishes before
		/// any merge, so a repository whose stream fails to open or parse contributes nothing and
		/// does not stop the others.
		/// </summary>
		private void Initialize()
		{
			_entries = new LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>>();
			_defaultResolutionEntries = new LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>>();
			_blacklist = new LibraryProfileBlacklist();

			IManagedLibraryManager managedLibMgr = APEnvironment.ManagedLibraryMgr;
			foreach (IManagedLibraryRepository repository in managedLibMgr.GetAllRepositories())
			{
				if (repository is IManagedLibraryRepository3)
				{
					try
					{
						using (Stream stream = ((IManagedLibraryRepository3)repository).OpenLibraryProfileStream())
						{
							ILibraryProfileEntry[] entries, defaultResolutionEntries;
							ILibraryProfileBlacklist blacklist;
							LoadProfile(stream, out entries, out defaultResolutionEntries, out blacklist);
							MergeEntries(entries, false, null);
							MergeEntries(defaultResolutionEntries, true, null);
							MergeBlacklist(blacklist);
						}
					}
					catch { } // silently ignore any errors during import from library repositories
				}
			}
		}

		/// <summary>
		/// False selects the normal resolutions and true selects the default resolutions.
		/// </summary>
		private LDictionary<string, LDictionary<ICompilerVersionRange, ILibraryProfileEntry>> GetEntryTable(bool defaultResolution)
		{
			if (!defaultResolution)
				return _entries;
			else
				return _defaultResolutionEntries;
		}
	}
}
