/*
 * Turns a type name into a namespace-qualified name. It asks the language model of the primary
 * project's active application which library declares the type, then reads that library's
 * namespace from a cache that is filled on first use. A single shared instance subscribes at
 * construction to primary-project switches and to object add, modify and remove events. A project
 * switch, or any such event on a library manager object, empties the cache, so the next lookup
 * reloads it from the current primary project.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using static PELTELOR.ElreVia.Core.SystemInstances;
using CodeBase.Extensions;

namespace CodeBase.Mappings
{
	internal class LibraryManagerMonitor
	{
		public static readonly LibraryManagerMonitor Instance = new LibraryManagerMonitor();

		private readonly LibrariesInfos _librariesInfosCached;

		private LibraryManagerMonitor()
		{
			_librariesInfosCached = new LibrariesInfos();

			Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;

			ObjectMgr.ObjectAdded += this.OnObjectAdded;
			ObjectMgr.ObjectModified += this.OnObjectModified;
			ObjectMgr.ObjectRemoved += this.OnObjectRemoved;
		}

		/// <summary>
		/// Uses only the first identifier match. If the signature's library path finds a cached
		/// library with namespace "Lib" and the signature name is "Motor", the result is
		/// "Lib.Motor". With no primary project, no match, no library path or no cached library, it
		/// returns the input unchanged.
		/// </summary>
		public string GetTypeFullName(string typeName)
		{
			var project = Engine.Projects.PrimaryProject;
			if (project != null)
			{
				var identifierInfo = LanguageModelMgr.GetPrecompileContext(project.ActiveApplication).GetIdentifierInfo(project.ActiveApplication, typeName)?.FirstOrDefault();
				var signature = identifierInfo?.Signature;
				var libraryName = signature?.LibraryPath;
				var library = libraryName != null ? _librariesInfosCached[libraryName] : null;

				if (library != null)
				{
					return string.Join(".", library.Namespace, signature.Name);
				}
			}

			return typeName;
		}

		#region Events

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			this.Clear();
		}

		private void OnObjectAdded(object sender, PELTELOR.ElreVia.Core.Objects.ObjectEventArgs e)
		{
			ClearIfLibraryMgr(e.ProjectHandle, e.ObjectGuid);
		}

		private void OnObjectModified(object sender, PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs e)
		{
			ClearIfLibraryMgr(e.ProjectHandle, e.ObjectGuid);
		}

		private void OnObjectRemoved(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs e)
		{
			// Takes the type from the removed object's runtime type instead of looking up a stub
			// by project handle and guid as the other handlers do.
			ClearIfLibraryMgr(e.MetaObject.Object.GetType());
		}

		#endregion

		#region Helpers

		private void ClearIfLibraryMgr(int projectHandle, Guid objectGuid)
		{
			var metaObject = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			ClearIfLibraryMgr(metaObject.ObjectType);
		}

		private void ClearIfLibraryMgr(Type objectType)
		{
			// Matches the interface itself and any type implementing it, so every library manager
			// object change clears the cache.
			if (typeof(ILibManObject).IsAssignableFrom(objectType))
			{
				this.Clear();
			}
		}

		private void Clear()
		{
			_librariesInfosCached.Clear();
		}

		#endregion

		private class LibrariesInfos
		{
			private readonly Dictionary<string, LibraryInfo> _libraries;

			public LibrariesInfos()
			{
				_libraries = new Dictionary<string, LibraryInfo>();
			}

			[SuppressMessage(
				"Microsoft.Globalization",
				"CA1308: Normalize strings to uppercase",
				Justification = "ElreVia use lowercase to the library name.")]
			public LibraryInfo this[string libraryName]
			{
				get
				{
					// An empty dictionary stands for "not loaded". If the primary project has no
					// libraries, the dictionary stays empty and each lookup reloads.
					if (_libraries.Count == 0)
					{
						LoadLibraries();
					}

					LibraryInfo libraryInfo = null;
					// Lowercases the lookup key to match the lowercased keys written by
					// LoadLibraries, so name casing does not matter; a null name throws here.
					_libraries.TryGetValue(libraryName.ToLowerInvariant(), out libraryInfo);

					return libraryInfo;
				}
			}

			public void Clear()
			{
				_libraries.Clear();
			}

			private static string GetLibraryName(ILibManItem library)
			{
				var placeholderLibManItem = library as IPlaceholderLibManItem;
				var managedLibManItem = library as IManagedLibManItem;
				// Prefers the placeholder's resolved library display name, then the managed
				// library's display name, and falls back to the item's own name.
				if (placeholderLibManItem != null && placeholderLibManItem.EffectiveResolution != null)
				{
					return placeholderLibManItem.EffectiveResolution.DisplayName;
				}
				else if (managedLibManItem != null && managedLibManItem.ManagedLibrary != null)
				{
					return managedLibManItem.ManagedLibrary.DisplayName;
				}

				return library.Name;
			}

			[SuppressMessage(
				"Microsoft.Globalization",
				"CA1308: Normalize strings to uppercase",
				Justification = "ElreVia use lowercase to the library name.")]
			private void LoadLibraries()
			{
				var project = Engine.Projects.PrimaryProject;
				if (project != null)
				{
					// Flattens every library of every library manager object in the primary
					// project into a name and namespace pair.
					var libs = from manager in ObjectMgr.GetAllObjects<ILibManObject>(project.Handle)
							   from library in manager.GetAllLibraries(false)
							   select new { librarMgr = manager, library } into a
							   select new { a.librarMgr, a.library, libraryName = GetLibraryName(a.library) } into a2
							   select new LibraryInfo(a2.libraryName, a2.library.Namespace);

					foreach (var library in libs)
					{
						// The first library under a given lowercased name wins; later duplicates
						// are skipped so Add does not throw.
						if (!_libraries.ContainsKey(library.Name.ToLowerInvariant()))
						{
							_libraries.Add(library.Name.ToLowerInvariant(), library);
						}
					}
				}
			}
		}

		private class LibraryInfo
		{
			public LibraryInfo(string name, string nameSpace)
			{
				this.Name = name;
				this.Namespace = nameSpace;
			}

			public string Name { get; private set; }

			public string Namespace { get; private set; }
		}
	}
}
