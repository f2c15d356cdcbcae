/*
 * Defines a repository source, a named location whose fields are persisted through the storage
 * attributes, together with the ordered list of sources. Every change to the list, and every
 * change of a source's location, writes the whole list back to OptionsHelper.Repositories.
 * Removing a source or saving options also rebuilds the device cache. Internal sources cannot be
 * renamed or moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceRepository
{	
	[TypeGuid("{9CBDD3ED-23B8-40CB-8B8B-51B95C3CA41C}")]
	[StorageVersion("3.5.0.0")]
	public class RepositorySource : GenericObject2, IRepositorySource
	{
	
		#region fields
		
		[DefaultSerialization("Internal")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		[StorageDefaultValue(false)]
		private bool _bInternal;
		
		[DefaultSerialization("Name")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		[StorageDefaultValue("")]
		private string _stName = string.Empty;
		
		[DefaultSerialization("LocationUrl")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		[StorageDefaultValue("")]
		private string _stLocationUrl = string.Empty;
		
		// field should not be serialized
		private DateTime _lastCacheWrite;
		
		#endregion

		#region constructon / destruction
		public RepositorySource()
		{
		
		}

		public RepositorySource(string stName, string stLocationUrl, bool bInternal)
		{
			// Names and URLs are interned, so equal strings share one instance.
			this._stName = string.Intern(stName);
			this._stLocationUrl = string.Intern(stLocationUrl);
			this._bInternal = bInternal;
		}

		#endregion

		#region public members overrides
		
		public override string ToString()
		{
			return this.RepositoryName;
		}
		
		/// <summary>
		/// Hashing uses only the URL, which stays consistent with Equals because equal sources
		/// always have equal URLs.
		/// </summary>
		public override int GetHashCode()
		{
			return this._stLocationUrl.GetHashCode();
		}
		
		/// <summary>
		/// Sources are equal only if they have the same runtime type and the same name, URL and
		/// internal flag.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType()) //GetType will throw exception for null! =>test first
				return false;
			
			RepositorySource source = (RepositorySource) obj;
				
			return this._stName == source._stName &&
				   this._stLocationUrl == source._stLocationUrl &&
				   this._bInternal == source._bInternal;
		}

		#endregion

		#region IRepositorySource Members

		public string RepositoryName
		{
			get
			{
				return this._stName;
			}
			set
			{
				if (this._bInternal)
					throw new InvalidOperationException("Cannot change the name of an internal repository source");
				
				this._stName = string.Intern(value);
			}
		}

		public string LocationUrl
		{
			get
			{
				return this._stLocationUrl;
			}
			// Setting the location persists the source list and rebuilds the device cache through
			// SaveOptions; renaming does neither.
			set
			{
				if (this._bInternal)
					throw new InvalidOperationException("Cannot change the location of an internal repository source");
				
				this._stLocationUrl = string.Intern(value);
                
				APEnvironment.DeviceRepository.SourceList.SaveOptions();
			}
		}

		public bool Internal
		{
			get
			{
				return this._bInternal;
			}
		}

		internal DateTime LastCacheWrite
		{
			get { return _lastCacheWrite; }
			set { _lastCacheWrite = value; }
		}

		#endregion
	}
	
	public class RepositorySourceList : IRepositorySourceCollection2
	{
		
		#region Fields
		
		private LList<IRepositorySource> _alSources = new LList<IRepositorySource>();
		#endregion

		#region Construction / Destruction
		
		public RepositorySourceList()
			
		{
		}

		#endregion

		#region Internals

		/// <summary>
		/// Adds without persisting; the public add, move and remove methods are the ones that write
		/// the list to the options.
		/// </summary>
		internal void Add(RepositorySource source)
		{
			_alSources.Add(source);
		}

		#endregion

		#region IRepositorySourceCollection2 Members

		public IRepositorySource AddRepositorySource(string stName)
		{
			// New sources start with an empty location and are never internal.
			RepositorySource newSrc = new RepositorySource(stName, "", false);
			Add(newSrc);
			
			OptionsHelper.Repositories = this._alSources;

			return newSrc;
		}

		public void RemoveRepositorySource(IRepositorySource src)
		{
			this._alSources.Remove(src);
			
			OptionsHelper.Repositories = this._alSources;

			APEnvironment.DeviceRepository.InitializeDeviceCache();
		}

		#endregion

		#region IRepositorySourceCollection Members

		public IRepositorySource this[int nIndex]
		{
			get
			{
				return this._alSources[nIndex];
			}
		}

		#endregion

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return this._alSources.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			((System.Collections.ICollection)_alSources).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return ((System.Collections.ICollection)_alSources).SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return _alSources.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// The target index refers to the list after removal. Moving A in [A, B, C] to index 2
		/// first gives [B, C], then inserts A at the end to give [B, C, A]. A source that is not in
		/// the list raises InvalidOperationException.
		/// </summary>
		public void MoveRepositorySource(IRepositorySource src, int nIndex)
		{
			int nCurrentIndex = _alSources.IndexOf(src);
			if (nCurrentIndex < 0)
				throw new System.InvalidOperationException("The specified repository is not part of the manager.");
			
			_alSources.RemoveAt(nCurrentIndex);
			_alSources.Insert(nIndex, src);
			
			OptionsHelper.Repositories = this._alSources;
		}

		public void SaveOptions()
		{
			OptionsHelper.Repositories = this._alSources;

			APEnvironment.DeviceRepository.InitializeDeviceCache();
		}
		
		/// <summary>
		/// Removes Source and deletes repository after removing only if specified
		/// </summary>
		/// <param name="src"></param>
		/// <param name="bDestroy"></param>
		public void RemoveRepositorySource(IRepositorySource src, bool bDestroy)
		{
			// Sources not in the list are ignored. With bDestroy, the directory at the source's
			// location is deleted recursively after removal. A failure is reported through the
			// message service instead of being thrown, and the source stays removed.
			if (this._alSources.Contains(src))
			{
				this.RemoveRepositorySource(src);
			
				if (bDestroy)
				{
					try
					{
						LongPathDirectory.Delete(src.LocationUrl, true, true, true, true);
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "Exception");
					}
				}
			}
		}
	}
}
