/*
 * Gathers the items of a single page. Elements whose owning page id matches are collected, and the
 * page itself too when includePage is set. Connections are only recorded during the visit. In
 * DoActionFinal a connection is kept only if the owners of both of its pins were collected, so the
 * outcome does not depend on whether a connection is visited before or after its elements. Items
 * returns the collected objects in the order they were added, with connections last.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class ReducedCFCImplementationObjectBuilder : AbstractCFCItemVisitor
    {
        private long _selectedPageId;
        private bool _includePage;

        private LList<ICFCItem> _items = new LList<ICFCItem>();
        private LDictionary<long, ICFCItem> _itemsById = new LDictionary<long, ICFCItem>();
        private LList<ICFCConnection> _pendingConnections = new LList<ICFCConnection>();

        internal ReducedCFCImplementationObjectBuilder(long selectedPageId, bool includePage)
        {
            _selectedPageId = selectedPageId;
            _includePage = includePage;
        }

        internal LList<ICFCItem> Items
        {
            get { return _items; }
        }

        protected override void DoAction(ICFCConnection item)
        {
            _pendingConnections.Add(item);
        }

        /// <summary>
        /// An element without ICFCElement2 throws, since its page id cannot be read. False is
        /// returned in every other case.
        /// </summary>
        protected override bool DoAction(ICFCElement item)
        {
            ICFCElement2 item2 = item as ICFCElement2;
            if (item2 == null) throw new InvalidOperationException("Elements on a page-oriented CFC must implement ICFCElement2.");
            if (item2.OwningPageId == _selectedPageId)
            {
                _items.Add(item2);
                _itemsById[item2.Id] = item2;
            }
            return false;
        }

        /// <summary>
        /// The page is taken only when includePage is true and its id equals the selected page id.
        /// </summary>
        protected override bool DoAction(ICFCPage item)
        {
            if (_includePage && item.Id == _selectedPageId)
            {
                _items.Add(item);
                _itemsById[item.Id] = item;
            }
            return false;
        }

        /// <summary>
        /// Each pending connection needs non-null pins, each inside an owning list whose owner is
        /// an already collected item. For example, a connection from an element on the selected
        /// page to one on another page is dropped. Kept connections are also indexed by id.
        /// </summary>
        protected override void DoActionFinal(ICFCImplementationObject item)
        {
            foreach (ICFCConnection connection in _pendingConnections)
            {
                if (connection.SourcePin != null &&
                    ((ICFCItem)connection.SourcePin).OwningList != null &&
                    ((ICFCItem)connection.SourcePin).OwningList.Owner is ICFCItem &&
                    _itemsById.ContainsKey(((ICFCItem)((ICFCItem)connection.SourcePin).OwningList.Owner).Id)
                    && connection.DestinationPin != null &&
                    ((ICFCItem)connection.DestinationPin).OwningList != null &&
                    ((ICFCItem)connection.DestinationPin).OwningList.Owner is ICFCItem &&
                    _itemsById.ContainsKey(((ICFCItem)((ICFCItem)connection.DestinationPin).OwningList.Owner).Id))
                {
                    _items.Add(connection);
                    _itemsById[connection.Id] = connection;
                }
            }
        }
    }
}
