/*
 * Reads and adds texts in the application's global text list for trace variables. Adding goes
 * straight through Utilities with the stored application id. Reading first resolves the global
 * list's guid, then opens that object for reading in the stored project and looks up the ID. When
 * the lookup gives an empty text, it checks whether the ID exists at all, so callers can tell a
 * defined empty text from a missing one.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TextList;

using ObjectManager = PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Adapts the access functions to the trace GlobalVariableTextList
    /// </summary>
    /// <version>Implementation version: 3.4</version>
    internal sealed class GlobalTextListAdapter
    {
        private Guid _gdApplication;
        private int _iProjectHandle;
        #region Construction
        internal GlobalTextListAdapter(Guid gdApplication, int iProjectHandle)
        {
            _gdApplication = gdApplication;
            _iProjectHandle = iProjectHandle;
        }
        #endregion
        internal string AddDefaultText(string stDefaultText)
        {
            return Utilities.AddTextToGlobalTextList(_gdApplication, true, stDefaultText, (List<ObjectManager.Objects.IMetaObject>)null);
        }
        internal string GetDefaultText(string stTextID, out bool bTextFound)
        {
            string stResultText = String.Empty;
            // A null or empty ID counts as found and returns an empty string.
            bTextFound = true;
            if (!String.IsNullOrEmpty(stTextID))
            {
                // get DefaultText from global text list
                string stDummy = "Schlurpsknurps"; bool bDummy = false; string stDummy2 = null;
                Guid gdGlobalListGuid = Utilities.GetGlobalTextListGuid(_gdApplication, true, stDummy, out bDummy, out stDummy2);
                ObjectManager.Objects.IMetaObject globalListMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, gdGlobalListGuid);
                ITextListObject globalList = globalListMetaObject.Object as ITextListObject;
                if (globalList != null)
                {
                    stResultText = globalList.GetTextFromID(stTextID, String.Empty);
                    if (String.IsNullOrEmpty(stResultText))
                    {
                        // The presence check uses locale id 0, and its out index is not read.
                        int iLCID = 0;
                        int iDummy = -1;
                        // Validate if text is defined
                        bTextFound = globalList.ContainsText(stTextID, iLCID, out iDummy);
                    }
                }
            }
            return stResultText;
        }
    }
}
