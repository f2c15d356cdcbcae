/*
 * Declares the interfaces that network-list code uses to get ST snippets for boxes, report
 * format-check warnings, turn IL networks into implementation text and implicit variables, and
 * process items and ST snippets one at a time.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IAdapterBoxST
    {
        string GetSnippet(IBoxTreeBox ibtb);
    }

    public interface IAdapterFormatCheck
    {
        void Initialize(int nProjectHandle, Guid guidObj);
        bool IsFlagsFixed(IFlags flags);
        /// <summary>
        /// The item id, parent item id, index in parent and guess action correspond to the fields
        /// of a RepairContext. stHint is optional and defaults to null.
        /// </summary>
        void ReportFormatCheckWarning(long lPosition, string stMessage, long lItemId, long lParentItemId, int nIndexInParent, GuessAction guessAction, string stHint = null);
        bool ProcessCompilerVersion();
        void SetCriticalWarning(bool bValue);
    }

    public interface IAdapterILCode
    {
        IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil);
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars);
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
    }

    public interface IItemProcessor
    {
        void Process(INWLItem inwlItem);
        bool Finished { get; }
    }

    public interface IItemProcessor2 : IItemProcessor
    {
        void ProcessSnippet(ISTSnippet snippet);
    }
}
