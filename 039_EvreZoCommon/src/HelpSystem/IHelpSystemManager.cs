using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.HelpSystem
{
    /// <summary>
    /// Call SetPouHelp before ShowPouHelp, which takes no name of its own. The default of useSearch
    /// in ShowHelp is compiled into each caller, so changing it means rebuilding them.
    /// </summary>
    public interface IHelpSystemManager
    {
        /// <summary>
        /// Shows the help.
        /// </summary>
        /// <param name="helpmanualSource">The helpmanual source.</param>
        /// <param name="helpString">The help string.</param>
        /// <param name="useSearch">if set to <c>true</c> [use search].</param>
        void ShowHelp(HelpManualSource helpmanualSource, string helpString, bool useSearch = true);

        /// <summary>
        /// Sets the name of the pou.
        /// </summary>
        /// <param name="pouName">Name of the pou.</param>
        void SetPouHelp(String pouName);

        /// <summary>
        /// Calls the generation of help page for selected pou.
        /// </summary>
        void ShowPouHelp();

        /// <summary>
        /// Gets or sets the HTML documentation.
        /// </summary>
        /// <value>
        /// The HTML documentation.
        /// </value>
        string HtmlDocumentation
        {
            // Readable and settable from outside, so it can hold documentation that ShowPouHelp
            // did not produce.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the pou signature.
        /// </summary>
        /// <value>
        /// The pou signature.
        /// </value>
        ISignature PouSignature
        {
            // Settable on its own, separate from SetPouHelp, which takes only a name.
            get;
            set;
        }
    }
}
