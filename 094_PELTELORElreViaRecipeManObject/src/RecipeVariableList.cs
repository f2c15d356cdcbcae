/*
 * Keeps an ordered list of recipe variables and two lookup caches, from variable to index and from
 * id to index. Both caches are dropped on every change and rebuilt on the next lookup. Each change
 * updates _alBase first, then drops the caches, then raises an event. A handler such as
 * RecipeList's therefore sees the new positions. InsertVariableAt takes new ids from the parent's
 * NextId and needs ParentObject to be set.
 */
using System;
using System.Collections;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid( "{97841042-FF4F-47B5-923E-538F1387DF5A}" )]
	[StorageVersion( "3.3.0.0" )]
	public class RecipeVariableList : GenericObject2, IRecipeVariableList3
	{
		[DefaultSerializationAttribute( "Variables" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private ArrayList _alBase = new ArrayList();

		#region IRecipeVariableList Members

		internal RecipeDefinitionObject ParentObject
		{
			get { return _parentObject; }
			set { _parentObject = value; }
		}

		public IRecipeVariable this[int iIndex]
		{
			get
			{
				return (IRecipeVariable)this._alBase[iIndex];
			}
		}

		/// <summary>
		/// Throws when the variable is not in the list; removal goes through RemoveVariableAtIndex
		/// so subscribers are notified.
		/// </summary>
		public void Remove( IRecipeVariable var )
		{
			int iIndex = IndexOf( var );
			if( iIndex == -1 )
				throw new ArgumentOutOfRangeException( "var" );
			RemoveVariableAtIndex( iIndex );
		}

		/// <summary>
		/// Rejects null, then answers from the variable-to-index cache, building it first if it was
		/// dropped.
		/// </summary>
		public int IndexOf( IRecipeVariable var )
		{
			if( var == null )
				throw new ArgumentNullException( "var" );
			if( _cacheVar2Index == null )
				FillCaches();
			int iReturn;
			if( _cacheVar2Index.TryGetValue( var, out iReturn ) )
				return iReturn;
			else
				return -1;
		}

		public event VariableAddedEventHandler VariableAdded;

		/// <summary>
		/// Unlike InsertVariableAt, this stores the given object itself and assigns no id or
		/// definition guid.
		/// </summary>
		public void Add( IRecipeVariable var )
		{
			this._alBase.Add( var );
			this.InvalidateCaches();
			this.RaiseVariableAdded( var );
		}

		public event VariableInsertedEventHandler VariableInserted;

		public event VariableRemovedEventHandler VariableRemoved;

		#endregion

	#region ICollection Members

		public bool IsSynchronized
		{
			get { return this._alBase.IsSynchronized; }
		}

		public int Count
		{
			get { return this._alBase.Count; }
		}

		public void CopyTo( Array array, int index )
		{
			this._alBase.CopyTo( array, index );
		}

		public object SyncRoot
		{
			get { return this._alBase.SyncRoot; }
		}

		public IEnumerator GetEnumerator()
		{
			return this._alBase.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Raises nothing when there are no subscribers.
		/// </summary>
		private void RaiseVariableAdded( IRecipeVariable varAdded )
		{
			if( this.VariableAdded != null )
			{
				VariableAddedEventArgs args = new VariableAddedEventArgs( this, varAdded );
				VariableAdded( this, args );
			}
		}

		private void RaiseVariableRemoved( IRecipeVariable varRemoved, int iIndex )
		{
			if( this.VariableRemoved != null )
			{
				VariableRemovedEventArgs args = new VariableRemovedEventArgs( this, varRemoved, iIndex );
				VariableRemoved( this, args );
			}
		}

		private void RaiseVariableInserted( IRecipeVariable varInserted, int iInsertionIndex )
		{
			if( this.VariableInserted != null )
			{
				VariableInsertedEventArgs args = new VariableInsertedEventArgs( this, varInserted, iInsertionIndex );
				VariableInserted( this, args );
			}
		}

		/// <summary>
		/// Returns -1 for an id that is absent from the cache.
		/// </summary>
		private int FindIndexById( int id )
		{
			if( _cacheId2Index == null )
				this.FillCaches();
			// try to search in cache, if not found return -1
			int iReturn;
			if( _cacheId2Index.TryGetValue( id, out iReturn ) )
				return iReturn;
			else
				return -1;
		}


		/// <summary>
		/// Reads the variable before removing it so the event can report it together with its
		/// former index.
		/// </summary>
		private void RemoveVariableAtIndex( int iIndex )
		{
			IRecipeVariable varReturn = this[iIndex];
			// remove the object from base 
			_alBase.RemoveAt( iIndex );
			// invalidate the internal caches
			this.InvalidateCaches();
			// notify all subscribers, that variable is removed
			RaiseVariableRemoved( varReturn, iIndex );
		}

		/// <summary>
		/// With a duplicate id, the later index wins: ids 7 at index 0 and 7 at index 2 map 7 to 2.
		/// Variables that do not implement IRecipeVariable3 are left out of the id cache.
		/// </summary>
		private void FillCaches()
		{
			_cacheVar2Index = new Dictionary<IRecipeVariable, int>( _alBase.Count );
			_cacheId2Index = new Dictionary<int, int>( _alBase.Count );
			for( int iIndex = 0; iIndex < _alBase.Count; iIndex++ )
			{
				IRecipeVariable var = (IRecipeVariable)_alBase[iIndex];
				IRecipeVariable3 v3 = var as IRecipeVariable3;
				_cacheVar2Index[var] = iIndex;
				if( v3 != null )
					_cacheId2Index[v3.Id] = iIndex;
			}
		}

		private void InvalidateCaches()
		{
			_cacheId2Index = null;
			_cacheVar2Index = null;
		}

		#region IRecipeVariableList2 Members
		/// <summary>
		/// Rejects anything that is not a RecipeVariable, refuses an id held by another variable,
		/// and drops the caches because the id map is then out of date.
		/// </summary>
		public void SetVariableId( IRecipeVariable variable, int id )
		{
			if( variable == null )
				throw new ArgumentNullException( "variable" );
			RecipeVariable var = variable as RecipeVariable;
			if( !(var is RecipeVariable) )
				throw new ArgumentException( "variable" );
			// throw exception if this id already exists and is not equal to variable
			int iExistingIndex = FindIndexById( id );
			if( iExistingIndex >= 0 && this._alBase[iExistingIndex] != variable )
				throw new System.InvalidOperationException( "Cannot reuse a id" );
			if( _alBase.IndexOf( variable ) < 0 )
				throw new System.InvalidOperationException( "Cannot modify the id of a variable from another IRecipeVariableList" );
			var.Id = id;
			InvalidateCaches();
		}

		/// <summary>
		/// Inserts a clone with a fresh id and the parent's object guid, then raises
		/// VariableInserted with the insertion index and returns the clone.
		/// </summary>
		public IRecipeVariable3 InsertVariableAt( IRecipeVariable var, int iInsertIndex )
		{
			Debug.Assert( _parentObject != null );
			// if variable is null throw exception
			if( var == null )
				throw new ArgumentNullException( "var" );
			// clone the new value, otherwise the original changes too
			RecipeVariable varClone = (RecipeVariable)( (RecipeVariable)var ).Clone();
			// assign a new id
			varClone.Id = (int)_parentObject.NextId();
			varClone.DefinitionObjectGuid = _parentObject.MetaObject.ObjectGuid;
			// insert at the index
			_alBase.Insert( iInsertIndex, varClone );
			InvalidateCaches();
			RaiseVariableInserted( varClone, iInsertIndex );
			return varClone;
		}

		public void Remove( int id )
		{
			int iIndex = FindIndexById( id );
			if( iIndex >= 0 )
				RemoveVariableAtIndex( iIndex );
		}

		public IRecipeVariable3 GetVariableById( int id )
		{
			int iIndex = FindIndexById( id );
			if( iIndex >= 0 )
				return (IRecipeVariable3)_alBase[iIndex];
			return null; // not found
		}


		/// <summary>
		/// Returns -1 and removes nothing when the id is unknown.
		/// </summary>
		public int RemoveAndReturnIndex( int id )
		{
			int iIndex = FindIndexById( id );
			if( iIndex >= 0 )
				RemoveVariableAtIndex( iIndex );
			return iIndex;
		}

		/// <summary>
		/// Returns null for an empty list; otherwise returns a new sorted list and leaves the
		/// stored order unchanged. The comparer drops everything from the first '[' onward, so
		/// "Speed[2]" is compared as "Speed".
		/// </summary>
		public IEnumerable<IRecipeVariable> SortRecipeVariableListForStructuredView()
		{
			if( _alBase == null || _alBase.Count == 0 )
				return null;
			List<IRecipeVariable> retValue = new List<IRecipeVariable>();
			foreach( IRecipeVariable vr in _alBase )
			{
				retValue.Add( vr );
			}
			retValue.Sort( new RecipeComparer() );			
			return retValue;
		}
		#endregion

		#region RecipeVariableList

		/// <summary>
		/// Caching of variable referring index: variable -> index.
		/// </summary>
		private Dictionary<IRecipeVariable, int> _cacheVar2Index;

		/// <summary>
		/// Caching of variable referring index: id -> index.
		/// </summary>
		private Dictionary<int, int> _cacheId2Index;
		/// <summary>
		/// Backreference to the parent object, where this variable list is deserialized from or serialized to.
		/// </summary>
		private RecipeDefinitionObject _parentObject;

		#endregion
	}
}
