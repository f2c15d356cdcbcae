/*
 * Picks the WPF tree-view template for soft menu entries. Parameters get ParameterDataTemplate,
 * unless their tag text is one of four listed values, in which case they get
 * SpecialMenuDataTemplate. Non-parameter menus and any other item get MenuDataTemplate.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin.Resources.NewMenus
{
    public class SoftMenuTreeViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                SoftParameters.ISoftMenuNew aDeviceSoftMenu = item as SoftParameters.ISoftMenuNew;

                if (aDeviceSoftMenu != null)
                {
                    if (aDeviceSoftMenu.IsParameter)
                    {
                        // The tag is matched by its ToString text against these strings, not by
                        // numeric value.
                        List<string> specialMenus = new List<string> { "1352", "1188", "1311", "1270" };
                        if (specialMenus.Contains(aDeviceSoftMenu.ParameterTag.ToString()))
                        {
                            return SpecialMenuDataTemplate;
                        }

                        return ParameterDataTemplate;
                    }
                }
            }
            catch { }

            // Reached for non-menu items, for menus that are not parameters, and after any
            // exception inside the try, which is swallowed.
            return MenuDataTemplate;
        }

        #region Properties
        public DataTemplate ParameterDataTemplate { get; set; }
        public DataTemplate MenuDataTemplate { get; set; }
        public DataTemplate SpecialMenuDataTemplate { get; set; }
        #endregion
    }
}
