/*
 * Describes one recipe variable: the referenced variable name, a display name, a comment,
 * boundaries and a type derived from the variable name. Setting VariableName to a different value
 * looks the name up in the language model, using the object identified by DefinitionObjectGuid and
 * its application. A simple type stores its class and text; anything else resets both to invalid.
 * A change of type class is passed on to the boundaries and raised as TypeChanged. The lookup uses
 * whatever DefinitionObjectGuid holds at that moment.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid( "{53EB36D9-3360-453B-901E-CA88BD8F0CBA}" )]
	[StorageVersion( "3.3.0.0" )]
	public class RecipeVariable : GenericObject2, IRecipeVariable5
	{
		[DefaultSerializationAttribute( "Boundaries" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private RecipeVariableBoundaries _boundaries;
		[DefaultSerializationAttribute( "Id" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private int _iId; // Id must be inside here, to be able to be serialized
		[DefaultSerializationAttribute( "VarName" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stVarname = string.Empty;
		/// <summary>
		/// Starts as T_INVALID and is changed only by OnVariableChanged.
		/// </summary>
		[DefaultSerializationAttribute( "VarType" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private TypeClass _tcType = TypeClass.T_INVALID;
		/// <summary>
		/// Starts as the bracketed invalid text, and OnVariableChanged rewrites it on each lookup.
		/// </summary>
		[DefaultSerializationAttribute( "VarTypeAsString" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stType = InvalidType;
		[DefaultSerializationAttribute( "Name" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stName = string.Empty;
		[DefaultSerializationAttribute( "Comment" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stComment = string.Empty;
		/// <summary>
		/// Carries a later storage version than the other fields; it is set only through
		/// UserDefTypeAsString, never by the lookup.
		/// </summary>
		[DefaultSerializationAttribute( "VarUserDefTypeAsString" )]
		[StorageVersion( "3.5.8.0" )]
		[StorageDefaultValue( RecipeVariable.INVALID_TYPE_DEFAULT )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _stUserDefType = INVALID_TYPE_DEFAULT;

		public const string INVALID_TYPE_DEFAULT = @"Invalid Type";

		/// <summary>
		/// Unlike the other fields, this has no serialization attribute.
		/// </summary>
		private Guid _defObjGuid = Guid.Empty;

		/// <param name="lId">Unique Id</param>
		public RecipeVariable( long lId )
		{
			_iId = (int)lId;
		}

		public RecipeVariable()
		{
		}

		public Guid DefinitionObjectGuid
		{
			get { return _defObjGuid; }
			set { _defObjGuid = value; }
		}

		#region IRecipeVariable Members

		/// <summary>
		/// The id should not be configurable by interface, because it should only 
		/// depending on the unique id delivered by the owner object.
		/// </summary>
		public int Id
		{
			get { return _iId; }
			internal set { _iId = value; }
		}
		public string VariableName
		{
			get { return _stVarname; }
			// The lookup runs only when the name actually differs, so assigning the same name
			// again has no effect.
			set
			{
				bool bChanged = false;
				if( value != _stVarname )
					bChanged = true;
				_stVarname = value;
				if( bChanged )
					OnVariableChanged();
			}
		}

		/// <summary>
		/// Returns a new object for the current type class; it does not assign it to Boundaries.
		/// </summary>
		public IRecipeVariableBoundaries CreateBoundaries()
		{
			return new RecipeVariableBoundaries( _tcType );
		}

		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		public TypeClass Type
		{
			get { return _tcType; }
		}

		/// <summary>
		/// Keeps existing boundaries on the same type class before notifying listeners.
		/// </summary>
		private void OnTypeChanged()
		{
			if( _boundaries != null )
				_boundaries.Type = _tcType;
			if( TypeChanged != null )
				TypeChanged( this, new EventArgs() );
		}

		public string TypeAsString
		{
			get { return _stType; }
		}

		public IRecipeVariableBoundaries Boundaries
		{
			get { return _boundaries; }
			// Rejects any other implementation, and also null, because null fails the type test.
			set
			{
				if( !( value is RecipeVariableBoundaries ) )
					throw new ArgumentException( "wrong type of variableboundaries" );
				_boundaries = value as RecipeVariableBoundaries;
			}
		}
		#endregion
		#region local stuff

		void OnVariableChanged()
		{
			IType typVarType = LanguageModelUtilities.GetVariableType( _defObjGuid, 
				Common.GetApplicationGuid( APEnvironment.Engine.Projects.PrimaryProject.Handle, _defObjGuid ), _stVarname );
			bool bTypeChanged = false;
			if( typVarType != null && LanguageModelUtilities.IsSimpleType( typVarType.Class ) )
			{
				// Abbreviates two type names without regard to case: "TIME_OF_DAY" becomes "TOD"
				// and "DATE_AND_TIME" becomes "DT".
				_stType = typVarType.ToString();
				if( String.Compare( _stType, "Time_Of_Day", StringComparison.OrdinalIgnoreCase ) == 0 )
					_stType = "TOD";
				if( String.Compare( _stType, "Date_And_Time", StringComparison.OrdinalIgnoreCase ) == 0 )
					_stType = "DT";
				// Only a change of class counts; a change in the text alone raises no event.
				if( _tcType != typVarType.Class )
					bTypeChanged = true;
				_tcType = typVarType.Class;
			}
			else
			{
				// An unresolved name or a non-simple type both fall back to invalid.
				_stType = InvalidType;
				if( _tcType != TypeClass.T_INVALID )
					bTypeChanged = true;
				_tcType = TypeClass.T_INVALID;
			}
			if( bTypeChanged )
				OnTypeChanged();
		}

		internal static string InvalidType
		{
			get
			{
				string stType = PELTELOR.ElreVia.RecipeManObject.Strings.InvalidType;
				// Wraps the localized text in angle brackets, so "X" becomes "<X>".
				return string.Format( @"<{0}>", stType );
			}
		}

		#endregion

	#region for recipe view and internal use

		/// <summary>
		/// To inform the valuelist that type is changed, event is used.
		/// </summary>
		internal event EventHandler TypeChanged;

		public string Comment
		{
			get { return _stComment; }
			set { _stComment = value; }
		}

		/// <summary>
		/// Sets the name directly, with no lookup, type update or event.
		/// </summary>
		public string VariableNameInternal
		{
			get { return _stVarname; }
			set { _stVarname = value; }
		}

		public string UserDefTypeAsString
		{
			get { return _stUserDefType; }
			set { _stUserDefType = value; }
		}
		#endregion
	} // class RecipeVariable
} // namespace PELTELOR.ElreVia.RecipeManObject
