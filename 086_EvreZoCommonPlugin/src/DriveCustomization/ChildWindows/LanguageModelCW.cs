using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin.DriveCustomization.ChildWindows
{
    /// <summary>
    /// Shows a text read-only (the language model the drive customization generates).
    /// </summary>
    public class LanguageModelCW : Window
    {
        public LanguageModelCW(string title, string text)
        {
            Title = title;
            Width = 700;
            Height = 500;
            Content = new TextBox
            {
                Text = text,
                IsReadOnly = true,
                FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
            };
        }
    }
}
