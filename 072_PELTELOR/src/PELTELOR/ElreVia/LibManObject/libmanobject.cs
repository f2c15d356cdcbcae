/*
 * Keeps a project's ordered list of top-level library references and serves it as a collection.
 * The list can be searched by item id, by case-insensitive name or by item instance. Add, Insert
 * and every Remove path pass items through AttachItem and DetachItem. These subscribe or
 * unsubscribe the item's change events and set or reset its root project handle and object guid
 * when the meta object belongs to the primary project. Recursive views (Find,
 * GetAllLibraries(true), GetLibraryHierarchy) load each item through a fresh resolution context
 * and follow its dependencies, and Find caches the result by id until the next change. The
 * language model is produced either as builder objects or as an XML string, after sorting each
 * top-level item into the placeholder, managed-as-placeholder or directly loaded branch. A
 * separate persisted table maps placeholder names to redirected resolutions.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Text;

namespace PELTELOR.ElreVia.LibManObject
{
	#region LibManObject
	/// <summary>
	/// LibManObject is the container object (proxy object) for all libraries
	/// to be resolved in a project. All libraries in a list are special proxy
	/// objects for the real libraries. LibManObject is supposed to be handled
	/// like a collection.
	/// </summary>
	[TypeGuid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}")]
	[StorageVersion("3.3.0.0")]
	public class LibManObject : GenericObject2, ILibManObject8, ILibManObject7, ILibManObject6, ILibManObject5, ILibManObject4, ILibManObject3, ILibManObject2, ILibManObject,
		IObject, ILanguageModelProvider, IEnumerable, ILanguageModelProvider2, IPlaceholderRedirection, IDisposable, IHasLocalizedDisplayName,
		IMergeableObject, IObject2, IStructuredLanguageModelProvider
	{
		#region Fields

		/// <summary>
		/// Id-to-item cache covering the top-level items and every dependency reached by the
		/// recursive walk. Null means stale. Add, Insert, every Remove path and each item content
		/// change set it to null, and Find rebuilds it on demand.
		/// </summary>
		private LDictionary<long, ILibManItem> _idToItem;
		/// <summary>
		/// Owning meta object. GetStructuredLanguageModel and GetLanguageModel throw without it,
		/// CheckRelationships dereferences it, and it decides whether AttachItem and DetachItem
		/// touch an item's root fields.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// Set at the end of Dispose. Both recursive collectors check it after each newly recorded
		/// item and stop early once it is true.
		/// </summary>
		private bool _bDisposed;

		/// <summary>
		/// Persisted top-level list in user order. Add and Insert keep out a second item with the
		/// same name, compared case-insensitively, so names in this list are unique unless they are
		/// put in some other way.
		/// </summary>
		[DefaultSerialization ("Items")]
		[StorageVersion ("3.3.0.0")]
		[DefaultDuplication (DuplicationMethod.Reference)]
		[StorageSaveAsNonGenericCollection]
		private LList<ILibManItem> _items = new LList<ILibManItem> ();

		#endregion

		#region ILibManObject Members

        /// <summary>
        /// Creates a detached item with a new id and the library's display name. The item is not
        /// put in the collection, so callers still have to pass it to Add or Insert.
        /// </summary>
        public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary)
		{
            return new ManagedLibManItem(Common.CreateItemId(), managedLibrary.DisplayName);
		}

        /// <summary>
        /// Creates a detached unmanaged item for the given path with a new id. It is not added to
        /// the list.
        /// </summary>
        public ILibManItem CreateUnmanagedLibManItem(string stPath)
		{
            return new UnmanagedLibManItem(Common.CreateItemId(), stPath);
		}

        /// <summary>
        /// Creates a detached converted item that carries the converter factory guid along with the
        /// path. It is not added to the list.
        /// </summary>
        public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid)
        {
            return new ConvertedLibManItem(Common.CreateItemId(), stPath, projectConverterFactoryGuid);
        }

        /// <summary>
        /// In the overloads taking an id, -1 means "generate one". For example, -1 becomes
        /// Common.CreateItemId(), while 42 gives an item with Id 42. Any other value, including an
        /// id already in use, is taken unchanged.
        /// </summary>
        public ILibManItem CreateManagedLibManItem(string stName, long nItemId)
        {
            if( nItemId == -1 )
                nItemId = Common.CreateItemId();

            return new ManagedLibManItem(nItemId, stName);
        }

        /// <summary>
        /// Same id rule as the managed overload: -1 is replaced by a generated id, and any other
        /// value is kept.
        /// </summary>
        public ILibManItem CreateUnmanagedLibManItem(string stPath, long nItemId)
        {
            if( nItemId == -1 )
                nItemId = Common.CreateItemId();

            return new UnmanagedLibManItem(nItemId, stPath);
        }

        /// <summary>
        /// Same id rule: -1 gets a generated id. The converter factory guid is passed through
        /// unchanged.
        /// </summary>
        public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid, long nItemId)
        {
            if( nItemId == -1 )
                nItemId = Common.CreateItemId();

            return new ConvertedLibManItem(nItemId, stPath, projectConverterFactoryGuid);
        }

        /// <summary>
        /// Creates a placeholder item holding its name and default resolution. Nothing is resolved
        /// at creation; resolution happens when the item is later loaded with a context.
        /// </summary>
        public ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId)
        {
            if( nItemId == -1 )
                nItemId = Common.CreateItemId();

            return new PlaceholderLibManItem(nItemId, stPlaceholderName, stDefaultResolution);
        }

		#endregion

		#region Dispose pattern
                                         
        /// <summary>
        /// Clears first, so every item is detached, announced through ItemRemoved and released.
        /// Only after that are finalization suppressed and the disposed flag set.
        /// </summary>
        public void Dispose()
		{
			Dispose(/*bDisposing=*/ true);
			GC.SuppressFinalize(this);
            
            // The flag is set after Clear has run, so Clear itself works as usual. Any walk still
            // running elsewhere stops at its next check.
            _bDisposed = true;
		}

		/// <summary>
		/// Empties the collection through Clear. That is the only work done here.
		/// </summary>
		private void Dispose(bool bDisposing)
		{
			Clear();
		}

		#endregion

		#region ILibManObject

		/// <summary>
		/// Returns the number of the currently stored items.
		/// </summary>
		public int Count
		{
			// Counts top-level items only. Dependencies found by Find or GetAllLibraries(true) are
			// not included.
			get { return _items.Count; }
		}

		/// <summary>
		/// Index access for the items.
		/// </summary>
		public ILibManItem this[int nIndex]
		{
			// Read-only access into the top-level list, in insertion order. An out-of-range index
			// is rejected by the list's own indexer.
			get { return _items[nIndex]; }
		}

		/// <summary>
		/// Searches for an item and returns it.
		/// </summary>
		/// <param name="item">Item to find.</param>
		/// <returns>The found item.</returns>
		public ILibManItem Find(long nItemId)
		{
            // Looks up an id among the top-level items and all their loaded dependencies, not only
            // the list. On a cold cache it walks everything. On a miss it throws the cache away,
            // walks again and retries once, because a dependency may have become loadable since
            // the last walk. Each miss therefore costs a full walk, and an id absent from both
            // walks returns null.
            ILibraryResolutionContext ctx = CreateResolutionContext();
			ILibManItem result = null; 

			// Use cached dictionary
			if (_idToItem == null)
			{
				// Create an empty dictionary
				LDictionary<long, ILibManItem> mapItemById = new LDictionary<long, ILibManItem>();

				// Fill it by recursive iteration over all items
                CollectAllItemsById(ctx, mapItemById);

				// The walk fills a local dictionary first. Because CollectAllItemsById skips ids
				// it has already recorded, the first item seen for an id is the one cached.
				_idToItem = new LDictionary<long, ILibManItem>();
				
				// Copy result to the cached dictionary
				foreach (ILibManItem item in mapItemById.Values)
				{
					_idToItem[item.Id] = item;
				}
			}

			// TryGetValue leaves result null when the id is absent, which sends control into the
			// rebuild below.
			_idToItem.TryGetValue(nItemId, out result);

            // Rebuild path: a fresh walk with the same context replaces the cache, then the lookup
            // is repeated. Its result, which may still be null, is returned.
            if (result == null)
            {
                // Not found in hashtable
                _idToItem = new LDictionary<long, ILibManItem>();
                
                // Create an empty dictionary
                LDictionary<long, ILibManItem> mapItemById = new LDictionary<long, ILibManItem>();

                // Fill it by recursive iteration over all items
                CollectAllItemsById(ctx, mapItemById);

                _idToItem = _idToItem ?? new LDictionary<long, ILibManItem>();

                // Copy result to the cached dictionary
                foreach (ILibManItem item in mapItemById.Values)
                {
                    _idToItem[item.Id] = item;
                }

                _idToItem.TryGetValue(nItemId, out result);
            }

            return result;
		}

		/// <summary>
		/// Indicates whether a specific item is contained in the collection.
		/// </summary>
		/// <param name="item">The item to locate in the collection.</param>
		/// <returns>true if item is found in the collection; otherwise, false. </returns>
		public bool Contains(long nItemId)
		{
			// Goes through Find, so this overload also reports ids of dependencies.
			// Contains(ILibManItem) looks only at the top-level list.
			return Find(nItemId) != null;
		}

		/// <summary>
		/// Indicates whether a specific item is contained in the collection.
		/// </summary>
		/// <param name="item">The item to locate in the collection.</param>
		/// <returns>true if item is found in the collection; otherwise, false. </returns>
		public bool Contains(ILibManItem item)
		{
			// Checks the top-level list only, using the list's own equality for items.
			return _items.Contains(item);
		}

		/// <summary>
		/// Determines the index of a specific item in the collection by using the Id of the item.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns>The index of item found in the collection; otherwise, -1 if item is not found. </returns>
		public int IndexOf(long nItemId)
		{
			// Linear scan of the top-level list, where the first match wins. An id that Find
			// resolves through a dependency still yields -1 here.
			for (int i = 0; i < _items.Count; ++i)
			{
				if (_items[i].Id == nItemId)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Determines the index of a specific item in the collection by using the name of the item.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns>The index of item found in the collection; otherwise, -1 if item is not found. </returns>
		public int IndexOf(string stName)
		{
			for (int i = 0; i < _items.Count; ++i)
			{
				// The comparison is invariant-culture and case-insensitive, so "CoreLib" and
				// "corelib" match. Add and Insert use this lookup to reject duplicates.
				if (string.Equals(_items[i].Name, stName, StringComparison.InvariantCultureIgnoreCase))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Determines the index of a specific item in the collection by using the Id of the item.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns>The index of item found in the collection; otherwise, -1 if item is not found. </returns>
		public int IndexOf(ILibManItem item)
		{
			// Position of this exact item in the top-level list, as found by the list's IndexOf.
			// Returns -1 when the item is absent.
			return _items.IndexOf(item);
		}

		/// <summary>
		/// Adds an item to this collection.
		/// </summary>
		/// <param name="item">The ILibManItem to add to the object.</param>
		/// <returns>The position into which the new element was inserted.</returns>
		/// <exception cref="System.ArgumentNullException">No item has been specified.</exception>
		public int Add(ILibManItem item)
		{
			// A null item is rejected before any name lookup, since IndexOf(item.Name) would
			// dereference it.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// A name already present, ignoring case, counts as a duplicate. The existing index is
			// returned and nothing else happens: the passed item is not attached, announced or
			// released, and the cache is kept.
			int nIndex = IndexOf(item.Name);
			if (nIndex < 0)
			{
				// Not yet in list, add item to list
				nIndex = _items.Count;
				_items.Add(item);
                
				// clear cached library list
                _idToItem = null;

				// The item is attached fully (event handlers and root stamps) before ItemAdded
				// fires, so handlers see an item that is already in the list and wired.
				AttachItem( item, false );

				OnItemAdded(new LibManItemEventArgs(item));
			}

			return nIndex;
		}

		/// <summary>
		/// Inserts an item to the specified position. The previous element at this position will be moved to end of list.
		/// </summary>
		/// <param name="nIndex">The position to insert the item.</param>
		/// <param name="item">The ILibManItem to add to the object.</param>
		public void Insert(int nIndex, ILibManItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Insert applies the same case-insensitive duplicate rule as Add but gives no result.
			// A duplicate name is ignored without a trace, and nIndex must be a position the list
			// accepts.
			if (IndexOf(item.Name) < 0)
			{
				// Not yet in list, insert item to list
				_items.Insert(nIndex, item);
                // clear cached library list
                _idToItem = null;

				AttachItem( item, false );

				OnItemAdded(new LibManItemEventArgs(item));
			}
		}
                                                     
		/// <summary>
		/// Removes an item by id from this collection. The virtual method RemoveArchiveData is called
		/// for the corresponding item.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void Remove(long nItemId)
		{
			// Scans from the end and stops at the first hit, so only one item is removed, the last
			// one carrying that id. Only top-level items are searched, and an unknown id does
			// nothing. Release comes after ItemRemoved, so handlers still receive an unreleased
			// item.
			for (int i = _items.Count - 1; i >= 0; --i)
			{
				ILibManItem item = _items[i];
				if (item.Id == nItemId)
				{
					DetachItem (item);
					_items.RemoveAt (i);
                    // clear cached library list
                    _idToItem = null;

					OnItemRemoved (new LibManItemEventArgs (item));

					item.Release();
					return;
				}
			}
		}
		
		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item that should be removed from this collection.</param>
		/// <exception cref="System.ArgumentNullException">No item has been specified.</exception>
		public void Remove(ILibManItem item)
		{
			// Only null is rejected. No membership check is made before the detach, removal, event
			// and Release steps run.
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			DetachItem (item);
			_items.Remove (item);
            // clear cached library list
            _idToItem = null;

			OnItemRemoved (new LibManItemEventArgs (item));

			item.Release();
		}
		

		/// <summary>
		/// Removes the element at the specified nIndex.
		/// </summary>
		/// <param name="nIndex">The zero-based nIndex of the element to remove</param>
		public void RemoveAt(int nIndex)
		{
			// Reading the item first lets the index be checked by the list indexer before anything
			// is detached or removed.
			ILibManItem item = _items[nIndex];

			DetachItem (item);
            _items.RemoveAt(nIndex);
            // clear cached library list
            _idToItem = null;

			OnItemRemoved (new LibManItemEventArgs (item));
			item.Release();
		}

		/// <summary>
		/// Removes all libraries in the list
		/// </summary>
		public void Clear()
		{
			// Removing index 0 until Count reaches zero gives every item its own detach,
			// ItemRemoved event and Release, in list order. An empty list does nothing.
			while (Count > 0)
			{
				RemoveAt(0);
			}
		}

        /// <summary>
        /// Returns a new array containing all libraries. The recursive
        /// parameter defines whether only the root libraries or all
        /// libraries should be returned.
        /// </summary>
        /// <param name="bRecurse">
        /// <see langword="false"/>: return explicitly added libraries only; <br />
        /// <see langword="true"/>: return explicitly added and implicitly
        ///                       referenced libraries</param>
        /// <returns>An array of libraries.</returns>
        public ILibManItem[] GetAllLibraries(bool bRecurse)
        {
            // With recursion, items are loaded through one fresh context and deduplicated by a
            // string identity, so the array follows dictionary order, not list order. Without
            // recursion, it is a snapshot of the top-level list in order.
            if (bRecurse)
            {
                ILibraryResolutionContext ctx = CreateResolutionContext();

                // Keys are library identities (managed display name, placeholder "name =
                // resolution", unmanaged path, or item name), not ids. Two items that resolve to
                // the same library therefore appear once.
                LDictionary<string, ILibManItem> allLibraries = new LDictionary<string, ILibManItem>();

                CollectAllItems(ctx, allLibraries);

                ILibManItem[] collectedItems = new ILibManItem[allLibraries.Count];
                allLibraries.Values.CopyTo(collectedItems, 0);
                return collectedItems;
            }

            // A new array is returned, so callers may modify it without affecting the collection.
            ILibManItem[] toplevelItems = new ILibManItem[_items.Count];
            _items.CopyTo(toplevelItems);
            return toplevelItems;
        }
                           
		#endregion
		
		#region Object serialization/deserialization

		/// <summary>
		/// Additional work after the serialization is done.
		/// </summary>
		public override void AfterDeserialize()
		{
			// Items restored from storage carry no handlers from this object, so each is attached
			// fully again after the base work.
			base.AfterDeserialize();

			foreach (ILibManItem item in _items)
			{
				AttachItem (item, false);
			}
		}

		/// <summary>
		/// A cloned object has to subscribe to its items' events itself, so each item is attached
		/// fully after the base clone work.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone();

			foreach (ILibManItem item in _items)
			{
				AttachItem( item, false );
			}
		}
    #endregion

		#region Object merging

		/// <summary>
		/// Merging is offered only against another ILibManObject. Any other object type gets null.
		/// </summary>
		public IObjectMerger CreateMerger(PELTELOR.ElreVia.Core.Objects.IObject obj)
		{
			if (obj is PELTELOR.ElreVia.LibManObject.ILibManObject)
				return new LibManObjectMerger();

			return null;
		}

		#endregion

		#region Events

		/// <summary>
		/// Each raiser passes sender and args as an object array to the stored delegate. It does
		/// nothing when nobody has subscribed.
		/// </summary>
		protected virtual void OnItemAdded(LibManItemEventArgs e)
		{
			if (_ehItemAdded != null)
				_ehItemAdded.Invoke (new object[] { this, e });
		}

		protected virtual void OnItemRemoved(LibManItemEventArgs e)
		{
			if (_ehItemRemoved != null)
				_ehItemRemoved.Invoke (new object[] { this, e });
		}

		protected virtual void OnItemChanged(LibManItemEventArgs e)
		{
			if (_ehItemChanged != null)
				_ehItemChanged.Invoke (new object[] { this, e });
		}

		protected virtual void OnItemContentChanged(LibManItemEventArgs e)
		{
			if (_ehItemContentChanged != null)
				_ehItemContentChanged.Invoke (new object[] { this, e });
		}

		/// <summary>
		/// Handler storage for the four events. Each field is null until the first subscription.
		/// </summary>
		private WeakMulticastDelegate _ehItemAdded = null;
		private WeakMulticastDelegate _ehItemRemoved = null;
		private WeakMulticastDelegate _ehItemChanged = null;
		private WeakMulticastDelegate _ehItemContentChanged = null;

		public event LibManItemEventHandler ItemAdded
		{
			// Subscriptions go through WeakMulticastDelegate.CombineUnique and removals through
			// Remove, and the field is reassigned each time. The same pattern is used for all four
			// events.
			add { _ehItemAdded = WeakMulticastDelegate.CombineUnique(_ehItemAdded, value); }
			remove { _ehItemAdded = WeakMulticastDelegate.Remove(_ehItemAdded, value); }
		}

		public event LibManItemEventHandler ItemRemoved
		{
			add { _ehItemRemoved = WeakMulticastDelegate.CombineUnique(_ehItemRemoved, value); }
			remove { _ehItemRemoved = WeakMulticastDelegate.Remove(_ehItemRemoved, value); }
		}

		public event LibManItemEventHandler ItemChanged
		{
			add { _ehItemChanged = WeakMulticastDelegate.CombineUnique(_ehItemChanged, value); }
			remove { _ehItemChanged = WeakMulticastDelegate.Remove(_ehItemChanged, value); }
		}

		public event LibManItemEventHandler ItemContentChanged
		{
			add { _ehItemContentChanged = WeakMulticastDelegate.CombineUnique(_ehItemContentChanged, value); }
			remove { _ehItemContentChanged = WeakMulticastDelegate.Remove(_ehItemContentChanged, value); }
		}
		#endregion

		#region IObject
		#region IChildCheck
		/// <summary>
		/// Delegates to Common with the owning project handle, so MetaObject must already be set.
		/// </summary>
		public int CheckRelationships (PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects)
		{
			return Common.CheckRelationships (_metaObject.ProjectHandle, parentObject, childObjects);
		}
		#endregion

		/// <summary>
		/// Renaming is never offered for this object.
		/// </summary>
		public bool CanRename
		{
			get { return false; }
		}

		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		/// <summary>
		/// Always Guid.Empty.
		/// </summary>
		public System.Guid Namespace
		{
			get { return System.Guid.Empty; }
		}

		public void HandleRenamed()
		{}

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		/// <summary>
		/// Setting the meta object re-attaches every item in owner-only mode. This re-applies or
		/// refreshes the root project handle and guid without subscribing the change events a
		/// second time.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set
			{ 
				_metaObject = value;

				foreach (ILibManItem item in _items)
				{
					AttachItem( item, true );
				}
			}
		}

		public bool CheckName(string stName)
		{
			return true;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

        /// <summary>
        /// The project handle comes from the parent's meta object, or else from the primary
        /// project. When neither exists it stays -1. For example, with no parent meta object and no
        /// primary project the handle is -1 and the method returns true without asking Common.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            int nProjectHandle = -1;
            if (parentObject != null && parentObject.MetaObject != null)
                nProjectHandle = parentObject.MetaObject.ProjectHandle;
            else if (APEnvironment.Engine.Projects.PrimaryProject != null)
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            return nProjectHandle < 0 || Common.AcceptsParentObject(nProjectHandle, parentObject);
        }

        /// <summary>
        /// A top-level placement is checked as a parent check with a null parent for the given
        /// project.
        /// </summary>
        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return Common.AcceptsParentObject(nProjectHandle, null);
        }
		#endregion

        /// <summary>
        /// Attributes always come from the item. Parameters depend on the richest interface:
        /// ILibManItem4 evaluates them with the context, ILibManItem3 without one, and any other
        /// item yields null.
        /// </summary>
        private void GetLibManItemInfo(ILibManItem libmanItem, ILibraryResolutionContext ctx, out ExtendedLibManItemAttributes attributes,
            out Dictionary<string, IExpression> parameters)
        {
            attributes = ExtendedLibManItemAttributes.CreateFromItem(libmanItem);

            if (libmanItem is ILibManItem4)
            {
                parameters = ((ILibManItem4)libmanItem).GetParameterValues(ctx);
            }
            else if (libmanItem is ILibManItem3)
            {
                parameters = ((ILibManItem3)libmanItem).GetParameterValues();
            }
            else
            {
                parameters = null;
            }
        }

        /// <summary>
        /// Collects what a placeholder entry needs. Items without IPlaceholderLibManItem2 fall back
        /// to PlaceholderResolution.TypeGuid as the resolver. Attributes and parameters come from
        /// the shared GetLibManItemInfo.
        /// </summary>
        private void GetPlaceholderInfo(IPlaceholderLibManItem placeholder, ILibraryResolutionContext ctx, out string stName, out string stDefaultLibraryId, out string stNamespace, out Guid guidResolver, out ExtendedLibManItemAttributes attributes,
            out Dictionary<string, IExpression> parameters)
        {
            stName = placeholder.PlaceholderName;

            if (placeholder is IPlaceholderLibManItem2)
                guidResolver = ((IPlaceholderLibManItem2)placeholder).ResolverGuid;
            else
                guidResolver = PlaceholderResolution.TypeGuid;
            stNamespace = placeholder.Namespace;
            stDefaultLibraryId = placeholder.DefaultResolution;

            GetLibManItemInfo(placeholder, ctx, out attributes, out parameters);
        }

		#region ILanguageModelProvider Members

		/// <summary>
		/// Builds the library list of the language model through the builder. It returns null when
		/// the compiler is older than 3.5.3 and throws when no meta object is set. Top-level items,
		/// plus inherited pool libraries from 3.5.8 on, are each sent to one of three branches. Any
		/// exception inside an item's handling is swallowed, so a faulty item only loses its own
		/// entry. The same context is then handed to the library loader.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModel (PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
		{
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3))
                return null;

			if (_metaObject == null)
				throw new InvalidOperationException ("This object does not belong to a meta object.");

			Guid pouGuid = Guid.Empty;
			Guid applicationGuid = Guid.Empty;
            // Read once before the loop. This flag lets the managed-as-placeholder branch use the
            // library's display name even when the compiler is older than 3.5.4.40.
            bool bUnconditionalFix = Common.UnconditionalFixOfCDS39236();

            // A PLC logic parent supplies pouGuid and an application parent supplies
            // applicationGuid. Any other parent type, or no parent at all, leaves both empty.
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Debug.Assert(metaObject != null);
                if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    pouGuid = metaObject.ObjectGuid;
                }
                else if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    applicationGuid = metaObject.ObjectGuid;
                }
            }
            
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(project != null);
            string sLibraryID = String.Empty;
            // The model carries the project id only when this project is itself a library.
            // Otherwise the id stays the empty string.
            if (project.Library)
            {
                sLibraryID = project.Id;
            }

            ILanguageModel lm = lmbuilder.CreateLanguageModel(applicationGuid, pouGuid, _metaObject.ObjectGuid, sLibraryID);

            ILMLibraryList lmLibraryList = lmbuilder.CreateLibraryList(_metaObject.ObjectGuid);
            lm.LMLibraryList = lmLibraryList;
                
            List<ILibManItem> listOfAllLibs = new List<ILibManItem>();
            // Only top-level items are listed here. Their dependencies are not added to the model
            // by this method.
            listOfAllLibs.AddRange(GetAllLibraries(false));

            // >= 3.5.8.0: Add inherited pool libraries
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8))
                listOfAllLibs.AddRange(GetAllInheritedPoolLibraries(false));

            // One context is shared by every item's loading and by the final loader update, so all
            // of them see the same resolution state.
            ILibraryResolutionContext ctx = CreateResolutionContext();

            foreach (ILibManItem item in listOfAllLibs)
            {
                // [CDS-34670] To bypass the case that the item will throw an exception, so the assemblies will not be load,
                // the try-check is in side the foreach[listOfAllLibs].
                try
                {
                    string stDisplayName, stLibraryId, stNamespace;
                    bool bLinkInSimulation = false;
                    Guid resolverGuid;
                    ExtendedLibManItemAttributes attributes;

                    // Placeholder branch: name, default library, namespace, resolver and
                    // attributes come from the item, and the placeholder entry is built from them.
                    if (item is IPlaceholderLibManItem)
                    {
                        this.GetPlaceholderInfo(item as IPlaceholderLibManItem, ctx,
                            out stDisplayName, out stLibraryId, out stNamespace, out resolverGuid,
                            out attributes, out var parameters);

                        ILMPlaceholderInfo placeholderInfo;
                        // From 3.5.9 on, the effective resolution's project info can switch on
                        // LinkInSimulation and QualifiedOnly. It only ever sets them to true and
                        // never clears QualifiedOnly when the item's own attributes already set
                        // it.
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9))
                        {
                            IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;
                            IManagedLibrary effectiveLibrary = placeholder.EffectiveResolution;
                            if (effectiveLibrary != null)
                            {
                                if (effectiveLibrary.ProjectInfo.ContainsValue ("LinkInSimulation"))
                                {
                                    Object oValue = effectiveLibrary.ProjectInfo.GetValue ("LinkInSimulation");
                                    // Only a stored bool true counts. Any other type or value
                                    // leaves the flag false.
                                    if (oValue is bool && (bool)oValue)
                                        bLinkInSimulation = true;
                                }

                                if (effectiveLibrary.ProjectInfo.ContainsValue ("LanguageModelAttribute"))
                                {
                                    Object oValue = effectiveLibrary.ProjectInfo.GetValue ("LanguageModelAttribute");
                                    if (oValue is string && (oValue as string) == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
                                        attributes.QualifiedOnly = true;
                                }
                            }
                        }
                        // For placeholders the display name is the placeholder name and the
                        // library id is its default resolution.
                        placeholderInfo = lmbuilder.CreateLibraryPlaceholder(stDisplayName, stLibraryId, stNamespace, attributes.PublishSymbolsInContainer, attributes.LinkAllContent, bLinkInSimulation, resolverGuid);

                        // Each parameter value is cast to IExprement and its text form is stored
                        // under the parameter name. The table is attached only when parameters
                        // exist.
                        if (parameters != null)
                        {
                            ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
                            foreach (string stName in parameters.Keys)
                            {
                                parameterTable.AddParameter(stName, ((IExprement)parameters[stName]).ToString());
                            }
                            placeholderInfo.ParamTable = parameterTable;
                        }

                        // The optional flags are set only when the builder's placeholder object
                        // implements the newer interfaces. Older builders skip them.
                        if (placeholderInfo.PlaceholderInfo is ILibraryPlaceholder2)
                        {
                            (placeholderInfo.PlaceholderInfo as ILibraryPlaceholder2).QualifiedOnlyLocal = attributes.QualifiedOnly;
                        }

                        if (placeholderInfo.PlaceholderInfo is ILibraryPlaceholder3)
                        {
                            (placeholderInfo.PlaceholderInfo as ILibraryPlaceholder3).Optional = attributes.Optional;
                        }

                        // The entry is registered after all its properties and its parameter table
                        // are set.
                        lmLibraryList.AddPlaceholderInfo(placeholderInfo);
                    }
                    else if (Common.TreatManagedLibManItemsAsPlaceholders && item is IManagedLibManItem)
                    {
                        stLibraryId = null;
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 40) || bUnconditionalFix)
                        {
                            // [CDS-34823] compiler 3.5.4.40 knows about the unconditional problem in CDS-39236 and fixes it
                            IManagedLibrary managedLibrary = (item as IManagedLibManItem).ManagedLibrary;
                            if (managedLibrary != null)
                                stLibraryId = managedLibrary.DisplayName;
                        }
                        if (stLibraryId == null)
                        {
                            stLibraryId = item.Name;
                            if (stLibraryId.Contains("*"))
                            {
                                IManagedLibraryRepository temp;
                                IManagedLibrary libraryFromWildcard = ((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).FindLibrary(ctx, stLibraryId, out temp);
                                if (libraryFromWildcard != null)
                                {
                                    stLibraryId = libraryFromWildcard.DisplayName;
                                }
                            }
                        }

                        stDisplayName = stLibraryId;
                        stNamespace = item.Namespace;
                        // Here display name and default library are the same string, and
                        // MappingResolution is the resolver.
                        resolverGuid = MappingResolution.TypeGuid;

                        this.GetLibManItemInfo(item, ctx, out attributes, out var parameters);

                        // LinkInSimulation is never looked up in this branch, so it is passed as
                        // false.
                        ILMPlaceholderInfo placeholderInfo = lmbuilder.CreateLibraryPlaceholder(stDisplayName, stLibraryId, stNamespace, attributes.PublishSymbolsInContainer, attributes.LinkAllContent, bLinkInSimulation, resolverGuid);

                        if (placeholderInfo.PlaceholderInfo is ILibraryPlaceholder2)
                        {
                            (placeholderInfo.PlaceholderInfo as ILibraryPlaceholder2).QualifiedOnlyLocal = attributes.QualifiedOnly;
                        }

                        if (placeholderInfo.PlaceholderInfo is ILibraryPlaceholder3)
                        {
                            (placeholderInfo.PlaceholderInfo as ILibraryPlaceholder3).Optional = attributes.Optional;
                        }

                        // Same parameter table construction as the placeholder branch, with no
                        // filtering of null values.
                        if (parameters != null)
                        {
                            ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
                            foreach (string stName in parameters.Keys)
                            {
                                parameterTable.AddParameter(stName, ((IExprement)parameters[stName]).ToString());
                            }
                            placeholderInfo.ParamTable = parameterTable;
                        }

                        lmLibraryList.AddPlaceholderInfo(placeholderInfo);
                    }

                    else
                    {
                        // Out of context: Convertion from old to new lib management (TryLoad must be called)
                        if (item is ILibManItem4)
                        {
                            // Directly loaded branch. A non-null TryLoad result skips the item
                            // entirely, with no entry added. Plain items go through Load, and if
                            // that throws, the surrounding catch drops the item.
                            if (((ILibManItem4)item).TryLoad(ctx) != null)
                                continue;   // continue outer foreach
                        }
                        else if (item is ILibManItem2)
                        {
                            if (((ILibManItem2)item).TryLoad() != null)
                                continue;   // continue outer foreach
                        }
                        else
                            item.Load();

                        stNamespace = null;
                        bool bSystemApplication = false;
                        bool bQualifiedOnly = false;

                        if (item is IManagedLibManItem)
                        {
                            // The context-aware getter is preferred when the item offers it, so
                            // the library resolved with this context is used.
                            IManagedLibrary library = item is IManagedLibManItem2 ? ((IManagedLibManItem2)item).GetManagedLibrary(ctx) : ((IManagedLibManItem)item).ManagedLibrary;
                            stDisplayName = library.DisplayName;

                            // The default namespace comes from the library through Common. For
                            // items that are not managed it stays null.
                            stNamespace = Common.GetDefaultNamespace(library);

                            if (library.ProjectInfo.ContainsValue("LinkInSimulation"))
                            {
                                Object oValue = library.ProjectInfo.GetValue("LinkInSimulation");
                                if (oValue is bool && (bool)oValue)
                                    bLinkInSimulation = true;
                            }

                            // SystemApplicationLibrary in the library's project info marks the
                            // entry as a system application, but only when the stored value is
                            // bool true.
                            if (library.ProjectInfo.ContainsValue("SystemApplicationLibrary"))
                            {
                                Object oValue = library.ProjectInfo.GetValue("SystemApplicationLibrary");
                                if (oValue is bool && (bool)oValue)
                                    bSystemApplication = true;
                            }

                            if (library.ProjectInfo.ContainsValue("LanguageModelAttribute"))
                            {
                                Object oValue = library.ProjectInfo.GetValue("LanguageModelAttribute");
                                if (oValue is string && oValue as string == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
                                    bQualifiedOnly = true;
                            }
                        }
                        else
                            stDisplayName = item.Name;

                        // Get attributes AFTER the TryLoad operations, to cover latest changes
                        this.GetLibManItemInfo(item, ctx, out attributes, out var parameters);
                        // The library id is lower-cased with the invariant culture, so "MyLib"
                        // becomes "mylib". Placeholder entries keep their original case.
                        ILMLibraryInfo lmLibraryInfo = lmbuilder.CreateLibInfo(stDisplayName.ToLowerInvariant(), stNamespace, item.Namespace, attributes.SystemLibrary, attributes.PublishSymbolsInContainer, attributes.LinkAllContent, bLinkInSimulation, bQualifiedOnly);
                        lmLibraryList.AddLibraryInfo(lmLibraryInfo);

                        if (lmLibraryInfo is ILMLibraryInfo2)
                        {
                            (lmLibraryInfo as ILMLibraryInfo2).QualifiedOnlyLocal = attributes.QualifiedOnly;
                        }

                        // SystemApplication is assigned only when true, so the builder's default
                        // stays otherwise.
                        if (bSystemApplication)
                        {
                            lmLibraryInfo.SystemApplication = bSystemApplication;
                        }

                        // Optional is set only when the created info implements ILMLibraryInfo4.
                        if (lmLibraryInfo is ILMLibraryInfo4)
                        {
                            (lmLibraryInfo as ILMLibraryInfo4).Optional = attributes.Optional;
                        }

                        if (parameters != null)
                        {
                            ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
                            foreach (string stName in parameters.Keys)
                            {
                                // From 3.5.8 on, parameters whose value is null are left out of
                                // the table. Below that version every parameter is passed on.
                                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8) || parameters[stName] != null)
                                    parameterTable.AddParameter(stName, ((IExprement)parameters[stName]).ToString());
                            }
                            lmLibraryInfo.ParamTable = parameterTable;
                        }
                    }
                }
                catch
                {
                }
            }

            // Runs once after all items, with the same context and this object, whether or not
            // some items failed.
            APEnvironment.LibraryLoader.UpdateLibrariesPerApplication(ctx, this);

            return lm;
		}

        /// <summary>
        /// Text form of the same library list, written as XML: a language-model element with
        /// optional plclogic-id, application-id and library-id, holding one library-list with
        /// placeholder and library children. Unlike the structured form it has no compiler gate on
        /// entry and never adds inherited pool libraries.
        /// </summary>
        public string GetLanguageModel()
        {
            if (_metaObject == null)
                throw new InvalidOperationException ("This object does not belong to a meta object.");

            Guid pouGuid = Guid.Empty;
            Guid applicationGuid = Guid.Empty;
            bool bUnconditionalFix = Common.UnconditionalFixOfCDS39236();

            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Debug.Assert(metaObject != null);
                if (typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    pouGuid = metaObject.ObjectGuid;
                }
                else if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    applicationGuid = metaObject.ObjectGuid;
                }
            }

            // Top-level items only, in list order, which is the order of the written elements.
            ILibManItem[] colLibs = this.GetAllLibraries(false);

            StringWriter sw = new StringWriter();
            // The writer targets an in-memory StringWriter, whose text becomes the result once the
            // writer is closed.
            XmlTextWriter xmlwriter = new XmlTextWriter(sw);
            xmlwriter.WriteStartElement("language-model");
            // The parent ids are written only when set, so a list with neither parent type gets
            // neither attribute.
            if (pouGuid != Guid.Empty)
            {
                xmlwriter.WriteAttributeString("plclogic-id", pouGuid.ToString());
            }
            if (applicationGuid != Guid.Empty)
            {
                xmlwriter.WriteAttributeString("application-id", applicationGuid.ToString());
            }
            
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(project != null);
            if (project.Library)
            {
                xmlwriter.WriteAttributeString("library-id", project.Id);
            }

            xmlwriter.WriteStartElement("library-list");
            xmlwriter.WriteAttributeString("id", _metaObject.ObjectGuid.ToString());

            // One context serves every item and the final loader update, the same as in the
            // structured variant.
            ILibraryResolutionContext ctx = CreateResolutionContext();

            foreach (ILibManItem item in colLibs)
            {
                try
                {
                    // Placeholder element: name, resolver guid, namespace and default library,
                    // plus optional flags and parameters.
                    if (item is IPlaceholderLibManItem)
                    {
                        IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;
                        xmlwriter.WriteStartElement("placeholder");
                        xmlwriter.WriteAttributeString("name", placeholder.PlaceholderName);
                        if (item is IPlaceholderLibManItem2)
                        {
                            // XmlConvert.ToString on a Guid gives the plain hyphenated form
                            // without braces.
                            xmlwriter.WriteAttributeString("library_resolution_id", XmlConvert.ToString(((IPlaceholderLibManItem2) item).ResolverGuid));
                        }
                        else
                        {
                            xmlwriter.WriteAttributeString("library_resolution_id", XmlConvert.ToString(PlaceholderResolution.TypeGuid));
                        }
                        xmlwriter.WriteAttributeString("namespace", item.Namespace);
                        xmlwriter.WriteAttributeString("default-library", placeholder.DefaultResolution);

                        if (item is IExtendedLibManItemAttributes)
                        {
                            // Boolean attributes are written as the literals "true" and "false",
                            // and only when the item implements the interface that holds them.
                            xmlwriter.WriteAttributeString("publish-symbols-in-container", ((IExtendedLibManItemAttributes) item).PublishSymbolsInContainer ? "true" : "false");
                        }

                        if (item is AbstractLibManItem)
                        {
                            xmlwriter.WriteAttributeString("link-all-content", ((AbstractLibManItem)item).LinkAllContent ? "true" : "false");
                        }

                        // system-library appears only when true. Readers must treat its absence as
                        // false.
                        if (item is IExtendedLibManItemAttributes2 && (item as IExtendedLibManItemAttributes2).SystemLibrary)
                        {
                            xmlwriter.WriteAttributeString("system-library", "true");
                        }

                        Dictionary<string, IExpression> parameters;
                        if (item is ILibManItem4)
                            parameters = ((ILibManItem4)item).GetParameterValues(ctx);
                        else if (item is ILibManItem3)
                            parameters = ((ILibManItem3)item).GetParameterValues();
                        else
                            parameters = null;

                        // A parameter-list element is written only when at least one parameter
                        // exists. A null or empty dictionary writes nothing.
                        if (parameters != null && parameters.Count > 0)
                        {
                            xmlwriter.WriteStartElement("parameter-list");

                            foreach (String parameterName in parameters.Keys)
                            {
                                xmlwriter.WriteStartElement("parameter");
                                xmlwriter.WriteAttributeString("name", parameterName);
                                xmlwriter.WriteAttributeString("value", ((IExprement)parameters[parameterName]).ToString());
                                xmlwriter.WriteEndElement();
                            }

                            xmlwriter.WriteEndElement();
                        }

                        xmlwriter.WriteEndElement();
                    }
                    else if (Common.TreatManagedLibManItemsAsPlaceholders && item is IManagedLibManItem)
                    {
                        // The name is resolved the same way as in the structured variant, and it
                        // is used for both the name and the default-library attribute.
                        String displayName = null;
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 40) || bUnconditionalFix)
                        {
                            // [CDS-34823] see above
                            IManagedLibrary managedLibrary = (item as IManagedLibManItem).ManagedLibrary;
                            if (managedLibrary != null)
                                displayName = managedLibrary.DisplayName;
                        }
                        if (displayName == null)
                        {
                            displayName = item.Name;
                            if (displayName.Contains("*"))
                            {
                                IManagedLibraryRepository temp;
                                IManagedLibrary libraryFromWildcard = ((IManagedLibraryManager8)APEnvironment.ManagedLibraryMgr).FindLibrary(ctx, displayName, out temp);
                                if (libraryFromWildcard != null)
                                {
                                    displayName = libraryFromWildcard.DisplayName;
                                }
                            }
                        }

                        xmlwriter.WriteStartElement("placeholder");
                        xmlwriter.WriteAttributeString("name", displayName);
                        xmlwriter.WriteAttributeString("library_resolution_id", XmlConvert.ToString(MappingResolution.TypeGuid));
                        xmlwriter.WriteAttributeString("namespace", item.Namespace);
                        xmlwriter.WriteAttributeString("default-library", displayName);

                        if (item is IExtendedLibManItemAttributes)
                        {
                            xmlwriter.WriteAttributeString("publish-symbols-in-container", ((IExtendedLibManItemAttributes) item).PublishSymbolsInContainer ? "true" : "false");
                        }

                        if (item is AbstractLibManItem)
                        {
                            xmlwriter.WriteAttributeString("link-all-content", ((AbstractLibManItem)item).LinkAllContent ? "true" : "false");
                        }

                        if (item is IExtendedLibManItemAttributes2 && (item as IExtendedLibManItemAttributes2).SystemLibrary)
                        {
                            xmlwriter.WriteAttributeString("system-library", "true");
                        }

                        Dictionary<string, IExpression> parameters;
                        if (item is ILibManItem4)
                            parameters = ((ILibManItem4)item).GetParameterValues(ctx);
                        else if (item is ILibManItem3)
                            parameters = ((ILibManItem3)item).GetParameterValues();
                        else
                            parameters = null;

                        if (parameters != null && parameters.Count > 0)
                        {
                            xmlwriter.WriteStartElement("parameter-list");

                            foreach (String parameterName in parameters.Keys)
                            {
                                xmlwriter.WriteStartElement("parameter");
                                xmlwriter.WriteAttributeString("name", parameterName);
                                xmlwriter.WriteAttributeString("value", ((IExprement)parameters[parameterName]).ToString());
                                xmlwriter.WriteEndElement();
                            }

                            xmlwriter.WriteEndElement();
                        }

                        xmlwriter.WriteEndElement();
                    }
                    else
                    {
                        // Out of context: Convertion from old to new lib management (TryLoad must be called)
                        if (item is ILibManItem4)
                        {
                            // A non-null TryLoad result means no element is written for this item.
                            if (((ILibManItem4)item).TryLoad(ctx) != null)
                                continue;   // continue foreach
                        }
                        else if (item is ILibManItem2)
                        {
                            if (((ILibManItem2)item).TryLoad() != null)
                                continue;
                        }
                        else
                            item.Load();

                        string stDisplayName;
                        string stNamespace = null;
                        bool bLinkInSimulation = false;
                        bool bSystemApplication = false;
                        bool bQualifiedOnly = false;

                        if (item is IManagedLibManItem)
                        {
                            IManagedLibrary library = item is IManagedLibManItem2 ? ((IManagedLibManItem2)item).GetManagedLibrary(ctx) : ((IManagedLibManItem)item).ManagedLibrary;
                            stDisplayName = library.DisplayName;

                            stNamespace = Common.GetDefaultNamespace(library);

                            if (library.ProjectInfo.ContainsValue("LinkInSimulation"))
                            {
                                Object oValue = library.ProjectInfo.GetValue("LinkInSimulation");
                                if (oValue is bool && (bool)oValue)
                                    bLinkInSimulation = true;
                            }

                            if (library.ProjectInfo.ContainsValue("SystemApplicationLibrary"))
                            {
                                Object oValue = library.ProjectInfo.GetValue("SystemApplicationLibrary");
                                if (oValue is bool && (bool)oValue)
                                    bSystemApplication = true;
                            }

                            if (library.ProjectInfo.ContainsValue("LanguageModelAttribute"))
                            {
                                Object oValue = library.ProjectInfo.GetValue("LanguageModelAttribute");
                                if (oValue is string && oValue as string == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
                                    bQualifiedOnly = true;
                            }
                        }
                        else
                            stDisplayName = item.Name;

                        xmlwriter.WriteStartElement("library");
                        // The library id is lower-cased, for example "MyLib" becomes "mylib". The
                        // item's namespace is always written, and default-namespace only when a
                        // managed library supplied one.
                        xmlwriter.WriteAttributeString("library-id", stDisplayName.ToLowerInvariant());
                        xmlwriter.WriteAttributeString("namespace", item.Namespace);

                        if (stNamespace != null)
                        {
                            xmlwriter.WriteAttributeString("default-namespace", stNamespace);
                        }

                        if (item is IExtendedLibManItemAttributes)
                        {
                            xmlwriter.WriteAttributeString("publish-symbols-in-container", ((IExtendedLibManItemAttributes)item).PublishSymbolsInContainer ? "true" : "false");
                        }

                        if (item is AbstractLibManItem)
                        {
                            xmlwriter.WriteAttributeString("link-all-content", ((AbstractLibManItem)item).LinkAllContent ? "true" : "false");
                        }

                        // Each library-derived flag is written only when true.
                        if (bLinkInSimulation)
                        {
                            xmlwriter.WriteAttributeString("LinkInSimulation", "true");
                        }

                        if (bSystemApplication)
                        {
                            xmlwriter.WriteAttributeString("system-application", "true");
                        }

                        if (bQualifiedOnly)
                        {
                            xmlwriter.WriteAttributeString("qualified-access-only", "true");
                        }

                        if (item is IExtendedLibManItemAttributes2 && (item as IExtendedLibManItemAttributes2).SystemLibrary)
                        {
                            xmlwriter.WriteAttributeString("system-library", "true");
                        }

                        Dictionary<string, IExpression> parameters;
                        if (item is ILibManItem4)
                            parameters = ((ILibManItem4)item).GetParameterValues(ctx);
                        else if (item is ILibManItem3)
                            parameters = ((ILibManItem3)item).GetParameterValues();
                        else
                            parameters = null;

                        if (parameters != null && parameters.Count > 0)
                        {
							xmlwriter.WriteStartElement("parameter-list");

							foreach(String parameterName in parameters.Keys)
							{
				                xmlwriter.WriteStartElement("parameter");
				                xmlwriter.WriteAttributeString("name", parameterName);
                                xmlwriter.WriteAttributeString("value", ((IExprement)parameters[parameterName]).ToString());
				                xmlwriter.WriteEndElement();
							}

                            xmlwriter.WriteEndElement();
                        }

                        xmlwriter.WriteEndElement();
                    }
                }
                catch
                {
                }
            }

            // The two end calls close library-list and then language-model. Close then flushes the
            // writer into the StringWriter.
            xmlwriter.WriteEndElement();
            xmlwriter.WriteEndElement();
            xmlwriter.Close();

            // Same loader update as in the structured variant, with the context used for this
            // list.
            APEnvironment.LibraryLoader.UpdateLibrariesPerApplication(ctx, this);

            return sw.ToString();
        }

	    /// <summary>
	    /// Always true.
	    /// </summary>
	    public bool NeedsContextForLanguageModelProvision { get { return true; } }
		#endregion

		#region internal

		/// <summary>
		/// Recursive initialization of cached library list
		/// </summary>
		/// <param name="ctx"></param>
        /// <param name="dictToFill">Result dict (includes resolved system libs)</param>
		private void CollectAllItemsById(ILibraryResolutionContext ctx, IDictionary<Int64, ILibManItem> dictToFill)
		{
            // Starts the id walk from the top-level list.
            CollectAllItemsById(ctx, (ICollection)_items, dictToFill);
		}

        /// <summary>
        /// Recursive initialization of cached library list
        /// </summary>
        /// <param name="items">List of items to recurse</param>
        /// <param name="dictToFill">Result dict (includes resolved system libs)</param>
		private void CollectAllItemsById(ILibraryResolutionContext ctx, ICollection items, IDictionary<long, ILibManItem> dictToFill)
		{
			// Depth-first walk. Each item is recorded before its dependencies are visited, so
			// cycles end. For example, with A depending on B and B on A, the visit to B finds A
			// already present and stops. The first item seen for an id wins.
			Debug.Assert (items != null);
			Debug.Assert (dictToFill != null);

			foreach (ILibManItem item in items)
			{
				if (!dictToFill.ContainsKey (item.Id))
				{
					dictToFill[item.Id] = item;

					try
					{
                        // ILibManItem5 is tested first because it is also used as ILibManItem4. A
                        // non-null TryLoad means the item stays recorded but its dependencies are
                        // not walked. Exceptions are swallowed, which keeps the item and whatever
                        // had been recorded before the failure.
                        if (item is ILibManItem5)
                        {
                            // Arrived at end of chain (return conv item was not null)?
                            if (((ILibManItem4)(ILibManItem5)item).TryLoad(ctx) == null)
                                CollectAllItemsById (ctx, ((ILibManItem5)item).GetDependencies(ctx), dictToFill);
              
                        }
                        else if (item is ILibManItem4)
                        {
                            // Arrived at end of chain (return conv item was not null)?
                            if (((ILibManItem4)item).TryLoad(ctx) == null)
                                CollectAllItemsById (ctx, item.GetDependencies (), dictToFill);
              
                        }
                        else if (item is ILibManItem2)
                        {
                            // Arrived at end of chain (return conv item was not null)?
                            if (((ILibManItem2)item).TryLoad() == null)
                                CollectAllItemsById (ctx, item.GetDependencies (), dictToFill);
                        }
                        else
                        {
							// Items with no TryLoad are loaded with Load and then always walked.
							item.Load();
							CollectAllItemsById (ctx, item.GetDependencies (), dictToFill);
                        }
					}
					catch
					{
					}

					// if this object is disposed then do not continue
					if (_bDisposed)
						return;
				}
			}
		}

		/// <summary>
		/// Recursive initialization of cached library list
		/// </summary>
		/// <param name="ctx"></param>
        private void CollectAllItems(ILibraryResolutionContext ctx, IDictionary<String, ILibManItem> dictToFill)
		{
            // Starts the keyed walk from the top-level list.
            CollectAllItems(ctx, (ICollection)_items, dictToFill);
		}

		/// <summary>
		/// Recursive initialization of cached library list
		/// </summary>
		/// <param name="items">List of items to recurse</param>
		/// <param name="dictToFill">Result dict to fill</param>
		private void CollectAllItems(ILibraryResolutionContext ctx, ICollection items, IDictionary<String, ILibManItem> dictToFill)
		{
			Debug.Assert (items != null);
			Debug.Assert (dictToFill != null);

			// TryLoad results are ignored here. Only plain Load is wrapped in a try, so an
			// exception from TryLoad reaches the caller.
			foreach (ILibManItem item in items)
			{
                if( item is ILibManItem4 )
                    ((ILibManItem4)item).TryLoad(ctx);
                else if (item is ILibManItem2)
                    ((ILibManItem2)item).TryLoad();
                else
                {
				    try
				    {
					    item.Load();
				    }
				    catch
				    {
				    }
                }

                // Key order: managed display name (context getter first), then placeholder "name =
                // resolution", such as "Comm = CommLib", or "Comm = " when unresolved, then
                // unmanaged path. Item name is the fallback.
                String key;
                if (item is IManagedLibManItem2 && ((IManagedLibManItem2)item).GetManagedLibrary(ctx) != null)
                    key = ((IManagedLibManItem2)item).GetManagedLibrary(ctx).DisplayName;
                else if (item is IManagedLibManItem && ((IManagedLibManItem)item).ManagedLibrary != null)
                    key = ((IManagedLibManItem)item).ManagedLibrary.DisplayName;
                else if (item is IPlaceholderLibManItem)
                {
                    string stPlaceholderName = ((IPlaceholderLibManItem)item).PlaceholderName;
                    IManagedLibrary effectiveResolution = ((IPlaceholderLibManItem)item).EffectiveResolution;
                    key = string.Format("{0} = {1}", stPlaceholderName, effectiveResolution != null ? (effectiveResolution.DisplayName) : (string.Empty));
                }
                else if (item is IUnmanagedLibManItem)
                    key = ((IUnmanagedLibManItem)item).Path;
                else
                    key = null;

                if (key == null)
                    key = item.Name;

                // Dependencies are followed only on a key's first sighting. Shared dependencies
                // are therefore visited once and cycles end.
                if (!dictToFill.ContainsKey (key))
                {
                    dictToFill[key] = item;

                    // If item was converted, return converted item instead of dependencies of unconverted item
                    if (item is ILibManItem5)
                        CollectAllItems(ctx, ((ILibManItem5)item).GetDependencies(ctx), dictToFill);
                    else
                        CollectAllItems(ctx, item.GetDependencies(), dictToFill);

					// if this object is disposed then do not continue
					if (_bDisposed)
						return;
				}
			}
		}

		/// <summary>
		/// Initializes the item by recording and registering of the necessary events and parameters.
		/// </summary>
		/// <param name="item"> Item to attach.</param>
		/// <param name="bOwnerOnly"> Indicates whether to attach only the owner of the item
		///                                 or the complete item.</param>
		private void AttachItem(ILibManItem item, bool bOwnerOnly )
		{
			// Full attach subscribes Changed and ContentChanged. Owner-only attach skips them.
			Debug.Assert (item != null);

			if (!bOwnerOnly)
			{
				item.Changed += new EventHandler(OnItemChanged);
				item.ContentChanged += new EventHandler(OnItemContentChanged);
			}

            // When creating libs do the following steps:
            // Set the root object and set the root lib man proj and guid
		    if (_metaObject != null && APEnvironment.Engine.Projects.PrimaryProject != null &&
                _metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
		    {
                if (item is AbstractLibManItem)
                {
                    ((AbstractLibManItem)item).RootLibManProjectHandle = _metaObject.ProjectHandle;
                    ((AbstractLibManItem)item).RootLibManObjectGuid = _metaObject.ObjectGuid;
                }
		    }
		}

		/// <summary>
		/// Deinitialization of the item.
		/// </summary>
		/// <param name="item"> Item to detach.</param>
		private void DetachItem(ILibManItem item)
		{
			Debug.Assert (item != null);

			// Unsubscribing with new delegates works because delegate equality compares target and
			// method. Root values are reset to -1 and Guid.Empty under the same primary-project
			// condition as in AttachItem.
			item.Changed -= new EventHandler(OnItemChanged);
			item.ContentChanged -= new EventHandler(OnItemContentChanged);

            // When deleting libs do the following steps:
            // Reset the root object and set the LibManProj and guid to invalid
		    if (_metaObject != null && APEnvironment.Engine.Projects.PrimaryProject != null &&
                _metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
		    {
                if (item is AbstractLibManItem)
                {
                    ((AbstractLibManItem)item).RootLibManProjectHandle = -1;
                    ((AbstractLibManItem)item).RootLibManObjectGuid = Guid.Empty;
                }
		    }
		}
		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			// Enumerates top-level items only.
			return _items.GetEnumerator();
		}

		#endregion

    #region Event handlers

		/// <summary>
		/// The sender is cast to ILibManItem before re-raising, so a sender of another type throws
		/// InvalidCastException.
		/// </summary>
		private void OnItemChanged(object sender, EventArgs e)
		{
			OnItemChanged(new LibManItemEventArgs((ILibManItem)sender));
		}

		private void OnItemContentChanged(object sender, EventArgs e)
		{
            // A content change can alter an item's dependencies, so the id cache is dropped. A
            // plain Changed event leaves the cache alone.
            _idToItem = null;
			OnItemContentChanged(new LibManItemEventArgs((ILibManItem)sender));
		}
		#endregion

		#region IHasLocalizedDisplayName Members

		public string LocalizedDisplayName
		{
			get
			{
				// Looked up from resources each time it is read.
				return APEnvironment.Engine.ResourceManager.GetString (typeof(Strings), "LibManObjectName");
			}
		}

		#endregion

		#region ILibManObject2 Members

		/// <summary>
		/// Persisted map from placeholder name to a redirected resolution. It is kept apart from
		/// the items.
		/// </summary>
		[DefaultSerialization ("PlaceholderRedirectionTable")]
		[StorageVersion ("3.4.1.0")]
		[DefaultDuplication (DuplicationMethod.Reference)]
		[StorageSaveAsNonGenericCollection]
		LDictionary<string, string> _placeholderRedirectionTable = new LDictionary<string, string> ();

		public string[] GetRedirectedPlaceholderNames ()
		{
			// A snapshot of the keys, so later changes to the table do not affect it.
			string[] result = new string [_placeholderRedirectionTable.Count];
			_placeholderRedirectionTable.Keys.CopyTo (result, 0);
			return result;
		}

		public string GetRedirectedPlaceholderResolution(string stPlaceholderName)
		{
			string stResolution;
			// Null when the name has no redirection.
			_placeholderRedirectionTable.TryGetValue (stPlaceholderName, out stResolution);
			return stResolution;
		}

		public void SetRedirectedPlaceholderResolution(string stPlaceholderName, string stPlaceholderResolution)
		{
			// A null resolution deletes the entry and any other value overwrites it. For example,
			// Set("Comm", "X") then Set("Comm", null) leaves no entry.
			if (stPlaceholderResolution != null)
			{
				_placeholderRedirectionTable[stPlaceholderName] = stPlaceholderResolution;
			}

			else
			{
				_placeholderRedirectionTable.Remove (stPlaceholderName);
			}
		}

		public IPlaceholderRedirection PlaceholderRedirection
		{
			// The object itself implements the redirection interface.
			get { return this; }
		}
		#endregion

		#region ILibManObject3 Members

        /// <summary>
        /// Builds one root node per top-level item and walks dependencies below each. Library and
        /// dependency lookups are cached by item name for the whole call. A node is descended into
        /// only when its RecursionNode is null.
        /// </summary>
        public IEnumerable<ILibManNode> GetLibraryHierarchy()
        {
            LibManNode[] nodes = new LibManNode[_items.Count];

            Dictionary<string, IManagedLibrary> managedLibraryCache = new Dictionary<string, IManagedLibrary>();
            Dictionary<string, ILibManItem[]> dependencyCache = new Dictionary<string, ILibManItem[]>();
            ILibraryResolutionContext ctx = CreateResolutionContext();

            for (int nNodeIndex = 0; nNodeIndex < _items.Count; ++ nNodeIndex)
            {
                nodes[nNodeIndex] = CreateLibManNode(ctx, null, _items[nNodeIndex], managedLibraryCache);

                if (nodes[nNodeIndex].RecursionNode == null)
                    WalkDependencies(ctx, nodes[nNodeIndex], _items[nNodeIndex], managedLibraryCache, dependencyCache);
            }

            return nodes;
        }

        private static void WalkDependencies(ILibraryResolutionContext ctx, LibManNode node, ILibManItem item, Dictionary<string, IManagedLibrary> managedLibraryCache, Dictionary<string, ILibManItem[]> dependencyCache)
        {
            ILibManItem[] dependencies;
            // Dependencies are cached by item name, so items sharing a name share the first list
            // fetched.
            if (!dependencyCache.TryGetValue(item.Name, out dependencies))
            {
                if (item is ILibManItem5)
                    dependencies = ((ILibManItem5)item).GetDependencies(ctx);
                else
                    dependencies = item.GetDependencies();

                dependencyCache[item.Name] = dependencies;
            }

            if (dependencies != null)
            {
                for (int nIndex = 0; nIndex < dependencies.Length; ++ nIndex)
                {
                    LibManNode childNode = CreateLibManNode(ctx, node, dependencies[nIndex], managedLibraryCache);

                    if (childNode.RecursionNode == null)
                        WalkDependencies(ctx, childNode, dependencies[nIndex], managedLibraryCache, dependencyCache);
                }
            }
        }

        private static LibManNode CreateLibManNode(ILibraryResolutionContext ctx, LibManNode parentNode, ILibManItem item, Dictionary<string, IManagedLibrary> managedLibraryCache)
        {
            IManagedLibrary managedLibrary;
            // Only ManagedLibManItem and PlaceholderLibManItem are loaded and resolved. Every
            // other item gets a null library, cached by name like the rest.
            if (!managedLibraryCache.TryGetValue(item.Name, out managedLibrary))
            {
                if (item is ManagedLibManItem)
                {
                    ((ManagedLibManItem)item).TryLoad(ctx);
                    
                    managedLibrary = ((ManagedLibManItem)item).GetManagedLibrary(ctx);
                }
                else if (item is PlaceholderLibManItem)
                {
                    ((PlaceholderLibManItem)item).TryLoad(ctx);
                    
                    managedLibrary = ((PlaceholderLibManItem)item).EffectiveResolution;
                }
                else
                    managedLibrary = null;

                managedLibraryCache[item.Name] = managedLibrary;
            }

            // The node records parent, item id and the resolved library, which may be null.
            return new LibManNode(parentNode, item.Id, managedLibrary);
        }

		#endregion

        #region ILibManObject4 Members

        public ILibraryResolutionContext CreateResolutionContext()
        {
            // Each call returns a new, independent context.
            return new LibraryResolutionContext();
        }

        /// <summary>
        /// Lazy iterator: nothing runs until enumeration. It yields nothing without a meta object
        /// or when this object has no parent. Otherwise it takes the first parentless library
        /// manager in the same project and keeps its PlaceholderLibManItem entries that Common
        /// accepts as device placeholders. Each kept entry is cloned, stamped with this object as
        /// root, loaded and yielded.
        /// </summary>
        public IEnumerable<ILibManItem> GetAllInheritedPoolLibraries(bool recurse)
        {
            var metaObject = _metaObject;
            if (metaObject == null)
                yield break;

            if (metaObject.ParentObjectGuid == Guid.Empty)
                yield break;

            // Takes the first match in the order GetAllObjects returns. Other parentless library
            // managers are ignored.
            var plc = APEnvironment.ObjectMgr.GetAllObjects(metaObject.ProjectHandle)
                .Select(objectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, objectGuid))
                .Where(mos => mos.ParentObjectGuid == Guid.Empty)
                .Where(mos => typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                .Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid))
                .FirstOrDefault();

            if (plc == null)
                yield break;

            // The object read must be an ILibManObject, or nothing is yielded.
            if (!(plc.Object is ILibManObject libManObject))
                yield break;

            IEnumerable<PlaceholderLibManItem> placeholders = libManObject.GetAllLibraries(recurse)
                .OfType<PlaceholderLibManItem>();

            ILibraryResolutionContext ctx = this.CreateResolutionContext();

            foreach (PlaceholderLibManItem item in placeholders)
            {
                if (!Common.IsDevicePlaceholder(ctx, metaObject.ProjectHandle, metaObject.ObjectGuid, item.PlaceholderName, item.ResolverGuid))
                    continue;

                // A clone is yielded so the pool's own item keeps its root stamps.
                var clone = this.CloneAndAssignContainingLibManObject(ctx, item);

                // The load result is ignored, and the clone is yielded either way.
                clone.TryLoad(ctx);

                yield return clone;
            }
        }

        /// <summary>
        /// Creates a clone of the provided item and assigns it to this lib man object
        /// </summary>
        /// <typeparam name="T">A type which is <see cref="ILibManItem"/> and <see langword="class"/></typeparam>
        /// <param name="ctx">The resolution context used for cloning</param>
        /// <param name="item">An item which shall be cloned</param>
        /// <returns>
        /// A cloned <paramref name="item"/> serving as mockup of an inherited pool library<br/>
        /// <see langword="null"/> if something went wrong
        /// </returns>
        T CloneAndAssignContainingLibManObject<T>(ILibraryResolutionContext ctx, T item)
            where T : class, ILibManItem
        {
            // ILibManItem5 clones with the context. Other items go through ICloneable, and the
            // cast throws when it is missing. Root stamps are applied only to AbstractLibManItem
            // clones, and the final as-cast yields null when the clone is not a T.
            ILibManItem clone;

            if (item is ILibManItem5 libManItem)
                clone = (ILibManItem)libManItem.Clone(ctx);
            else
                clone = (ILibManItem)((ICloneable)item).Clone();

            if (clone is AbstractLibManItem abstractClone)
            {
                abstractClone.RootLibManProjectHandle = _metaObject.ProjectHandle;
                abstractClone.RootLibManObjectGuid = _metaObject.ObjectGuid;
            }

            return clone as T;
        }

        #endregion
	}
	#endregion
}
