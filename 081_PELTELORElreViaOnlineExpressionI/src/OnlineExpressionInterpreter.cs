// The entry of the online expression interpreter (missing from the part): parses structured text
// into an expression with the language model's parser and creates the online expression of an
// application, whose watches come from a provider or from the online manager.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    public static class OnlineExpressionInterpreter
    {
        /// <summary>The expression of the text; an <see cref="OnlineExpressionException"/> when the text is none.</summary>
        public static IExpression ParseExpression(string stExpression)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            IExpression exp = parser == null ? null : parser.ParseExpression();
            IToken token;
            if (exp == null || scanner.GetNext(out token) != TokenType.Null)
            {
                throw new OnlineExpressionException(stExpression, String.Format(Strings.InvalidExpression_Error, stExpression));
            }
            return exp;
        }

        /// <summary>
        /// The online expression of the text in the application, its value converted to the result
        /// type (ANY keeps the expression's type); the error of a part that can't be watched is thrown.
        /// </summary>
        public static IOnlineExpression3 CreateOnlineExpression(Guid gdOnlineApplication, string stExpression, TypeClass resultType, IOnlineVarRefProvider2 onlineVarRefProvider)
        {
            IExpression exp = ParseExpression(stExpression);
            IExpressionTypifier2 typifier = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateTypifier(gdOnlineApplication, -1, false, false) as IExpressionTypifier2;
            if (typifier != null)
            {
                typifier.TypifyExpression(exp);
            }
            OnlineExpression onlineExpression = new OnlineExpression(gdOnlineApplication, exp, resultType, onlineVarRefProvider);
            if (onlineExpression.Exception != null)
            {
                onlineExpression.Release();
                throw onlineExpression.Exception;
            }
            return onlineExpression;
        }
    }
}
