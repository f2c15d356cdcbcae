/*
 * Keeps recipe data in three persistent classes: RecipeValue pairs a type class with a string
 * value, Recipe holds a name, an id and an ordered list of values, and RecipeList holds the
 * recipes. Once a RecipeList is attached to a RecipeVariableList, it handles that list's add,
 * insert and remove events and passes each one to every recipe. This keeps each recipe's values in
 * the same positions as the variables. ParentObject must be set before InsertRecipeAt, because new
 * ids come from its NextId.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid( "{57D4D5A5-2244-4ADB-B7C3-3E65DA497DCC}" )]
	[StorageVersion( "3.3.0.0" )]
	public class RecipeValue : GenericObject2, IRecipeValue
	{
		/// <summary>
		/// The type class is copied from the variable when Recipe.CreateValue builds this value.
		/// </summary>
		[DefaultSerializationAttribute( "Type" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private TypeClass _tc;
		/// <summary>
		/// Datatype for the recipe value
		/// </summary>
		public TypeClass Type
		{
			get { return _tc; }
			set { _tc = value; }
		}

		/// <summary>
		/// Starts as an empty string, and the setter rejects null.
		/// </summary>
		[DefaultSerializationAttribute( "Value" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stVal = string.Empty;
		public string Value
		{
			get
			{
				return _stVal;
			}
			set
			{
				if( value == null )
					throw new System.ArgumentNullException( "value" );
				_stVal = value;
			}
		}
	}

	[TypeGuid( "{361612E3-B6F9-4397-98A8-756875B9E479}" )]
	[StorageVersion( "3.3.0.0" )]
	public class RecipeList : GenericObject2, IRecipeList2
	{
		/// <summary>
		/// Elements must be Recipe instances, because the event handlers and FindIndexById cast
		/// each element to Recipe.
		/// </summary>
		[DefaultSerializationAttribute( "Recipes" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private ArrayList _alBase = new ArrayList();

		#region IRecipeValueList Members

		internal RecipeDefinitionObject ParentObject
		{
			get { return _parentObject; }
			set { _parentObject = value; }
		}

		/// <summary>
		/// Before subscribing, removes the handlers from a different list that was attached
		/// earlier, so only the latest list drives the recipes; null is rejected before anything
		/// changes.
		/// </summary>
		internal void AttachToVariableList( RecipeVariableList variableList )
		{
			if( variableList == null )
				throw new ArgumentNullException( "variableList" );

			if( variableList != _variableList && _variableList != null )
			{
				_variableList.VariableAdded -= new VariableAddedEventHandler( this.OnVariableAdded );
				_variableList.VariableInserted -= new VariableInsertedEventHandler( this.OnVariableInserted );
				_variableList.VariableRemoved -= new VariableRemovedEventHandler( this.OnVariableRemoved );
			}
			_variableList = variableList;
			variableList.VariableAdded += new VariableAddedEventHandler( this.OnVariableAdded );
			variableList.VariableInserted += new VariableInsertedEventHandler( this.OnVariableInserted );
			variableList.VariableRemoved += new VariableRemovedEventHandler( this.OnVariableRemoved );
		}

		/// <summary>
		/// The event's index is used unchanged for every recipe, which relies on each recipe's
		/// values being in variable order.
		/// </summary>
		private void OnVariableRemoved( object sender, VariableRemovedEventArgs args )
		{
			foreach( Recipe recipe in this._alBase )
			{
				recipe.VariableRemoved( args.RemovedVarIndex );
			}
		}

		private void OnVariableInserted( object sender, VariableInsertedEventArgs args )
		{
			foreach( Recipe recipe in this._alBase )
			{
				recipe.VariableAdded( args.InsertionIndex, args.InsertedVariable );
			}
		}

		/// <summary>
		/// An appended variable goes at the end of each recipe: a recipe with 3 values gets the new
		/// value at index 3.
		/// </summary>
		private void OnVariableAdded( object sender, VariableAddedEventArgs args )
		{
			foreach( Recipe recipe in this._alBase )
			{
				recipe.VariableAdded( recipe.RecipeValues.Length, args.AddedVar );
			}
		}

		public IRecipe this[int iIndex]
		{
			get
			{
				return (IRecipe)this._alBase[iIndex];
			}
		}

		/// <summary>
		/// Throws when the recipe is not in the list, while Remove(int id) ignores an unknown id.
		/// </summary>
		public void Remove( IRecipe recipe )
		{
			int iIndex = this._alBase.IndexOf( recipe );
			if( iIndex == -1 )
				throw new ArgumentOutOfRangeException( "recipe" );
			this._alBase.RemoveAt( iIndex );
		}

		public void Add( IRecipe recipe )
		{
			this._alBase.Add( recipe );
		}

		public int IndexOf( IRecipe recipe )
		{
			return this._alBase.IndexOf( recipe );
		}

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

		#region IRecipeList2 Members

		/// <summary>
		/// The id conflict is checked before membership: if id 5 already belongs to another recipe,
		/// the call throws, but setting a recipe's own current id again is allowed.
		/// </summary>
		public void SetRecipeId( IRecipe recipe, int id )
		{
			if( recipe == null )
				throw new ArgumentNullException( "recipe" );
			if( !( recipe is Recipe ) )
				throw new ArgumentException( "recipe" );
			// throw exception if this id already exists and is not equal to recipe
			int iExistingIndex = FindIndexById( id );
			if( iExistingIndex >= 0 && this._alBase[iExistingIndex] != recipe )
				throw new System.InvalidOperationException( "Cannot reuse a id" );
			if( _alBase.IndexOf( recipe ) < 0 )
				throw new System.InvalidOperationException( "Cannot modify the id of a recipe from another IRecipeList" );
			( (Recipe)recipe ).Id = id;
		}

		public IRecipe2 GetRecipeById( int id )
		{
			int iIndex = FindIndexById( id );
			if( iIndex >= 0 )
				return (IRecipe2)_alBase[iIndex];
			return null; // not found
		}

		public void Remove( int id )
		{
			int iIndex = FindIndexById( id );
			if( iIndex >= 0 )
			{
				// remove the object from base 
				_alBase.RemoveAt( iIndex );
			}
		}

		/// <summary>
		/// Inserts a clone rather than the argument, gives it a fresh id from the parent's NextId
		/// (cast to int), and returns it; callers must keep the returned object, not the one they
		/// passed in.
		/// </summary>
		public IRecipe2 InsertRecipeAt( IRecipe2 recipe, int iInsertIndex )
		{
			Debug.Assert( _parentObject != null );
			// if recipe is null throw exception
			if( recipe == null )
				throw new ArgumentNullException( "recipe" );
			// clone the new value, otherwise the original changes too
			Recipe recipeClone = (Recipe)( (Recipe)recipe ).Clone();
			// assign a new id
			recipeClone.Id = (int)_parentObject.NextId();
			// insert at the index
			_alBase.Insert( iInsertIndex, recipeClone );
			return recipeClone;
		}
		#endregion

		#region local stuff
		/// <summary>
		/// Find an index of the object, where the _id is equal to the given id.
		/// </summary>
		private int FindIndexById( int id )
		{
			// Linear scan in which the first match wins; returns -1 for an empty list or an
			// unknown id.
			for( int iIndex = 0; iIndex < Count; iIndex++ )
			{
				if( ( (Recipe)_alBase[iIndex] ).Id == id )
					return iIndex;
			}
			return -1; // id not found
		}

		/// <summary>
		/// Backreference to the parent object, where this recipe list is deserialized from or serialized to.
		/// </summary>
		private RecipeDefinitionObject _parentObject;
		/// <summary>
		/// The variable list whose events this list currently handles.
		/// </summary>
		private RecipeVariableList _variableList;

		#endregion
	}

	[TypeGuid( "{53080C72-C79F-4271-9865-791F591DCEF8}" )]
	[StorageVersion( "3.3.0.0" )]
	public class Recipe : GenericObject2, IRecipe2
	{
		[DefaultSerializationAttribute( "Name" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stName;
		[DefaultSerializationAttribute( "Id" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private int _iId;
		[DefaultSerializationAttribute( "Values" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private ArrayList _alValues = new ArrayList();
		/// <summary>
		/// A lazily built copy of _alValues; every method that changes _alValues sets it to null so
		/// the next read rebuilds it.
		/// </summary>
		private IRecipeValue[] _cachedArray;

		/// <summary>
		/// Creates one empty value for each variable, in list order; the long id is truncated to
		/// int by the cast.
		/// </summary>
		internal Recipe( string stName, IRecipeVariableList variableList, long lId )
		{
			_stName = stName;
			_iId = (int)lId;
			CreateRecipeValues( variableList );
		}

		/// <summary>
		/// Leaves the name null and the value list empty.
		/// </summary>
		public Recipe()
		{
		}
		#region IRecipe Members
		public int Id
		{
			get { return _iId; }
			internal set { _iId = value; }
		}
		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				if( value == null )
					throw new System.ArgumentNullException( "value" );
				_stName = value;
			}
		}

		/// <summary>
		/// Returns the same array instance until the values change; after VariableAdded, the next
		/// read builds a new array one element longer.
		/// </summary>
		public IRecipeValue[] RecipeValues
		{
			get
			{
				if( _cachedArray == null )
				{
					_cachedArray = new IRecipeValue[this._alValues.Count];
					this._alValues.CopyTo( _cachedArray );
				}
				return _cachedArray;
			}
		}
		#endregion
		#region local stuff
		/// <summary>
		/// Clears the cache first so the next RecipeValues read reflects the removal.
		/// </summary>
		internal void VariableRemoved( int iIndex )
		{
			_cachedArray = null;
			_alValues.RemoveAt( iIndex );
		}

		internal void VariableAdded( int iInsertionIndex, IRecipeVariable variable )
		{
			_cachedArray = null;
			_alValues.Insert( iInsertionIndex, CreateValue( variable ) );
		}

		private void CreateRecipeValues( IRecipeVariableList variableList )
		{
			Debug.Assert( variableList != null );
			_cachedArray = null;
			foreach( IRecipeVariable var in variableList )
			{
				_alValues.Add( CreateValue( var ) );
			}
		}
		/// <summary>
		/// Every new value takes the variable's current type class and starts as an empty string.
		/// </summary>
		private RecipeValue CreateValue( IRecipeVariable var )
		{
			return new RecipeValue()
			{
				Type = var.Type,
				Value = string.Empty
			};
		}
		#endregion
	}
}
