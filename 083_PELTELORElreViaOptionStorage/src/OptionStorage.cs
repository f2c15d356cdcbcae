using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OptionStorage
{
	/// <summary>
	/// Implementation of <see cref="IOptionStorage3"/>.
	/// </summary>
	[TypeGuid("{E34814C3-777F-43da-9828-BD1014776EB8}")]
	[SystemInterface("PELTELOR.ElreVia.Core.Options.IOptionStorage")]
	public class OptionStorage : IOptionStorage3
	{
		#region constructor

		/// <summary>
		/// Constructs an option storage.
		/// </summary>
		public OptionStorage()
		{
			// Every root exists from construction on, so the root getters return non-null keys
			// until Load replaces one.
			_projectRoot = new OptionKey(this, null, "<ProjectRoot>");
			_projectDefaultsRoot = new OptionKey(this, null, "<ProjectDefaultsRoot>");
			_machineRoot = new OptionKey(this, null, "<MachineRoot>");
			_machineProjectRoot = new OptionKey(this, null, "<MachineProjectRoot>");
			_userRoot = new OptionKey(this, null, "<UserRoot>");
			_userProjectRoot = new OptionKey(this, null, "<UserProjectRoot>");
		}

		#endregion

		#region IOptionStorage Members

		/// <summary>
		/// Returns null for a value outside the six known roots.
		/// </summary>
		public IOptionKey GetRootKey(OptionRoot root)
		{
			switch (root)
			{
			case OptionRoot.Project: return _projectRoot;
			case OptionRoot.ProjectDefaults: return _projectDefaultsRoot;
			case OptionRoot.Machine: return _machineRoot;
			case OptionRoot.MachineProject: return _machineProjectRoot;
			case OptionRoot.User: return _userRoot;
			case OptionRoot.UserProject: return _userProjectRoot;
			}
			return null;
		}

		/// <summary>
		/// Returns an empty array for an unknown root, never null.
		/// </summary>
		public IOptionEditor[] GetEditors(OptionRoot root)
		{
			InitializeEditors();
			switch (root)
			{
			case OptionRoot.Project: return _projectEditors;
			case OptionRoot.ProjectDefaults: return _projectDefaultsEditors;
			case OptionRoot.Machine: return _machineEditors;
			case OptionRoot.MachineProject: return _machineProjectEditors;
			case OptionRoot.User: return _userEditors;
			case OptionRoot.UserProject: return _userProjectEditors;
			}
			return new IOptionEditor[0];
		}

		/// <summary>
		/// Runs once per storage. The flag is set before the editors are created, so a failure
		/// while creating them is not retried later.
		/// </summary>
		private void InitializeEditors()
		{
			if (_bEditorsInitialized)
				return;
			_bEditorsInitialized = true;

			var editors = APEnvironment.CreateOptionEditors();
			// The editor sequence is filtered six times. A lazily evaluated sequence from the
			// provider may therefore be enumerated once per root.
			_projectEditors = editors.Where(e => e.OptionRoot == OptionRoot.Project).ToArray();
			_projectDefaultsEditors = editors.Where(e => e.OptionRoot == OptionRoot.ProjectDefaults).ToArray();
			_machineEditors = editors.Where(e => e.OptionRoot == OptionRoot.Machine).ToArray();
			_machineProjectEditors = editors.Where(e => e.OptionRoot == OptionRoot.MachineProject).ToArray();
			_userEditors = editors.Where(e => e.OptionRoot == OptionRoot.User).ToArray();
			_userProjectEditors = editors.Where(e => e.OptionRoot == OptionRoot.UserProject).ToArray();
		}

		/// <summary>
		/// Replaces a root with the key tree read from the stream. Any failure, including an
		/// unknown root, is wrapped in OptionStorageLoadException.
		/// </summary>
		public void Load(OptionRoot root, Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			try
			{
				// Deleting the old tree queues its notices. The finally block calls EndUpdate,
				// which raises them once after the swap, even if loading fails.
				BeginUpdate();
				var reader = APEnvironment.CreateXmlArchiveReader();
				reader.Initialize(stream);
				// A type absent from the archive does not abort the load.
				reader.ThrowIfTypeIsMissing = false;
				OptionKey newKey = (OptionKey)reader.Load();
				switch (root)
				{
				case OptionRoot.Project:
					// The old root is emptied before the new key is attached, so the delete
					// notices refer to the old tree.
					DeleteRootKey(_projectRoot);
					// The loaded key must point at this storage and have no parent, so its own
					// notices reach this storage.
					newKey.SetStorageAndParent(this, null);
					_projectRoot = newKey;
					break;
				case OptionRoot.ProjectDefaults:
					DeleteRootKey(_projectDefaultsRoot);
					newKey.SetStorageAndParent(this, null);
					_projectDefaultsRoot = newKey;
					break;
				case OptionRoot.Machine:
					DeleteRootKey(_machineRoot);
					newKey.SetStorageAndParent(this, null);
					_machineRoot = newKey;
					break;
				case OptionRoot.MachineProject:
					DeleteRootKey(_machineProjectRoot);
					newKey.SetStorageAndParent(this, null);
					_machineProjectRoot = newKey;
					break;
				case OptionRoot.User:
					DeleteRootKey(_userRoot);
					newKey.SetStorageAndParent(this, null);
					_userRoot = newKey;
					break;
				case OptionRoot.UserProject:
					DeleteRootKey(_userProjectRoot);
					newKey.SetStorageAndParent(this, null);
					_userProjectRoot = newKey;
					break;
				// The reader has already consumed the stream by now. An unknown root still fails,
				// and the key just read is discarded.
				default:
					throw new ArgumentException("Unknown root.");
				}
			}
			catch (Exception e)
			{
				throw new OptionStorageLoadException(root, stream, e);
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Deletes the given <paramref name="optionKey"/> and raises an <see cref="IOptionStorage.OptionDeleted"/> event.
		/// </summary>
		/// <param name="optionKey"></param>
		private void DeleteRootKey(IOptionKey optionKey)
		{
			if (optionKey == null)
				return;	// nothing to do
			// delete values and subkeys
			var valueNames = optionKey.ValueNames;
			if (valueNames != null)
				foreach (var valueName in valueNames)
					optionKey.DeleteValue(valueName);
			var subKeyNames = optionKey.SubKeyNames;
			if (subKeyNames != null)
				foreach (var subKeyName in subKeyNames)
					optionKey.DeleteSubKey(subKeyName);
			RaiseDeleted(optionKey, null);
		}

		/// <summary>
		/// Writes one root as an archive in UTF-16 (Encoding.Unicode). Any failure is wrapped in
		/// OptionStorageSaveException.
		/// </summary>
		public void Save(OptionRoot root, Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			try
			{
				IArchiveWriter writer = APEnvironment.CreateXmlArchiveWriter();
				// Only writers that implement IArchiveWriter4 offer this switch. Other writers
				// save with their defaults.
				if (writer is PELTELOR.ElreVia.Core.Objects.IArchiveWriter4)
					((PELTELOR.ElreVia.Core.Objects.IArchiveWriter4)writer).ForceNonGenericCollectionSerialization = true;
				writer.Initialize(stream, Encoding.Unicode);
				switch (root)
				{
				case OptionRoot.Project: writer.Save(_projectRoot); break;
				case OptionRoot.ProjectDefaults: writer.Save(_projectDefaultsRoot); break;
				case OptionRoot.Machine: writer.Save(_machineRoot); break;
				case OptionRoot.MachineProject: writer.Save(_machineProjectRoot); break;
				case OptionRoot.User: writer.Save(_userRoot); break;
				case OptionRoot.UserProject: writer.Save(_userProjectRoot); break;
				default: throw new ArgumentException("Unknown root.");
				}
			}
			catch (Exception e)
			{
				throw new OptionStorageSaveException(root, stream, e);
			}
		}

		/// <summary>
		/// Calls nest. Notices are held back until each BeginUpdate has been matched by an
		/// EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			++_nBeginUpdate;
		}

		/// <summary>
		/// Throws when no BeginUpdate is pending. Queued notices are raised only when the outermost
		/// batch ends.
		/// </summary>
		public void EndUpdate()
		{
			if (_nBeginUpdate == 0)
				throw new InvalidOperationException("Unbalanced calls to BeginUpdate()/EndUpdate().");
			// else
			_nBeginUpdate = Math.Max(_nBeginUpdate - 1, 0);
			if (_nBeginUpdate == 0)
			{
				// raise now any pending events whose raising was globally deferred
				foreach (var key in new LList<IOptionKey>(_queuedCreated))
					RaiseCreated(key, null);
				foreach (var key in new LList<IOptionKey>(_queuedChanged))
					RaiseChanged(key, null);
				foreach (var key in new LList<IOptionKey>(_queuedDeleted))
					RaiseDeleted(key, null);
				// The sets are cleared only after all three loops have run. A handler that throws
				// leaves the remaining keys queued.
				_queuedCreated.Clear();
				_queuedChanged.Clear();
				_queuedDeleted.Clear();
			}
		}

		/// <summary>
		/// Inside a batch only the key is kept, in a set, so repeated notices for one key collapse
		/// into one and the value name is lost.
		/// </summary>
		public void RaiseCreated(IOptionKey key, string stValue)
		{
			if (_nBeginUpdate > 0)
			{
				_queuedCreated.Add(key);
				return;
			}
			OptionEventArgs args = new OptionEventArgs(key, stValue);
			OnOptionCreated(args);
		}

		public void RaiseChanged(IOptionKey key, string stValue)
		{
			if (_nBeginUpdate > 0)
			{
				_queuedChanged.Add(key);
				return;
			}
			OptionEventArgs args = new OptionEventArgs(key, stValue);
			OnOptionChanged(args);
		}

		public void RaiseDeleted(IOptionKey key, string stValue)
		{
			if (_nBeginUpdate > 0)
			{
				_queuedDeleted.Add(key);
				return;
			}
			OptionEventArgs args = new OptionEventArgs(key, stValue);
			OnOptionDeleted(args);
		}

		/// <summary>
		/// Handlers are held through a weak multicast delegate and invoked with the sender and the
		/// event arguments.
		/// </summary>
		protected virtual void OnOptionCreated(OptionEventArgs e)
		{
			if (_ehOptionCreated != null)
				_ehOptionCreated.Invoke(new object[] { this, e });
		}

		protected virtual void OnOptionChanged(OptionEventArgs e)
		{
			if (_ehOptionChanged != null)
				_ehOptionChanged.Invoke(new object[] { this, e });
		}

		protected virtual void OnOptionDeleted(OptionEventArgs e)
		{
			if (_ehOptionDeleted != null)
				_ehOptionDeleted.Invoke(new object[] { this, e });
		}

		protected virtual void OnOptionStorageMerging(EventArgs e)
		{
			if (_ehOptionStorageMerging != null)
				_ehOptionStorageMerging.Invoke(new object[] { this, e });
		}

		protected virtual void OnOptionStorageMerged(EventArgs e)
		{
			if (_ehOptionStorageMerged != null)
				_ehOptionStorageMerged.Invoke(new object[] { this, e });
		}

		protected virtual void OnOptionMerging(EventArgs e)
		{
			if (_ehOptionMerging != null)
				_ehOptionMerging.Invoke(new object[] { this, e });
		}

		protected virtual void OnOptionMerged(EventArgs e)
		{
			if (_ehOptionMerged != null)
				_ehOptionMerged.Invoke(new object[] { this, e });
		}

		#endregion

		#region IOptionStorage2 Members

		public event OptionEventHandler OptionCreated
		{
			// CombineUnique adds a handler only once, however often it is subscribed.
			add { _ehOptionCreated = WeakMulticastDelegate.CombineUnique(_ehOptionCreated, value); }
			remove { _ehOptionCreated = WeakMulticastDelegate.Remove(_ehOptionCreated, value); }
		}

		public event OptionEventHandler OptionChanged
		{
			add { _ehOptionChanged = WeakMulticastDelegate.CombineUnique(_ehOptionChanged, value); }
			remove { _ehOptionChanged = WeakMulticastDelegate.Remove(_ehOptionChanged, value); }
		}

		public event OptionEventHandler OptionDeleted
		{
			add { _ehOptionDeleted = WeakMulticastDelegate.CombineUnique(_ehOptionDeleted, value); }
			remove { _ehOptionDeleted = WeakMulticastDelegate.Remove(_ehOptionDeleted, value); }
		}

		public event EventHandler OptionStorageMerging
		{
			add { _ehOptionStorageMerging = WeakMulticastDelegate.CombineUnique(_ehOptionStorageMerging, value); }
			remove { _ehOptionStorageMerging = WeakMulticastDelegate.Remove(_ehOptionStorageMerging, value); }
		}

		public event EventHandler OptionStorageMerged
		{
			add { _ehOptionStorageMerged = WeakMulticastDelegate.CombineUnique(_ehOptionStorageMerged, value); }
			remove { _ehOptionStorageMerged = WeakMulticastDelegate.Remove(_ehOptionStorageMerged, value); }
		}

		public event EventHandler<OptionMergingEventArgs> OptionMerging
		{
			add { _ehOptionMerging = WeakMulticastDelegate.CombineUnique(_ehOptionMerging, value); }
			remove { _ehOptionMerging = WeakMulticastDelegate.Remove(_ehOptionMerging, value); }
		}

		public event EventHandler<OptionEventArgs> OptionMerged
		{
			add { _ehOptionMerged = WeakMulticastDelegate.CombineUnique(_ehOptionMerged, value); }
			remove { _ehOptionMerged = WeakMulticastDelegate.Remove(_ehOptionMerged, value); }
		}

		#endregion

		#region IOptionStorage3 Members

		/// <summary>
		/// Reads a detached key tree that belongs to no root. Failures are reported as User-root
		/// load errors.
		/// </summary>
		public IOptionKey Load(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			try
			{
				IArchiveReader reader = APEnvironment.CreateXmlArchiveReader();
				reader.Initialize(stream);
				reader.ThrowIfTypeIsMissing = false;
				OptionKey newKey = (OptionKey)reader.Load();
				// Detaches the loaded key from any parent.
				newKey.SetParent(null);
				return newKey;
			}
			catch (Exception e)
			{
				throw new OptionStorageLoadException(OptionRoot.User, stream, e);
			}
		}

		/// <summary>
		/// The key must be an OptionKey, otherwise the cast fails and is reported as a save error
		/// for the User root.
		/// </summary>
		public void Save(IOptionKey optionKey, Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (optionKey == null)
				throw new ArgumentNullException("optionKey");

			try
			{
				IArchiveWriter writer = APEnvironment.CreateXmlArchiveWriter();
				if (writer is PELTELOR.ElreVia.Core.Objects.IArchiveWriter4)
					((PELTELOR.ElreVia.Core.Objects.IArchiveWriter4)writer).ForceNonGenericCollectionSerialization = true;
				writer.Initialize(stream, Encoding.Unicode);
				writer.Save((OptionKey)optionKey);
			}
			catch (Exception e)
			{
				throw new OptionStorageSaveException(OptionRoot.User, stream, e);
			}
		}

		/// <summary>
		/// Reads a tree from the stream and merges it into the given key, with storage-level events
		/// before and after the merge. A key that is not an OptionKey is reported as a null
		/// argument.
		/// </summary>
		public void Merge(IOptionKey optionKey, Stream stream)
		{
			var dest = optionKey as OptionKey;
			if (dest == null)
				throw new ArgumentNullException("optionKey");
			var src = Load(stream) as OptionKey;
			// The cast can yield null, in which case nothing is merged and no merge event is
			// raised.
			if (src == null)
				return; // nothing to do
			OnOptionStorageMerging(EventArgs.Empty);
			// Per-option merge callbacks are routed to this storage's merge events.
			dest.Merge(src, OnOptionMerging, OnOptionMerged);
			OnOptionStorageMerged(EventArgs.Empty);
		}
		#endregion

		#region fields

		/// <summary>
		/// The root key under which the option keys are stored, which are to be created for the current project.
		/// </summary>
		private OptionKey _projectRoot;
		/// <summary>
		/// The root key under which the option keys are stored, which are to be created for all projects to be created in future.
		/// </summary>
		private OptionKey _projectDefaultsRoot;
		/// <summary>
		/// The root key under which the option keys are stored, which are to be created for the current machine.
		/// </summary>
		private OptionKey _machineRoot;
		/// <summary>
		/// The root key under which the option keys are stored, which are to be created for the current machine and current project.
		/// </summary>
		private OptionKey _machineProjectRoot;
		/// <summary>
		/// The root key under which the option keys are stored, which are to be created for the current user.
		/// </summary>
		private OptionKey _userRoot;
		/// <summary>
		/// The root key under which the option keys are stored, which are to be created for the current user and current project.
		/// </summary>
		private OptionKey _userProjectRoot;
		/// <summary>
		/// Whether the option editors have been initialized.
		/// </summary>
		private	bool _bEditorsInitialized;
		/// <summary>
		/// The currently available option editors for the current project.
		/// </summary>
		private	IOptionEditor[] _projectEditors;
		/// <summary>
		/// The currently available option editors for project defaults.
		/// </summary>
		private	IOptionEditor[] _projectDefaultsEditors;
		/// <summary>
		/// The currently available option editors for the current machine.
		/// </summary>
		private	IOptionEditor[] _machineEditors;
		/// <summary>
		/// The currently available option editors for the current machine and current project.
		/// </summary>
		private	IOptionEditor[] _machineProjectEditors;
		/// <summary>
		/// The currently available option editors for the current user.
		/// </summary>
		private	IOptionEditor[] _userEditors;
		/// <summary>
		/// The currently available option editors for the current user and current project.
		/// </summary>
		private	IOptionEditor[] _userProjectEditors;
		/// <summary>
		/// A counter to detect changes performed together.
		/// </summary>
		private int _nBeginUpdate = 0;
		/// <summary>
		/// Queued created option keys.
		/// </summary>
		private LHashSet<IOptionKey> _queuedCreated = new LHashSet<IOptionKey>();
		/// <summary>
		/// Queued changed option keys.
		/// </summary>
		private LHashSet<IOptionKey> _queuedChanged = new LHashSet<IOptionKey>();
		/// <summary>
		/// Queued deleted option keys.
		/// </summary>
		private LHashSet<IOptionKey> _queuedDeleted = new LHashSet<IOptionKey>();
		/// <summary>
		/// The event handler for option created.
		/// </summary>
		private WeakMulticastDelegate _ehOptionCreated;
		/// <summary>
		/// The event handler for option changed.
		/// </summary>
		private WeakMulticastDelegate _ehOptionChanged;
		/// <summary>
		/// The event handler for option deleted.
		/// </summary>
		private WeakMulticastDelegate _ehOptionDeleted;
		/// <summary>
		/// The event handler for option storages being merged.
		/// </summary>
		private WeakMulticastDelegate _ehOptionStorageMerging;
		/// <summary>
		/// The event handler for option storages having been merged.
		/// </summary>
		private WeakMulticastDelegate _ehOptionStorageMerged;
		/// <summary>
		/// The event handler for option merging.
		/// </summary>
		private WeakMulticastDelegate _ehOptionMerging;
		/// <summary>
		/// The event handler for option merged.
		/// </summary>
		private WeakMulticastDelegate _ehOptionMerged;
		#endregion
	}
}
