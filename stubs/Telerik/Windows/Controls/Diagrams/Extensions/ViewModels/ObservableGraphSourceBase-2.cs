// Stand-in for Telerik's ObservableGraphSourceBase<TNode, TLink> (diagram extensions): the items and
// links of a diagram in observable collections.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;

namespace Telerik.Windows.Controls.Diagrams.Extensions.ViewModels
{
    public class ObservableGraphSourceBase<TNode, TLink> : ViewModelBase, IGraphSource
        where TLink : ILink
    {
        readonly ObservableCollection<TNode> _items = new ObservableCollection<TNode>();
        readonly ObservableCollection<TLink> _links = new ObservableCollection<TLink>();

        public ObservableCollection<TNode> InternalItems
        {
            get { return _items; }
        }

        public ObservableCollection<TLink> InternalLinks
        {
            get { return _links; }
        }

        public ObservableCollection<TNode> Items
        {
            get { return _items; }
        }

        IEnumerable IGraphSource.Items
        {
            get { return _items; }
        }

        public IEnumerable<ILink> Links
        {
            get { return _links.Cast<ILink>(); }
        }

        public virtual void AddNode(TNode node)
        {
            if (!_items.Contains(node))
                _items.Add(node);
        }

        public virtual void AddLink(TLink link)
        {
            if (!_links.Contains(link))
                _links.Add(link);
        }

        /// <summary>Removes the item and the links that start or end at it.</summary>
        public virtual bool RemoveItem(TNode node)
        {
            foreach (TLink link in _links.Where(l => Equals(l.Source, node) || Equals(l.Target, node)).ToList())
                _links.Remove(link);
            return _items.Remove(node);
        }

        public virtual bool RemoveLink(TLink link)
        {
            return _links.Remove(link);
        }

        public virtual ILink CreateLink(object source, object target)
        {
            return null;
        }

        public virtual void Clear()
        {
            _links.Clear();
            _items.Clear();
        }
    }
}
