using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Finds the network item (a box tree or a split point) that is or holds the element with an
    /// id; NetworkItemIndex stays -1 when the network has none.
    /// </summary>
    internal class ElementExplorer : INWLElementExplorer
    {
        int _nNetworkItemIndex = -1;

        public int NetworkItemIndex
        {
            get { return _nNetworkItemIndex; }
        }

        public void Find(long nId, INetwork network)
        {
            _nNetworkItemIndex = -1;
            for (int i = 0; i < network.NetworkItemCount; i++)
            {
                NWLItemFinder finder = new NWLItemFinder(nId);
                IBoxTree tree = network.GetTree(i);
                if (tree != null)
                    tree.Visit(new NWLItemVisitor(finder));
                else if (network.GetSplitPoint(i) != null)
                    finder.Process(network.GetSplitPoint(i));
                if (finder.Item != null)
                {
                    _nNetworkItemIndex = i;
                    return;
                }
            }
        }
    }
}
