/*
 * Holds XAML text and an optional size, passed as drag-and-drop data.
 */
namespace EvreZo.Common.Plugin.CustomControls
{
    using System.Windows;

    public class DragObject
    {
        public string Xaml { get; set; }
        public Size? DesiredSize { get; set; }
    }
}
