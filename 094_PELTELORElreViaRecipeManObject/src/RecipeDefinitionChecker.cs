using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Checks the recipe definition with method CheckForInvalidTypesToMessageStorage
	/// </summary>
	[TypeGuid( "{DBF6C8D6-C40C-4161-84B3-AAE0B8211B27}" )]
	public class RecipeDefinitionChecker : IRecipeDefinitionChecker
	{
		#region IRecipeDefinitionChecker Members

		/// <summary>
		/// For each variable of invalid type, a message is added to the message storage.
		/// </summary>
		/// <param name="recipeDefinition">Recipe definition</param>
		/// <returns>True, if no message has been added</returns>
		public bool CheckForInvalidTypesToMessageStorage( IRecipeDefinitionObject recipeDefinition )
		{
			if( recipeDefinition == null )
				throw new ArgumentNullException( "recipeDefinition" );
			bool bReturn = true;
			foreach( IRecipeVariable varDef in recipeDefinition.Variables )
			{
				// Only variables whose type was never resolved to a simple type produce a message;
				// all others are skipped.
				if( varDef.Type == TypeClass.T_INVALID )
				{
					bool bFoundVar = false;
					// The language model lookup needs the object guid, so it is only attempted for
					// the concrete class with a meta object.
					if( recipeDefinition is RecipeDefinitionObject )
					{
						RecipeDefinitionObject objTmp = recipeDefinition as RecipeDefinitionObject;
						if( objTmp.MetaObject != null )
						{
							IType typTmp = LanguageModelUtilities.GetVariableType( objTmp.MetaObject.ObjectGuid,
								Common.GetApplicationGuid( APEnvironment.Engine.Projects.PrimaryProject.Handle, objTmp.MetaObject.ObjectGuid ), varDef.VariableName );
							// A variable that exists now with a simple type chooses the "existing"
							// message text, which suggests the stored type may simply be stale.
							if( typTmp != null && LanguageModelUtilities.IsSimpleType( typTmp.Class ) )
								bFoundVar = true;
						} // if( objTmp.MetaObject != null )
					} // if( recipeDefinition is RecipeDefinitionObject )
					// The source position points at the Type column of this variable, so selecting
					// the message leads to that cell.
					ISourcePositionInfo spos = recipeDefinition.SourcePositionHelper.CreateNewPositionInfo();
					spos.Variable = varDef;
					spos.VariableDetails = VariablePositionInfo.Type;
					string stFormatString = string.Format( Strings.InvalidVariableTypeVarNotExisting_ErrorPattern, varDef.VariableName );
					if( bFoundVar )
						stFormatString = string.Format( Strings.InvalidVariableTypeVarExisting_ErrorPattern, varDef.VariableName );
					// Reported as a warning, one per invalid variable; the caller only learns from
					// the return value whether any were added.
					IMessage msg = new RecipeMessage( Severity.Warning, stFormatString,
						recipeDefinition.MetaObject.ObjectGuid, recipeDefinition.MetaObject.ProjectHandle, recipeDefinition.SourcePositionHelper.GetSourcePosition( spos ) );
					APEnvironment.MessageStorage.AddMessage( APEnvironment.RecipeMessageCategory, msg );
					bReturn = false; // return value become false, because message was added
				} // if( varDef.Type == TypeClass.T_INVALID )
			}
			return bReturn;
		}
		#endregion
	} // class RecipeDefinitionChecker
} // namespace PELTELOR.ElreVia.RecipeManObject
