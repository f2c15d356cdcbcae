/*
 * Builds the input assistant categories used for expression editing. It also supplies a filter
 * that keeps constants and property variables out of the variables category.
 */
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
	abstract class CommonInputAssistantCategories
	{
		/// <summary>
		/// Returns false for a variable that has the constant qualifier or the property attribute,
		/// so the variables category skips it. Every other variable is accepted.
		/// </summary>
		private static bool OnVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			//Do not show variable if it is a constant
			if (variable.GetFlag(VarFlag.ConstantQualifier))
			{
				return false;
			}

            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				return false;
			}

			return true;
		}

		public static IInputAssistantCategory[] ExpressionCategories
		{
			get
			{
				// The array is built afresh on each get. Slot 0 holds the filtered variables
				// category, followed by POUs, instance calls, ST keywords and conversion
				// operators.
				IInputAssistantCategory[] arCategories = new IInputAssistantCategory[5];
				IVariablesInputAssistantCategory varianlesCategory = APEnvironment.CreateVariablesInputAssistantCategory();
				varianlesCategory.CallbackVariable = new AcceptVariableEventHandler(CommonInputAssistantCategories.OnVariableInputAssistantCallback);
				arCategories[0] = varianlesCategory;
				
				arCategories[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				arCategories[2] = APEnvironment.CreateInstanceCallsInputAssistantCategory();
				arCategories[3] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
				arCategories[4] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
				return arCategories;
			}
		}
	}
}
