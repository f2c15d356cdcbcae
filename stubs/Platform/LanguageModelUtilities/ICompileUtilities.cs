// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The compile helpers of the language model utilities (also named ICompileUtils by its callers).</summary>
    public interface ICompileUtilities
    {
        IAddressInfoCreator CreateAddressInfoCreator();

        IExpression ParseAndTypifyExpression(Guid appGuid, string stExpression, int signatureIdOpt, out IEnumerable<IMessage> messages);

        void VisitAllVariables(IVariableVisitor visitor, object parseTree);
    }
}
