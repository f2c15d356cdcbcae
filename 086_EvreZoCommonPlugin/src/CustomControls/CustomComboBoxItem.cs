/*
 * Combo box item that selects itself when it gets focus, so moving focus through the open list
 * changes the selection; it keeps the stock ComboBoxItem style.
 */
namespace EvreZo.Common.Plugin.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Custom combo box item
    /// </summary>
    public class CustomComboBoxItem : ComboBoxItem
    {
        public CustomComboBoxItem()
        {
            DefaultStyleKey = typeof(ComboBoxItem);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            IsSelected = true;
        }
    }
}
