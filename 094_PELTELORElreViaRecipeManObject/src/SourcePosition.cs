using System;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	#region Interface ISourcePosition

	/// <summary>
	/// Container class implementing ISoruocePosition to communicate
	/// the relevant data about a source code position (e.g. for navigation).
	/// </summary>
	public class SourcePosition : ISourcePositionInfo
	{
		// last valid content
		private IRecipe					_recipe;
		private IRecipeVariable			_variable;
		private	VariablePositionInfo	_varInfo;
		private int						_iRecipeValInd;
		private bool					_bRecipeName;

		/// <summary>
		/// Gets or sets the member identified by its source position
		/// </summary>
		public VariablePositionInfo VariableDetails
		{
			set { _varInfo = value; }
			get { return _varInfo; }
		}
		/// <summary>
		/// Gets or sets the position of the recipe value identified by its source position
		/// </summary>
		public int RecipeValueNumber
		{
			// Any index other than -1 clears the recipe-name flag; setting -1 leaves the flag as
			// it is.
			set
			{
				if (value != -1)
				{
					// no longer recipe name
					this._bRecipeName = false;
				}
				_iRecipeValInd = value; 
			}
			get { return _iRecipeValInd; }
		}

		/// <summary>
		/// Gets or sets the recipe variable
		/// </summary>
		public IRecipeVariable Variable 
		{ 
			set { if (value == null) throw new ArgumentNullException("value");
					// Setting a variable clears the recipe; GetSourcePosition checks the recipe
					// first, so a stale recipe would hide the variable.
					_recipe = null;	// no longer part of recipe (e.g. value)
					_variable = value;
				}
			get { return _variable; }
		}

		/// <summary>
		/// Gets or sets the recipe name
		/// </summary>
		public Boolean RecipeName
		{
			set
			{
				// Marking the recipe name resets the value index to -1, so name and value
				// positions exclude each other.
				if (value)
				{
					_iRecipeValInd = -1;
				}
				_bRecipeName = value;
			}
			get { return _bRecipeName; }
		}

		/// <summary>
		/// Gets or sets the recipe
		/// </summary>
		public IRecipe Recipe 
		{
			set { if (value == null) throw new ArgumentNullException("value");
					// Setting a recipe clears the variable, so only one target is set at a time.
					_variable = null;	// no longer variable, no recipe value
					_recipe = value; 
				}
			get { return _recipe; }
		}
	}

	/// <summary>
	/// Helper class to encode and decode source code position information.
	/// </summary>
	public class SourcePositionHelperImpl  : ISourcePositionHelper
	{
		IRecipeDefinitionObject _rdo;

		public SourcePositionHelperImpl(IRecipeDefinitionObject rdo)
		{
			if (rdo == null) throw new ArgumentNullException("rdo");

			_rdo = rdo;
		}

		#region ISourcePositionHelper implementation
		/// <summary>
		/// Creates a source position object from ISourcePositionInfo implementation.
		/// </summary>
		/// <param name="info">Source position information.</param>
		/// <returns>Position in source code.</returns>
		public long GetSourcePosition(ISourcePositionInfo info)
		{
			// Stays invalid when neither a recipe nor a variable is set.
			long lPosition = SourcePositionTool.InvalidPosition.Position;

			if (info.Recipe != null)
			{
				if (info.RecipeName)
				{
					lPosition = SourcePositionTool.CreateForRecipeName(info.Recipe).Position;
				}
				else
				{
					// A recipe without the name flag encodes its RecipeValueNumber, which may be
					// -1.
					lPosition = SourcePositionTool.CreateForRecipe(info.Recipe, info.RecipeValueNumber).Position;
				}
			}
			else if (info.Variable != null)
			{
				lPosition = SourcePositionTool.CreateForVariable(info.Variable, info.VariableDetails).Position;
			}
			return lPosition;
		}

		/// <summary>
		/// Returns the source position tool which stores the encoded position.
		/// </summary>
		/// <param name="lPosition">Encoded source position</param>
		public ISourcePositionInfo GetPositionInfo(long lPosition)
		{
			SourcePositionTool spt = new SourcePositionTool(lPosition);
			return spt.GetPositionInfo(_rdo);
		}
	
		/// <summary>
		/// Creates new position information objet.
		/// </summary>
		/// <returns>An uninitialized position object.</returns>
		public ISourcePositionInfo CreateNewPositionInfo()
		{
			return new SourcePosition();
		}
		#endregion
	}

	#endregion
}
