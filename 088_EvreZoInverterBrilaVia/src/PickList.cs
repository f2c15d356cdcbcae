/*
 * Keeps a most-recently-used list of file paths, each with pinned and read-only flags, stored
 * under an option subkey of the workbench root. The constructor loads the newer three-array format
 * when the paths and pinned arrays both exist, and otherwise falls back to the older paths-only
 * array, placing pinned entries first. Add, Remove and SetPin change the in-memory list and then
 * call Save, which rewrites both formats and increments Version. The index-based accessors read by
 * position in that list.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace EvreZo.Inverter.BrilaVia
{
	public class PickList
	{
		private static readonly String PICK_LIST_ITEMS = "PickListItems";
		private static readonly String PICK_LIST_ITEMS_2 = "PickListItems2";
		private static readonly String PICK_LIST_ITEMS_PINNED_2 = "PickListItemsPinned2";
		private static readonly String PICK_LIST_ITEMS_READ_ONLY_2 = "PickListItemReadOnly2";
		/// <summary>
		/// Add enforces this cap.
		/// </summary>
		private static readonly int PICK_LIST_LIMIT = 16;
		
		private class Item
		{
			internal Item( String path, Boolean readOnly, Boolean pinned )
			{
				Path = path;
				ReadOnly = readOnly;
				Pinned = pinned;
			}

			internal String Path
			{
				get;
				private set;
			}
			
			internal Boolean Pinned
			{
				get;
				set;
			}

			internal Boolean ReadOnly
			{
				get;
				set;
			}
		}
		
		private String _optionSubKey;
		private int _version;
		private List<Item> _items = new List<Item>();

		internal PickList( String optionSubKey )
		{
			_optionSubKey = optionSubKey;

			List<Item> pinnedItems = new List<Item>();
			List<Item> unPinnedItems = new List<Item>();

			// The read-only array is optional here, and any missing flag reads as false.
			if( OptionKey.HasValue(PICK_LIST_ITEMS_2, typeof(ArrayList)) && OptionKey.HasValue(PICK_LIST_ITEMS_PINNED_2, typeof(ArrayList)) )
			{
				// New pick list with pinned and read-only information

				ArrayList paths = (ArrayList)OptionKey[PICK_LIST_ITEMS_2];
				ArrayList pinneds = (ArrayList)OptionKey[PICK_LIST_ITEMS_PINNED_2];
				ArrayList readOnlies;

				if( OptionKey.HasValue(PICK_LIST_ITEMS_READ_ONLY_2, typeof(ArrayList)) )
				{
					readOnlies = (ArrayList)OptionKey[PICK_LIST_ITEMS_READ_ONLY_2];
				}
				else
				{
					readOnlies = new ArrayList();
				}

				for( int i = 0; i < paths.Count; i++ )
				{
					String path = paths[i] as String;

					// Entries that are not strings are skipped, so the item indexes can differ
					// from the stored array indexes.
					if( path != null )
					{
						// A flag is true only if its index lies inside its array and the element
						// is a boxed true; for example, with five paths and three pinned flags,
						// paths 3 and 4 load unpinned.
						Boolean pinned = i < pinneds.Count && pinneds[i] is Boolean && (Boolean)pinneds[i];
						Boolean readOnly = i < readOnlies.Count && readOnlies[i] is Boolean && (Boolean)readOnlies[i];
						Item item = new Item( path, readOnly, pinned );

						if( pinned )
						{
							pinnedItems.Add( item );
						}
						else
						{
							unPinnedItems.Add( item );
						}
					}
				}
			}
			else if( OptionKey.HasValue(PICK_LIST_ITEMS, typeof(ArrayList)) )
			{
				// Old pick list

				ArrayList paths = (ArrayList)OptionKey[PICK_LIST_ITEMS];

				for( int i = 0; i < paths.Count; i++ )
				{
					String path = paths[i] as String;

					if( path != null )
					{
						Item item = new Item( path, false, false ); // Old pick list has no readonly info, default to false
						unPinnedItems.Add( item );
					}
				}
			}

			// Pinned items add to the top of list

			_items.AddRange( pinnedItems );
			_items.AddRange( unPinnedItems );
		}

		internal void Add( String path, Boolean readOnly )
		{
			// If path is already on the pick list, remove it
			// And if it's pinned, save the pinned state

			Item item = null;

			// The match ignores case, and a matched item keeps its Pinned state while its ReadOnly
			// flag is overwritten below.
			for( int i = _items.Count - 1; i >= 0; i-- )
			{
				if( String.Equals(_items[i].Path, path, StringComparison.OrdinalIgnoreCase) )
				{
					item = _items[i];
					_items.RemoveAt( i );
					break;
				}
			}

			if( item == null )
			{
				item = new Item( path, readOnly, false );
			}

			// Update readonly info

			item.ReadOnly = readOnly;

			// Add to the top of the list

			_items.Insert( 0, item );

			// Remove unpinned items above the limit

			for( int i = _items.Count - 1; i >= 0; i-- )
			{
				// With 16 items, adding a new path gives 17, and this pass drops the bottom-most
				// unpinned item to get back to 16.
				if( _items.Count <= PICK_LIST_LIMIT )
				{
					break;
				}

				if( !_items[i].Pinned )
				{
					_items.RemoveAt( i );
				}
			}
			
			// Remove all items above the limit

			for( int i = _items.Count - 1; i >= 0; i-- )
			{
				// This pass removes items from the bottom whatever their pin state, for when
				// pinned items alone exceed the cap.
				if( _items.Count <= PICK_LIST_LIMIT )
				{
					break;
				}

				_items.RemoveAt( i );
			}
			
			// Update option keys

			Save();
		}

		/// <summary>
		/// Indexes follow the current order, and because Add inserts at 0, a new path can sit above
		/// pinned items until the next load.
		/// </summary>
		internal String GetPath( int index )
		{
			return _items[index].Path;
		}

		internal Boolean IsPinned( int index )
		{
			return _items[index].Pinned;
		}

		internal Boolean IsReadOnly( int index )
		{
			return _items[index].ReadOnly;
		}

		/// <summary>
		/// An out-of-range index throws from List.RemoveAt before anything is saved.
		/// </summary>
		internal void Remove( int index )
		{
			_items.RemoveAt( index );

			// Update pick options

			Save();
		}

		/// <summary>
		/// Save writes the whole list each time, with the three arrays kept parallel by position.
		/// </summary>
		private void Save()
		{
			ArrayList paths = new ArrayList();
			ArrayList pinneds = new ArrayList();
			ArrayList readOnlies = new ArrayList();

			foreach( Item item in _items )
			{
				paths.Add( item.Path );
				pinneds.Add( item.Pinned );
				readOnlies.Add( item.ReadOnly );
			}

			OptionKey[PICK_LIST_ITEMS_2] = paths;
			OptionKey[PICK_LIST_ITEMS_PINNED_2] = pinneds;
			OptionKey[PICK_LIST_ITEMS_READ_ONLY_2] = readOnlies;
			
			// Save old pick list to be compatible with old version which don't support pin items
		
			paths = new ArrayList();

			foreach( Item item in _items )
			{
				paths.Add( item.Path );
			}

			// The old key gets every path in the same order, pinned ones included, with no flags.
			OptionKey[PICK_LIST_ITEMS] = paths;

			// The count goes up once per save, so a caller holding an older value can tell that
			// the list has changed.
			_version++;
		}
		
		internal void SetPin( int index, Boolean pin )
		{
			_items[index].Pinned = pin;

			// Update pick options

			Save();
		}
		
		internal int Count
		{
			get
			{
				return _items.Count;
			}
		}
		
		/// <summary>
		/// The subkey is resolved again through CreateSubKey on every access rather than being
		/// cached.
		/// </summary>
		private IOptionKey OptionKey
		{
			get
			{
				return SystemInstances.OptionStorage.GetRootKey( OptionRoot.WORKBENCH ).CreateSubKey( _optionSubKey );
			}
		}
		
		internal int Version
		{
			get
			{
				return _version;
			}
		}
	}
	
}
