// Stand-in for Telerik.Windows.DragDrop's event arguments and handlers (Telerik's drag and drop):
// the payload of a drag, its effects and where it is.
using System;
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public class DragInitializeEventArgs : RoutedEventArgs
    {
        public object Data { get; set; }

        public DragDropEffects AllowedEffects { get; set; }

        public object DragVisual { get; set; }

        public Point DragVisualOffset { get; set; }

        public bool Cancel { get; set; }
    }

    public class DragEventArgs : RoutedEventArgs
    {
        Point _position;

        public DragEventArgs(object data, Point position)
        {
            Data = data;
            _position = position;
        }

        public object Data { get; private set; }

        public DragDropEffects Effects { get; set; }

        /// <summary>Where the drag is, relative to the element (the stand-in keeps one position).</summary>
        public Point GetPosition(IInputElement relativeTo)
        {
            return _position;
        }
    }

    public class DragDropCompletedEventArgs : RoutedEventArgs
    {
        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }
    }

    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);

    public delegate void DragEventHandler(object sender, DragEventArgs e);

    public delegate void DragDropCompletedEventHandler(object sender, DragDropCompletedEventArgs e);
}
