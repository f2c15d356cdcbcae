/*
 * Picks the WPF template for the project variable browser. VariableWrapper items get
 * VariableTemplate, and any other item, including null, gets VariableCollectionTemplate.
 */
using EvreZo.Common.Plugin.DriveCustomization.Common;
using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin.Resources.DataTemplateSelectors
{
    public class ProjectVariableBrowserTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // With as, a non-matching or null item gives null instead of throwing, which leads
                // to the fallback below.
                VariableWrapper aVariable = item as VariableWrapper;

                if (aVariable != null)
                {
                    return VariableTemplate;                   
                }
            }
            catch { }
            
            return VariableCollectionTemplate;
        }

        #region Properties
        public DataTemplate VariableCollectionTemplate { get; set; }
        public DataTemplate VariableTemplate { get; set; }
        #endregion
    }
}
