/*
 * Holds a lower and an upper limit as strings, together with the type class they belong to. No
 * parsing or range check is done here. RecipeVariable creates instances through CreateBoundaries
 * and updates Type when its own type class changes.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid( "{27F9AF88-23E7-4A13-82AA-C97C4E06A71A}" )]
	[StorageVersion( "3.3.0.0" )]
	public class RecipeVariableBoundaries : GenericObject2, IRecipeVariableBoundaries
	{
		[DefaultSerializationAttribute( "Type" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private TypeClass _type;
		[DefaultSerializationAttribute( "LowerBound" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _lowerBound;
		[DefaultSerializationAttribute( "UpperBound" )]
		[StorageVersion( "3.3.0.0" )]
		[DefaultDuplicationAttribute( DuplicationMethod.Clone )]
		private string _upperBound;

		/// <summary>
		/// Both limits start null; only the type class is set.
		/// </summary>
		public RecipeVariableBoundaries( TypeClass tc )
		{
			_type = tc;
		}

		public RecipeVariableBoundaries()
		{
		}

		#region IRecipeVariableBoundaries Members

		public string UpperBound
		{
			get { return _upperBound; }
			set { _upperBound = value; }
		}

		public string LowerBound
		{
			get { return _lowerBound; }
			set { _lowerBound = value; }
		}

		public TypeClass Type
		{
			get { return _type; }
			set { _type = value; }
		}

		#endregion
	}
}
