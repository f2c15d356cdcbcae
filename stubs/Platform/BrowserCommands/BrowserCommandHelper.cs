// Stand-in for the platform's browse commands helper: the selection comes from the text editors,
// none of which the host has (no editor view tells a selection), so nothing is selected.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.BrowserCommands
{
    [SystemInterface("PELTELOR.ElreVia.BrowserCommands.IBrowserCommandHelper")]
    public class BrowserCommandHelper : IBrowserCommandHelper
    {
        public void GetCurrentSelection(WhatToFind whatToFind, out IExpression6 expression, out string stExpression, out Guid objectGuid, out IPreCompileContext precompileContext)
        {
            expression = null;
            GetCurrentSelection(whatToFind, out stExpression, out objectGuid, out precompileContext);
        }

        public void GetCurrentSelection(WhatToFind whatToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext precompileContext)
        {
            stExpression = null;
            objectGuid = Guid.Empty;
            precompileContext = null;
        }

        public void GetSelectionFromSelectionString(string stSelection, out string stExpression, out int nOffset, out Guid objectGuid, out IPreCompileContext precompileContext)
        {
            stExpression = stSelection;
            nOffset = -1;
            objectGuid = Guid.Empty;
            precompileContext = null;
        }
    }
}
