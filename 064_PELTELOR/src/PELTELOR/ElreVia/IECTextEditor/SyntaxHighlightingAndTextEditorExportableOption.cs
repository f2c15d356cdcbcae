/*
 * Describes one exportable set of options: the current-user sub-key named by
 * OptionsHelper.SUB_KEY, shown under a localized name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECTextEditor
{
    [TypeGuid("{A6897FE2-3E14-41BC-BC63-5931B79C5C92}")]
    public class SyntaxHighlightingAndTextEditorExportableOption : IExportableOption
    {
        #region Vars

        /// <summary>
        /// A single-element path. Path returns this same shared static array on every call.
        /// </summary>
        private static readonly string[] PATH = new string[] { OptionsHelper.SUB_KEY };

        #endregion

        #region Properties
        
        public string Name
        {
            get { return Strings.ExportableOption_SyntaxHighlightingAndTextEditor; }
        }

        public IEnumerable<string> Path
        {
            get { return PATH; }
        }

        public OptionRoot Root
        {
            get { return OptionRoot.CurrentUser; }
        }

        #endregion
    }
}
