using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManEditor
{

    /// <summary>Provides a version selction control.</summary>
    [TypeGuid("{D2961266-D6B7-4363-B1A5-3314FA2E798C}")]
    public class VersionSelectionControlProvider : IVersionSelectionControlProvider
    {
        /// <summary>Gets the control.</summary>
        /// <returns>A version selection control.</returns>
        public UserControl GetControl()
        {
            // A new control is created on every call, so each caller gets its own undo manager and
            // its own update list.
            return new LibVersionSelectionControl();
        }
        
        /// <summary>Gets the name of the provider.</summary>
        /// <value>
        /// Individual name of the provider.
        /// </value>
        public string ProviderName
        {
            get
            {
                // The name comes from localized resources, so it follows the user interface
                // language.
                return Strings.VersionSelectionProviderName;
            }

        }
    }
}
