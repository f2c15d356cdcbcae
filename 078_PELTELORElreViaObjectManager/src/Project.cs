/*
 * Keeps one project in memory: a table of meta-objects keyed by Guid, a parent-to-children
 * relationship table, a set of named auxiliary entries, and a queue of objects whose data has not
 * been read yet. Load peels off an optional password, dongle or certificate layer, indexes the zip
 * archive, reads every object's metadata and queues the object data, which OnIdle, FinishLoad and
 * LoadObject then read on demand. Edits go through GetObjectToModify, which hands out a clone, and
 * SetObject/SaveMetaObject, which writes temp files in the working folder and copies them over the
 * object's .meta/.object files; while the undo manager is in a compound action, undo or redo,
 * these writes wait for ProcessPendingObjectsToSave. Save builds a new archive that prefers
 * working-folder files over the loaded archive entries, then wraps it in the configured encryption
 * and may sign it. The working folder is the store shared by loading, editing and saving, and
 * Close deletes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression.Zip;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// This class represents a project.
	/// </summary>
	class Project
	{
		#region CTor

		/// <summary>
		/// Scratch array reused by every CopyStream call in every instance, so copying allocates no
		/// buffer per call; each Read fills at most these 1 MB.
		/// </summary>
		private static readonly byte[] s_buffer = new byte[0x100000]; // 1 MB
		private static readonly LDictionary<string, Guid> s_tempStrDict2 = new LDictionary<string, Guid>();

		/// <summary>
		/// Creates an instance of class Project.
		/// </summary>
		/// <param name="nProjectHandle">
		/// A unique handle identifying this project.
		/// </param>
		/// <param name="stWorkingFolder">
		/// The path of the directory in which to store temporary files.
		/// </param>
		/// <param name="bNewProject">
		/// Indicates whether the project is new in terms of whether it is loaded from a file or not upon this creation.
		/// </param>
		public Project(int nProjectHandle, string stWorkingFolder, bool bNewProject)
			: this(nProjectHandle, stWorkingFolder, bNewProject, new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile))
		{
		}

		/// <summary>
		/// Creates an instance of class Project with the specified storage profile information.
		/// </summary>
		public Project(int nProjectHandle, string stWorkingFolder, bool bNewProject, ProfileInformation profileInformation)
		{
			// Both checks run before any field is set, so a failed construction never subscribes
			// to the idle event.
			if (null == stWorkingFolder)
				throw new ArgumentNullException("stWorkingFolder");
			if (null == profileInformation)
				throw new ArgumentNullException("profileInformation");

			_nProjectHandle = nProjectHandle;
			_stWorkingFolder = stWorkingFolder;
			// The undo manager gets a back-reference to this project; its events come back through
			// the HandleUndoMgr* methods near the end of the class.
			_undoMgr = new UndoManager(this);
			// Mono's Windows Forms opens the display for the idle event; a program without one (a
			// command-line program) has no message loop either, so its projects get no idle time.
			try
			{
				// OnIdle drives lazy loading and the hand-over of project source objects; Close
				// removes the handler again with an equal delegate, which removes this
				// subscription.
				System.Windows.Forms.Application.Idle += new EventHandler(OnIdle);
			}
			catch (TypeInitializationException)
			{
			}
			_profileInformation = profileInformation;
			// Only a new project gets a shared data storage up front; a loaded one gets it from
			// the archive's string and schema tables in LoadWithoutEncryption, or on the first
			// new-binary save in SaveToStream.
			if (bNewProject)
				_sharedDataStorage = Common.CreateSharedDataStorage();
		}

		/// <summary>
		/// Creates an instance of class Project whose objects are provided by a project source.
		/// </summary>
		public Project(int nProjectHandle, string stWorkingFolder, bool bNewProject, ProfileInformation profileInformation, IProjectSource projectSource)
			: this(nProjectHandle, stWorkingFolder, bNewProject, profileInformation)
		{
			// This constructor runs after the chained one, so the idle handler is already attached
			// when the source is checked and a throw here leaves that subscription in place.
			if (null == projectSource)
				throw new ArgumentNullException("projectSource");
			// The two flags pull in opposite directions in LoadObject: Temporary keeps ownership
			// with the source (bRemember false), Persistent takes the object over and writes it to
			// the working folder.
			if (projectSource.Flags.HasFlag(ProjectSourceFlags.Temporary) && projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent))
				throw new ArgumentException("Cannot combine ProjectSourceFlags Temporary and Persistent", "projectSource");

			_projectSource = projectSource;
			// The handler pulls an object's data out of its source node when the source asks for
			// it, see ProjectSourceObjectTakeOverRequired.
			projectSource.ObjectTakeOverRequired += new EventHandler<ObjectTakeOverRequiredEventArgs>(ProjectSourceObjectTakeOverRequired);
		}

		#endregion

		#region Constants

		/// <summary>
		/// Working-folder files and archive entries are named "&lt;guid&gt;.&lt;extension&gt;":
		/// object and meta hold an object's data and metadata, auxiliary holds named side data,
		/// deleted marks a removed object, and the temp pair receives a fresh save before it is
		/// copied over object and meta.
		/// </summary>
		private static readonly string EXT_OBJECT = "object";
		private static readonly string EXT_META = "meta";
		private static readonly string EXT_AUXILIARY = "auxiliary";
		private static readonly string EXT_DELETED = "deleted";
		private static readonly string EXT_TEMPOBJECT = "tempobject";
		private static readonly string EXT_TEMPMETA = "tempmeta";
		/// <summary>
		/// Names of the two auxiliary entries that persist the shared data storage; on load the
		/// schema table triggers reading and then the string table must exist as well.
		/// </summary>
		private static readonly string SHARED_DATA_STORAGE_STRING_TABLE = "__shared_data_storage_string_table__";
		private static readonly string SHARED_DATA_STORAGE_SCHEMA_TABLE = "__shared_data_storage_schema_table__";
		/// <summary>
		/// Guid.ToByteArray yields 16 bytes; each magic is written in clear at the start of an
		/// encrypted file and again as the first encrypted block, so Load can pick the decryption
		/// path from the first 16 bytes and then check the key.
		/// </summary>
		private static readonly byte[] ENCRYPTION_MAGIC = new Guid("{00A80513-758B-4e0b-9EDE-5AA029530F3A}").ToByteArray();
		private static readonly byte[] DONGLE_MAGIC = new Guid("{A18D0139-2E39-4019-9AF6-5202425B6D87}").ToByteArray();
		private static readonly byte[] CERT_ENCRYPTION_MAGIC = new Guid("{101AA415-9A03-4F2D-8A39-5E1303921998}").ToByteArray();
		/// <summary>
		/// Source of the fresh IV and salt that every encrypted save draws.
		/// </summary>
		private static readonly RandomNumberGenerator RNG = new RNGCryptoServiceProvider();

		#endregion

		#region Private Fields

		#region _nProjectHandle

		private int _nProjectHandle;

		#endregion

		#region _stWorkingFolder

		private string _stWorkingFolder;

		#endregion

		#region _knownEntries

		/// <summary>
		/// Entries with the extension object, meta or auxiliary, keyed by their lower-cased name;
		/// CreateEntryInputStream lower-cases its key to match.
		/// </summary>
		private LDictionary<string, ZipEntry> _knownEntries = new LDictionary<string, ZipEntry>();

		#endregion

		#region _unknownEntries

		/// <summary>
		/// Every other archive entry; SaveWithoutEncryption copies each one unchanged into the new
		/// archive.
		/// </summary>
		private LDictionary<string, ZipEntry> _unknownEntries = new LDictionary<string, ZipEntry>();

		#endregion

		#region _stEncryptionPassword

		/// <summary>
		/// At most one of password, dongle and certificate list is set: each Enable method clears
		/// the other two, and Save tests them in this order.
		/// </summary>
		private string _stEncryptionPassword = null;

		#endregion

		#region _dongleEncryption

		private DongleEncryption _dongleEncryption = null;

		#endregion
		
		#region _x509CircleOfTrust

		private IList<X509Certificate2> _x509CircleOfTrust = null;

		#endregion
		
		#region _zipFile

		/// <summary>
		/// The archive read by Load stays open for the project's lifetime, because unchanged object
		/// data and the unknown entries are read from it on demand; a non-null value marks the
		/// project as loaded.
		/// </summary>
		private ZipFile _zipFile = null;

		#endregion

		#region _metaObjects

		/// <summary>
		/// Every object of the project by Guid; _allObjectsCache is an array of its keys that each
		/// change to the dictionary resets to null and GetAllObjects rebuilds.
		/// </summary>
		private LDictionary<Guid, MetaObject> _metaObjects = new LDictionary<Guid, MetaObject>();
		private Guid[] _allObjectsCache = null;

		#endregion

		#region _modifiableMetaObjects

		/// <summary>
		/// Clones handed out by GetObjectToModify, at most one per Guid; SetObject and
		/// PrepareSetObject accept only the exact instance stored here.
		/// </summary>
		private LDictionary<Guid, MetaObject> _modifiableMetaObjects = new LDictionary<Guid, MetaObject>();

		#endregion

		#region _relationships

		/// <summary>
		/// Parent Guid to ordered child Guids; the Guid.Empty key holds the root objects, and
		/// MoveObject, RemoveObject and Load keep it in step with each meta-object's
		/// ParentObjectGuid.
		/// </summary>
		private LDictionary<Guid, LList<Guid>> _relationships = new LDictionary<Guid, LList<Guid>>();

		#endregion

		#region _auxiliaryFiles

		/// <summary>
		/// Used as a set of auxiliary entry names, every value is string.Empty; StringDictionary
		/// compares its keys case-insensitively.
		/// </summary>
		private StringDictionary _auxiliaryFiles = new StringDictionary();

		#endregion

		#region _undoMgr

		private UndoManager _undoMgr = null;
		/// <summary>
		/// Last dirty state reported, so TrackDirtyFlag raises ProjectDirtyChanged only when the
		/// undo manager's flag actually flips.
		/// </summary>
		private bool _bOldDirty = false;

		#endregion

		#region _lazyLoadingObjects

		/// <summary>
		/// Guids whose data has not been read yet, consumed from the front by LazyLoadNextObject;
		/// _bSuppressIdle is true while LoadObject runs so that an idle event raised during a load
		/// does not start another one.
		/// </summary>
		private LList<Guid> _lazyLoadingObjects = new LList<Guid>();
		private bool _bSuppressIdle = false;

		#endregion

		#region _structuredViews

		/// <summary>
		/// Views created on demand by GetStructuredView; the ForeachStructuredView methods notify
		/// only the views in here.
		/// </summary>
		private LDictionary<Guid, StructuredView> _structuredViews = new LDictionary<Guid, StructuredView>();

		#endregion

		#region _lastChange

		/// <summary>
		/// Time and modification count of the last committed change, read through GetLastChange and
		/// GetModCount.
		/// </summary>
		private LastChange _lastChange = new LastChange();

		#endregion

		#region _bObjectModificationRecording

		/// <summary>
		/// Stored by SetObjectModificationRecording and read back through the two internal
		/// properties; nothing else in this class reads them.
		/// </summary>
		private bool _bObjectModificationRecording = false;
		private UndoSetObjectNotificationHandler _undoSetObjectNotificationHandler;

		#endregion

		#region _compressionLevel

		/// <summary>
		/// Applied in SaveWithoutEncryption: Normal maps to zip level 5, Maximum to 9, any other
		/// value to 0.
		/// </summary>
		private ProjectCompressionLevel _compressionLevel;

		#endregion

		#region _sharedDataStorage

		private ISharedDataStorage _sharedDataStorage = null;

		#endregion

		#region _lossOfDataAlreadyReported

		/// <summary>
		/// Passed to every SaveArchiveReporter that SaveToStream creates, so what one save records
		/// there is seen by later saves of this project.
		/// </summary>
		private LDictionary<Guid, object> _lossOfDataAlreadyReported = new LDictionary<Guid, object>();

		#endregion

		#region _pendingObjectsToSave

		/// <summary>
		/// Null while nothing is deferred; otherwise a set of Guids (values null) that
		/// SaveMetaObject collects during compound actions, undo and redo.
		/// </summary>
		private LDictionary<Guid, object> _pendingObjectsToSave = null;

		#endregion

		#region _modificationCounters

		/// <summary>
		/// Number of commits per object; absent means zero, see GetModificationCounter.
		/// </summary>
		private LDictionary<Guid, int> _modificationCounters = new LDictionary<Guid, int>();

		#endregion

		#region _profileInformation

		/// <summary>
		/// Storage profile in which object data is serialized when the caller names none; upgrading
		/// replaces it with the current environment profile. _objectsToSkipDuringSave is the set of
		/// objects the last save could not write in the requested profile.
		/// </summary>
		private ProfileInformation _profileInformation = null;
		private LDictionary<Guid, object> _objectsToSkipDuringSave = new LDictionary<Guid, object>();

		#endregion

		#region _projectSource

		/// <summary>
		/// Provider of objects not read from an archive; OnIdle disposes it and sets it to null
		/// once it has no untaken objects left.
		/// </summary>
		private IProjectSource _projectSource = null;

		#endregion

		#region _raiseUnknownDataWarningForObjectGuid

		/// <summary>
		/// Guid.Empty means no warning is pending; LoadObject sets it and OnIdle raises the warning
		/// and clears it, so only the most recent object is reported.
		/// </summary>
		private Guid _raiseUnknownDataWarningForObjectGuid = Guid.Empty;

		#endregion

		#endregion

		#region Internals

		internal TransactionContext TransactionContext { get; set; } = null;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the handle identifying this project.
		/// </summary>
		public int Handle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Gets the undo manager of this project.
		/// </summary>
		public IUndoManager UndoManager
		{
			get { return _undoMgr; }
		}

		/// <summary>
		/// Gets the number of objects in this project.
		/// </summary>
		public int ObjectCount
		{
			get { return _metaObjects.Count; }
		}

		/// <summary>
		/// Gets the guids of all structured views created for this project.
		/// </summary>
		public Guid[] StructuredViews
		{
			get
			{
				// Returns a copy of the keys, so a caller may iterate it while GetStructuredView
				// adds new views.
				Guid[] structuredViews = new Guid[_structuredViews.Count];
				_structuredViews.Keys.CopyTo(structuredViews, 0);
				return structuredViews;
			}
		}

		#endregion

		#region Private Properties

		#region WorkingFolder

		/// <summary>
		/// Gets the directory in which to store temporary files.
		/// </summary>
		public string WorkingFolder
		{
			get { return _stWorkingFolder; }
		}

		#endregion

		#endregion

		#region Public Methods

		#region LoadFromProjectSource

		internal void LoadFromProjectSource()
		{
			// Builds the object table from the project source instead of an archive: a
			// breadth-first walk from each root node, in which every child inherits the structured
			// view Guid chosen for its root.
			System.Diagnostics.Debug.Assert(null != _projectSource);
			// The callback may be null; NotifyNextTask, NotifyTaskProgress and the finally block
			// all check for that.
			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "LoadingObjects"), _knownEntries.Count, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));

				LQueue<Tuple<IProjectSourceNode, Guid>> queue = new LQueue<Tuple<IProjectSourceNode, Guid>>();
				foreach (IProjectSourceNode rootNode in _projectSource.RootObjects)
				{
					// The view Guid is chosen once per root from its object type and then passed
					// down the whole subtree through the queue.
					Guid rootStructuredViewGuid = ProjectStructure.GetSVGuidForRootObject(rootNode.ObjectType);
					queue.Enqueue(Tuple.Create<IProjectSourceNode, Guid>(rootNode, rootStructuredViewGuid));
				}
				while (queue.Count > 0)
				{
					Tuple<IProjectSourceNode, Guid> item = queue.Dequeue();
					IProjectSourceNode node = item.Item1;
					Guid structuredViewGuid = item.Item2;
					// A node whose Guid was seen before replaces the earlier meta-object under the
					// same key.
					MetaObject metaObject = new MetaObject(_nProjectHandle, node, structuredViewGuid);
					_metaObjects[metaObject.ObjectGuid] = metaObject;
					// With PushesNodes every object is queued for lazy loading; without it nothing
					// is queued here and data is fetched when LoadObject asks the source.
					if (_projectSource.Flags.HasFlag(ProjectSourceFlags.PushesNodes))
						_lazyLoadingObjects.Add(metaObject.ObjectGuid);
					foreach (IProjectSourceNode childNode in node.ChildNodes)
						queue.Enqueue(Tuple.Create<IProjectSourceNode, Guid>(childNode, structuredViewGuid));
					NotifyTaskProgress(callback, metaObject.Name);
					_allObjectsCache = null;
				}

				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "BuildingRelationshipTable"), _metaObjects.Count, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
				// Appends each object to its parent's child list, in the order the dictionary
				// enumerates them; roots go under Guid.Empty. Example: root A and B with parent A
				// give [Empty]=[A] and [A]=[B].
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					LList<Guid> subObjects;
					_relationships.TryGetValue(metaObject.ParentObjectGuid, out subObjects);
					if (null == subObjects)
					{
						subObjects = new LList<Guid>();
						_relationships[metaObject.ParentObjectGuid] = subObjects;
					}
					subObjects.Add(metaObject.ObjectGuid);
				}

				// remove objects whose parent does not exist
				LList<Guid> orphans = new LList<Guid>();
				// Orphans are collected first and removed in a second loop, as removing entries
				// while enumerating _metaObjects would break the enumeration.
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					if ((Guid.Empty != metaObject.ParentObjectGuid) && !_metaObjects.ContainsKey(metaObject.ParentObjectGuid))
						orphans.Add(metaObject.ObjectGuid);
				}
				foreach (Guid orphanGuid in orphans)
				{
					// Removed without relationship checks and not simulated, so RemoveObject also
					// writes a .deleted marker and drops any working files of the object.
					RemoveObject(orphanGuid, false, false);
					// The node is marked as taken so that the source no longer counts it among the
					// objects still to hand over.
					_projectSource[orphanGuid].MarkAsTaken();
				}
			}
			finally
			{
				// Finish runs on every path, including a CancelledByUserException from the
				// progress reports.
				if (null != callback)
					callback.Finish();
			}
		}

		private void ProjectSourceObjectTakeOverRequired(object sender, ObjectTakeOverRequiredEventArgs e)
		{
			// GetByGuid throws InvalidObjectGuidException if the source names an object this
			// project does not hold, such as one removed as an orphan.
			IProjectSourceNode node = e.Node;
			MetaObject metaObject = GetByGuid(node.ObjectGuid);
			// Only an object whose data is not yet in memory is taken over; otherwise the node is
			// left as it is and not marked.
			if (null == metaObject.CurrentObjectReference)
			{
				IObject obj = node.GetObject();
				metaObject.SetObject(obj, false, -1);
				if ((null != _projectSource) && _projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent))
				{
					bool bUndone;
					// Passing the object's current timestamp keeps it unchanged, as SaveMetaObject
					// generates a new one only for -1.
					SaveMetaObject(metaObject, true, metaObject.TimeStamp, out bUndone);
				}
				node.MarkAsTaken();
			}
		}

		#endregion

		#region GetLastChange

		public DateTime GetLastChange()
		{
			return _lastChange.Time;
		}

		internal int GetModCount()
		{
			return _lastChange.ModCount;
		}

		#endregion

		#region Load

		/// <summary>
		/// Loads the project from a stream, which may be encrypted by password, dongle or certificate.
		/// </summary>
		public void Load(Stream stream, string stStreamName)
		{
			// The position is restored after peeking, so each loader reads the same 16 bytes again
			// as its own header; the stream must be seekable. A stream shorter than 16 bytes
			// leaves zeros in the tail of magic and matches none of the three.
			long nPosition = stream.Position;
			byte[] magic = new byte[ENCRYPTION_MAGIC.Length];
			stream.Read(magic, 0, magic.Length);
			stream.Position = nPosition;

			if (ArrayHelper.Equals(magic, ENCRYPTION_MAGIC))
				LoadWithPasswordEncryption(stream, stStreamName);
			else if (ArrayHelper.Equals(magic, DONGLE_MAGIC))
				LoadWithDongleEncryption(stream, stStreamName);
			else if (ArrayHelper.Equals(magic, CERT_ENCRYPTION_MAGIC))
				LoadWithX509Encryption(stream, stStreamName);
			else
				LoadWithoutEncryption(stream, stStreamName);

			// Profile data is read only after the archive is indexed, as ExistsAuxiliaryFileEntry
			// depends on _auxiliaryFiles filled by LoadWithoutEncryption. PROFILE7 replaces the
			// profile information with the stored object (null if the stored object is of another
			// type); the older PROFILE entry fills the instance from the constructor; with
			// neither, the constructor's profile stays.
			if (ExistsAuxiliaryFileEntry("PROFILE7"))
			{
				using (ChunkedMemoryStream profileStream = new ChunkedMemoryStream())
				{
					GetAuxiliaryFileEntry("PROFILE7", profileStream);
					profileStream.Position = 0;
					IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
					System.Diagnostics.Debug.Assert(null != reader);
					reader.Initialize(profileStream);
					_profileInformation = reader.Load() as ProfileInformation;
				}
			}
			else if (ExistsAuxiliaryFileEntry("PROFILE"))
			{
				using (ChunkedMemoryStream profileStream = new ChunkedMemoryStream())
				{
					GetAuxiliaryFileEntry("PROFILE", profileStream);
					profileStream.Position = 0;
					IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
					System.Diagnostics.Debug.Assert(null != reader);
					reader.Initialize(profileStream);
					reader.Fill(_profileInformation);
				}
			}
		}

		private void LoadWithPasswordEncryption(Stream stream, string stStreamName)
		{
			// The password is kept, so the next Save encrypts with it again; a null return means
			// the prompt was cancelled.
			_stEncryptionPassword = APEnvironment.ObjectMgr.RaisePromptEncryptionPassword(stream, stStreamName, WorkingFolder);
			if (null == _stEncryptionPassword)
				throw new CancelledByUserException();

			// Layout read here: magic(16) | IV(16) | salt(16) in clear, then the encrypted part,
			// which starts with the magic again followed by the zip data.
			byte[] magic = new byte[ENCRYPTION_MAGIC.Length];
			stream.Read(magic, 0, magic.Length);
			byte[] iv = new byte[16];
			byte[] salt = new byte[16];
			stream.Read(iv, 0, iv.Length);
			stream.Read(salt, 0, salt.Length);
			// The key comes from the password and the salt read from the header, the IV from the
			// header itself; both must match what SaveWithPasswordEncryption wrote.
			SymmetricAlgorithm algorithm = CreateRijndael(_stEncryptionPassword, salt);
			algorithm.IV = iv;

			// Kept outside the try, so the catch can tell a detected key mismatch from any other
			// failure.
			Exception wrongPasswordException = null;
			try
			{
				using (ChunkedMemoryStream decryptedStream = new ChunkedMemoryStream())
				{
					using (CryptoStream cryptoStream = new CryptoStream(stream, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
					{
						// With a wrong key the first decrypted block is not the magic, which is
						// how a wrong password is recognised before the zip data is touched.
						cryptoStream.Read(magic, 0, magic.Length);
						if (!ArrayHelper.Equals(magic, ENCRYPTION_MAGIC))
						{
							wrongPasswordException = new WrongEncryptionPasswordException(stStreamName);
							throw wrongPasswordException;
						}
						// The whole plaintext is decrypted into memory before the archive is
						// parsed.
						CopyStream(cryptoStream, decryptedStream);
						decryptedStream.Position = 0;
						LoadWithoutEncryption(decryptedStream, stStreamName);
					}
				}
			}
			catch
			{
				// a wrong password may cause follow-up errors while disposing the crypto stream
				if (null != wrongPasswordException)
					throw wrongPasswordException;
				// Any failure other than a detected mismatch propagates unchanged.
				throw;
			}
		}

		private void LoadWithDongleEncryption(Stream stream, string stStreamName)
		{
			// Same layout as the password format, plus a serialized dongle block between salt and
			// ciphertext; the project keeps this object so Save writes it back.
			_dongleEncryption = new DongleEncryption();
			byte[] magic = new byte[DONGLE_MAGIC.Length];
			stream.Read(magic, 0, magic.Length);
			byte[] iv = new byte[16];
			byte[] salt = new byte[16];
			stream.Read(iv, 0, iv.Length);
			stream.Read(salt, 0, salt.Length);
			// Reading the dongle block leaves the stream at the start of the ciphertext; a null
			// SecretData after reading means the key could not be obtained, reported as
			// DongleRequiredException.
			_dongleEncryption.Read(stream);
			if (null == _dongleEncryption.SecretData)
				throw new DongleRequiredException(stStreamName, _dongleEncryption);

			SymmetricAlgorithm algorithm = CreateRijndael(_dongleEncryption.SecretData, salt);
			algorithm.IV = iv;
			using (ChunkedMemoryStream decryptedStream = new ChunkedMemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(stream, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
				{
					cryptoStream.Read(magic, 0, magic.Length);
					// Unlike the password path, a mismatched inner magic is also reported as
					// DongleRequiredException.
					if (!ArrayHelper.Equals(magic, DONGLE_MAGIC))
						throw new DongleRequiredException(stStreamName, _dongleEncryption);
					CopyStream(cryptoStream, decryptedStream);
					decryptedStream.Position = 0;
					LoadWithoutEncryption(decryptedStream, stStreamName);
				}
			}
		}

		private void LoadWithX509Encryption(Stream stream, string stStreamName)
		{
			// Decryption needs provider support, a current user with a crypto thumbprint and a
			// certificate for that thumbprint; each missing piece throws X509UsageException with
			// its own message.
			if (!APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseSupported(X509UseCase.EncryptProject))
				throw new X509UsageException(X509UseCase.EncryptProject, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ErrorX509CryptoNotSupported"));

			IX509CurrentUser2 currentUser = APEnvironment.SecurityMgr.CurrentUser as IX509CurrentUser2;
			if ((null == currentUser) || string.IsNullOrEmpty(currentUser.CryptoThumbprint))
				throw new X509UsageException(X509UseCase.EncryptProject, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ErrorNoX509CertificateFound"));

			IList<string> warnings = null;
			X509Certificate2 certificate = APEnvironment.SecurityMgr.X509CertificateProvider.GetCertForThumbprint(X509UseCase.EncryptProject, currentUser.CryptoThumbprint);
			if (null == certificate)
				throw new X509UsageException(X509UseCase.EncryptProject, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ErrorNoX509CertificateFound"));

			// The security manager returns the plaintext and the circle of trust; keeping the
			// latter makes Save encrypt for the same certificates again.
			Stream decryptedStream = APEnvironment.SecurityMgr.LoadEncryptedStream(certificate, stream, stStreamName, out _x509CircleOfTrust, out warnings);
			LoadWithoutEncryption(decryptedStream, stStreamName);
		}

		private void LoadWithoutEncryption(Stream stream, string stStreamName)
		{
			if (null == stream)
				throw new ArgumentNullException("stream");
			if (null == stStreamName)
				throw new ArgumentNullException("stStreamName");

			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "CopyingProjectFile"), -1, null);
				ChunkedMemoryStream memoryStream = new ChunkedMemoryStream();
				// Copied into memory because the archive is kept open on this copy (_zipFile) for
				// the project's lifetime, so the caller's stream is not needed after Load returns.
				CopyStream(stream, memoryStream);
				memoryStream.Position = 0;

				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ReadingProjectFileContents"), -1, null);
				// A project reads at most one archive; a set _zipFile means Load already ran.
				if (null != _zipFile)
					throw new InvalidOperationException("This project has already been loaded.");
				_zipFile = new ZipFile(memoryStream);
				foreach (ZipEntry zipEntry in _zipFile)
				{
					// Path.GetExtension returns an empty string for a name without a dot, so such
					// names also go through the else branch. Extensions compare
					// case-insensitively: "X.META" is filed as known under "x.meta", "notes.txt"
					// as unknown.
					string stExtension = Path.GetExtension(zipEntry.Name);
					if (null == stExtension)
					{
						_unknownEntries[zipEntry.Name] = zipEntry;
					}
					else
					{
						if (stExtension.StartsWith("."))
							stExtension = stExtension.Substring(1);
						if ((string.Compare(stExtension, EXT_OBJECT, StringComparison.OrdinalIgnoreCase) == 0) ||
							(string.Compare(stExtension, EXT_META, StringComparison.OrdinalIgnoreCase) == 0) ||
							(string.Compare(stExtension, EXT_AUXILIARY, StringComparison.OrdinalIgnoreCase) == 0))
							_knownEntries[zipEntry.Name.ToLowerInvariant()] = zipEntry;
						else
							_unknownEntries[zipEntry.Name.ToLowerInvariant()] = zipEntry;
					}
				}

				// Read before any metadata, because meta readers take the shared storage as soon
				// as it exists; a schema table without a string table aborts the load with
				// ProjectLoadException.
				if (_knownEntries.ContainsKey(SHARED_DATA_STORAGE_SCHEMA_TABLE + "." + EXT_AUXILIARY))
				{
					if (!_knownEntries.ContainsKey(SHARED_DATA_STORAGE_STRING_TABLE + "." + EXT_AUXILIARY))
						throw new ProjectLoadException("Incomplete Shared Data Stroage");
					using (Stream stringTableInput = _zipFile.GetInputStream(_knownEntries[SHARED_DATA_STORAGE_STRING_TABLE + "." + EXT_AUXILIARY]))
					{
						using (ChunkedMemoryStream stringTableStream = new ChunkedMemoryStream())
						{
							using (Stream schemaTableInput = _zipFile.GetInputStream(_knownEntries[SHARED_DATA_STORAGE_SCHEMA_TABLE + "." + EXT_AUXILIARY]))
							{
								using (ChunkedMemoryStream schemaTableStream = new ChunkedMemoryStream())
								{
									CopyStream(stringTableInput, stringTableStream);
									stringTableStream.Position = 0;
									CopyStream(schemaTableInput, schemaTableStream);
									schemaTableStream.Position = 0;
									_sharedDataStorage = Common.CreateSharedDataStorage();
									_sharedDataStorage.Load(stringTableStream, schemaTableStream);
								}
							}
						}
					}
				}

				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "LoadingObjects"), _knownEntries.Count, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
				// Only .meta entries create objects; .object entries are read later by LoadObject,
				// and .auxiliary entries only register their name.
				foreach (ZipEntry zipEntry in _knownEntries.Values)
				{
					string stExtension = Path.GetExtension(zipEntry.Name);
					string stItem = Path.GetFileNameWithoutExtension(zipEntry.Name);
					if ((null != stExtension) && stExtension.StartsWith("."))
						stExtension = stExtension.Substring(1);
					if (null != stExtension)
					{
						if (string.Compare(stExtension, EXT_META, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// load meta data only if the object data exists as well
							string stObjectEntry = Path.ChangeExtension(zipEntry.Name, "." + EXT_OBJECT);
							if (!_knownEntries.ContainsKey(stObjectEntry))
								continue;
							using (Stream metaObjectStream = _zipFile.GetInputStream(zipEntry))
							{
								System.Diagnostics.Debug.Assert(null != metaObjectStream);
								// The reader format follows the presence of the shared storage:
								// with it, metadata is read in the new binary format.
								IArchiveReader metaObjectReader = Common.CreateArchiveReader(metaObjectStream, null != _sharedDataStorage, false);
								System.Diagnostics.Debug.Assert(null != metaObjectReader);
								MetaObject metaObject = new MetaObject(_nProjectHandle);
								if ((null != _sharedDataStorage) && (metaObjectReader is IArchiveReader2))
									((IArchiveReader2)metaObjectReader).Fill(metaObject, _sharedDataStorage);
								else
									metaObjectReader.Fill(metaObject);
								// The table key is the Guid stored in the metadata, not the entry
								// name.
								_metaObjects[metaObject.ObjectGuid] = metaObject;
								_allObjectsCache = null;
								// Every object loaded from the archive is queued, so its data is
								// read later by LazyLoadNextObject.
								_lazyLoadingObjects.Add(metaObject.ObjectGuid);
								// Progress then shows the object's name instead of the entry name.
								stItem = metaObject.Name;
							}
						}
						else if (string.Compare(stExtension, EXT_AUXILIARY, StringComparison.OrdinalIgnoreCase) == 0)
						{
							// Only the name is recorded; the data stays in the archive until
							// GetAuxiliaryFileEntry or Save reads it.
							_auxiliaryFiles[Path.GetFileNameWithoutExtension(zipEntry.Name)] = string.Empty;
						}
					}
					NotifyTaskProgress(callback, stItem);
				}

				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "BuildingRelationshipTable"), _metaObjects.Count, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
				// Same relationship build as in LoadFromProjectSource, with Guid.Empty collecting
				// the roots.
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					LList<Guid> subObjects;
					_relationships.TryGetValue(metaObject.ParentObjectGuid, out subObjects);
					if (null == subObjects)
					{
						subObjects = new LList<Guid>();
						_relationships[metaObject.ParentObjectGuid] = subObjects;
					}
					subObjects.Add(metaObject.ObjectGuid);
				}

				// remove objects whose parent does not exist
				LList<Guid> orphans = new LList<Guid>();
				// Here orphans are only removed; there is no project source node to mark.
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					if ((Guid.Empty != metaObject.ParentObjectGuid) && !_metaObjects.ContainsKey(metaObject.ParentObjectGuid))
						orphans.Add(metaObject.ObjectGuid);
				}
				foreach (Guid orphanGuid in orphans)
					RemoveObject(orphanGuid, false, false);
			}
			finally
			{
				if (null != callback)
					callback.Finish();
			}
		}

		#endregion

		#region Import

		public void Import(IProjectConverter converter, Stream stream, string stStreamName)
		{
			// The converter fills this project through its handle; it is not called before all
			// three arguments are checked.
			if (null == converter)
				throw new ArgumentNullException("converter");
			if (null == stream)
				throw new ArgumentNullException("stream");
			if (null == stStreamName)
				throw new ArgumentNullException("stStreamName");

			ProjectConversionResult result = ProjectConversionResult.Failed;
			try
			{
				result = converter.Import(Handle, stream, stStreamName);
			}
			catch (Exception ex)
			{
				// Any exception from the converter is wrapped, so callers see one exception type
				// for a failed conversion.
				throw new ProjectConversionFailedException(ex);
			}
			// Any result other than Succeeded throws; the flag passed is true only for Cancelled.
			if (result != ProjectConversionResult.Succeeded)
				throw new ProjectConversionFailedException(result == ProjectConversionResult.Cancelled);
		}

		#endregion

		#region FinishLoad

		/// <summary>
		/// Loads all objects which have not been lazy-loaded yet.
		/// </summary>
		public void FinishLoad()
		{
			// Abortable is switched off, so the progress calls below never throw
			// CancelledByUserException halfway through. The loop relies on LazyLoadNextObject
			// removing the front Guid of the queue on each call.
			if (_lazyLoadingObjects.Count > 0)
			{
				IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
				callback.Abortable = false;
				try
				{
					NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "FinishLoadingObjects"), _lazyLoadingObjects.Count, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
					while (_lazyLoadingObjects.Count > 0)
					{
						string stName = LazyLoadNextObject();
						NotifyTaskProgress(callback, stName);
					}
				}
				finally
				{
					if (null != callback)
						callback.Finish();
				}
			}
		}

		public bool IsLoadFinished(out int nObjectsRemaining)
		{
			// Returns the queue length as well, so a caller can show how many objects still wait.
			nObjectsRemaining = _lazyLoadingObjects.Count;
			return nObjectsRemaining == 0;
		}

		public bool IsObjectLoaded(Guid objectGuid)
		{
			// Reads the stored meta-object directly, without the Guid check of GetByGuid.
			return _metaObjects[objectGuid].IsObjectLoaded;
		}

		#endregion

		#region Save

		/// <summary>
		/// Saves the project to a stream, encrypted as currently configured.
		/// </summary>
		public void Save(Stream stream, string stStreamName)
		{
			// Dispatch mirrors Load: password, then dongle, then certificates, else plain; the
			// Enable methods keep at most one of them set.
			if (null != _stEncryptionPassword)
				SaveWithPasswordEncryption(stream, stStreamName, null, null, null);
			else if (null != _dongleEncryption)
				SaveWithDongleEncryption(stream, stStreamName, null, null, null);
			else if (null != _x509CircleOfTrust)
				SaveWithX509Encryption(stream, stStreamName, null, null, null);
			else
				SaveWithoutEncryption(stream, stStreamName, null, null, null);
			// Signing happens after the complete file is written and applies only to a
			// ChunkedMemoryStream, see UpdateX509Signature.
			UpdateX509Signature(stream);
		}

		/// <summary>
		/// Saves the project to a stream using an explicit storage profile.
		/// </summary>
		public void Save(Stream stream, string stStreamName, Profile profile, string stProfileName, SaveArchiveReporter reporter)
		{
			// Same dispatch, but passes the target profile, its name and the reporter down to
			// SaveWithoutEncryption.
			if (null != _stEncryptionPassword)
				SaveWithPasswordEncryption(stream, stStreamName, profile, stProfileName, reporter);
			else if (null != _dongleEncryption)
				SaveWithDongleEncryption(stream, stStreamName, profile, stProfileName, reporter);
			else if (null != _x509CircleOfTrust)
				SaveWithX509Encryption(stream, stStreamName, profile, stProfileName, reporter);
			else
				SaveWithoutEncryption(stream, stStreamName, profile, stProfileName, reporter);
			UpdateX509Signature(stream);
		}

		private void SaveWithPasswordEncryption(Stream stream, string stStreamName, Profile profile, string stProfileName, SaveArchiveReporter reporter)
		{
			using (ChunkedMemoryStream plainStream = new ChunkedMemoryStream())
			{
				// The plain archive is built in memory first, then encrypted in one pass into the
				// target stream.
				SaveWithoutEncryption(plainStream, stStreamName, profile, stProfileName, reporter);
				plainStream.Position = 0;
				// A fresh IV and salt on every save, so two saves with the same password produce
				// different files; both are stored in clear for Load.
				byte[] iv = GenerateRandomBytes(16);
				byte[] salt = GenerateRandomBytes(16);
				SymmetricAlgorithm algorithm = CreateRijndael(_stEncryptionPassword, salt);
				algorithm.IV = iv;
				stream.Write(ENCRYPTION_MAGIC, 0, ENCRYPTION_MAGIC.Length);
				stream.Write(iv, 0, iv.Length);
				stream.Write(salt, 0, salt.Length);
				using (CryptoStream cryptoStream = new CryptoStream(stream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
				{
					// The magic goes first inside the encrypted part, which lets
					// LoadWithPasswordEncryption detect a wrong password.
					cryptoStream.Write(ENCRYPTION_MAGIC, 0, ENCRYPTION_MAGIC.Length);
					CopyStream(plainStream, cryptoStream);
					// The last padded block is written when the using block disposes the
					// CryptoStream; Flush alone does not write it.
					cryptoStream.Flush();
				}
			}
		}

		private void SaveWithDongleEncryption(Stream stream, string stStreamName, Profile profile, string stProfileName, SaveArchiveReporter reporter)
		{
			using (ChunkedMemoryStream plainStream = new ChunkedMemoryStream())
			{
				SaveWithoutEncryption(plainStream, stStreamName, profile, stProfileName, reporter);
				plainStream.Position = 0;
				byte[] iv = GenerateRandomBytes(16);
				byte[] salt = GenerateRandomBytes(16);
				SymmetricAlgorithm algorithm = CreateRijndael(_dongleEncryption.SecretData, salt);
				algorithm.IV = iv;
				stream.Write(DONGLE_MAGIC, 0, DONGLE_MAGIC.Length);
				stream.Write(iv, 0, iv.Length);
				stream.Write(salt, 0, salt.Length);
				// The dongle block follows the salt in clear, the order in which
				// LoadWithDongleEncryption reads it back.
				_dongleEncryption.Write(stream);
				using (CryptoStream cryptoStream = new CryptoStream(stream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
				{
					cryptoStream.Write(DONGLE_MAGIC, 0, DONGLE_MAGIC.Length);
					CopyStream(plainStream, cryptoStream);
					cryptoStream.Flush();
				}
			}
		}

		private void SaveWithX509Encryption(Stream stream, string stStreamName, Profile profile, string stProfileName, SaveArchiveReporter reporter)
		{
			using (ChunkedMemoryStream plainStream = new ChunkedMemoryStream())
			{
				SaveWithoutEncryption(plainStream, stStreamName, profile, stProfileName, reporter);
				plainStream.Position = 0;
				// The security manager encrypts the plain archive for every certificate in the
				// circle of trust.
				APEnvironment.SecurityMgr.SaveEncryptedStream(plainStream, _x509CircleOfTrust, stream);
			}
		}

		private void UpdateX509Signature(Stream stream)
		{
			// Applies only to the primary project and only when the bytes are in a
			// ChunkedMemoryStream, since the whole stream is signed from memory via ToArray.
			if ((stream is ChunkedMemoryStream) && (null != APEnvironment.Engine.Projects.PrimaryProject) && (Handle == APEnvironment.Engine.Projects.PrimaryProject.Handle))
			{
				IX509CurrentUser2 currentUser = APEnvironment.SecurityMgr.CurrentUser as IX509CurrentUser2;
				// Signs when signing is enforced, or when the current user has a signature
				// thumbprint and signing is supported.
				if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignProject) ||
					((null != currentUser) && !string.IsNullOrEmpty(currentUser.SignatureThumbprint) && APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseSupported(X509UseCase.SignProject)))
				{
					try
					{
						DateTime timeStamp = DateTime.Now;
						X509Certificate2 certificate = null;
						string stProjectPath = APEnvironment.Engine.Projects.GetProjectByHandle(Handle).Path;
						// Without an X509 user the certificate stays null and SignBytesPkcs7
						// receives null.
						if (null != currentUser)
							certificate = APEnvironment.SecurityMgr.X509CertificateProvider.GetCertForThumbprint(X509UseCase.SignProject, currentUser.SignatureThumbprint);
						byte[] signature = APEnvironment.SecurityMgr.SignBytesPkcs7(X509UseCase.SignProject, certificate, ((ChunkedMemoryStream)stream).ToArray(), stProjectPath, out timeStamp);
						// The signature goes to a separate file derived from the project path; a
						// null signature writes nothing.
						if (null != signature)
							File.WriteAllBytes(AuthFile.GetSignatureFileName(stProjectPath), signature);
						IX509SignatureInformationProvider signatureInformation = APEnvironment.Engine.Projects.PrimaryProject as IX509SignatureInformationProvider;
						// The primary project's signature information is updated only when a
						// certificate was found.
						if (null != signatureInformation && null != certificate)
						{
							signatureInformation.TimeStampUtc = timeStamp;
							signatureInformation.SigningInformation = certificate.GetNameInfo(X509NameType.SimpleName, false);
							signatureInformation.SetCertificates(new X509Certificate2Collection(certificate));
						}
					}
					catch
					{
						// A signing failure is swallowed unless signing is enforced, in which case
						// it fails the save.
						if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.SignProject))
							throw;
					}
				}
			}
		}

		private static byte[] GenerateRandomBytes(int nCount)
		{
			byte[] bytes = new byte[nCount];
			// Fills the whole array; used for the 16-byte IV and salt of each encrypted save.
			RNG.GetBytes(bytes);
			return bytes;
		}

		private static SymmetricAlgorithm CreateRijndael(string stPassword, byte[] salt)
		{
			// 1000 rounds of PasswordDeriveBytes with SHA256 over password and salt give the
			// 32-byte key; Rijndael keeps its default 128-bit block, which fits the 16-byte IV,
			// and its default CBC mode. Load and save both call this, so the settings must stay
			// the same.
			PasswordDeriveBytes deriveBytes = new PasswordDeriveBytes(stPassword, salt, "SHA256", 1000);
			Rijndael rijndael = Rijndael.Create();
			rijndael.KeySize = 256;
			rijndael.Key = deriveBytes.GetBytes(32);
			rijndael.Padding = PaddingMode.PKCS7;
			return rijndael;
		}

		private static SymmetricAlgorithm CreateRijndael(byte[] secretData, byte[] salt)
		{
			// Same derivation for dongle secret data, so a dongle file decrypts only with that key
			// material and the salt from its header.
			PasswordDeriveBytes deriveBytes = new PasswordDeriveBytes(secretData, salt, "SHA256", 1000);
			Rijndael rijndael = Rijndael.Create();
			rijndael.KeySize = 256;
			rijndael.Key = deriveBytes.GetBytes(32);
			rijndael.Padding = PaddingMode.PKCS7;
			return rijndael;
		}

		private void SaveWithoutEncryption(Stream stream, string stStreamName, Profile profile, string stProfileName, SaveArchiveReporter reporter)
		{
			if (null == stream)
				throw new ArgumentNullException("stream");
			if (null == stStreamName)
				throw new ArgumentNullException("stStreamName");

			// When certificate encryption is enforced and none is set, a warning is raised; a
			// handler that throws stops the save with InvalidOperationException, one that returns
			// lets the save go on.
			if (APEnvironment.SecurityMgr.X509CertificateProvider.IsUseCaseEnforced(X509UseCase.EnforceProjectEncryption) && (null == _x509CircleOfTrust))
			{
				try
				{
					X509CertificateWarningEventArgs e = new X509CertificateWarningEventArgs(X509UseCase.EnforceProjectEncryption, stStreamName, (IList<X509Certificate2>)null, (IList<string>)null);
					APEnvironment.SecurityMgr.RaiseX509CertificateWarning(APEnvironment.ObjectMgr, e);
				}
				catch
				{
					throw new InvalidOperationException(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ErrorX509EncryptionEnforced"));
				}
			}

			// The statistics go to debug output only; the archive is not affected.
			ISharedDataStorage2 sharedDataStorage = _sharedDataStorage as ISharedDataStorage2;
			if (null != sharedDataStorage)
			{
				int nTotalStrings, nTotalChars, nUnusedStrings, nUnusedChars, nTotalSchemas, nUnusedSchemas;
				bool bComp;
				sharedDataStorage.GetStatistics(out nTotalStrings, out nTotalChars, out nUnusedStrings, out nUnusedChars, out nTotalSchemas, out nUnusedSchemas, out bComp);
				System.Diagnostics.Debug.WriteLine("SHARED DATA STORAGE STATISTICS:");
				System.Diagnostics.Debug.WriteLine("Total string table entries:     {0}", nTotalStrings);
				System.Diagnostics.Debug.WriteLine("Total string table characters:  {0}", nTotalChars);
				System.Diagnostics.Debug.WriteLine("Unused string table entries:    {0}", nUnusedStrings);
				System.Diagnostics.Debug.WriteLine("Unused string table characters: {0}", nUnusedChars);
				System.Diagnostics.Debug.WriteLine("Total schema table entries:     {0}", nTotalSchemas);
				System.Diagnostics.Debug.WriteLine("Unused schema table entries:    {0}", nUnusedSchemas);
				System.Diagnostics.Debug.WriteLine("Compacted:                      {0}", bComp);
			}

			ZipOutputStream zipStream = null;
			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				zipStream = new ZipOutputStream(stream);
				// Level 0 for any value other than Normal or Maximum.
				switch (_compressionLevel)
				{
					case ProjectCompressionLevel.Normal:
						zipStream.SetLevel(5);
						break;
					case ProjectCompressionLevel.Maximum:
						zipStream.SetLevel(9);
						break;
					default:
						zipStream.SetLevel(0);
						break;
				}
				zipStream.SetComment("Automatically generated by ElreVia.");

				// drop objects which have been deleted
				if (Directory.Exists(_stWorkingFolder))
				{
					// Each marker file is named "<guid>.deleted"; the object it names is dropped
					// from the table, so it gets no entries. Objects removed through RemoveObject
					// are already gone, which gives an empty progress item; a file name that is
					// not a Guid makes new Guid throw.
					string[] deletedFiles = Directory.GetFiles(_stWorkingFolder, "*." + EXT_DELETED);
					System.Diagnostics.Debug.Assert(null != deletedFiles);
					NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemovingDeletedObjects"), deletedFiles.Length, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
					foreach (string stDeletedFile in deletedFiles)
					{
						Guid objectGuid = new Guid(Path.GetFileNameWithoutExtension(stDeletedFile));
						MetaObject metaObject;
						_metaObjects.TryGetValue(objectGuid, out metaObject);
						if (null != metaObject)
						{
							_metaObjects.Remove(objectGuid);
							_allObjectsCache = null;
							NotifyTaskProgress(callback, metaObject.Name);
						}
						else
							NotifyTaskProgress(callback, string.Empty);
					}
				}

				// Without shared storage the data is in the old format, so the whole project is
				// saved in the current profile and every object is rewritten below.
				bool bNoSharedDataStorage = (null == _sharedDataStorage);
				if (bNoSharedDataStorage)
					_profileInformation = new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile);

				// determine objects which cannot be saved with the requested profile
				if ((null != profile) || bNoSharedDataStorage)
				{
					// Dry run: each non-transient object is serialized to Stream.Null in the
					// target profile. Objects that are not IArchivable2, are unknown, or throw are
					// recorded with all descendants in the skip set and reported as a warning.
					_objectsToSkipDuringSave.Clear();
					foreach (MetaObject metaObject in _metaObjects.Values)
					{
						if (!IsTransient(metaObject))
						{
							try
							{
								System.Diagnostics.Debug.Assert(null != metaObject);
								IArchivable2 obj = metaObject.Object as IArchivable2;
								if ((null == obj) || (obj is IUnknownObject))
								{
									if (null != reporter)
									{
										reporter.SetCurrentObject(_nProjectHandle, metaObject.ObjectGuid);
										reporter.Warn(string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ObjectCannotBeSavedInDifferentProfile"), metaObject.Name, stProfileName));
									}
									// Descendants are skipped too; written alone they would have
									// no parent in the archive, and Load would drop them as
									// orphans.
									SkipObjectAndChildren(metaObject, _objectsToSkipDuringSave);
									continue;
								}
								// With bNewBinary true, the first call here runs FinishLoad and
								// creates the shared data storage if it is missing;
								// bNoSharedDataStorage keeps the value from before that.
								SaveToStream(Stream.Null, obj, metaObject.ObjectGuid, true, profile, reporter, false);
							}
							catch
							{
								if (null != reporter)
								{
									reporter.SetCurrentObject(_nProjectHandle, metaObject.ObjectGuid);
									reporter.Warn(string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ObjectCannotBeSavedInDifferentProfile"), metaObject.Name, stProfileName));
								}
								SkipObjectAndChildren(metaObject, _objectsToSkipDuringSave);
							}
						}
					}
				}

				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "SavingObjects"), _metaObjects.Count, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
				// A cancellation requested on the reporter stops writing objects, but the archive
				// is still finished in the finally block.
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					if (null != reporter)
					{
						reporter.SetCurrentObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
						if (reporter.CancellationRequested)
							break;
					}
					// Transient objects and those in the skip set get no entries and so are not in
					// the saved file.
					if (IsTransient(metaObject) || _objectsToSkipDuringSave.ContainsKey(metaObject.ObjectGuid))
					{
						NotifyTaskProgress(callback, metaObject.Name);
						continue;
					}
					if ((null != profile) || bNoSharedDataStorage || ((null != _projectSource) && _projectSource.HasUntakenObjects))
					{
						// rewrite the working files with the requested storage format
						FinishLoad();
						// Rewriting is needed when a profile is requested, when converting to
						// shared storage, or while the project source still holds untaken objects;
						// FinishLoad first brings every object into memory. The new working files
						// then win over the archive entries in CreateEntryInputStream.
						string stMetaPath = GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_META);
						string stObjectPath = GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_OBJECT);
						using (Stream metaFileStream = AuthFile.Create(stMetaPath))
						{
							using (Stream objectFileStream = AuthFile.Create(stObjectPath))
							{
								SaveToStream(metaFileStream, metaObject, metaObject.ObjectGuid, true, profile, reporter, false);
								SaveToStream(objectFileStream, metaObject.Object, metaObject.ObjectGuid, true, profile, reporter, false);
							}
						}
					}
					// Meta then object entry per object, named "<guid>.meta"/"<guid>.object"; each
					// is copied from the working file if one exists, else from the loaded archive
					// entry.
					using (Stream metaEntryStream = CreateEntryInputStream(metaObject.ObjectGuid.ToString(), EXT_META))
					{
						System.Diagnostics.Debug.Assert(null != metaEntryStream);
						ZipEntry zipEntry = new ZipEntry(GetZipEntryPath(metaObject.ObjectGuid.ToString(), EXT_META));
						zipStream.PutNextEntry(zipEntry);
						CopyStream(metaEntryStream, zipStream);
					}
					using (Stream objectEntryStream = CreateEntryInputStream(metaObject.ObjectGuid.ToString(), EXT_OBJECT))
					{
						System.Diagnostics.Debug.Assert(null != objectEntryStream);
						ZipEntry zipEntry = new ZipEntry(GetZipEntryPath(metaObject.ObjectGuid.ToString(), EXT_OBJECT));
						zipStream.PutNextEntry(zipEntry);
						CopyStream(objectEntryStream, zipStream);
					}
					NotifyTaskProgress(callback, metaObject.Name);
				}

				if (null != _sharedDataStorage)
				{
					// The tables are written to working files and registered as auxiliary names,
					// so the auxiliary loop below copies them into the archive.
					string stStringTablePath = GetWorkingFilePath(SHARED_DATA_STORAGE_STRING_TABLE, EXT_AUXILIARY);
					string stSchemaTablePath = GetWorkingFilePath(SHARED_DATA_STORAGE_SCHEMA_TABLE, EXT_AUXILIARY);
					using (Stream stringTableStream = AuthFile.Create(stStringTablePath))
					{
						using (Stream schemaTableStream = AuthFile.Create(stSchemaTablePath))
						{
							_sharedDataStorage.Save(stringTableStream, schemaTableStream);
						}
					}
					_auxiliaryFiles[SHARED_DATA_STORAGE_STRING_TABLE] = string.Empty;
					_auxiliaryFiles[SHARED_DATA_STORAGE_SCHEMA_TABLE] = string.Empty;
				}

				// With an explicit profile that profile becomes the project's recorded one;
				// PROFILE7 is written on every save in Unicode and registered, and Load prefers it
				// over the older PROFILE entry.
				if (null != profile)
					_profileInformation = new ProfileInformation(stProfileName, profile);
				using (AuthFileStream profileStream = AuthFile.Create(GetWorkingFilePath("PROFILE7", EXT_AUXILIARY)))
				{
					IArchiveWriter2 writer = APEnvironment.CreateBinaryArchiveWriter();
					System.Diagnostics.Debug.Assert(null != writer);
					writer.Initialize(profileStream, System.Text.Encoding.Unicode);
					writer.Save(_profileInformation);
					_auxiliaryFiles["PROFILE7"] = string.Empty;
				}

				string[] auxiliaryEntries = GetAuxiliaryFileEntries();
				System.Diagnostics.Debug.Assert(null != auxiliaryEntries);
				NotifyNextTask(callback, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "SavingAuxiliaryFiles"), auxiliaryEntries.Length, APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));
				foreach (string stEntry in auxiliaryEntries)
				{
					// A name with neither a working file nor an archive entry yields null and gets
					// no entry, but still counts as progress.
					using (Stream entryStream = CreateEntryInputStream(stEntry, EXT_AUXILIARY))
					{
						if (null != entryStream)
						{
							ZipEntry zipEntry = new ZipEntry(GetZipEntryPath(stEntry, EXT_AUXILIARY));
							zipStream.PutNextEntry(zipEntry);
							CopyStream(entryStream, zipStream);
						}
					}
					NotifyTaskProgress(callback, stEntry);
				}

				// keep entries we do not know about
				foreach (ZipEntry unknownEntry in _unknownEntries.Values)
				{
					// _zipFile is non-null whenever this collection has items, since both are set
					// only in LoadWithoutEncryption; the copied ZipEntry keeps the original
					// entry's name and settings.
					using (Stream entryStream = _zipFile.GetInputStream(unknownEntry))
					{
						System.Diagnostics.Debug.Assert(null != entryStream);
						ZipEntry zipEntry = new ZipEntry(unknownEntry);
						zipStream.PutNextEntry(zipEntry);
						CopyStream(entryStream, zipStream);
					}
				}
			}
			finally
			{
				if (null != zipStream)
				{
					// Runs even after an exception, so a failed save still ends with a finished
					// archive structure in the stream.
					zipStream.Finish();
					zipStream.Flush();
				}
				if (null != callback)
					callback.Finish();
			}
		}

		private void SkipObjectAndChildren(MetaObject metaObject, LDictionary<Guid, object> objectsToSkip)
		{
			// Marks the object and, recursively through SubObjectGuids, its whole subtree; the
			// dictionary is used as a set. A child Guid unknown to the project makes GetByGuid
			// throw.
			if (null == metaObject)
				return;
			objectsToSkip[metaObject.ObjectGuid] = null;
			foreach (Guid subObjectGuid in metaObject.SubObjectGuids)
				SkipObjectAndChildren(GetByGuid(subObjectGuid), objectsToSkip);
		}

		#endregion

		#region Close

		/// <summary>
		/// Closes the project and deletes its working folder.
		/// </summary>
		public void Close()
		{
			// Disposes every meta-object from a snapshot of the values; a failing Dispose is
			// ignored so the rest still close.
			foreach (MetaObject metaObject in new LList<MetaObject>(_metaObjects.Values))
			{
				try
				{
					metaObject.Dispose();
				}
				catch
				{
				}
			}
			if (null != _zipFile)
				_zipFile.Close();
			_structuredViews.Clear();
			try
			{
				// Removing a new delegate for the same method and target takes off the handler
				// added by the constructor.
				System.Windows.Forms.Application.Idle -= new EventHandler(OnIdle);
			}
			catch (TypeInitializationException)
			{
			}
			_lazyLoadingObjects.Clear();
			_undoMgr.Clear();
			// Deletes every working file, so changes not yet saved into an archive are lost here.
			DeleteWorkingFolder();
			// The source is disposed only if OnIdle has not already disposed it and set the field
			// to null.
			if (null != _projectSource)
				_projectSource.Dispose();
		}

		#endregion

		#region GetAllObjects

		public Guid[] GetAllObjects()
		{
			// The same array instance is returned until a change to _metaObjects resets the cache.
			if (null == _allObjectsCache)
				_allObjectsCache = new LList<Guid>(_metaObjects.Keys).ToArray();
			return _allObjectsCache;
		}

		public Guid[] GetAllObjects(string stName)
		{
			if (null == stName)
				throw new ArgumentNullException("stName");

			LList<Guid> objectGuids = new LList<Guid>();
			// Matches at any depth, ignoring case; the result is empty when no object has that
			// name.
			foreach (MetaObject metaObject in _metaObjects.Values)
			{
				if (string.Compare(metaObject.Name, stName, StringComparison.OrdinalIgnoreCase) == 0)
					objectGuids.Add(metaObject.ObjectGuid);
			}
			return objectGuids.ToArray();
		}

		public Guid[] GetAllObjects(string[] namePath)
		{
			if (null == namePath)
				throw new ArgumentNullException("namePath");
			// An empty path matches everything.
			if (namePath.Length == 0)
				return GetAllObjects();

			LList<Guid> objectGuids = new LList<Guid>();
			foreach (MetaObject metaObject in _metaObjects.Values)
			{
				MetaObject current = metaObject;
				bool bMatch = true;
				// Walks from the object upward, comparing path elements from last to first.
				// Example: ["A","B"] matches an object named B whose parent is named A when A has
				// no parent.
				for (int i = namePath.Length - 1; i >= 0; i--)
				{
					if (string.Compare(current.Name, namePath[i], StringComparison.OrdinalIgnoreCase) != 0)
					{
						bMatch = false;
						break;
					}
					if (i > 0)
					{
						if (Guid.Empty == current.ParentObjectGuid)
						{
							bMatch = false;
							break;
						}
						_metaObjects.TryGetValue(current.ParentObjectGuid, out current);
					}
				}
				// The last object reached must be a root, so a path must start at the top of the
				// tree and a partial path from the middle does not match.
				if (bMatch && (Guid.Empty == current.ParentObjectGuid))
					objectGuids.Add(metaObject.ObjectGuid);
			}
			return objectGuids.ToArray();
		}

		#endregion

		#region GetObjectNamePath

		public string[] GetObjectNamePath(Guid objectGuid)
		{
			// Collects names from the object up to its root and reverses them; B under root A
			// gives ["A","B"]. A missing link makes GetByGuid throw.
			MetaObject metaObject = GetByGuid(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			LList<string> namePath = new LList<string>();
			namePath.Add(metaObject.Name);
			while (Guid.Empty != metaObject.ParentObjectGuid)
			{
				metaObject = GetByGuid(metaObject.ParentObjectGuid);
				System.Diagnostics.Debug.Assert(null != metaObject);
				namePath.Add(metaObject.Name);
			}
			namePath.Reverse();
			return namePath.ToArray();
		}

		#endregion

		#region ExistsObject

		public bool ExistsObject(Guid objectGuid)
		{
			return _metaObjects.ContainsKey(objectGuid);
		}

		#endregion

		#region GetObjectToRead

		public IMetaObject GetObjectToRead(Guid objectGuid)
		{
			// Returns the stored instance itself, unlike GetObjectToModify, which hands out a
			// clone.
			return GetByGuid(objectGuid);
		}

		public IMetaObject GetObjectToRead(int nIndex)
		{
			// The index follows the order of GetAllObjects.
			Guid objectGuid = GetAllObjects()[nIndex];
			return GetObjectToRead(objectGuid);
		}

		#endregion

		#region GetObjectToModify

		public IMetaObject GetObjectToModify(Guid objectGuid)
		{
			// Only one copy of an object may be handed out at a time; a second request throws
			// until SetObject, PrepareSetObject or SetObjectInModification(null) releases the
			// first.
			if (_modifiableMetaObjects.ContainsKey(objectGuid))
				throw new ObjectAlreadyInUseException(Handle, objectGuid);

			MetaObject metaObject = GetByGuid(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			// The data is loaded before cloning, so the clone carries the object and not just its
			// metadata.
			metaObject.EnsureObjectLoaded();
			MetaObject moToModify = (MetaObject)((GenericObject)metaObject).Clone();
			System.Diagnostics.Debug.Assert(null != moToModify);
			_modifiableMetaObjects[objectGuid] = moToModify;
			return moToModify;
		}

		/// <summary>The copy of the object handed out to modify and not yet given back, or null.</summary>
		internal MetaObject GetObjectInModification(Guid objectGuid)
		{
			// TryGetValue leaves the out value null when no copy is handed out.
			MetaObject moToModify;
			_modifiableMetaObjects.TryGetValue(objectGuid, out moToModify);
			return moToModify;
		}

		/// <summary>Hands the copy out to modify again, or ends the hand-out (null).</summary>
		internal void SetObjectInModification(Guid objectGuid, MetaObject moToModify)
		{
			// Null ends the hand-out; any other value replaces the registered copy.
			if (null == moToModify)
				_modifiableMetaObjects.Remove(objectGuid);
			else
				_modifiableMetaObjects[objectGuid] = moToModify;
		}

		public IMetaObject GetObjectToModify(IMetaObject metaObject)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");
			if (metaObject.ProjectHandle != Handle)
				throw new ArgumentException("The specified meta-object does not belong to this project.");

			// A copy already handed out is returned as it is; for anything else a new clone is
			// requested, which throws if another copy is still out.
			if (IsObjectToModify(metaObject))
				return metaObject;
			return GetObjectToModify(metaObject.ObjectGuid);
		}

		#endregion

		#region GetMetaObjectStub

		public IMetaObjectStub GetMetaObjectStub(Guid objectGuid)
		{
			// The stub is the stored meta-object itself, seen through the narrower interface.
			MetaObject metaObject = GetByGuid(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			return metaObject;
		}

		public IMetaObjectStub GetMetaObjectStub(int nIndex)
		{
			Guid objectGuid = GetAllObjects()[nIndex];
			return GetMetaObjectStub(objectGuid);
		}

		#endregion

		#region SetObject

		public void PrepareSetObject(IMetaObject metaObject)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");

			// Reference comparison: only the exact instance handed out is accepted, and it is
			// released without being saved.
			MetaObject moToModify;
			_modifiableMetaObjects.TryGetValue(metaObject.ObjectGuid, out moToModify);
			if (metaObject != moToModify)
				throw new ObjectReadOnlyException(Handle, metaObject.ObjectGuid);
			_modifiableMetaObjects.Remove(metaObject.ObjectGuid);
		}

		public void SetObject(IMetaObject metaObject, bool bCommit, long nNewTimestamp, out bool bUndone)
		{
			if (null == metaObject)
				throw new ArgumentNullException("metaObject");

			MetaObject moToModify;
			_modifiableMetaObjects.TryGetValue(metaObject.ObjectGuid, out moToModify);
			// Same check as PrepareSetObject; SaveMetaObject then removes the hand-out on every
			// path that does not throw.
			if (metaObject != moToModify)
				throw new ObjectReadOnlyException(Handle, metaObject.ObjectGuid);
			SaveMetaObject(metaObject, bCommit, nNewTimestamp, out bUndone);
		}

		#endregion

		#region GetUniqueName

		public string GetUniqueName(Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
		{
			if (null == stBaseName)
				throw new ArgumentNullException("stBaseName");

			// An empty namespace means names need not be unique, so the base name is returned
			// unchanged and no conflict is reported.
			conflictingObjectGuid = Guid.Empty;
			if (Guid.Empty == namespaceGuid)
				return stBaseName;

			// The checkers may rewrite the base name before anything is compared.
			ChangeBaseNameUsingCheckers(parentObjectGuid, namespaceGuid, ref stBaseName);

			// Siblings are found by scanning every object for the same parent and namespace,
			// comparing names without regard to case.
			LDictionary<string, Guid> existingNames = new LDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
			foreach (MetaObject metaObject in _metaObjects.Values)
			{
				if ((metaObject.ParentObjectGuid == parentObjectGuid) && (metaObject.Namespace == namespaceGuid))
					existingNames[metaObject.Name] = metaObject.ObjectGuid;
			}

			string stErrorMessage;
			// If a sibling already has the base name, conflictingObjectGuid names it; otherwise
			// TryGetValue leaves it Guid.Empty.
			if (!existingNames.TryGetValue(stBaseName, out conflictingObjectGuid) && CheckNameConflictUsingCheckers(parentObjectGuid, namespaceGuid, null, stBaseName, out stErrorMessage))
				return stBaseName;

			int nSuffix = 1;
			string stName;
			// Suffixes start at 1 and skip names that are taken or rejected: with "Obj" and
			// "Obj_1" present the result is "Obj_2".
			do
			{
				stName = string.Format("{0}_{1}", stBaseName, nSuffix);
				nSuffix++;
			} while (existingNames.ContainsKey(stName) || !CheckNameConflictUsingCheckers(parentObjectGuid, namespaceGuid, null, stName, out stErrorMessage));
			return stName;
		}

		private bool CheckNameConflictUsingCheckers(Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string name, out string errorMessage)
		{
			errorMessage = null;
			// The first checker that rejects ends the loop and its message is returned; on success
			// the message is reset to null.
			foreach (IObjectNameConflictChecker checker in APEnvironment.ObjectNameConflictCheckers)
			{
				if (!checker.CheckNameConflict(Handle, parentObjectGuid, namespaceGuid, obj, name, out errorMessage))
					return false;
			}
			errorMessage = null;
			return true;
		}

		private void ChangeBaseNameUsingCheckers(Guid parentObjectGuid, Guid namespaceGuid, ref string baseName)
		{
			// Every checker may rewrite the name in turn, each seeing the result of the one
			// before.
			foreach (IObjectNameConflictChecker checker in APEnvironment.ObjectNameConflictCheckers)
				checker.ChangeBaseName(parentObjectGuid, namespaceGuid, ref baseName);
		}

		#endregion

		#region ExportObject

		public void ExportObject(Guid objectGuid, Stream metaObjectStream, Stream objectStream, Guid archiveWriterGuid)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			// Two writers of the given type write metadata and object data to separate streams in
			// UTF-8.
			IArchiveWriter metaObjectWriter = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			IArchiveWriter objectWriter = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			System.Diagnostics.Debug.Assert(null != metaObjectWriter);
			System.Diagnostics.Debug.Assert(null != objectWriter);
			metaObjectWriter.Initialize(metaObjectStream, System.Text.Encoding.UTF8);
			objectWriter.Initialize(objectStream, System.Text.Encoding.UTF8);
			metaObjectWriter.Save(metaObject);
			// For an unknown object only the metadata is exported and objectStream stays empty.
			if (!(metaObject.Object is IUnknownObject))
				objectWriter.Save(metaObject.Object);
		}

		internal void ExportObject(Guid objectGuid, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, IArchiveReporter reporter)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			IArchiveWriter writer = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			System.Diagnostics.Debug.Assert(null != writer);
			writer.Initialize(stream, System.Text.Encoding.UTF8);
			// The metadata is wrapped together with the target profile, so the exported data
			// records which profile it was written for.
			VersionedExportObject exportObject = new VersionedExportObject(metaObject, new ProfileInformation(stProfileName, profile));
			IArchiveWriter2 writer2 = writer as IArchiveWriter2;
			// Only a writer implementing IArchiveWriter2 honours the profile and reporter; any
			// other writer saves without them.
			if (null != writer2)
			{
				writer2.Save(exportObject, profile, reporter);
				return;
			}
			writer.Save(exportObject);
		}

		public void ExportObject(Guid objectGuid, out byte[] metaObjectData, out byte[] objectData)
		{
			using (ChunkedMemoryStream metaObjectStream = new ChunkedMemoryStream())
			{
				using (ChunkedMemoryStream objectStream = new ChunkedMemoryStream())
				{
					// Same export with the binary writer, returned as two byte arrays.
					ExportObject(objectGuid, metaObjectStream, objectStream, APEnvironment.BinaryArchiveWriterTypeGuid);
					metaObjectData = metaObjectStream.ToArray();
					objectData = objectStream.ToArray();
				}
			}
		}

		#endregion

		#region AddObject

		public Guid AddObject(Guid parentObjectGuid, Guid newObjectGuid, IObject obj, string stName, int nIndex, bool bNoChecks, IObjectProperty[] properties, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			if (null == obj)
				throw new ArgumentNullException("obj");

			if (Guid.Empty != parentObjectGuid)
			{
				IMetaObjectStub parentStub = GetMetaObjectStub(parentObjectGuid);
				System.Diagnostics.Debug.Assert(null != parentStub);
				// An index other than -1 is allowed only under a parent of an ordered type; a
				// missing parent makes GetMetaObjectStub throw first.
				if ((-1 != nIndex) && !Typeof.IOrderedSubObjects.IsAssignableFrom(parentStub.ObjectType))
					throw new ArgumentException("If you add an object which does not implement IOrderedSubObjects, nIndex must be -1");
			}

			// The object is cloned, so later changes to the caller's instance do not reach the
			// project.
			MetaObject metaObject = new MetaObject(_nProjectHandle, newObjectGuid, (IObject)((ICloneable)obj).Clone(), stName);
			if (!bNoChecks)
			{
				Exception ex = CheckNameConflict(parentObjectGuid, newObjectGuid, obj.Namespace, metaObject.Object, stName);
				if (null != ex)
					throw ex;
			}
			// A Guid already in use is rejected even when bNoChecks skips the name check.
			if (_metaObjects.ContainsKey(newObjectGuid))
				throw new ObjectNameNotUniqueException(Handle, newObjectGuid, stName);

			if (null != properties)
			{
				foreach (IObjectProperty property in properties)
				{
					if (null != property)
						metaObject.AddProperty(property, false);
				}
			}

			try
			{
				// MoveObject inserts the new object into the relationship table and writes its
				// files; the object is not in _metaObjects yet, so the final copy step in
				// SaveMetaObject is skipped.
				MoveObject(metaObject, parentObjectGuid, nIndex, bNoChecks, true, out mergeTarget, out mergeTargetOriginal);
				// When a sibling merged the object, nothing is added and the merge target's Guid
				// is returned instead of the new one.
				if (Guid.Empty != mergeTarget)
					return mergeTarget;
				_metaObjects[metaObject.ObjectGuid] = metaObject;
				_allObjectsCache = null;
				return metaObject.ObjectGuid;
			}
			catch (MoveObjectConstraintException)
			{
				// A refused placement is reported as an add failure for the name and parent
				// requested.
				throw new AddObjectConstraintException(_nProjectHandle, stName, parentObjectGuid);
			}
		}

		#endregion

		#region CheckMoveObject

		public void CheckMoveObject(IObject obj, string stName, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid, int nNewIndex, bool bNoChecks, bool bAddingObject, out IObjectMerger merger, out Guid mergeTarget)
		{
			// Checks run only when the parent changes or an object is added; reordering under the
			// same parent passes unchecked.
			if ((oldParentObjectGuid != newParentObjectGuid) || bAddingObject)
			{
				if (!bNoChecks)
				{
					Exception ex = CheckNameConflict(newParentObjectGuid, objectGuid, obj.Namespace, obj, stName);
					if (null != ex)
						throw ex;
				}

				// the object must not become a child of its own descendant
				if (Guid.Empty != newParentObjectGuid)
				{
					// An object cannot become its own parent.
					if ((newParentObjectGuid == objectGuid) && !bNoChecks)
						throw new ChildObjectIsAncestorException(Handle, objectGuid);
					MetaObject ancestor = GetByGuid(newParentObjectGuid);
					System.Diagnostics.Debug.Assert(null != ancestor);
					// Walks up from the new parent; meeting the object means a cycle. Example:
					// moving A under C, where C's parent is B and B's parent is A, throws.
					while (Guid.Empty != ancestor.ParentObjectGuid)
					{
						if ((ancestor.ParentObjectGuid == objectGuid) && !bNoChecks)
							throw new ChildObjectIsAncestorException(Handle, objectGuid);
						ancestor = GetByGuid(ancestor.ParentObjectGuid);
						System.Diagnostics.Debug.Assert(null != ancestor);
					}
				}

				bool bAccepted = true;
				if (Guid.Empty != newParentObjectGuid)
				{
					MetaObject newParent = GetByGuid(newParentObjectGuid);
					System.Diagnostics.Debug.Assert(null != newParent);
					Type childType = obj.GetType();
					Type[] embeddedTypes = null;
					if (null != obj.EmbeddedObjects)
						embeddedTypes = Array.ConvertAll<IEmbeddedObject, Type>(obj.EmbeddedObjects, embeddedObject => embeddedObject.GetType());
					// An ordered parent is asked about the exact index; any other parent only
					// about the child type and its embedded object types.
					if (newParent.OrderedSubObjects)
					{
						if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(_nProjectHandle, (IOrderedSubObjects)newParent.Object, childType, embeddedTypes, nNewIndex))
							bAccepted = false;
					}
					else if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(_nProjectHandle, newParent.Object, childType, embeddedTypes))
						bAccepted = false;
					if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(_nProjectHandle, obj, newParent.Object))
						bAccepted = false;
				}
				else if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(_nProjectHandle, obj, (IObject)null))
					bAccepted = false;

				// the old parent must remain valid without the object
				if (Guid.Empty != oldParentObjectGuid)
				{
					// The old parent is checked with its remaining children; a non-zero result
					// from CheckRelationships means it would no longer be valid.
					MetaObject oldParent = GetByGuid(oldParentObjectGuid);
					System.Diagnostics.Debug.Assert(null != oldParent);
					Guid[] siblingGuids = oldParent.SubObjectGuids;
					IObject[] remainingObjects = new IObject[siblingGuids.Length - 1];
					int nRemaining = 0;
					foreach (Guid siblingGuid in siblingGuids)
					{
						if (siblingGuid != objectGuid)
							remainingObjects[nRemaining++] = GetByGuid(siblingGuid).Object;
					}
					IObject grandParentObject = null;
					if (Guid.Empty != oldParent.ParentObjectGuid)
						grandParentObject = GetByGuid(oldParent.ParentObjectGuid).Object;
					if (APEnvironment.ObjectMgr.ObjectRelationshipChecker.CheckRelationships(oldParent.Object, grandParentObject, remainingObjects) != 0)
						bAccepted = false;
				}

				if (!bAccepted)
				{
					// look for a sibling which can merge the object
					LList<Guid> candidates = new LList<Guid>();
					// A refused object may be merged into a sibling: all root objects when moving
					// to the root, otherwise the new parent's children, never the object itself.
					if (Guid.Empty == newParentObjectGuid)
					{
						Guid[] allObjects = GetAllObjects();
						System.Diagnostics.Debug.Assert(null != allObjects);
						foreach (Guid candidateGuid in allObjects)
						{
							if (candidateGuid != objectGuid)
							{
								IMetaObjectStub stub = GetMetaObjectStub(candidateGuid);
								System.Diagnostics.Debug.Assert(null != stub);
								if (Guid.Empty == stub.ParentObjectGuid)
									candidates.Add(candidateGuid);
							}
						}
					}
					else
					{
						IMetaObjectStub parentStub = GetMetaObjectStub(newParentObjectGuid);
						System.Diagnostics.Debug.Assert(null != parentStub);
						candidates.AddRange(parentStub.SubObjectGuids);
						candidates.Remove(objectGuid);
					}
					foreach (Guid candidateGuid in candidates)
					{
						IMetaObjectStub stub = GetMetaObjectStub(candidateGuid);
						System.Diagnostics.Debug.Assert(null != stub);
						// Only mergeable types are asked; the first candidate that returns a
						// merger becomes the target and the search ends.
						if (Typeof.IMergeableObject.IsAssignableFrom(stub.ObjectType))
						{
							IMetaObject candidate = GetObjectToRead(candidateGuid);
							System.Diagnostics.Debug.Assert(null != candidate);
							merger = ((IMergeableObject)candidate.Object).CreateMerger(obj);
							if (null != merger)
							{
								mergeTarget = candidate.ObjectGuid;
								return;
							}
						}
					}
				}
				// With bNoChecks a refused move without merger still goes ahead, and both out
				// values come back empty.
				if (!bAccepted && !bNoChecks)
					throw new MoveObjectConstraintException(_nProjectHandle, objectGuid, oldParentObjectGuid, newParentObjectGuid);
			}
			mergeTarget = Guid.Empty;
			merger = null;
		}

		#endregion

		#region MoveObject

		public void MoveObject(Guid objectGuid, Guid newParentObjectGuid, int nNewIndex, bool bNoChecks, bool bAddingObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			MoveObject(metaObject, newParentObjectGuid, nNewIndex, bNoChecks, bAddingObject, out mergeTarget, out mergeTargetOriginal);
		}

		public void MoveObject(MetaObject metaObject, Guid newParentObjectGuid, int nNewIndex, bool bNoChecks, bool bAddingObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			System.Diagnostics.Debug.Assert(null != metaObject);
			IObjectMerger merger;
			CheckMoveObject(metaObject.Object, metaObject.Name, metaObject.ObjectGuid, metaObject.ParentObjectGuid, newParentObjectGuid, nNewIndex, bNoChecks, bAddingObject, out merger, out mergeTarget);
			// In the merge case the object is folded into the target, and a clone of the target
			// taken beforehand is returned so callers can restore it; the relationship table is
			// not touched.
			if (null != merger)
			{
				IMetaObject mergeTargetObject = GetByGuid(mergeTarget);
				System.Diagnostics.Debug.Assert(null != mergeTargetObject);
				mergeTargetOriginal = (IObject)((ICloneable)mergeTargetObject.Object).Clone();
				merger.Merge(metaObject.Object, _nProjectHandle, mergeTarget);
				return;
			}

			mergeTargetOriginal = null;
			LList<Guid> oldSiblings;
			LList<Guid> newSiblings;
			_relationships.TryGetValue(metaObject.ParentObjectGuid, out oldSiblings);
			_relationships.TryGetValue(newParentObjectGuid, out newSiblings);
			// Removing before inserting also handles a reorder under the same parent, where both
			// lists are the same instance.
			if (null != oldSiblings)
			{
				int nOldIndex = oldSiblings.IndexOf(metaObject.ObjectGuid);
				if (nOldIndex >= 0)
					oldSiblings.RemoveAt(nOldIndex);
			}
			if (null == newSiblings)
			{
				newSiblings = new LList<Guid>();
				_relationships[newParentObjectGuid] = newSiblings;
			}
			if (!newSiblings.Contains(metaObject.ObjectGuid))
			{
				// An index in range inserts, anything else appends. Example: siblings [X,Y] and
				// index 1 give [X,A,Y]; index 5 or -1 gives [X,Y,A].
				if ((nNewIndex >= 0) && (nNewIndex < newSiblings.Count))
					newSiblings.Insert(nNewIndex, metaObject.ObjectGuid);
				else
					newSiblings.Add(metaObject.ObjectGuid);
			}
			// The parent is updated before saving, so the written metadata holds the new parent
			// and a new timestamp.
			metaObject.ParentObjectGuid = newParentObjectGuid;
			bool bUndone;
			SaveMetaObject(metaObject, true, -1, out bUndone);
			mergeTarget = Guid.Empty;
		}

		#endregion

		#region RenameObject

		public void RenameObject(Guid objectGuid, string stNewName)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			if (null == stNewName)
				throw new ArgumentNullException("stNewName");
			// Only an exact match returns early; a change of case alone is still saved, and
			// CheckNameConflict ignores the object's own entry.
			if (stNewName == metaObject.Name)
				return;
			// The object's own name rule runs before the sibling and checker test.
			if (!metaObject.Object.CheckName(stNewName))
				throw new ObjectNameInvalidException(Handle, objectGuid, stNewName);

			Exception ex = CheckNameConflict(metaObject.ParentObjectGuid, objectGuid, metaObject.Namespace, metaObject.Object, stNewName);
			if (null != ex)
				throw ex;

			metaObject.Name = stNewName;
			bool bUndone;
			SaveMetaObject(metaObject, true, -1, out bUndone);
		}

		#endregion

		#region RemoveObject

		public void RemoveObject(Guid objectGuid, bool bCheckRelationships, bool bSimulate)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			// Removal is checked against the parent's other children; bSimulate runs only this
			// check and changes nothing.
			if (bCheckRelationships && (Guid.Empty != metaObject.ParentObjectGuid))
			{
				MetaObject parent = GetByGuid(metaObject.ParentObjectGuid);
				System.Diagnostics.Debug.Assert(null != parent);
				Guid[] siblingGuids = parent.SubObjectGuids;
				IObject[] remainingObjects = new IObject[siblingGuids.Length - 1];
				int nRemaining = 0;
				foreach (Guid siblingGuid in siblingGuids)
				{
					if (siblingGuid != objectGuid)
						remainingObjects[nRemaining++] = GetByGuid(siblingGuid).Object;
				}
				IObject grandParentObject = null;
				if (Guid.Empty != parent.ParentObjectGuid)
					grandParentObject = GetByGuid(parent.ParentObjectGuid).Object;
				if (APEnvironment.ObjectMgr.ObjectRelationshipChecker.CheckRelationships(parent.Object, grandParentObject, remainingObjects) != 0)
					throw new DeleteObjectConstraintException(_nProjectHandle, objectGuid);
			}
			if (!bSimulate)
			{
				// Only this object is removed; entries of its children are not touched here.
				LList<Guid> siblings;
				_relationships.TryGetValue(metaObject.ParentObjectGuid, out siblings);
				if (null != siblings)
					siblings.Remove(metaObject.ObjectGuid);
				metaObject.Dispose();
				_metaObjects.Remove(metaObject.ObjectGuid);
				_allObjectsCache = null;
				// An empty marker file tells Save to drop the object; SaveMetaObject deletes it
				// again if the object is committed later.
				AuthFile.Create(GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_DELETED)).Close();
				DeleteWorkingFile(metaObject.ObjectGuid.ToString(), EXT_META);
				DeleteWorkingFile(metaObject.ObjectGuid.ToString(), EXT_OBJECT);
				// Taking the Guid out of the queue keeps LazyLoadNextObject from asking for a
				// removed object.
				_lazyLoadingObjects.Remove(metaObject.ObjectGuid);
				_lastChange.Update();
			}
		}

		#endregion

		#region Auxiliary Files

		public string[] GetAuxiliaryFileEntries()
		{
			// Names come from the StringDictionary, in its own order.
			string[] entries = new string[_auxiliaryFiles.Count];
			int i = 0;
			foreach (DictionaryEntry entry in _auxiliaryFiles)
				entries[i++] = (string)entry.Key;
			return entries;
		}

		public bool ExistsAuxiliaryFileEntry(string stName)
		{
			if (null == stName)
				throw new ArgumentNullException("stName");
			return _auxiliaryFiles.ContainsKey(stName);
		}

		public void GetAuxiliaryFileEntry(string stName, Stream writableStream)
		{
			if (null == stName)
				throw new ArgumentNullException("stName");
			if (null == writableStream)
				throw new ArgumentNullException("writableStream");
			// Only registered names are readable; every failure, including a missing name,
			// surfaces as AuxiliaryFileException.
			if (!_auxiliaryFiles.ContainsKey(stName))
				throw new AuxiliaryFileException();

			try
			{
				// A working file written in this session wins over the loaded archive entry, see
				// CreateEntryInputStream.
				using (Stream entryStream = CreateEntryInputStream(stName, EXT_AUXILIARY))
				{
					System.Diagnostics.Debug.Assert(null != entryStream);
					CopyStream(entryStream, writableStream);
				}
			}
			catch (Exception ex)
			{
				throw new AuxiliaryFileException(ex);
			}
		}

		public void PutAuxiliaryFileEntry(string stName, Stream readableStream)
		{
			if (null == stName)
				throw new ArgumentNullException("stName");

			if (null != readableStream)
			{
				try
				{
					// Data goes to a working file and only then is the name registered, so a
					// failed write leaves the name as it was.
					using (Stream entryStream = AuthFile.Create(GetWorkingFilePath(stName, EXT_AUXILIARY)))
					{
						CopyStream(readableStream, entryStream);
						_auxiliaryFiles[stName] = string.Empty;
					}
				}
				catch (Exception ex)
				{
					throw new AuxiliaryFileException(ex);
				}
			}
			else
			{
				// a null stream removes the entry
				try
				{
					// The name is dropped as well, so the next Save writes no entry for it, not
					// even the one from the loaded archive.
					DeleteWorkingFile(stName, EXT_AUXILIARY);
					_auxiliaryFiles.Remove(stName);
				}
				catch (Exception ex)
				{
					throw new AuxiliaryFileException(ex);
				}
			}
		}

		#endregion

		#region GetStructuredView

		public IStructuredView GetStructuredView(Guid structuredViewGuid)
		{
			StructuredView structuredView;
			// Each view is built and rebuilt once on first request, then cached until Close clears
			// the cache.
			_structuredViews.TryGetValue(structuredViewGuid, out structuredView);
			if (null == structuredView)
			{
				structuredView = new StructuredView(structuredViewGuid, _nProjectHandle);
				structuredView.Rebuild();
				_structuredViews[structuredViewGuid] = structuredView;
			}
			return structuredView;
		}

		#endregion

		#endregion

		#region Private Methods

		#region GetByGuid

		private MetaObject GetByGuid(Guid objectGuid)
		{
			MetaObject obj;
			// Every lookup of an absent Guid throws InvalidObjectGuidException; ExistsObject is
			// the test that does not throw.
			_metaObjects.TryGetValue(objectGuid, out obj);
			if (null == obj)
				throw new InvalidObjectGuidException(this.Handle, objectGuid);
			return obj;
		}

		#endregion

		#region IsTransient

		/// <summary>
		/// Determines if a meta-object is transient, meaning that it or one of its parents implements ITransientObject.
		/// </summary>
		private bool IsTransient(MetaObject metaObject)
		{
			System.Diagnostics.Debug.Assert(null != metaObject);
			try
			{
				// The object type alone decides, so the data need not be loaded.
				if (Typeof.ITransientObject.IsAssignableFrom(metaObject.ObjectType))
					return true; // object is transient
				// Recurses up the parent chain, so any transient ancestor makes the object
				// transient; any exception on the way yields false.
				if (Guid.Empty != metaObject.ParentObjectGuid)
				{
					// check parent chain as well
					MetaObject parent = GetByGuid(metaObject.ParentObjectGuid);
					return IsTransient(parent);
				}
				return false;
			}
			catch
			{
				return false; // in doubt, return false to have the object saved in the project file
			}
		}

		#endregion

		#region SaveToStream

		/// <summary>
		/// What a save attempt asks of its caller: nothing more, repeat after upgrading the
		/// project's storage profile, or undo the operation.
		/// </summary>
		enum SaveToStreamResult
		{
			SavedSuccessfully,
			RetryWithUpgradedStorageProfile,
			UndoOperation,
		}

		SaveToStreamResult SaveToStream(Stream stream, IArchivable obj, Guid objectGuid, bool bNewBinary, Profile profile, SaveArchiveReporter reporter, bool bHandleStorageFormatIssues)
		{
			// The new binary format stores strings and schemas in the shared data storage, which
			// is created on first need after FinishLoad has read every object.
			IArchiveWriter2 writer = bNewBinary ? APEnvironment.CreateNewBinaryArchiveWriter() : APEnvironment.CreateBinaryArchiveWriter();
			System.Diagnostics.Debug.Assert(null != writer);
			if (bNewBinary && (null == _sharedDataStorage))
			{
				FinishLoad();
				_sharedDataStorage = Common.CreateSharedDataStorage();
			}
			writer.Initialize(stream, System.Text.Encoding.UTF8);
			// if caller has no reporter, we supply one but only if necessary
			bool bNeedHandle = false; 
			// When the caller names no profile and asks for format handling, the project's own
			// profile is used, and only in that mode are problems raised as events; a reporter is
			// created if none was given.
			if ((null == profile) && (null != _profileInformation) && bHandleStorageFormatIssues)
			{
				profile = _profileInformation.Profile;
				bNeedHandle = true;
				if (null == reporter)
				{
					reporter = new SaveArchiveReporter(_lossOfDataAlreadyReported);
					reporter.SetCurrentObject(_nProjectHandle, objectGuid);
				}
			}
			try
			{
				// A profile equal to the current environment profile takes the plain save path
				// below.
				if ((null != profile) && (!profile.Equals(APEnvironment.Profile)))
				{
					// save with explicit storage profile
					if (bNewBinary)
						writer.Save((IArchivable2)obj, _sharedDataStorage, profile, reporter);
					else
						writer.Save((IArchivable2)obj, profile, reporter);
					if (bNeedHandle)
					{
						// A requested cancellation means data could not be written: the
						// UnserializableDataError handlers choose upgrade or undo; choosing both
						// is an error, choosing neither throws ObjectSaveException.
						if (reporter.CancellationRequested)
						{
							// save failed on some object, raise UnserializableDataError
							UnserializableDataErrorEventArgs2 e = new UnserializableDataErrorEventArgs2(_nProjectHandle, objectGuid, obj.GetType());
							RaiseUnserializableDataError(e);
							if (e.UpgradeProfile && e.UndoOperation)
								throw new InvalidOperationException("Cannot both upgrade profile and undo operation at the same time.");
							if (e.UpgradeProfile)
							{
								reporter.ResetCancellationRequested();
								return SaveToStreamResult.RetryWithUpgradedStorageProfile;
							}
							if (e.UndoOperation)
							{
								reporter.ResetCancellationRequested();
								return SaveToStreamResult.UndoOperation;
							}
							throw new ObjectSaveException(this._nProjectHandle, objectGuid, string.Empty);
						}
						// Warnings mean the save worked but the old profile may lose data; the
						// LossOfDataWarning handlers choose upgrade, undo or accept, and accepting
						// clears the warning with ResetWarning(false).
						if (reporter.Warning)
						{
							// save succeeded, but saving in an old profile may result in loss of data; raise LossOfDataWarning
							LossOfDataWarningEventArgs2 e = new LossOfDataWarningEventArgs2(_nProjectHandle, objectGuid, obj.GetType());
							RaiseLossOfDataWarning(e);
							if (e.UpgradeProfile && e.UndoOperation)
								throw new InvalidOperationException("Cannot both upgrade profile and undo operation at the same time.");
							if (e.UpgradeProfile)
							{
								reporter.ResetWarning(true);
								return SaveToStreamResult.RetryWithUpgradedStorageProfile;
							}
							if (e.UndoOperation)
							{
								reporter.ResetWarning(true);
								return SaveToStreamResult.UndoOperation;
							}
							reporter.ResetWarning(false);
						}
					}
				}
				else
				{
					// save with default storage profile
					if (bNewBinary)
						writer.Save(obj, _sharedDataStorage);
					else
						writer.Save(obj);
				}
				// Reached only when no handler asked for upgrade or undo.
				return SaveToStreamResult.SavedSuccessfully;
			}
			catch
			{
				// In handling mode a writer exception is offered to the UnserializableDataError
				// handlers too; otherwise it propagates.
				if (bNeedHandle)
				{
					UnserializableDataErrorEventArgs2 e = new UnserializableDataErrorEventArgs2(_nProjectHandle, objectGuid, obj.GetType());
					RaiseUnserializableDataError(e);
					if (e.UpgradeProfile && e.UndoOperation)
						throw new InvalidOperationException("Cannot both upgrade profile and undo operation at the same time.");
					if (e.UpgradeProfile)
					{
						reporter.ResetCancellationRequested();
						return SaveToStreamResult.RetryWithUpgradedStorageProfile;
					}
					if (e.UndoOperation)
					{
						reporter.ResetCancellationRequested();
						return SaveToStreamResult.UndoOperation;
					}
				}
				throw;
			}
		}

		#endregion

		#region GetWorkingFilePath

		internal string GetWorkingFilePath(string stEntry, string stExtension)
		{
			System.Diagnostics.Debug.Assert(null != stEntry);
			System.Diagnostics.Debug.Assert(null != stExtension);
			// A missing leading dot is added: ("abc","meta") gives "<working folder>/abc.meta".
			if (!stExtension.StartsWith("."))
				stExtension = "." + stExtension;
			return Path.Combine(_stWorkingFolder, stEntry + stExtension);
		}

		#endregion

		#region GetZipEntryPath

		private string GetZipEntryPath(string stEntry, string stExtension)
		{
			System.Diagnostics.Debug.Assert(null != stEntry);
			System.Diagnostics.Debug.Assert(null != stExtension);
			// Same naming as in the working folder, without the folder, as used for archive
			// entries.
			if (!stExtension.StartsWith("."))
				stExtension = "." + stExtension;
			return stEntry + stExtension;
		}

		#endregion

		#region CreateEntryInputStream

		private Stream CreateEntryInputStream(string stEntry, string stExtension)
		{
			// The working file wins, so any change saved in this session overrides the archive;
			// the archive key is lower-cased to match _knownEntries, and null means neither
			// exists.
			string stPath = GetWorkingFilePath(stEntry, stExtension);
			if (AuthFile.Exists(stPath))
				return AuthFile.OpenRead(stPath);
			stPath = GetZipEntryPath(stEntry, stExtension);
			ZipEntry zipEntry = null;
			_knownEntries.TryGetValue(stPath.ToLowerInvariant(), out zipEntry);
			if ((null != zipEntry) && (null != _zipFile))
				return _zipFile.GetInputStream(zipEntry);
			return null;
		}

		#endregion

		#region SaveMetaObject

		/// <summary>
		/// Reassigns the object of a meta-object and saves the meta-object, i.e. makes the changes persistant in the working folder.
		/// </summary>
		private void SaveMetaObject(IMetaObject metaObject, bool bCommit, long nNewTimestamp, out bool bUndone)
		{
			// Commit writes the object to disk and copies it into the stored meta-object; without
			// commit only the bUndone reload and the release of the hand-out run.
			System.Diagnostics.Debug.Assert(null != metaObject);
			bUndone = false;
			try
			{
				if (bCommit)
				{
					// Unknown objects are never written; the method returns before the timestamp,
					// counter or hand-out are touched.
					if (metaObject.Object is IUnknownObject)
						return;
					_lastChange.Update();
					if (metaObject is MetaObject)
					{
						// -1 stands for now; any other value is used as given, which keeps the
						// timestamp when a caller passes the current one.
						if (nNewTimestamp == -1)
							nNewTimestamp = DateTime.Now.Ticks;
						((MetaObject)metaObject).TimeStamp = nNewTimestamp;
					}

					// Counts commits per object, starting at 1 on the first.
					if (_modificationCounters.ContainsKey(metaObject.ObjectGuid))
						_modificationCounters[metaObject.ObjectGuid] = _modificationCounters[metaObject.ObjectGuid] + 1;
					else
						_modificationCounters[metaObject.ObjectGuid] = 1;

					// Only the object's own type is tested here, not its ancestors as IsTransient
					// does.
					if (!(metaObject.Object is ITransientObject))
					{
						// save object to disk only if it is not transient
						if ((null != _undoMgr) && (_undoMgr.InCompoundAction || _undoMgr.InUndo || _undoMgr.InRedo))
						{
							// we are in compound action: Postpone saving of all objects, so that we can undo actions more easily
							if (null == _pendingObjectsToSave)
								_pendingObjectsToSave = new LDictionary<Guid, object>();
							// The Guid is remembered and written later by
							// ProcessPendingObjectsToSave, so a compound action, undo or redo
							// touches the object files only once it is complete.
							_pendingObjectsToSave[metaObject.ObjectGuid] = null;
						}
						else
						{
							// Written to the temp pair first, so the .meta/.object files stay as
							// before until the save succeeds.
							string sPathMeta = GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_TEMPMETA);
							string sPathObject = GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_TEMPOBJECT);
							SaveToStream_MaybeUpgradeStorageProfile(sPathMeta, sPathObject, metaObject, true, out bUndone);
							// A chosen undo drops the commit, so the branch below reloads the old
							// state from the untouched files.
							if (bUndone)
								bCommit = false;
							else
							{
								// objects saved successfully, copy to normal object/meta files
								string sPathMetaReal = GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_META);
								// Only now are the temp files copied over the real ones, replacing
								// any earlier version.
								string sPathObjectReal = GetWorkingFilePath(metaObject.ObjectGuid.ToString(), EXT_OBJECT);
								AuthFile.Copy(sPathMeta, sPathMetaReal, true);
								AuthFile.Copy(sPathObject, sPathObjectReal, true);
							}
						}
					}
					// Dropping the marker keeps Save from discarding an object committed after it
					// was removed.
					DeleteWorkingFile(metaObject.ObjectGuid.ToString(), EXT_DELETED);
				}
				// Final only for a commit of an object already in the table; an object being added
				// through AddObject is not yet registered and skips this.
				bool bFinal = bCommit && (ExistsObject(metaObject.ObjectGuid));
				if (bFinal)
				{
					// base our decission on fact whether this is a final save or whether we are to undo an action
					MetaObject mo = GetByGuid(metaObject.ObjectGuid);
					// When the caller passed a clone, its object and properties are copied into
					// the stored meta-object that everyone reads.
					System.Diagnostics.Debug.Assert(null != mo);
					if (mo != metaObject)
					{
						// also copy meta data from metaObject to mo
						mo.SetObject(metaObject.Object, true, nNewTimestamp);
						mo.CopyPropertiesFrom(metaObject);
					}
				}
				else if (bUndone && (ExistsObject(metaObject.ObjectGuid)))
				{
					// reconstruct object and meta data in memory
					Guid itemGuid = metaObject.ObjectGuid;
					// Reads metadata and data back from the working files, or from the archive if
					// there are none, into the stored meta-object, reverting it to its last
					// written state.
					using (Stream metaObjectStream = CreateEntryInputStream(itemGuid.ToString(), EXT_META))
					{
						using (Stream objectStream = CreateEntryInputStream(metaObject.ObjectGuid.ToString(), EXT_OBJECT))
						{
							IArchiveReader metaObjectReader = Common.CreateArchiveReader(metaObjectStream, null != _sharedDataStorage, true);
							IArchiveReader objectReader = Common.CreateArchiveReader(objectStream, null != _sharedDataStorage, true);
							MetaObject mo = GetByGuid(metaObject.ObjectGuid);
							MetaObject moTmp = new MetaObject(_nProjectHandle);
							if ((null != _sharedDataStorage) && (metaObjectReader is IArchiveReader2))
								((IArchiveReader2)metaObjectReader).Fill(moTmp, _sharedDataStorage);
							else
								metaObjectReader.Fill(moTmp);
							mo.CopyPropertiesFrom(moTmp);
							IObject obj;
							if ((null != _sharedDataStorage) && (objectReader is IArchiveReader2))
								obj = (IObject)((IArchiveReader2)objectReader).Load(_sharedDataStorage);
							else
								obj = (IObject)objectReader.Load();
							mo.SetObject(obj, true, -1);
						}
					}
				}
				// Ends the hand-out on every path that does not throw, so the object can be
				// requested for modification again.
				_modifiableMetaObjects.Remove(metaObject.ObjectGuid);
			}
			catch (Exception e)
			{
				// Every failure comes out as ObjectSaveException carrying only the original
				// message.
				throw new ObjectSaveException(Handle, metaObject.ObjectGuid, e.Message);
			}
		}

		void SaveToStream_MaybeUpgradeStorageProfile(string stMetaPath, string stObjectPath, IMetaObject metaObject, bool bHandleStorageFormatIssues, out bool bUndoOperation)
		{
			bUndoOperation = false;
			// At most two passes: the second switches the project to the current profile and
			// clears the skip set before writing again. Example: pass 0 returns retry for the
			// metadata, pass 1 rewrites both files in the current profile.
			for (int i = 0; i < 2; ++i)
			{
				if (1 == i)
				{
					// upgrade profile
					_profileInformation = new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile);
					_objectsToSkipDuringSave.Clear(); // problematic objects may be save OK now
				}
				// Creating the files again on each pass discards what the refused pass wrote.
				using (Stream metaStream = AuthFile.Create(stMetaPath))
				{
					using (Stream objectStream = AuthFile.Create(stObjectPath))
					{
						// Metadata is written first; a retry skips the object data and starts the
						// next pass, an undo ends at once.
						SaveToStreamResult eMeta = SaveToStream(metaStream, metaObject, metaObject.ObjectGuid, null != _sharedDataStorage, null, null, bHandleStorageFormatIssues);
						switch (eMeta)
						{
							case SaveToStreamResult.RetryWithUpgradedStorageProfile:
								continue;
							case SaveToStreamResult.UndoOperation:
								bUndoOperation = true;
								return;
						}
						switch (SaveToStream(objectStream, metaObject.Object, metaObject.ObjectGuid, null != _sharedDataStorage, null, null, bHandleStorageFormatIssues))
						{
							case SaveToStreamResult.SavedSuccessfully:
								bUndoOperation = false;
								return;
							case SaveToStreamResult.RetryWithUpgradedStorageProfile:
								continue;
							case SaveToStreamResult.UndoOperation:
								bUndoOperation = true;
								return;
						}
					}
				}
			}
		}

		#endregion

		#region DeleteWorkingFile

		private void DeleteWorkingFile(string stEntry, string stExtension)
		{
			string stPath = GetWorkingFilePath(stEntry, stExtension);
			// A missing file is not an error.
			if (AuthFile.Exists(stPath))
				AuthFile.Delete(stPath);
		}

		#endregion

		#region DeleteWorkingFolder

		private void DeleteWorkingFolder()
		{
			// Deletes the folder and all files in it.
			if (Directory.Exists(_stWorkingFolder))
				Directory.Delete(_stWorkingFolder, true);
		}

		#endregion

		#region CopyStream

		private static void CopyStream(Stream sourceStream, Stream destStream)
		{
			// Copies from the current position of the source to its end; callers rewind with
			// Position = 0 where needed.
			System.Diagnostics.Debug.Assert(null != sourceStream);
			System.Diagnostics.Debug.Assert(null != destStream);
			int n;
			while ((n = sourceStream.Read(s_buffer, 0, s_buffer.Length)) > 0)
				destStream.Write(s_buffer, 0, n);
		}

		#endregion

		#region GetSubObjectGuids

		internal Guid[] GetSubObjectGuids(Guid objectGuid)
		{
			LList<Guid> subObjects;
			// Returns a copy of the list, or an empty array for an object without children;
			// Guid.Empty gives the root objects.
			_relationships.TryGetValue(objectGuid, out subObjects);
			if (null != subObjects)
				return subObjects.ToArray();
			return new Guid[0];
		}

		#endregion

		#region GetIndex

		internal int GetIndex(Guid objectGuid)
		{
			// -1 for a root, a missing parent, a parent of an unordered type, or one whose object
			// is not IOrderedSubObjects; otherwise the index the parent object itself reports, not
			// the order in _relationships.
			IMetaObjectStub metaObject1 = GetMetaObjectStub(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject1);
			Guid parentObjectGuid = metaObject1.ParentObjectGuid;
			if (Guid.Empty == parentObjectGuid)
				return -1;
			if (!ExistsObject(parentObjectGuid))
				return -1;
			if (!this.GetOrderedSubObjects(parentObjectGuid))
				return -1;
			MetaObject parent = GetByGuid(parentObjectGuid);
			System.Diagnostics.Debug.Assert(null != parent);
			IOrderedSubObjects oso = parent.Object as IOrderedSubObjects;
			if (null == oso)
				return -1;
			int i = oso.GetChildIndex(objectGuid);
			return i;
		}

		#endregion

		#region GetOrderedSubObjects

		internal bool GetOrderedSubObjects(Guid objectGuid)
		{
			IMetaObjectStub metaObject = GetMetaObjectStub(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObject);
			// Tests the type only, so the object's data need not be loaded.
			return Typeof.IOrderedSubObjects.IsAssignableFrom(metaObject.ObjectType);
		}

		#endregion
		
		#region LoadObject

		/// <summary>
		/// Guids whose load is running; used as a set by LoadObject.
		/// </summary>
		private readonly LDictionary<Guid, object> _loadingObjects = new LDictionary<Guid, object>();

		internal void LoadObject(MetaObject metaObject, out bool bRemember)
		{
			if (metaObject == null) 
				throw new ArgumentNullException("metaObject");

			// bRemember is false only when the object came from a Temporary project source, which
			// keeps ownership of it.
			bRemember = true;
			bool bRaiseEvent = true;
			bool bSaveAgain = false;

			// If the project has been closed meanwhile, nothing is loaded and no event is raised.
			if (!APEnvironment.ObjectMgr.ExistsProject(metaObject.ProjectHandle))
				return;
			// An object that asks for itself while it is read (a library manager's placeholder
			// resolves when its default resolution is set) is not read a second time.
			if (_loadingObjects.ContainsKey(metaObject.ObjectGuid))
				return;
			_loadingObjects[metaObject.ObjectGuid] = null;
			bool bOldSuppressIdle = _bSuppressIdle;
			// Keeps OnIdle from starting another lazy load while this one runs; the finally
			// restores the earlier value, which lets loads nest.
			_bSuppressIdle = true;
			try
			{
				MetaObject oMetaObject = GetByGuid(metaObject.ObjectGuid);
				System.Diagnostics.Debug.Assert(null != oMetaObject);
				// Data is read only into the stored meta-object and only if it holds none; a
				// caller holding a clone gets the stored data copied below.
				if ((oMetaObject == metaObject) && (null == oMetaObject.CurrentObjectReference))
				{
					LoadArchiveReporter reporter = new LoadArchiveReporter();
					IObject obj;
					bool bIllegalTypeLoaded;
					try
					{
						using (Stream objectStream = CreateEntryInputStream(metaObject.ObjectGuid.ToString(), EXT_OBJECT))
						{
							// Data comes from the working file or archive if either has it;
							// otherwise the object has not been handed over yet and is fetched
							// from the project source.
							if (null != objectStream)
							{
								System.Diagnostics.Debug.Assert(null != objectStream);

								IArchiveReader objectReader = Common.CreateArchiveReader(objectStream, null != _sharedDataStorage, true);
								System.Diagnostics.Debug.Assert(null != objectReader);
								if (null != _sharedDataStorage)
								{
									// With shared storage, a reader that cannot use it yields an
									// UnknownObject instead of data.
									if (objectReader is IArchiveReader3)
										obj = (IObject)((IArchiveReader3)objectReader).Load(_sharedDataStorage, reporter);
									else if (objectReader is IArchiveReader2)
										obj = (IObject)((IArchiveReader2)objectReader).Load(_sharedDataStorage);
									else
										obj = new UnknownObject();
								}
								else
								{
									if (objectReader is IArchiveReader3)
										obj = (IObject)((IArchiveReader3)objectReader).Load(reporter);
									else
										obj = (IObject)objectReader.Load();
								}
							}
							else
							{
								// Object has not been loaded yet; load it from ProjectSource
								System.Diagnostics.Debug.Assert(null != _projectSource, "projectsource null on LoadObject");

								IProjectSourceNode sourceNode = _projectSource[metaObject.ObjectGuid];
								// The load event is raised only for a pushing source whose node
								// was not accessed before.
								if (sourceNode.Accessed || !_projectSource.Flags.HasFlag(ProjectSourceFlags.PushesNodes))
									bRaiseEvent = false;
								obj = sourceNode.GetObject();
								if (_projectSource.Flags.HasFlag(ProjectSourceFlags.Temporary))
								{
									// Do not take over ownership of object from ProjectSource
									bRemember = false;
								}
								else
								{
									// Take over ownership of object from project source
									sourceNode.MarkAsTaken();

									// Remember that we have to save the object to the project file
									if (_projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent))
										bSaveAgain = true;
								}
							}
							// Reached only without an exception; any failure above turns into an
							// UnknownObject carrying the exception.
							bIllegalTypeLoaded = false;
						}
					}
					catch (Exception ex)
					{
						obj = new UnknownObject(ex);
						bIllegalTypeLoaded = true;
					}

					if (((reporter != null) && (reporter.IncompleteDeserializationInfo != null)) || (obj is UnknownObject))
					{
						this._raiseUnknownDataWarningForObjectGuid = metaObject.ObjectGuid;
						// The warning waits until OnIdle raises it; missing deserialization info
						// is replaced by IncompleteDeserializationInfo.Unknown().
						oMetaObject.IncompleteDeserializationInfo = (reporter != null) ? reporter.IncompleteDeserializationInfo ?? IncompleteDeserializationInfo.Unknown() : IncompleteDeserializationInfo.Unknown();
					}
					// LoadFromStream was successfull, so use data read (if this was not successfull, we have an IUnknownObject)
					oMetaObject.SetObject(obj, bIllegalTypeLoaded, -1);
				}
				// A clone passed by the caller receives the stored object and its deserialization
				// info.
				if (metaObject != oMetaObject)
				{
					metaObject.SetObject(oMetaObject.Object, false, -1);
					metaObject.IncompleteDeserializationInfo = oMetaObject.IncompleteDeserializationInfo;
				}
				// An object taken from a Persistent source is written to the working folder at
				// once with its timestamp unchanged.
				if (bSaveAgain)
				{
					bool bUndone;
					SaveMetaObject(metaObject, true /* commit changes to the working folder */, metaObject.TimeStamp /* new meta-data timestamp */, out bUndone);
				}
				if (bRaiseEvent)
					APEnvironment.ObjectMgr.RaiseObjectLoaded(metaObject.ProjectHandle, metaObject.ObjectGuid);
			}
			finally
			{
				// Runs after any exception too, so a failed load does not leave the Guid blocked
				// or idle processing switched off.
				_loadingObjects.Remove(metaObject.ObjectGuid);
				_bSuppressIdle = bOldSuppressIdle;
			}
		}

		#endregion

		#region OnIdle

		/// <summary>
		/// Called when the main thread is idle.
		/// </summary>
		/// <remarks>
		/// This is used here to lazy-load objects.
		/// </remarks>
		private void OnIdle(object sender, EventArgs e)
		{
			// Nothing runs while a load, a lengthy operation or a modal form is active; otherwise
			// a pending unknown-data warning is raised, objects are lazy-loaded, source objects
			// are pushed, and each pass ends with one undo memory optimization step.
			if (_bSuppressIdle)
				return;
			if (APEnvironment.Engine.LengthyOperationIsActive)
				return;
			try
			{
				if ((null != Form.ActiveForm) && (Form.ActiveForm.Modal))
					return;
			}
			catch
			{
			}
			if (_raiseUnknownDataWarningForObjectGuid != Guid.Empty)
			{
				// The arguments are built before the field is cleared, since
				// CreateUnknownDataWarningArgs reads it.
				UnknownDataWarningEventArgs e2 = CreateUnknownDataWarningArgs();
				_raiseUnknownDataWarningForObjectGuid = Guid.Empty;
				APEnvironment.ObjectMgr.RaiseUnknownDataWarning(e2);
				// A warning handler may close the project, in which case nothing more is done.
				if (!APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
					return;
			}
			// At least one object is loaded per idle event, then more until about 1,000,000 ticks
			// have passed; a null name means the queue is empty.
			long start = DateTime.Now.Ticks;
			DateTime p;
			long startTicks = start;
			do
			{
				if (LazyLoadNextObject() == null)
					break;
				p = DateTime.Now;
			} while ((p.Ticks - startTicks) <= 1000000); // 100 ms

			if (_projectSource != null)
			{
				// For a non-persistent source nothing is pushed here, so only the source's current
				// answer decides whether it is released.
				bool bUntakenObjects = _projectSource.HasUntakenObjects;

				// A Persistent source pushes one untaken object per call within the same time
				// budget, measured from the start of this idle pass.
				if (_projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent))
				{
					while (bUntakenObjects)
					{
						p = DateTime.Now;
						if ((p.Ticks - startTicks) > 1000000)
							break;
						bUntakenObjects = _projectSource.PushOneUntakenObject();
					}
				}

				// If push is complete, the ProjectSource may be destroyed
				if (!bUntakenObjects)
				{
					// Clear project source
					if (_projectSource != null)
						_projectSource.Dispose();
					// Once nothing is left to hand over, the source is disposed and dropped, so
					// LoadObject afterwards reads only from files.
					_projectSource = null;
				}
			}
			// Perform at least one step of undo memory optimization
			if (null != _undoMgr)
				_undoMgr.OptimizeMemoryOneStep();
		}

		#endregion

		#region RaiseObjectPropertyModifying

		internal Exception RaiseObjectPropertyModifying(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			// An event for an object no longer in the project is not forwarded and returns null.
			if (ExistsObject(objectGuid))
				return APEnvironment.ObjectMgr.RaiseObjectPropertyModifying(nProjectHandle, objectGuid, oldProperty, newProperty);
			return null;
		}

		#endregion

		#region RaiseObjectPropertyModified

		internal void RaiseObjectPropertyModified(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			if (ExistsObject(objectGuid))
				APEnvironment.ObjectMgr.RaiseObjectPropertyModified(nProjectHandle, objectGuid, oldProperty, newProperty);
		}

		#endregion

		#region RaiseProjectLoadFinished

		internal void RaiseProjectLoadFinished(int nProjectHandle)
		{
			// The event goes out first; compaction of the shared tables follows.
			APEnvironment.ObjectMgr.RaiseProjectLoadFinished(nProjectHandle);

			ISharedDataStorage2 sharedDataStorage = _sharedDataStorage as ISharedDataStorage2;
			if (null != sharedDataStorage)
			{
				// try to compact tables
				bool bSave = false;
				// Compaction runs only when every meta-object holds a loaded, known object; a
				// single unloaded or unknown one skips it.
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					if ((null == metaObject.CurrentObjectReference) || (metaObject.CurrentObjectReference is IUnknownObject))
					{
						bSave = true;
						break;
					}
				}
				if (!bSave)
				{
					sharedDataStorage.CompactTables();
				}
			}
		}

		#endregion

		#region RaiseLossOfDataWarning

		internal void RaiseLossOfDataWarning(LossOfDataWarningEventArgs e)
		{
			APEnvironment.ObjectMgr.RaiseLossOfDataWarning(e);
		}

		#endregion

		#region RaiseUnserializableDataError

		internal void RaiseUnserializableDataError(UnserializableDataErrorEventArgs e)
		{
			APEnvironment.ObjectMgr.RaiseUnserializableDataError(e);
		}

		#endregion

		#region LazyLoadNextObject

		private string LazyLoadNextObject()
		{
			if (_lazyLoadingObjects.Count > 0)
			{
				// Always works on the front of the queue, the order in which Load filled it.
				Guid objectGuid = _lazyLoadingObjects[0];
				MetaObject metaObject;
				_metaObjects.TryGetValue(objectGuid, out metaObject);
				if (null != metaObject)
				{
					try
					{
						// An object already loaded, for example through GetObjectToModify, is only
						// dequeued.
						if (!metaObject.IsObjectLoaded)
						{
							bool bRemember;
							LoadObject(metaObject, out bRemember);
						}
						// A load failure is swallowed and falls through to the null return, which
						// ends the OnIdle loop for this pass.
						return metaObject.Name;
					}
					catch
					{
					}
					finally
					{
						// Dequeues only while the project still exists, as a handler run during
						// the load may have closed it; emptying the queue raises
						// ProjectLoadFinished once.
						if (APEnvironment.ObjectMgr.ExistsProject(_nProjectHandle))
						{
							_lazyLoadingObjects.RemoveAt(0);
							if (_lazyLoadingObjects.Count == 0)
								RaiseProjectLoadFinished(_nProjectHandle);
						}
					}
				}
			}
			return null;
		}

		#endregion

		private void NotifyNextTask(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit)
		{
			// A null callback is allowed; after each report, an abortable callback with a pending
			// abort throws CancelledByUserException.
			if (null != callback)
			{
				callback.NextTask(stTask, nItemsTotal, stItemsUnit);
				if (callback.Abortable)
				{
					if (callback.Aborting)
						throw new CancelledByUserException();
				}
			}
		}

		private void NotifyTaskProgress(IProgressCallback callback, string stItem)
		{
			if (null != callback)
			{
				// Same abort rule for each item, so a long loop can be stopped between items.
				callback.TaskProgress(stItem);
				if (callback.Abortable)
				{
					if (callback.Aborting)
						throw new CancelledByUserException();
				}
			}
		}

		#region CheckNameConflict

		/// <summary>
		/// Checks if renaming an existing object or adding a new object to the project will result in a name conflict.
		/// </summary>
		/// <returns>
		/// null:                  No name conflict occured. The object can safely be renamed. No name conflict will occur when adding it to the project.
		/// ObjectNameNotUnique:   Conflict on same level in object tree. We cannot rename the object nor add it to the project; renaming/addition will fail.
		/// ObjectNameInvalid:     The new name is not OK for this object type.
		/// </returns>
		private Exception CheckNameConflict(Guid parentObjectGuid, Guid objectGuid, Guid namespaceGuid, IObject obj, string stName)
		{
			// An empty namespace never conflicts; otherwise siblings are taken from the
			// relationship table and names compared without regard to case, skipping the object
			// itself.
			if (namespaceGuid != Guid.Empty)
			{
				LList<Guid> subObjects;
				_relationships.TryGetValue(parentObjectGuid, out subObjects);
				if (null != subObjects)
				{
					foreach (Guid subObjectGuid in subObjects)
					{
						MetaObject metaObject = GetByGuid(subObjectGuid);
						System.Diagnostics.Debug.Assert(null != metaObject);
						if ((metaObject.Namespace == namespaceGuid) && (string.Compare(metaObject.Name, stName, StringComparison.OrdinalIgnoreCase) == 0) && (subObjectGuid != objectGuid)) // FIX 3.5.4.41: Renaming must also be allowed if the name is the same (only CaSe differs)
							return new ObjectNameNotUniqueException2(Handle, objectGuid, subObjectGuid, stName);
					}
				}
				string stReason;
				// The checkers decide after the sibling test; a reason from them goes into the
				// exception when given.
				if (!CheckNameConflictUsingCheckers(parentObjectGuid, namespaceGuid, obj, stName, out stReason))
				{
					if (stReason != null)
						return new ObjectNameInvalidException(Handle, objectGuid, stName, stReason);
					else
						return new ObjectNameInvalidException(Handle, objectGuid, stName);
				}
			}
			return null;
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectAdded

		internal void ForeachStructuredViewRaiseObjectAdded(ObjectEventArgs e)
		{
			// Only views already created are notified; a view created later builds itself from the
			// current state, see GetStructuredView.
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectAdded(e);
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectLoaded

		internal void ForeachStructuredViewRaiseObjectLoaded(ObjectEventArgs e)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectLoaded(e);
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectModified

		internal void ForeachStructuredViewRaiseObjectModified(ObjectModifiedEventArgs e)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectModified(e);
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectMoved

		internal void ForeachStructuredViewRaiseObjectMoved(ObjectMovedEventArgs e)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectMoved(e);
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectPropertyModified

		internal void ForeachStructuredViewRaiseObjectPropertyModified(ObjectPropertyEventArgs e)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectPropertyModified(e);
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectRemoved

		internal void ForeachStructuredViewRaiseObjectRemoved(ObjectRemovedEventArgs e)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectRemoved(e);
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectRenamed

		internal void ForeachStructuredViewRaiseObjectRenamed(ObjectRenamedEventArgs e)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectRenamed(e);
		}

		#endregion

		#region IsObjectToModify

		/// <summary>
		/// Determines whether a meta-object is to modify or read-only.
		/// </summary>
		/// <param name="metaObject">
		/// The meta-object to check.
		/// </param>
		/// <returns>
		/// <c>true</c> if the meta-object is to modify, or <c>false</c> if it is read-only.
		/// </returns>
		/// <exception cref="ArgumentNullException"></exception>
		public bool IsObjectToModify(IMetaObject metaObject)
		{
			// Reference comparison with the copy handed out; the stored read instance always gives
			// false.
			if (metaObject == null)
				throw new ArgumentNullException("metaObject");

			MetaObject moToModify;
			_modifiableMetaObjects.TryGetValue(metaObject.ObjectGuid, out moToModify);
			return moToModify == metaObject;
		}

		#endregion

		#region CreateTransactionObjectData

		internal ITransactionObjectData CreateTransactionObjectData()
		{
			// Each call returns a new, empty store for one transaction.
			return new TransitionObjectData(this);
		}

		#endregion

		#region TrackDirtyFlag

		private void TrackDirtyFlag()
		{
			// Compares with the last reported state, so repeated actions that keep the flag raise
			// nothing.
			if (_undoMgr.Dirty != _bOldDirty)
			{
				_bOldDirty = _undoMgr.Dirty;
				APEnvironment.ObjectMgr.RaiseProjectDirtyChanged(_nProjectHandle);
			}
		}

		#endregion

		#region ProcessPendingObjectsToSave

		private void ProcessPendingObjectsToSave(bool bHandleStorageFormatIssues)
		{
			// Writes what SaveMetaObject deferred during a compound action, undo or redo: every
			// object goes to its temp files first, then all are either copied over the real files
			// or, if any save chose undo, the whole action is undone.
			if (null == _pendingObjectsToSave)
				return;
			IProgressCallback callback = null;
			long p = DateTime.Now.Ticks;
			try
			{
				LDictionary<Guid, string[]> files = new LDictionary<Guid, string[]>();
				bool bUndoOperation = false;
				foreach (Guid objectGuid in _pendingObjectsToSave.Keys)
				{
					if (null == callback)
					{
						// A progress window is opened only after half a second has passed, so
						// short commits show none.
						if ((DateTime.Now.Ticks - p) > 5000000) // 0.5 s
						{
							// Note on Multiplicity: This LengthyOperation takes precedence since it's caused by a user action; and is actually done at the end of custom commands
							callback = APEnvironment.Engine.StartLengthyOperation();
							if (null != callback)
							{
								string stCommitting = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "CommittingObjects");
								string stUnitObjects = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects");
								callback.NextTask(stCommitting, _pendingObjectsToSave.Count, stUnitObjects);
							}
						}
					}

					// Objects removed since they were queued are skipped.
					if (!ExistsObject(objectGuid))
					{
						if (null != callback)
							callback.TaskProgress(string.Empty);
						continue;
					}

					MetaObject metaObject = GetByGuid(objectGuid);
					System.Diagnostics.Debug.Assert(null != metaObject);
					if (null != callback)
						callback.TaskProgress(metaObject.Name);

					try
					{
						string stTempMetaFile = GetWorkingFilePath(objectGuid.ToString(), EXT_TEMPMETA);
						string stTempObjectFile = GetWorkingFilePath(objectGuid.ToString(), EXT_TEMPOBJECT);
						string stMetaFile = GetWorkingFilePath(objectGuid.ToString(), EXT_META);
						string stObjectFile = GetWorkingFilePath(objectGuid.ToString(), EXT_OBJECT);
						// Per object: temp meta, real meta, temp object, real object, the pairs
						// copied in the else branch below.
						files[objectGuid] = new string[] { stTempMetaFile, stMetaFile, stTempObjectFile, stObjectFile };
						bool bUndo;
						SaveToStream_MaybeUpgradeStorageProfile(stTempMetaFile, stTempObjectFile, metaObject, bHandleStorageFormatIssues, out bUndo);
						bUndoOperation |= bUndo;
					}
					catch (Exception e)
					{
						// A failure stops processing and leaves the pending set in place.
						throw new ObjectSaveException(_nProjectHandle, objectGuid, e.Message);
					}
				}
				if (bUndoOperation)
				{
					LDictionary<Guid, object> temp = _pendingObjectsToSave;
					try
					{
						this._pendingObjectsToSave = null; // prevent recursion
						// Undo raises HandleUndoMgrActionUndone, which calls back into this
						// method; with the field null that call returns at once. Errors of the
						// undo are ignored.
						_undoMgr.Undo();
					}
					catch
					{
					}
					finally
					{
						this._pendingObjectsToSave = temp;
					}
					// The real files were never overwritten, so reading them back restores each
					// object to its state before the action.
					foreach (KeyValuePair<Guid, string[]> file in files)
					{
						Guid objectGuid = file.Key;
						if (ExistsObject(objectGuid))
						{
							// reconstruct object and meta data in memory
							using (Stream metaObjectStream = CreateEntryInputStream(objectGuid.ToString(), EXT_META))
							{
								using (Stream objectStream = CreateEntryInputStream(objectGuid.ToString(), EXT_OBJECT))
								{
									IArchiveReader metaObjectReader = Common.CreateArchiveReader(metaObjectStream, null != _sharedDataStorage, true);
									IArchiveReader objectReader = Common.CreateArchiveReader(objectStream, null != _sharedDataStorage, true);
									MetaObject mo = GetByGuid(objectGuid);
									MetaObject moTmp = new MetaObject(_nProjectHandle);
									if ((null != _sharedDataStorage) && (metaObjectReader is IArchiveReader2))
										((IArchiveReader2)metaObjectReader).Fill(moTmp, _sharedDataStorage);
									else
										metaObjectReader.Fill(moTmp);
									mo.CopyPropertiesFrom(moTmp);
									IObject obj;
									if ((null != _sharedDataStorage) && (objectReader is IArchiveReader2))
										obj = (IObject)((IArchiveReader2)objectReader).Load(_sharedDataStorage);
									else
										obj = (IObject)objectReader.Load();
									mo.SetObject(obj, true, -1);
								}
							}
						}
					}
					// current project merge target points to objects that were changed by the last undo operation, but these changes were undone in the code above, so throw away all project merge targets
					_undoMgr.Clear();
					foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
					{
						editor.Reload();
					}
				}
				else
				{
					// Every save succeeded, so each temp file now replaces its real file.
					foreach (KeyValuePair<Guid, string[]> file in files)
					{
						AuthFile.Copy(file.Value[0], file.Value[1], true);
						AuthFile.Copy(file.Value[2], file.Value[3], true);
					}
				}
				// Reset only after all objects were handled; an exception earlier keeps the set.
				_pendingObjectsToSave = null;
			}
			finally
			{
				if (null != callback)
					callback.Finish();
			}
		}

		#endregion

		#region ForeachStructuredViewRaiseObjectAdding

		internal void ForeachStructuredViewRaiseObjectAdding(ObjectAddingEventArgs e, ParentInfo parentInfo)
		{
			foreach (StructuredView structuredView in _structuredViews.Values)
				structuredView.HandleObjectAdding(e, parentInfo);
		}

		#endregion

		#region ObjectModificationRecording

		/// <summary>
		/// Gets an indication whether object modification recording is on or off.
		/// </summary>
		internal bool ObjectModificationRecording
		{
			get
			{
				return _bObjectModificationRecording;
			}
		}

		#endregion

		#region UndoSetObjectNotificationHandler

		/// <summary>
		/// Gets the undo set object notification handler.
		/// </summary>
		internal UndoSetObjectNotificationHandler UndoSetObjectNotificationHandler
		{
			get
			{
				return _undoSetObjectNotificationHandler;
			}
		}

		#endregion

		#region SetObjectModificationRecording

		/// <summary>
		/// Sets the object modification recording to on or off and sets the undo set object notification handler.
		/// </summary>
		internal void SetObjectModificationRecording(bool bRecording, UndoSetObjectNotificationHandler undoNotificationHandler)
		{
			// Only stored here; the flag and handler are read back through the two properties
			// above.
			_bObjectModificationRecording = bRecording;
			_undoSetObjectNotificationHandler = undoNotificationHandler;
		}

		#endregion

		#endregion

		#region Internal Properties

		#region CompressionLevel

		/// <summary>
		/// Gets or sets the current compression level used when saving a project.
		/// </summary>
		internal ProjectCompressionLevel CompressionLevel
		{
			get
			{
				// Read by SaveWithoutEncryption on the next save.
				return _compressionLevel;
			}
			set
			{
				_compressionLevel = value;
			}
		}

		#endregion

		#region SharedDataStorage

		internal ISharedDataStorage SharedDataStorage
		{
			get
			{
				return _sharedDataStorage;
			}
		}

		#endregion

		#endregion

		#region Internal Methods

		#region GetProfile

		internal bool GetProfile(out Profile profile, out string stProfileName)
		{
			if (null != _profileInformation)
			{
				// False when no profile information exists or its profile is null; in the latter
				// case the name is still returned.
				profile = _profileInformation.Profile;
				stProfileName = _profileInformation.Name;
				return null != profile;
			}
			else
			{
				profile = null;
				stProfileName = null;
				return false;
			}
		}

		#endregion

		#region ProjectStructure

		private ProjectStructure _projectStructure = null;

		internal ProjectStructure ProjectStructure
		{
			get
			{
				// Created on first use with a back-reference to this project; the undo handlers
				// reach it through this property.
				if (_projectStructure == null)
					_projectStructure = new ProjectStructure(this);
				return _projectStructure;
			}
		}

		#endregion

		#region GetModifcationCounter

		internal int GetModificationCounter(Guid objectGuid)
		{
			int modificationCounter;
			// Zero for an object never committed; SaveMetaObject raises it by one per commit.
			if (_modificationCounters.TryGetValue(objectGuid, out modificationCounter))
				return modificationCounter;
			return 0;
		}

		#endregion

		#region MissingTypes

		internal IEnumerable<MissingTypeInformation2> MissingTypes
		{
			get
			{
				List<MissingTypeInformation2> missingTypes = new List<MissingTypeInformation2>();
				// A type counts as missing when GetTypeInformation throws; each missing type Guid
				// is listed once.
				if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(_nProjectHandle, "MissingTypeInformation"))
				{
					foreach (MissingTypeInformation2 missingType in GetMissingTypesFromAuxStream<MissingTypeInformation2>("MissingTypeInformation"))
					{
						try
						{
							APEnvironment.GetTypeInformation(missingType.MissingTypeGuid);
							// Type exists -> no information should be held
						}
						catch
						{
							// Type is missing -> add information to missing types
							if(missingTypes.All(p => p.MissingTypeGuid != missingType.MissingTypeGuid))
								missingTypes.Add(missingType);
						}
					}
				}
				// The older list has no type name or type version; its entries get string.Empty
				// and a default Version and are added only if no entry for the same package id and
				// version exists. Example: two missing types of one package in the old list yield
				// only the first.
				if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(_nProjectHandle, "SaveAsNotificationData"))
				{
					// We just got the old MissingTypeInformation (which did not store the packageVersion originally)
					foreach (MissingTypeInformation missingType in GetMissingTypesFromAuxStream<MissingTypeInformation>("SaveAsNotificationData"))
					{
						try
						{
							APEnvironment.GetTypeInformation(missingType.MissingTypeGuid);
							// Type exists -> no information should be held
						}
						catch
						{
							// Type is missing -> add information to missing types
							if (!missingTypes.Any(p => p.OwningPackageId == missingType.OwningPackageId && p.OwningPackageVersion == missingType.OwningPackageVersion))
							{
								MissingTypeInformation2 newMissingType = new MissingTypeInformation2(missingType.MissingTypeGuid, string.Empty, new Version(), missingType.OwningPackageId, missingType.OwningPackageName, missingType.OwningPackageVersion);
								missingTypes.Add(newMissingType);
							}
						}
					}
				}
				return missingTypes;
			}
		}

		UnknownDataWarningEventArgs CreateUnknownDataWarningArgs()
		{
			// Reads the pending Guid, so it must be called before OnIdle clears the field.
			return new UnknownDataWarningEventArgs(_nProjectHandle, _raiseUnknownDataWarningForObjectGuid);
		}

		IList<T> GetMissingTypesFromAuxStream<T>(string auxilaryName)
		{
			ChunkedMemoryStream stream = new ChunkedMemoryStream();
			// Reads through the object manager by project handle, then deserializes with the
			// binder below, so only the listed types can be created.
			APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(_nProjectHandle, auxilaryName, stream);
			stream.Position = 0;
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new MissingTypesBinder<T>();
			return (IList<T>)formatter.Deserialize(stream);
		}

		/// <summary>
		/// Accepts only the types that a stored list of missing types holds: the list, its items
		/// and their Guid and Version members. Every other type throws.
		/// </summary>
		private sealed class MissingTypesBinder<T> : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Type.GetType returns null for a name it cannot resolve, which matches none of
				// the listed types and so throws.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == typeof(List<T>) || type == typeof(T) || type == typeof(T[]) || type == typeof(Guid) || type == typeof(Version))
					return type;
				throw new SerializationException(typeName);
			}
		}

		#endregion

		#region EnableEncryption

		/// <summary>
		/// Enables encryption for this project.
		/// </summary>
		/// <param name="stPassword">
		/// The password to encrypt the project with when saving it.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// <paramref name="stPassword"/> is <c>null</c>.
		/// </para>
		/// </exception>
		public void EnableEncryption(string stPassword) // FIX 3.5.9.36: Password + Dongle OR
		{
			if (stPassword == null)
				throw new ArgumentNullException("stPassword");
			// The new password is used on the next Save; the dongle and certificate settings are
			// cleared.
			_stEncryptionPassword = stPassword;
			_dongleEncryption = null;
			_x509CircleOfTrust = null;
		}
		
		/// <summary>
		/// Enables X509 certificate based encryption for this project.
		/// </summary>
		/// <param name="x509CircleOfTrust">
		/// List of certificates that should be able to encrypt/decrypt the project.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// <paramref name="x509CircleOfTrust"/> is <c>null</c> or empty.
		/// </para>
		/// </exception>
		public void EnableX509Encryption(IList<X509Certificate2> x509CircleOfTrust)
		{
			// An empty list throws ArgumentNullException too, with the parameter name
			// "x509Certificates".
			if ((x509CircleOfTrust == null) || (x509CircleOfTrust.Count == 0))
				throw new ArgumentNullException("x509Certificates");
			// The stored list is the one given, not a copy.
			_x509CircleOfTrust = x509CircleOfTrust;
			_dongleEncryption = null;
			_stEncryptionPassword = null;
		}

		/// <summary>
		/// Gets the certificates encrypting the project.
		/// </summary>
		/// <returns>
		/// List of certificates encrypting the project.
		/// </returns>
		public IList<X509Certificate2> GetX509Encryption()
		{
			// Null whenever password or dongle encryption, or none, is set.
			return _x509CircleOfTrust;
		}

		#endregion

		#region EnableDongleEncryption

		/// <summary>
		/// Enables dongle encryption for this project.
		/// To create an instance of <see cref="DongleEncryption"/> use <see cref="SecurityManager.CreateDongleEncryption"/> or <see cref="GetDongleEncryption"/>.
		/// </summary>
		/// <param name="dongleEncryption">
		/// The dongle encryption to encrypt the project with when saving it.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// <paramref name="dongleEncryption"/> is <c>null</c>.
		/// </para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para>
		/// <paramref name="dongleEncryption"/> is not of type <see cref="DongleEncryption"/>.
		/// </para>
		/// </exception>
		internal void EnableDongleEncryption(IDongleEncryption dongleEncryption) // FIX 3.5.9.36: Password + Dongle OR
		{
			if (dongleEncryption == null)
				throw new ArgumentNullException("dongleEncryption");

			// Only the concrete type is accepted, as Save and Load call its Write, Read and
			// SecretData.
			if (!(dongleEncryption is DongleEncryption))
				throw new ArgumentException("You must use CreateDongleEncryption() or GetDongleEncryption() to create an instance of dongleEncryption");

			_dongleEncryption = (DongleEncryption)dongleEncryption;
			_stEncryptionPassword = null;
			_x509CircleOfTrust = null;
		}

		#endregion

		#region GetDongleEncryption

		/// <summary>
		/// Gets the dongle encryption used when saving this project.
		/// </summary>
		/// <returns>
		/// A copy of the dongle encrytion used when saving this project or <c>null</c>.
		/// </returns>
		internal IDongleEncryption GetDongleEncryption() // FIX 3.5.9.36: Password + Dongle OR
		{
			if (_dongleEncryption == null)
				return null;
			return (IDongleEncryption)_dongleEncryption.Clone(); // Return copy to make sure that SecretData are never public outside this (ObjectManager) plug-in
		}

		#endregion

		#region DisableEncryption

		/// <summary>
		/// Switches of encryption for this project.
		/// </summary>
		/// <remarks>
		/// Call <see cref="EnableEncryption"/> to switch the encryption back on.
		/// </remarks>
		public void DisableEncryption()
		{
			// The next Save writes a plain archive, unless SaveWithoutEncryption refuses it
			// because certificate encryption is enforced.
			_stEncryptionPassword = null;
			_dongleEncryption = null;
			_x509CircleOfTrust = null;
		}

		#endregion

		#region GetEncryptionPassword

		/// <summary>
		/// Gets the encryption password that is set for this project.
		/// </summary>
		/// <returns>
		/// The encrytion password, or <c>null</c> if encryption is currently disabled.
		/// </returns>
		public string GetEncryptionPassword()
		{
			// Null also when dongle or certificate encryption is active.
			return _stEncryptionPassword;
		}

		#endregion

		#region HandleUndoMgrActionPerformed

		internal void HandleUndoMgrActionPerformed(UndoEventArgs e)
		{
			// Performed actions only update the dirty flag; their writes are handled by
			// SaveMetaObject.
			TrackDirtyFlag();
		}

		#endregion

		#region HandleUndoMgrActionUndone

		internal void HandleUndoMgrActionUndone(UndoEventArgs e)
		{
			this.TrackDirtyFlag();
			// Pending writes are flushed without format handling (false), so no profile events are
			// raised after an undo.
			this.ProcessPendingObjectsToSave(false);
			this.ProjectStructure.HandleUndoMgrActionUndone(e);
		}

		#endregion

		#region HandleUndoMgrActionRedone

		internal void HandleUndoMgrActionRedone(UndoEventArgs e)
		{
			this.TrackDirtyFlag();
			this.ProcessPendingObjectsToSave(false);
			this.ProjectStructure.HandleUndoMgrActionRedone(e);
		}

		#endregion

		#region HandleUndoMgrBeforeActionUndo

		internal void HandleUndoMgrBeforeActionUndo(UndoEventArgs e)
		{
		}

		#endregion

		#region HandleUndoMgrBeforeActionRedo

		internal void HandleUndoMgrBeforeActionRedo(UndoEventArgs e)
		{
		}

		#endregion

		#region HandleUndoMgrBeforeBeginCompoundAction

		internal void HandleUndoMgrBeforeBeginCompoundAction(EventArgs e)
		{
		}

		#endregion

		#region HandleUndoMgrAfterEndCompoundAction

		internal void HandleUndoMgrAfterEndCompoundAction(EventArgs e)
		{
			this.ProjectStructure.HandleUndoMgrAfterEndCompoundAction(e);
		}
		#endregion
		#region HandleUndoMgrAfterEndCompoundAction2
		/// <summary>
		/// Passes true, so storage-format problems in the deferred writes raise events whose answer
		/// may upgrade the profile or undo the action.
		/// </summary>
		internal void HandleUndoMgrAfterEndCompoundAction2(EventArgs e)
		{
			// FIX 3.5.16.20: Storage profile upgrades are performed globally, so prompt the user as well
			this.ProcessPendingObjectsToSave(true);
			this.ProjectStructure.HandleUndoMgrAfterEndCompoundAction2(e);
		}

		#endregion

		#region HandleUndoMgrActionUndoFailed

		internal void HandleUndoMgrActionUndoFailed(UndoEventArgs2 e)
		{
		}

		#endregion

		#region HandleUndoMgrActionRedoFailed

		internal void HandleUndoMgrActionRedoFailed(UndoEventArgs2 e)
		{
		}

		#endregion

		#region ForceUpgradeStorageProfile

		internal void ForceUpgradeStorageProfile()
		{
			// Later saves use the current profile; files written earlier keep their format until
			// rewritten.
			_profileInformation = new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile);
		}

		#endregion

		#region CreateParentInfo

		internal ParentInfo CreateParentInfo(Guid objectGuid)
		{
			IMetaObjectStub metaObjectStub = GetMetaObjectStub(objectGuid);
			System.Diagnostics.Debug.Assert(null != metaObjectStub);
			// Holds the parent Guid and, for every existing view in which the node's parent is a
			// folder, that folder's Guid.
			ParentInfo parentInfo = new ParentInfo(metaObjectStub.ParentObjectGuid);
			foreach (Guid structuredViewGuid in StructuredViews)
			{
				IStructuredView structuredView = GetStructuredView(structuredViewGuid);
				System.Diagnostics.Debug.Assert(null != structuredView);
				ISVNode node = structuredView.GetNode(objectGuid);
				if ((null != node) && (null != node.Parent) && node.Parent.IsFolder)
					parentInfo.SetFolderObjectGuid(structuredViewGuid, node.Parent.ObjectGuid);
			}
			return parentInfo;
		}

		#endregion

		public IEnumerable<Guid> GetUnserializableTypes(Profile profile)
		{
			LList<Guid> ret = new LList<Guid>();
			// A null profile yields an empty list.
			if (profile != null)
			{
				foreach (MetaObject metaObject in _metaObjects.Values)
				{
					if (!IsTransient(metaObject))
					{
						try
						{
							System.Diagnostics.Debug.Assert(null != metaObject);
							IArchivable2 obj = metaObject.Object as IArchivable2;
							if ((null == obj) || (obj is IUnknownObject))
								continue;
							// Dry run into Stream.Null; with bNewBinary true this may run
							// FinishLoad and create the shared data storage. Other exception types
							// propagate.
							SaveToStream(Stream.Null, obj, metaObject.ObjectGuid, true, profile, null, false);
						}
						catch (TypeNotSerializableException ex)
						{
							// The list may hold the same type Guid more than once.
							ret.Add(ex.TypeGuid);
						}
					}
				}
			}
			return ret;
		}

		#endregion

		#region TransitionObjectData

		/// <summary>
		/// Keeps copies of the persisted data of objects so that they can be restored when a transaction is rolled back.
		/// </summary>
		private class TransitionObjectData : ITransactionObjectData
		{
			/// <summary>
			/// Shared by all instances, used only by Store for copying.
			/// </summary>
			private static readonly byte[] BUFFER = new byte[1024768];

			private Project _project;
			private LDictionary<Guid, string> _metaDataFiles = new LDictionary<Guid, string>();
			private LDictionary<Guid, string> _objectDataFiles = new LDictionary<Guid, string>();

			internal TransitionObjectData(Project project)
			{
				if (project == null)
					throw new ArgumentNullException("project");
				_project = project;
			}

			public void Store(Guid objectGuid)
			{
				// Only the first Store per object counts, so the snapshot is the state before the
				// first change in the transaction.
				if (_metaDataFiles.ContainsKey(objectGuid))
					return;
				// An object with neither a working file nor an archive entry for its metadata is
				// not stored.
				Stream metaObjectStream = _project.CreateEntryInputStream(objectGuid.ToString(), Project.EXT_META);
				if (null == metaObjectStream)
					return;

				// Each snapshot lives in its own system temp file until RestoreAll or CommitAll
				// deletes it.
				string stMetaFile = Path.GetTempFileName();
				try
				{
					using (Stream tempStream = AuthFile.Create(stMetaFile))
					{
						int nRead;
						while ((nRead = metaObjectStream.Read(BUFFER, 0, BUFFER.Length)) > 0)
							tempStream.Write(BUFFER, 0, nRead);
					}
				}
				finally
				{
					metaObjectStream.Close();
				}

				string stObjectFile = Path.GetTempFileName();
				using (Stream objectStream = _project.CreateEntryInputStream(objectGuid.ToString(), Project.EXT_OBJECT))
				{
					using (Stream tempStream = AuthFile.Create(stObjectFile))
					{
						int nRead;
						while ((nRead = objectStream.Read(BUFFER, 0, BUFFER.Length)) > 0)
							tempStream.Write(BUFFER, 0, nRead);
					}
				}

				// Both paths are recorded only after both copies are written.
				_metaDataFiles[objectGuid] = stMetaFile;
				_objectDataFiles[objectGuid] = stObjectFile;
			}

			public void RestoreAll()
			{
				foreach (Guid objectGuid in _metaDataFiles.Keys)
				{
					// Objects removed since the snapshot are skipped; their temp files are still
					// deleted at the end.
					if (!_project.ExistsObject(objectGuid))
						continue;

					string stMetaFile = _metaDataFiles[objectGuid];
					string stObjectFile = _objectDataFiles[objectGuid];
					using (Stream metaObjectStream = AuthFile.OpenRead(stMetaFile))
					{
						using (Stream objectStream = AuthFile.OpenRead(stObjectFile))
						{
							IArchiveReader metaObjectReader = Common.CreateArchiveReader(metaObjectStream, null != _project._sharedDataStorage, true);
							IArchiveReader objectReader = Common.CreateArchiveReader(objectStream, null != _project._sharedDataStorage, true);
							MetaObject mo = _project.GetByGuid(objectGuid);
							MetaObject moTmp = new MetaObject(_project.Handle);
							if ((null != _project._sharedDataStorage) && (metaObjectReader is IArchiveReader2))
								((IArchiveReader2)metaObjectReader).Fill(moTmp, _project._sharedDataStorage);
							else
								metaObjectReader.Fill(moTmp);
							mo.CopyPropertiesFrom(moTmp);
							IObject obj;
							if ((null != _project._sharedDataStorage) && (objectReader is IArchiveReader2))
								obj = (IObject)((IArchiveReader2)objectReader).Load(_project._sharedDataStorage);
							else
								obj = (IObject)objectReader.Load();
							// Only the in-memory objects are restored; the working files keep
							// their current content.
							mo.SetObject(obj, true, -1);
							// Listeners are told that the object was set and modified, with this
							// store as the source.
							APEnvironment.ObjectMgr.RaiseObjectSet(new ObjectSetEventArgs(mo, true, mo.TimeStamp, true, this));
							APEnvironment.ObjectMgr.RaiseObjectModified(new ObjectModifiedEventArgs(mo.ProjectHandle, mo.ObjectGuid, this));
						}
					}
				}
				// After restoring, the snapshots are gone, so a second RestoreAll does nothing.
				DeleteTempFiles();
			}

			public void CommitAll()
			{
				// Committing keeps the current state and only discards the snapshots.
				DeleteTempFiles();
			}

			private void DeleteTempFiles()
			{
				// Deletion errors are ignored; the maps are cleared afterwards, so the instance
				// can serve a new transaction.
				foreach (string stFile in _metaDataFiles.Values)
				{
					try
					{
						AuthFile.Delete(stFile);
					}
					catch
					{
					}
				}
				foreach (string stFile in _objectDataFiles.Values)
				{
					try
					{
						AuthFile.Delete(stFile);
					}
					catch
					{
					}
				}
				_metaDataFiles.Clear();
				_objectDataFiles.Clear();
			}
		}

		#endregion
	}
}
