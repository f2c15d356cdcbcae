/*
 * Represents one library in the library browser as a name and an array of top-level browser nodes.
 * The nodes come from one of three sources: a cached XML element, a library file on disk, or a
 * project handle with its pre-compile context. Save writes the name and the nodes as a Library
 * element, and the XML constructor reads that name back. For a library file, licensed libraries
 * are read from a cache entry stored inside the library project. Other libraries are loaded as a
 * temporary library so their objects and compile context can be walked, and are then unloaded.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	class LibraryBrowserLibrary : ILibraryBrowserLibrary
	{
		/// <summary>
		/// Name of the auxiliary file entry inside a licensed library project that holds its
		/// browser node XML.
		/// </summary>
		const string BROWSER_CACHE_ID = "__browser_cache__";

		string _stName;
		LibraryBrowserNode[] _nodes;

		internal LibraryBrowserLibrary(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			_stName = element.GetAttribute("Name");
			_nodes = GetNodesFromXml(element);
		}

		internal LibraryBrowserLibrary(IManagedLibrary library, string stPath)
		{
			if (library == null)
				throw new ArgumentNullException("library");

			_stName = library.DisplayName;

			// Libraries that report license information take the cache path: the project is opened
			// read-only and only the stored XML is used. If the entry is absent, _nodes stays null
			// and is made empty below.
			if (library is IManagedLibrary5 && ((IManagedLibrary5) library).RequiredLicenseInfo != null)
			{
				IProject project = null;
				try
				{
					project = APEnvironment.Engine.Projects.OpenProject(stPath, new Guid[] { ProjectAttributes.ReadOnly });
					if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, BROWSER_CACHE_ID))
					{
						using (ChunkedMemoryStream inputStream = new ChunkedMemoryStream())
						{
							APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, BROWSER_CACHE_ID, inputStream);
							
							// Rewinds after GetAuxiliaryFileEntry has written into the stream, so
							// Load reads from the start.
							inputStream.Position = 0;
							XmlDocument doc = new XmlDocument();
							// With no resolver, Load does not fetch external DTDs or entities
							// referenced by the document.
							doc.XmlResolver = null;
							doc.Load(inputStream);
							_nodes = GetNodesFromXml(doc.DocumentElement);
						}
					}
				}
				finally
				{
					// The project is closed even if reading the cache throws; the exception still
					// reaches the caller.
					if (project != null) project.Close();
				}
			}
			else
			{
				string stTemporaryLibraryProjectId = null;
				try
				{
                    IFileReference redirectedFileReference;
					stTemporaryLibraryProjectId = APEnvironment.LibraryLoader.LoadTemporaryLibrary(library, stPath, out redirectedFileReference);

					IProject project = null;
					foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
					{
						if (proj.Id == stTemporaryLibraryProjectId)
						{
							project = proj;
							break;
						}
					}

					IPreCompileContext pcc = null;
					foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts)
					{
						// The compile context is matched by comparing its LibraryPath with the
						// temporary project id, ignoring case. If none matches, pcc stays null and
						// is passed on as null.
						if (String.Equals(context.LibraryPath, stTemporaryLibraryProjectId, StringComparison.OrdinalIgnoreCase))
						{
							pcc = context;
							break;
						}
					}

					if (project != null)
						_nodes = GetNodesFromCompileContext(project.Handle, pcc);
				}
				finally
				{
					// Unloads the temporary library whether or not node building succeeded, but
					// only if loading returned an id.
					if(stTemporaryLibraryProjectId != null)
						APEnvironment.LibraryLoader.UnloadTemporaryLibrary(stTemporaryLibraryProjectId);
				}
			}

			// Ensures Nodes is not null for this constructor, whichever path ran.
			if (_nodes == null)
				_nodes = new LibraryBrowserNode[0];
		}

		internal LibraryBrowserLibrary(int projectHandle, IPreCompileContext pcc, string name)
		{
			_stName = name;
			_nodes = GetNodesFromCompileContext(projectHandle, pcc);
		}

		public string Name
		{
			get { return _stName; }
		}

		public ILibraryBrowserNode[] Nodes
		{
			get { return _nodes; }
		}

		internal void Save(XmlWriter writer)
		{
			writer.WriteStartElement("Library");
			writer.WriteAttributeString("Name", _stName);
			foreach (LibraryBrowserNode libraryBrowserNode in _nodes)
			{
				libraryBrowserNode.Save(writer);
			}
			writer.WriteEndElement();
		}

		private static LibraryBrowserNode[] GetNodesFromXml(XmlElement element)
		{
			LList<LibraryBrowserNode> list = new LList<LibraryBrowserNode>();
			if (element != null)
			{
				foreach (XmlNode childNode in element.ChildNodes)
				{
					if (childNode is XmlElement && childNode.Name == "Node")
					{
						// A Node element that fails to parse is dropped on its own; the rest are
						// kept in document order.
						try
						{
							LibraryBrowserNode libraryBrowserNode = new LibraryBrowserNode(null, (XmlElement) childNode);
							list.Add(libraryBrowserNode);
						}
						catch {}
					}
				}
			}
			return list.ToArray();
		}

		private static LibraryBrowserNode[] GetNodesFromCompileContext(int projectHandle, IPreCompileContext pcc)
		{
			LList<LibraryBrowserNode> list = new LList<LibraryBrowserNode>();
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
				try
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
					// Only objects without a parent become entries here. Any object whose stub
					// lookup or node construction throws is skipped.
					if (metaObjectStub.ParentObjectGuid == Guid.Empty)
					{
						LibraryBrowserNode libraryBrowserNode = new LibraryBrowserNode(null, metaObjectStub, pcc);
						list.Add(libraryBrowserNode);
					}
				}
				catch {}
			}
			return list.ToArray();
		}
	}
}
