// Stand-in for the platform (declared from what its callers use): the browse commands' helper that
// tells what is selected in the editor that has the focus.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.BrowserCommands
{
    public interface IBrowserCommandHelper
    {
        /// <summary>The parsed expression at the selection (null when there is none), its text, the object and its precompile context.</summary>
        void GetCurrentSelection(WhatToFind whatToFind, out IExpression6 expression, out string stExpression, out Guid objectGuid, out IPreCompileContext precompileContext);

        /// <summary>The selected text of a document that is not parsed, the object and its precompile context.</summary>
        void GetCurrentSelection(WhatToFind whatToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext precompileContext);

        /// <summary>Reads a selection string (as the commands store it) back into its expression, offset, object and context.</summary>
        void GetSelectionFromSelectionString(string stSelection, out string stExpression, out int nOffset, out Guid objectGuid, out IPreCompileContext precompileContext);
    }
}
