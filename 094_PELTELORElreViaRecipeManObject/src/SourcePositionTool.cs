using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Encodes a position in a recipe definition into one number: the part of the definition
	/// (a detail of a variable, a recipe's name or one of its values), the id of the variable or
	/// recipe and the value's index; and decodes it again.
	/// </summary>
	public class SourcePositionTool
	{
		private const int KIND_NONE = 0;
		private const int KIND_VARIABLE = 1;
		private const int KIND_RECIPENAME = 2;
		private const int KIND_RECIPEVALUE = 3;

		/// <summary>The position of nothing (-1).</summary>
		public static readonly SourcePositionTool InvalidPosition = new SourcePositionTool(-1);

		/// <summary>The position pragma of code that stands for no place in the definition.</summary>
		public static readonly string EmptyPositionPragma = InvalidPosition.PositionPragma;

		private int _nKind;
		private int _nId;
		private int _nValueIndex;

		public SourcePositionTool(long nPosition)
		{
			if (nPosition < 0)
			{
				_nKind = KIND_NONE;
				return;
			}
			_nKind = (int)((nPosition >> 56) & 0x7F);
			VariableInfo = (VariablePositionInfo)((nPosition >> 48) & 0xFF);
			_nId = (int)((nPosition >> 24) & 0xFFFFFF);
			_nValueIndex = (int)(nPosition & 0xFFFFFF) - 1;
		}

		private SourcePositionTool(int nKind, int nId, VariablePositionInfo info, int nValueIndex)
		{
			_nKind = nKind;
			_nId = nId;
			VariableInfo = info;
			_nValueIndex = nValueIndex;
		}

		public static SourcePositionTool CreateForVariable(IRecipeVariable rvar, VariablePositionInfo info)
		{
			return new SourcePositionTool(KIND_VARIABLE, ((IRecipeVariable3)rvar).Id, info, -1);
		}

		public static SourcePositionTool CreateForRecipeName(IRecipe recipe)
		{
			return new SourcePositionTool(KIND_RECIPENAME, ((IRecipe2)recipe).Id, default(VariablePositionInfo), -1);
		}

		public static SourcePositionTool CreateForRecipe(IRecipe recipe, int nValueIndex)
		{
			return new SourcePositionTool(KIND_RECIPEVALUE, ((IRecipe2)recipe).Id, default(VariablePositionInfo), nValueIndex);
		}

		/// <summary>Which detail of a variable the position is on.</summary>
		public VariablePositionInfo VariableInfo { get; set; }

		public long Position
		{
			get
			{
				if (_nKind == KIND_NONE)
					return -1;
				return ((long)_nKind << 56) | ((long)(byte)VariableInfo << 48) | ((long)(_nId & 0xFFFFFF) << 24) | (long)((_nValueIndex + 1) & 0xFFFFFF);
			}
		}

		/// <summary>The pragma that marks generated code with the position, for messages of the compiler.</summary>
		public string PositionPragma
		{
			get { return "{p " + Position + " }"; }
		}

		/// <summary>The variable or recipe (and which part of it) at the position in the definition, or null.</summary>
		public ISourcePositionInfo GetPositionInfo(IRecipeDefinitionObject rdo)
		{
			SourcePosition info = new SourcePosition();
			switch (_nKind)
			{
				case KIND_VARIABLE:
					IRecipeVariable var = ((IRecipeVariableList2)rdo.Variables).GetVariableById(_nId);
					if (var == null)
						return null;
					info.Variable = var;
					info.VariableDetails = VariableInfo;
					return info;
				case KIND_RECIPENAME:
				case KIND_RECIPEVALUE:
					IRecipe recipe = ((IRecipeList2)rdo.Recipes).GetRecipeById(_nId);
					if (recipe == null)
						return null;
					info.Recipe = recipe;
					info.RecipeName = _nKind == KIND_RECIPENAME;
					if (_nKind == KIND_RECIPEVALUE)
						info.RecipeValueNumber = _nValueIndex;
					return info;
			}
			return null;
		}

		/// <summary>The text that stands at the position in the definition, or null.</summary>
		public string GetContent(IRecipeDefinitionObject2 rdo)
		{
			ISourcePositionInfo info = GetPositionInfo(rdo);
			if (info == null)
				return null;
			if (info.Variable != null)
			{
				switch (info.VariableDetails)
				{
					case VariablePositionInfo.VarName:
						return info.Variable.VariableName;
					case VariablePositionInfo.MinBoundary:
						return info.Variable.Boundaries.LowerBound;
					case VariablePositionInfo.MaxBoundary:
						return info.Variable.Boundaries.UpperBound;
					case VariablePositionInfo.Name:
						return info.Variable.Name;
				}
				return null;
			}
			if (info.RecipeName)
				return info.Recipe.Name;
			IRecipeValue[] values = info.Recipe.RecipeValues;
			return info.RecipeValueNumber >= 0 && info.RecipeValueNumber < values.Length ? values[info.RecipeValueNumber].Value : null;
		}

		/// <summary>Where the position is, as the message view tells it.</summary>
		public string GetPositionText(IRecipeDefinitionObject2 rdo)
		{
			ISourcePositionInfo info = GetPositionInfo(rdo);
			if (info == null)
				return string.Empty;
			if (info.Variable != null)
				return info.Variable.VariableName;
			if (info.RecipeName || info.RecipeValueNumber < 0)
				return info.Recipe.Name;
			return info.Recipe.Name + ", " + ((IRecipeVariableList)rdo.Variables)[info.RecipeValueNumber].VariableName;
		}
	}
}
