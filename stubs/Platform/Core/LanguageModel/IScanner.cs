// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScanner
    {
        bool AllowMultipleUnderlines { get; set; }

        int SourceOffset { get; }

        bool IncludeWhitespaces { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.TokenType GetNext(out IToken token);

        int Match(TokenType identifier, bool arg1, out IToken token);

        Operator GetOperator(IToken token);

        void SetPosition(IToken token);

        string GetIdentifier(IToken token);

        void GetInteger(IToken token, out ulong uiCalc, out bool bSigned, out Operator op, out bool bDuplicate);

        void GetInteger(IToken token, out ulong uiValue, out bool bSigned, out Operator?[] prefix, out bool bHexOrOctalPrefix);

        void GetReal(IToken token, out double val, out Operator?[] prefix, out bool bHexOrOctalPrefix);

        void Initialize(string stToken);

        string GetOperatorText(Operator op);

        string GetTokenText(IToken token);

        void GetLDuration(IToken token, ref ulong ulTickMult, ref bool bOverflow);

        void GetDuration(IToken token, ref uint ulVal, ref bool bOverflow);

        string[] GetConversionOperators();

        Operator[] GetDataTypes();

        Operator[] GetOperators(PELTELOR.ElreVia.Core.Objects.IECLanguage language);

        Operator[] GetKeywords(PELTELOR.ElreVia.Core.Objects.IECLanguage language);

        void GetConversion(object token, ref Operator opSourceType, ref Operator opDestinationType);

        void GetReal(IToken t, ref double val, ref Operator exp, ref bool ovr);

        void GetTimeOfDay(object t, out DateTime val, out bool ovr);

        void GetDateAndTime(object t, out DateTime val, out bool ovr);

        void GetDate(object t, out DateTime val, out bool ovr);

        bool GetBoolean(object t);

        string GetOperatorText(object pOUType, bool arg1);

        void GetDirectVariable(object idtoken, out DirectVariableLocation location, out DirectVariableSize size, out int[] indices, out bool isIncomplete);
    }
}
