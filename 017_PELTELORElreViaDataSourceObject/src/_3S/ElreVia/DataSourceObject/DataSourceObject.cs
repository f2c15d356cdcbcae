/*
 * Models a data source as a project object that holds a provider and a selection, and turns them
 * into a language model, either as XML text (GetLanguageModel) or through a builder
 * (GetStructuredLanguageModel). Both paths first collect fatal conditions into FatalErrors: the
 * application object is missing, neither a compile context nor selection data types exist, or the
 * data server is unsupported. Only when none apply do the provider and selection add their
 * content, and the selection's part is further skipped when items are broken. Both paths then hand
 * the errors and broken items to a model helper's WriteErrorPou. The meta object is pushed into
 * provider and selection from either side, so the order of assigning them does not matter.
 */
namespace PELTELOR.ElreVia.DataSourceObject {
#region Using directives

using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using Runtime = System.Runtime.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects; 
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourceObject.Obsolete;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;
using PELTELOR.ElreVia.Core.Components;

#endregion

	[TypeGuid("{8363D7AE-580D-4895-9A41-2B20E89060A6}")]
	[StorageVersion("3.3.0.0")]
	public class DataSourceObject : GenericObject2, IDataSourceObject, ILanguageModelProviderWithDependencies, IDataSourceObjectWithFlags, IStructuredLanguageModelProvider  {
		/// <summary>
		/// Shared with DataSourceObjectFactory.Namespace, so objects and their factory report the
		/// same namespace.
		/// </summary>
		internal readonly static Guid GUID_NAMESPACE = new Guid("{76A87793-0D55-44AF-99D0-11031A671ACC}");
		#region IGenericObject Members

		public bool CanRename {
			get { return true; }
		}

		public bool AcceptsChildObject(Type childObjectType) {
			return false;
		}

		public Guid Namespace {
			get { return GUID_NAMESPACE; }
		}

		public void HandleRenamed() {
		}
		public string GetPositionText(long nPosition) {
			return null;
		}

		public IMetaObject MetaObject {
			get {
				return _metaObject;
			}
			// Keeps provider and selection pointing at the same meta object; the Provider and
			// Selection setters do the same in the other direction.
			set {
				_metaObject = value;
				if(_provider != null) {
					_provider.MetaObject = _metaObject;
				}
				if(_selection != null) {
					_selection.MetaObject = _metaObject;
				}
			}
		}
		private IMetaObject _metaObject;

		public bool CheckName(string stName) {
			return Utilities.IsValidIdentifier(stName, false);
		}

		#endregion

		#region IGenericObject2 Members

		public IEmbeddedObject[] EmbeddedObjects {
			get {
				return null;
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator {
			get {
				return _idGen; 
			}
		}
		
		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		/// <summary>
		/// Persists the id generator as a string; the setter restores generator state on load
		/// rather than replacing the instance.
		/// </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private string UniqueIdGeneratorString {
			get { return _idGen.StoreToString(); }
			set { _idGen.RestoreFromString(value); }
		}

		/// <summary>
		/// The value passes through int both ways, so only the low 32 bits of the stored long reach
		/// _flags.
		/// </summary>
		[DefaultSerialization("Flags")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private long FlagsForSerialization {
			get { return (int)_flags; }
			set { _flags = (DataSourceObjectFlags)(int)value; }
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) {
			return null;
		}

		public bool AcceptsParentObject(IObject parentObject) {
			return Common.AcceptsParentObjectDataSource(parentObject, true);
		}
		
		#endregion
		#region ILanguageModelProvider Members

		/// <summary>
		/// Throws without a meta object, and returns an empty string on the newest compiler or when
		/// the application cannot be resolved (ApplicationGuid throws, caught below). Otherwise
		/// writes one language-model element carrying application, object and, for library
		/// projects, library ids.
		/// </summary>
		public string GetLanguageModel() {
			if(_metaObject == null) {
				throw new InvalidOperationException("This object does not belong to a meta object.");
			}
			if (CompilerVersions.GE_V35_10) {
				return string.Empty;
			}
			
			Guid gdApp = Guid.Empty;
			try {
				gdApp = ApplicationGuid;
			} catch {
				return string.Empty;
			}
			StringWriter swriter = new StringWriter();
			XmlTextWriter output = new XmlTextWriter(swriter);

			output.WriteStartElement("language-model");
			output.WriteAttributeString("application-id", gdApp.ToString());
			output.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
			IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(prj != null);
			if (prj.Library) {
				output.WriteAttributeString("library-id", prj.Id);
			}

			// The object and compile-info checks only apply to StandardPLCDataSourceProviderBase
			// providers; CompileInfoNotFound needs both no compile context and null selection
			// DataTypes, and the cast requires the selection to implement IDataSourceSelection2.
			FatalErrors errors = new FatalErrors();
			if (_provider is StandardPLCDataSourceProviderBase) {
				Guid appGuid = ((StandardPLCDataSourceProviderBase)_provider).ApplicationGuid;
				errors.ObjectNotFound = (APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, appGuid) == false);
				if(APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) == null && ((IDataSourceSelection2)_selection).DataTypes == null) {
					errors.CompileInfoNotFound = true;
				}
			}
			if (IsDataServerSupported() == false) {
				errors.DataserverNotSupported = true;
			}
			
			// The provider snippet is written whenever no fatal error exists, but the selection
			// snippet only when UpdateItems leaves brokenItems empty.
			List<string> brokenItems = new List<string>();
			if (!errors.AnyError) {
				_provider.AddLanguageModelSnippet(output);
				((DataSourceSelection)_selection).UpdateItems(_provider.GetItems(true), brokenItems);
				if(brokenItems.Count == 0) {
					_selection.AddLanguageModelSnippet(output);
				}
			}

			// Reached on every path past the early returns, including when no error was found; the
			// errors and broken items decide what gets written.
			DataSourceLanguageModel_Textual model = new DataSourceLanguageModel_Textual(this, output);
			model.WriteErrorPou(errors, brokenItems);

			// Closing the writer flushes it, which must happen before swriter is read.
			output.WriteEndElement();
			output.Close();
			return swriter.ToString();
		}

		/// <summary>
		/// Returns null unless the compiler is at least V35_1, the builder is an
		/// ILanguageModelBuilder3, provider and selection both implement
		/// IStructuredLanguageModelContentProvider and the parser is an IParser3. Unlike the
		/// textual path, an unresolved ApplicationGuid throws here instead of giving an empty
		/// result.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder) {
			if(lmbuilder == null) {
				throw new ArgumentNullException("lmbuilder");
			}

			ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;
			IStructuredLanguageModelContentProvider pp = _provider as IStructuredLanguageModelContentProvider;
			IStructuredLanguageModelContentProvider ps = _selection as IStructuredLanguageModelContentProvider;
			if (CompilerVersions.GE_V35_1 && lmbuilder3 != null && pp != null && ps != null && SupportsIParser3()) {
				if(_metaObject == null) {
					throw new InvalidOperationException("This object does not belong to a meta object.");
				}
				LanguageModelContainer lmc = new LanguageModelContainer(lmbuilder3, ApplicationGuid, _metaObject.ObjectGuid, _metaObject.ProjectHandle);
				FatalErrors errors = new FatalErrors();
				if (CompilerVersions.GE_V35_10) {
					return null;
				}
				if (_provider is StandardPLCDataSourceProviderBase) {
					Guid appGuid = ((StandardPLCDataSourceProviderBase)_provider).ApplicationGuid;
					errors.ObjectNotFound = (APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, appGuid) == false);
					if(APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) == null && ((IDataSourceSelection2)_selection).DataTypes == null) {
						errors.CompileInfoNotFound = true;
					}
				}
				if(IsDataServerSupported() == false) {
					errors.DataserverNotSupported = true;
				}
			
				List<string> brokenItems = new List<string>();
				if (!errors.AnyError) {
					pp.AddLanguageModelContent(lmc.Result, lmbuilder3);
					((DataSourceSelection)_selection).UpdateItems(((IDataSource)_provider).GetItems(true), brokenItems);
					if(brokenItems.Count == 0) {
						ps.AddLanguageModelContent(lmc.Result, lmbuilder3);
					}
				}

				DataSourceLanguageModel model = new DataSourceLanguageModel(this, lmc);
				model.WriteErrorPou(errors, brokenItems);

				return lmc.Result;
			}
			return null;
		}

		/// <summary>
		/// Builds a scanner over empty input only to probe which parser type the language model
		/// manager hands out.
		/// </summary>
		private bool SupportsIParser3() {
			IParser parser = APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false));
			return parser is IParser3;
		}

		/// <summary>
		/// Before V34_1 always true, from V35_10 always false; in between, the target settings of
		/// the device that owns this object decide.
		/// </summary>
		private bool IsDataServerSupported() {
			if (CompilerVersions.GE_V34_1) {
				if (CompilerVersions.GE_V35_10) {
					return false;
				} else {
					Targetsettings ts = new Targetsettings(Utilities.GetOwningDevice(_metaObject.ProjectHandle, _metaObject.ObjectGuid)); 
					return ts.SupportedByPlc;
				}
			} else {
				return true;
			}
		}

		/// <summary>
		/// Throws rather than returning Guid.Empty, so callers either catch (GetLanguageModel) or
		/// let it propagate (GetStructuredLanguageModel).
		/// </summary>
		private Guid ApplicationGuid {
			get {
				if(_metaObject == null) {
					throw new InvalidOperationException("This object does not belong to a meta object.");
				}
				Guid gdApp = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				if (gdApp == Guid.Empty) {
					throw new InvalidOperationException("DataSource.ApplicationGuid, Application not found");
				}
				return gdApp;
			}
		}

		#endregion

		#region ILanguageModelProviderWithDependencies Members

		/// <summary>
		/// Only the parent object is listed for update when this language model changes.
		/// </summary>
		public Guid[] ObjectsToUpdate {
			get {
				Debug.Assert(_metaObject != null);
				return new Guid[] {_metaObject.ParentObjectGuid};
			}
		}

		#endregion
		#region IDataSourceObject Members

		public IDataSourceProvider Provider {
			get {
				return _provider;
			}
			set {
				_provider = value;
				if(_provider != null) {
					_provider.MetaObject = _metaObject;
				}
			}
		}

		public IDataSourceSelection Selection {
			get {
				return _selection;
			}
			set {
				_selection = value;
				if(_selection != null) {
					_selection.MetaObject = _metaObject;
				}
			}
		}

		[DefaultSerialization("DataSourceProvider")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IDataSourceProvider _provider;
		[DefaultSerialization("DataSource")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IDataSourceSelection _selection;

		#endregion

		#region IDataSourceObjectFlags Members
		private DataSourceObjectFlags _flags;

		/// <summary>
		/// With a combined mask, returns true when any one of its bits is set, not only when all
		/// are.
		/// </summary>
		public bool HasFlag(DataSourceObjectFlags flag) {
			return (_flags & flag) != 0;
		}

		/// <summary>
		/// The local flags change first, then the same change goes to the provider if it keeps
		/// flags too.
		/// </summary>
		public void SetFlag(DataSourceObjectFlags flag, bool value) {
			if(value) {
				_flags |= flag;
			} else {
				_flags &= ~flag;
			}
			if(_provider is IDataSourceObjectWithFlags) {
				((IDataSourceObjectWithFlags)_provider).SetFlag(flag, value);
			}
		}
		#endregion

		#region IObject Members


		public int CheckRelationships(IObject parentObject, IObject[] childObjects) {
			return Common.CheckRelationShipDataSource(parentObject, childObjects);
		}
		#endregion
	}

	/// <summary>
	/// required as bool FatalErrors is not allowed in language model element.
	/// </summary>
	internal struct FatalErrors {
		/// <summary>
		/// Three separate bools with AnyError as their OR; the language model helper receives them
		/// together through WriteErrorPou.
		/// </summary>
		public bool ObjectNotFound;
		public bool CompileInfoNotFound;
		public bool DataserverNotSupported;
		public bool AnyError {
			get { return ObjectNotFound || CompileInfoNotFound || DataserverNotSupported; }
		}
	}
}
