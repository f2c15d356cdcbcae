/*
 * Turns IEC integer literal text into a long by reading only the first token (or, in the second
 * overload, a minus and the token after it) with the language model scanner. Any further text is
 * ignored, and a first token that is not a literal gives 0.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    //Util-class enthaelt nuetzliche Hilfsfunktionen
    abstract class ParameterUtil
    {
        public static long GetNumeric(String stvalue)
        {
            IToken token = null;
            UInt64 ilResult = 0;
            bool bSigned = false;
            Operator op;
            bool bBasedOn = false;

            IScanner scanner = APEnvironment.LanguageModelMgr.
                CreateScanner(stvalue, false, false, false, false);
            
            scanner.GetNext(out token);
            if(token.Type == TokenType.Literal)
                scanner.GetInteger(token, out ilResult, out bSigned, out op, out bBasedOn);
            
            // When the scanner flags the literal as signed, the result is cut to 32 bits, so
            // 4294967295 with the flag set comes back as -1.
            if (bSigned)
                return (int)ilResult;
            
            return (long)ilResult;           
        }

        public static long GetNumeric(String stvalue, bool bSigned)
        {
            IToken token = null;
            UInt64 ilResult = 0;
            bool bSign = false;
            Operator op;
            bool bBasedOn = false;
            bool bNegate = false;

            IScanner scanner = APEnvironment.LanguageModelMgr.
                CreateScanner(stvalue, false, false, false, false);

            scanner.GetNext(out token);

            //Negative sign ?
            if (token.Type == TokenType.Operator && scanner.GetOperator(token) == PELTELOR.ElreVia.Core.LanguageModel.Operator.Minus)
            {
                // A leading minus is consumed and the next token is parsed as the magnitude, so
                // "-12" returns -12.
                bNegate = true;
                scanner.GetNext(out token);
            }
                        
            // Without a literal token the result stays 0, and negating it still gives 0.
            if (token.Type == TokenType.Literal)
                scanner.GetInteger(token, out ilResult, out bSign, out op, out bBasedOn);

            if (bNegate)
                return -((long)ilResult);
            
            return (long)ilResult;
        }
    }
}
