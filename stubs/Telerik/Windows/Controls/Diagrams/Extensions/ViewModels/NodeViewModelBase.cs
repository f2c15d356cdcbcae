// Stand-in for Telerik's NodeViewModelBase (diagram extensions): an item of a diagram with its
// position, size, rotation and content.
using System.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Windows.Controls.Diagrams.Extensions.ViewModels
{
    public class NodeViewModelBase : ViewModelBase
    {
        Point _position;
        double _width;
        double _height;
        object _content;
        bool _isSelected;
        double _rotationAngle;

        public Point Position
        {
            get { return _position; }
            set { _position = value; OnPropertyChanged("Position"); }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; OnPropertyChanged("Width"); }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; OnPropertyChanged("Height"); }
        }

        public double RotationAngle
        {
            get { return _rotationAngle; }
            set { _rotationAngle = value; OnPropertyChanged("RotationAngle"); }
        }

        public object Content
        {
            get { return _content; }
            set { _content = value; OnPropertyChanged("Content"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged("IsSelected"); }
        }
    }
}
