/*
 * Models a global variable list as a project object whose only embedded object is a variable
 * declaration, created empty in the constructor and kept pointing back at this list through its
 * owner link. Renaming, text search, replacement, position texts and refactoring are all passed on
 * to that declaration, and each does nothing or returns null when there is no declaration. The
 * language model is built as XML from the list's place in the project, the declaration's snippets
 * and the implicit declaration snippets of its child objects. Network variable settings, when
 * present, are held beside the declaration and duplicated deeply with it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// A global variable list: a declaration of global variables below an application. With
	/// network variable properties its variables are sent to other controllers.
	/// </summary>
	[TypeGuid("{ffbfa93a-b94d-45fc-a329-229860183b1d}")]
	[StorageVersion("3.3.0.0")]
	public class GVLObject : GenericObject2, IGVLObject3, IGVLObject2, IGVLObject, IObject, ILanguageModelProvider, IFindReplace, ISupportRefactoring
	{
		/// <summary>
		/// One namespace shared by every list; the factory returns the same value.
		/// </summary>
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		/// <summary>
		/// The position that the cross references of a list's network variable event variable point
		/// at; no position inside the declaration has it.
		/// </summary>
		public const long RESERVED_POSITION_FOR_NETVAR_EVENT = long.MaxValue - 1;

		/// <summary>
		/// The declaration owned by this list; the Interface setter and the clone and deserialize
		/// hooks keep its owner link on this instance.
		/// </summary>
		private IVarDeclObject _interface;
		private NetVarProperties _netVarProperties;
		/// <summary>
		/// Set from outside; GetLanguageModel throws until it is set.
		/// </summary>
		private IMetaObject _metaObject;
		private readonly LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		public GVLObject()
		{
			// Goes through the setter, so the new declaration gets this list as its owner right
			// away.
			Interface = (IVarDeclObject)APEnvironment.CreateVarDeclObject();
		}

		public static Guid NamespaceGuid
		{
			get { return GUID_POUNAMESPACE; }
		}

		/// <summary>The declaration of the variables.</summary>
		[DefaultSerialization("Interface"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public IVarDeclObject Interface
		{
			get { return _interface; }
			set
			{
				_interface = value;
				// A null declaration is stored as it is; the members that use it treat null as
				// having no declaration.
				if (_interface != null)
					_interface.OwnerObject = this;
			}
		}

		/// <summary>null: the list has no network variables.</summary>
		[DefaultSerialization("NetVarProperties"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public INetVarProperties NetVarProperties
		{
			get { return _netVarProperties; }
			// Only a NetVarProperties instance is kept; any other implementation of the interface
			// is stored as null, which is the same as having no network variables.
			set { _netVarProperties = value as NetVarProperties; }
		}

		/// <summary>New network variable properties with their own task slots.</summary>
		public INetVarProperties CreateNetVarProperties()
		{
			// Fresh guids give each new set of properties its own task start and end slots,
			// distinct from those of other lists.
			return new NetVarProperties() { guidTaskStartSlot = Guid.NewGuid(), guidTaskEndSlot = Guid.NewGuid() };
		}

		public override void AfterClone()
		{
			base.AfterClone();
			// Setting the owner again after cloning makes the copied declaration refer to this new
			// list.
			if (_interface != null)
				_interface.OwnerObject = this;
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			// The same after loading: the declaration read from storage is pointed back at this
			// list.
			if (_interface != null)
				_interface.OwnerObject = this;
		}

		#region IObject

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			// Returns an empty array rather than null when there is no declaration, so callers can
			// always loop over the result.
			get { return _interface == null ? new IEmbeddedObject[0] : new IEmbeddedObject[] { _interface }; }
		}

		/// <summary>One generator for the ids of all embedded objects.</summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}

		public bool CanRename
		{
			get { return true; }
		}

		public bool CheckName(string stName)
		{
			return Common.CheckIdentifier(stName);
		}

		public void HandleRenamed()
		{
			if (_interface != null)
				_interface.HandleRenamed();
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// Returns null when there is no declaration; nPosition and nLength are then left
			// unchanged.
			return _interface == null ? null : _interface.GetContentString(ref nPosition, ref nLength, bWord);
		}

		public string GetPositionText(long nPosition)
		{
			return _interface == null ? null : _interface.GetPositionText(nPosition);
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		/// <summary>A variable list sits below an application.</summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject is IApplicationObject;
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}

		#endregion

		#region ILanguageModelProvider

		/// <summary>
		/// The list's language model: a global interface with the declaration, the implicit
		/// declarations of its children appended.
		/// </summary>
		public string GetLanguageModel()
		{
			// The project handle, parent and children all come from the meta object, so it must be
			// set before a model can be built.
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// The output is a language-model root with application-id, object-id and, for library
			// projects, library-id attributes. It holds one global-interface element carrying the
			// list's id and name, which in turn holds an interface element and a body element,
			// each left out when it has no text.
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);
			xtw.WriteStartElement("language-model");
			// application-id is written only when the parent can be read and is an application.
			// This and the other root attributes must come before the first child element, because
			// the XML writer accepts no attributes after content.
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject moApp = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				if (moApp != null && moApp.Object is IApplicationObject)
					xtw.WriteAttributeString("application-id", moApp.ObjectGuid.ToString());
			}
			xtw.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			if (project != null && project.Library)
				xtw.WriteAttributeString("library-id", project.Id);

			xtw.WriteStartElement("global-interface");
			xtw.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			xtw.WriteAttributeString("name", _metaObject.Name);
			StringBuilder sbInterface = new StringBuilder();
			if (_interface != null)
				sbInterface.Append(_interface.GetDeclarationSnippet());
			// Each child that provides an implicit declaration snippet adds it followed by a CRLF.
			// Children that cannot be read, provide no snippet or return null add nothing.
			foreach (Guid guid in _metaObject.SubObjectGuids)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guid);
				IImplicitDeclarationSnippetProvider provider = mo == null ? null : mo.Object as IImplicitDeclarationSnippetProvider;
				string stSnippet = provider == null ? null : provider.GetImplicitDeclarationSnippet();
				if (stSnippet != null)
					sbInterface.AppendFormat("{0}\r\n", stSnippet);
			}
			// There is no interface element when neither the declaration nor any child produced
			// text.
			if (sbInterface.Length > 0)
				xtw.WriteElementString("interface", sbInterface.ToString());
			// The body comes only from a declaration that is also a language model snippet
			// provider.
			string stImplementation = _interface is ILanguageModelSnippetProvider ? ((ILanguageModelSnippetProvider)_interface).GetImplementationSnippet() : null;
			if (stImplementation != null)
				xtw.WriteElementString("body", stImplementation);
			xtw.WriteEndElement();

			xtw.WriteEndElement();
			// Closing flushes the writer, so the StringWriter holds the whole document before it
			// is read.
			xtw.Close();
			return sw.ToString();
		}

		#endregion

		#region IFindReplace

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Returns null when the declaration is missing or does not support searching.
			IFindReplace search = _interface as IFindReplace;
			return search == null ? null : search.GetSearchableTextBlocks();
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			IFindReplace search = _interface as IFindReplace;
			if (search != null)
				search.Replace(nPosition, nLength, stReplacement);
		}

		#endregion

		#region ISupportRefactoring

		public bool Supports(Type operation)
		{
			// The declaration is passed even when it is null; the helper skips every entry that
			// does not implement refactoring support, null included.
			return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { Interface });
		}

		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			return RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { Interface });
		}

		#endregion

		/// <summary>
		/// Hands refactorings of a variable list on to its embedded objects (the declaration).
		/// </summary>
		internal static class RefactoringHelper
		{
			/// <summary>True when one of the embedded objects supports the operation.</summary>
			internal static bool CheckRefactoringSupportForEmbeddedObjects(Type operation, IEmbeddedObject[] embeddedObjects)
			{
				// Stops at the first embedded object that supports the operation; an empty array
				// gives false.
				foreach (IEmbeddedObject embeddedObject in embeddedObjects)
				{
					ISupportRefactoring support = embeddedObject as ISupportRefactoring;
					if (support != null && support.Supports(operation))
						return true;
				}
				return false;
			}

			/// <summary>
			/// Lets each embedded object that takes part in refactorings perform the refactoring;
			/// true when one of them changed.
			/// </summary>
			internal static bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, IEmbeddedObject[] embeddedObjects)
			{
				// Every supporting object performs the refactoring with no early exit, so one
				// change does not keep the others from being updated. The |= keeps the result true
				// once any of them reports a change.
				bool bChanged = false;
				foreach (IEmbeddedObject embeddedObject in embeddedObjects)
				{
					ISupportRefactoring support = embeddedObject as ISupportRefactoring;
					if (support != null)
						bChanged |= support.Perform(refactoringEvent, crossReferences);
				}
				return bChanged;
			}
		}
	}
}
