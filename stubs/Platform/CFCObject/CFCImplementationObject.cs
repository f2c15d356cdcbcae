// Stand-in for the platform's CFC object plug-in: the body of a POU in the continuous function
// chart language, the pages, elements and connections of the chart in their execution order,
// stored with the POU. Its routing table is not stored.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{8E3F5C21-7A4D-4B6E-9C1F-2D5A8B7E4F30}")]
    [StorageVersion("3.3.0.0")]
    public class CFCImplementationObject : GenericObject2, ICFCImplementationObject3, ICFCRoutingImplementationObject
    {
        private CFCItemList _items;

        [DefaultDuplication(DuplicationMethod.Deep)]
        private ICFCConnectionPathTable _routingPaths = new CFCConnectionPathTable();

        [DefaultSerialization("CanvasSize")]
        [StorageVersion("3.3.0.0")]
        private Size _canvasSize;

        [DefaultSerialization("AutoSizeCanvas")]
        [StorageVersion("3.3.0.0")]
        private bool _bAutoSizeCanvas = true;

        private IObject _ownerObject;

        public CFCImplementationObject()
        {
            _items = new CFCItemList(this, null);
        }

        [DefaultSerialization("Items")]
        [StorageVersion("3.3.0.0")]
        private ICFCItem[] ItemArray
        {
            get { return _items.ToArray(); }
            set { _items = new CFCItemList(this, value); }
        }

        public ICFCItemList Items
        {
            get { return _items; }
        }

        public IObject OwnerObject
        {
            get { return _ownerObject; }
            set { _ownerObject = value; }
        }

        public ICFCConnectionPathTable RoutingPaths
        {
            get { return _routingPaths; }
            set { _routingPaths = value; }
        }

        public Size CanvasSize
        {
            get { return _canvasSize; }
            set { _canvasSize = value; }
        }

        public bool AutoSizeCanvas
        {
            get { return _bAutoSizeCanvas; }
            set { _bAutoSizeCanvas = value; }
        }

        public bool HideWorkingSheet
        {
            get { return false; }
        }

        /// <summary>The items of the chart and the items below them.</summary>
        public IEnumerable<ICFCItem> AllItems
        {
            get
            {
                var pending = new Stack<ICFCItem>(_items.Reverse());
                while (pending.Count > 0)
                {
                    ICFCItem item = pending.Pop();
                    yield return item;
                    var cfcItem = item as CFCItem;
                    if (cfcItem != null)
                    {
                        foreach (ICFCItem sub in cfcItem.SubItems.Reverse())
                            pending.Push(sub);
                    }
                }
            }
        }

        public ICFCItem Find(long id)
        {
            return AllItems.FirstOrDefault(i => i.Id == id);
        }

        object ICFCRoutingImplementationObject.Find(long id)
        {
            return Find(id);
        }

        public void Accept(AbstractCFCItemVisitor visitor)
        {
            if (visitor.DoAction(this))
            {
                foreach (ICFCItem item in _items.ToList())
                    item.Accept(visitor);
            }
            visitor.DoActionFinal(this);
        }

        /// <summary>The place of the item among the items with an execution order; -1 for none.</summary>
        public int GetExecutionOrder(ICFCItem item)
        {
            return _items.OfType<ICFCItem4>().Where(i => i.HasExecutionOrder).ToList().IndexOf(item as ICFCItem4);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }
    }
}
