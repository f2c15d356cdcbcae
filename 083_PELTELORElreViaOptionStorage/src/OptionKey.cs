#region Using Directives

using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.OptionStorage
{
	[TypeGuid("{54DD0EAC-A6D8-46f2-8C27-2F43C7E49861}")]
	[StorageVersion("3.3.0.0")]
	public class OptionKey : GenericObject2, IOptionKey
	{
		#region Fields
		
		/// <summary>
		/// Stays null until the key is attached to a storage; no events are raised before that.
		/// </summary>
		private OptionStorage _storage;
		
		private OptionKey _parentKey;
		
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		private string _stName;
		
		[DefaultSerialization("SubKeys")]
		[StorageVersion("3.3.0.0")]
		private Hashtable _subKeys = new Hashtable();
		
		[DefaultSerialization("Values")]
		[StorageVersion("3.3.0.0")]
		private Hashtable _values = new Hashtable();

		/// <summary>
		/// Set only while a customization lookup is running on this key.
		/// </summary>
		private bool _bInQueryCustomizedValue;
		private string _stPath;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OptionKey"/> class.
		/// </summary>
		public OptionKey()
		{
		}
		
		/// <summary>
		/// Used for keys that are not attached to a storage; they raise no events until
		/// SetStorageAndParent is called.
		/// </summary>
		internal OptionKey(OptionKey parentKey, string stName) 
		{
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			_stName = stName;
			SetParent(parentKey);
		}
		
		internal OptionKey(OptionStorage storage, OptionKey parentKey, string stName) 
		{
			if (storage == null) 
			{
				throw new ArgumentNullException("storage");
			}
			if (stName == null) 
			{
				throw new ArgumentNullException("stName");
			}
			_stName = stName;
			SetStorageAndParent(storage, parentKey);
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Sets the storage and parent.
		/// </summary>
		/// <param name="storage">The storage.</param>
		/// <param name="parentKey">The parent key.</param>
		public void SetStorageAndParent(OptionStorage storage, OptionKey parentKey)
		{
			// A storage is required; attaching a key to no storage is rejected.
			if (storage == null)
			{
				throw new ArgumentNullException("storage");
			}
			_storage = storage;
			_parentKey = parentKey;
			if (_storage != null)
			{
				// Attaching to a storage replays Created and Changed for every value already held,
				// so listeners see values loaded before the key was attached; subkeys are then
				// attached recursively.
				foreach (DictionaryEntry entry in _values)
				{
					_storage.RaiseCreated(this, (string)entry.Key);
					_storage.RaiseChanged(this, (string)entry.Key);
				}
			}
			foreach (DictionaryEntry entry in _subKeys)
			{
				((OptionKey)entry.Value).SetStorageAndParent(storage, this);
			}
		}

		/// <summary>
		/// Sets the parent.
		/// </summary>
		/// <param name="parentKey">The parent key.</param>
		public void SetParent(OptionKey parentKey)
		{
			_parentKey = parentKey;
			if (_storage != null)
			{
				// Only Changed is raised here, because re-parenting does not create values.
				foreach (DictionaryEntry entry in _values)
				{
					_storage.RaiseChanged(this, (string)entry.Key);
				}
			}
			// Subkeys are re-parented to this key so that the whole subtree raises Changed.
			foreach (DictionaryEntry entry in _subKeys)
			{
				((OptionKey)entry.Value).SetParent(this);
			}
		}
		#endregion

		#region IOptionKey Members

		/// <summary>
		/// Gets the name of this option key.
		/// </summary>
		/// <value>The name of this option key.</value>
		public string Name
		{
			get
			{
				return _stName;
			}
		}

		/// <summary>
		/// Gets the parent key the parent key of this option key.
		/// </summary>
		/// <value>The parent key of this key.</value>
		public IOptionKey ParentKey
		{
			get
			{
				return _parentKey;
			}
		}

		/// <summary>
		/// Gets a string array that contains all subkey names.
		/// </summary>
		/// <value>Returns an array of strings that contains all the subkey names.</value>
		public string[] SubKeyNames
		{
			get
			{
				ICollection keys = _subKeys.Keys;
				string[] array = new string[keys.Count];
				keys.CopyTo(array, 0);
				return array;
			}
		}

		/// <summary>
		/// Gets a string array that contains all the value names stored for the current option key.
		/// </summary>
		/// <value>Returns an array of strings that contains all the value names stored for this option key.</value>
		public string[] ValueNames
		{
			get
			{
				ICollection keys = _values.Keys;
				string[] array = new string[keys.Count];
				keys.CopyTo(array, 0);
				return array;
			}
		}

		/// <summary>
		/// Creates a new subkey or opens an existing subkey for write access.
		/// </summary>
		/// <param name="stSubKey">Name or path of subkeys to create or open.</param>
		/// <returns>Returns the subkey requested, or a null reference if the operation failed.</returns>
		public IOptionKey CreateSubKey(string stSubKey)
		{
			// The name is stored as a single entry, and an existing subkey is returned unchanged.
			if (this.HasSubKey(stSubKey))
			{
				return this.OpenSubKey(stSubKey);
			}
			else
			{
				IOptionKey subKey;
				if (_storage != null)
				{
					subKey = new OptionKey(_storage, this, stSubKey);
				}
				else
				{
					subKey = new OptionKey(this, stSubKey);
				}
				_subKeys[stSubKey] = subKey;
				return subKey;
			}
		}

		/// <summary>
		/// Opens the a new subkey with the specified name.
		/// </summary>
		/// <param name="stSubKey">Name of the subkey to open.</param>
		/// <returns>Returns the subkey requested, or a null reference if the operation failed.</returns>
		public IOptionKey OpenSubKey(string stSubKey)
		{
			if (this.HasSubKey(stSubKey))
			{
				return (IOptionKey)_subKeys[stSubKey];
			}
			return null;
		}

		/// <summary>
		/// Deletes the specified subkey. 
		/// </summary>
		/// <param name="stSubKey">Name or path of subkey to delete.</param>
		public void DeleteSubKey(string stSubKey)
		{
			IOptionKey subKey = this.OpenSubKey(stSubKey);
			try
			{
				// begin update
				if (_storage != null)
				{
					// Begin and end update bracket the whole recursive deletion, and finally
					// ensures EndUpdate runs even if a deletion throws. Nested deletions add their
					// own inner pair.
					_storage.BeginUpdate();
				}
				if (subKey != null)
				{
					// Names are copied into arrays before deleting, because the deletions modify
					// the hashtables being enumerated.
					string[] subKeys = subKey.SubKeyNames;
					string[] values = subKey.ValueNames;
					foreach (string subsubKey in subKeys)
					{
						subKey.DeleteSubKey(subsubKey);
					}
					foreach (string keyValue in values)
					{
						subKey.DeleteValue(keyValue);
					}
					// Removing the subkey itself raises no event; only its values raise Deleted as
					// they are removed.
					_subKeys.Remove(stSubKey);
				}
			}
			finally
			{
				// end update
				if (_storage != null)
				{
					_storage.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Determines whether this option key has a sub key with the specified name.
		/// </summary>
		/// <param name="stSubKey">The name of the sub key to look for.</param>
		/// <returns>
		/// 	<c>true</c> if this option key has one; otherwise, <c>false</c>.
		/// </returns>
		public bool HasSubKey(string stSubKey)
		{
			return _subKeys.ContainsKey(stSubKey);
		}

		/// <summary>
		/// Gets/Sets a value associated with a specified name in the current subkey.
		/// </summary>
		/// <param name="stValue">The name of the value to store. Excess white space is removed.</param>
		/// <returns>Returns the value associated with name, or a null reference if it does not exist.</returns>
		public object this[string stValue]
		{
			get
			{
				object objValue;
				// A vendor override takes precedence over the stored value; the stored value is
				// only used when no override exists for this path.
				if (this.QueryCustomizedValue(stValue, out objValue))
				{
					return objValue;
				}
				else
				{
					if (_values.ContainsKey(stValue))
					{
						return _values[stValue];
					}
					else
					{
						// Unlike OpenSubKey, a missing value throws rather than returning null.
						throw new ArgumentException("There is no value with the specified name associated with this subkey.");
					}
				}
			}
			set
			{
				// Created is raised before the value is stored and Changed after it, so a new name
				// produces both events and an existing name only Changed.
				if (!_values.ContainsKey(stValue))
				{
					if (_storage != null)
					{
						_storage.RaiseCreated(this, stValue);
					}
				}
				_values[stValue] = value;
				if (_storage != null) 
				{
					_storage.RaiseChanged(this, stValue);
				}
			}
		}

		/// <summary>
		/// Deletes the specified value from this option key.
		/// </summary>
		/// <param name="stValue">ame of value to be deleted. Excess white space is removed.</param>
		public void DeleteValue(string stValue)
		{
			if (_values.ContainsKey(stValue))
			{
				_values.Remove(stValue);
				if (_storage != null)
				{
					_storage.RaiseDeleted(this, stValue);
				}
			}
		}

		/// <summary>
		/// Checks, if the specified name/type pair is a known setting.
		/// </summary>
		/// <param name="stValue">ame of value. Excess white space is removed.</param>
		/// <param name="type">The desired value type.</param>
		/// <returns>
		/// 	<c>true</c> if the name/type pair is known; otherwise, <c>false</c>.
		/// </returns>
		public bool HasValue(string stValue, Type type)
		{
			object value;
			if (this.QueryCustomizedValue(stValue, out value))
			{
				// A null value matches any type, and a null type accepts any value.
				return (value == null || type == null || type.IsAssignableFrom(value.GetType()));
			}
			if (_values.ContainsKey(stValue))
			{
				value = _values[stValue];
				return (value == null || type == null || type.IsAssignableFrom(value.GetType()));
			}
			return false;
		}

		/// <summary>
		/// Queries the customized value.
		/// </summary>
		/// <param name="stValue">The st value.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private bool QueryCustomizedValue(string stValue, out object value)
		{
			// Guards against re-entry: the customization lookup may read options again, and a
			// nested call then returns false, so it falls back to the stored value instead of
			// recursing without end.
			if (_bInQueryCustomizedValue)
			{
				value = null;
				return false;
			}
			try
			{
				_bInQueryCustomizedValue = true;
				if (APEnvironment.Engine.OEMCustomization.HasValue("OptionStorage", this.GetCustomizationKey(stValue)))
				{
					value = APEnvironment.Engine.OEMCustomization.GetValue("OptionStorage", this.GetCustomizationKey(stValue));
					return true;
				}
				else
				{
					value = null;
					return false;
				}
			}
			finally
			{
				_bInQueryCustomizedValue = false;
			}
		}

		/// <summary>
		/// Gets the customization key.
		/// </summary>
		/// <param name="stValue">The st value.</param>
		/// <returns></returns>
		private string GetCustomizationKey(string stValue)
		{
			// The path is built once and cached. For a key C under B under root A, it is "A/B/C",
			// and value X maps to "A/B/C/X".
			if (_stPath == null)
			{
				LStringBuilder lsb = new LStringBuilder(_stName);
				IOptionKey optionKey = this;
				while ((optionKey = optionKey.ParentKey) != null)
				{
					lsb.Insert(0, optionKey.Name + "/");
				}
				_stPath = lsb.ToString();
			}
			System.Diagnostics.Debug.Assert(_stPath != null);
			return string.Format("{0}/{1}", _stPath, stValue);
		}

		/// <summary>
		/// Merges this option key with then given key.
		/// </summary>
		/// <param name="rightKey">The right merge partner..</param>
		/// <param name="onMerging">A method that is called before a value is merged. 
		/// Allow the user to cancel and to implement a user interface  to specify the merging result. 
		/// You can use the <see cref="P:IOptionKey[String]"/> property to get the current settings. 
		/// You can use the <see cref="OptionMergingEventArgs.Data"/> property to specify the merging result.</param>
		/// <param name="onMerged">A method that is called after a value has been merged. You can use the <see cref="P:IOptionKey[String]"/> property to get the current settings.</param>
		public void Merge(IOptionKey rightKey, Action<OptionMergingEventArgs> onMerging, Action<OptionEventArgs> onMerged)
		{
			// The keys must have the same name, otherwise nothing is merged, including subkeys.
			if (this.Name != rightKey.Name)
			{
				return;
			}

			foreach (string stName in rightKey.ValueNames)
			{
				// The value is read through the indexer, so a vendor override on the right key is
				// what gets merged.
				object value = rightKey[stName];
				OptionMergingEventArgs mergingArgs = new OptionMergingEventArgs(this, stName, value);
				// Both callbacks are invoked directly, so neither may be null. Setting Cancel
				// skips this value, and onMerged is not called for it.
				onMerging(mergingArgs);
				if (!mergingArgs.Cancel)
				{
					this[stName] = mergingArgs.Data;
					onMerged(new OptionEventArgs(this, stName));
				}
			}

			foreach (string subKeyName in rightKey.SubKeyNames)
			{
				IOptionKey subKey = rightKey.OpenSubKey(subKeyName);
				// An existing subkey is reused, so its values are merged in rather than replaced.
				OptionKey mergingSubKey = this.CreateSubKey(subKeyName) as OptionKey;
				mergingSubKey.Merge(subKey, onMerging, onMerged);
			}
		}
		#endregion
	}
}
