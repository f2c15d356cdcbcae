/*
 * Converts a text value to a long by scanning its first token with the language-model scanner.
 * Text that does not start with a literal gives 0.
 */
using System;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	internal abstract class ParameterUtil
	{
		/// <summary>
		/// When the scanner marks the literal as signed, only its low 32 bits are reinterpreted as
		/// int, so 0xFFFFFFFF gives -1. Otherwise all 64 bits are returned as a long.
		/// </summary>
		public static long GetNumeric(string stvalue)
		{
			Core.LanguageModel.IToken token = null;
			ulong ulValue = 0;
			bool isSigned = false;
			Core.LanguageModel.Operator op = default(Core.LanguageModel.Operator);
			bool bFloating = false;
			
			Core.LanguageModel.IScanner scanner = Core.SystemInstances.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
			scanner.GetNext(out token);
			if (token.Type == Core.LanguageModel.TokenType.Literal)
				scanner.GetInteger(token, out ulValue, out isSigned, out op, out bFloating);
			if (isSigned)
				return unchecked((int)(ulValue));
			else
				return unchecked((long)(ulValue));
		}

		/// <summary>
		/// A leading minus operator is consumed and the following literal is negated, so "-5" gives
		/// -5. The signed flag from the scanner plays no part in the result here.
		/// </summary>
		public static long GetNumeric(string stvalue, bool bSigned)
		{
			Core.LanguageModel.IToken token = null;
			ulong ulValue = 0;
			bool isSigned = false;
            bool bNegative = false;
			Core.LanguageModel.Operator op = default(Core.LanguageModel.Operator);
			bool bFloating = false;
			Core.LanguageModel.IScanner scanner = Core.SystemInstances.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
			scanner.GetNext(out token);
            if (token.Type == Core.LanguageModel.TokenType.Operator && scanner.GetOperator(token) == Core.LanguageModel.Operator.OMinus)
            {
                bNegative = true;
                scanner.GetNext(out token);
            }
            if (token.Type == Core.LanguageModel.TokenType.Literal)
                scanner.GetInteger(token, out ulValue, out isSigned, out op, out bFloating);
            if(bNegative)
                return unchecked(-(long)(ulValue));
            else
                return unchecked((long)(ulValue));
		}
	}
}
