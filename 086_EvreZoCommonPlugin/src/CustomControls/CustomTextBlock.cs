/*
 * A TextBlock whose height is reset whenever it loses focus: it collapses to zero when it has no
 * text and otherwise takes its MaxHeight.
 */
namespace EvreZo.Common.Plugin.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// https://stackoverflow.com/questions/30028324/override-height-of-a-textblock
    /// </summary>
    public class CustomTextBlock : TextBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTextBlock"/> class.
        /// </summary>
        public CustomTextBlock()
        {
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // Null and empty text both collapse the control, while whitespace-only text counts as
            // text and expands it.
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Height = 0;
            }
            else
            {
                this.Height = this.MaxHeight;
            }
        }
    }
}
