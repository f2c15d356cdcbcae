// Stand-in for Telerik's LinkViewModelBase<T> (diagram extensions): a link from one item to another.
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;

namespace Telerik.Windows.Controls.Diagrams.Extensions.ViewModels
{
    public class LinkViewModelBase<T> : ViewModelBase, ILink
        where T : class
    {
        T _source;
        T _target;

        public LinkViewModelBase()
        {
        }

        public LinkViewModelBase(T source, T target)
        {
            _source = source;
            _target = target;
        }

        public T Source
        {
            get { return _source; }
            set { _source = value; OnPropertyChanged("Source"); }
        }

        public T Target
        {
            get { return _target; }
            set { _target = value; OnPropertyChanged("Target"); }
        }

        object ILink.Source
        {
            get { return Source; }
            set { Source = (T)value; }
        }

        object ILink.Target
        {
            get { return Target; }
            set { Target = (T)value; }
        }
    }
}
