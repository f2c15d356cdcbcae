using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace Tests.P006
{
    /// <summary>
    /// A small CFC implementation (pages, boxes with pins and texts) for the editor to work on; the
    /// CFC object plug-in of the platform is not in the repo.
    /// </summary>
    public class FakeList : Collection<ICFCItem>, ICFCItemList
    {
        public FakeList(object owner) { Owner = owner; }
        public object Owner { get; private set; }
        public int IndexOf(long id) { return this.ToList().FindIndex(i => i.Id == id); }
        public bool Remove(long id) { int i = IndexOf(id); if (i >= 0) RemoveAt(i); return i >= 0; }
        protected override void InsertItem(int index, ICFCItem item) { base.InsertItem(index, item); item.OwningList = this; }
        protected override void SetItem(int index, ICFCItem item) { base.SetItem(index, item); item.OwningList = this; }
    }

    public abstract class FakeItem : ICFCItem4
    {
        public long Id { get; set; }
        public ICFCItemList OwningList { get; set; }
        public Rectangle Bounds { get; set; }
        public IInputAssistantCategory[] InputAssistantCategories { get { return new IInputAssistantCategory[0]; } }
        public string StatementsNoErrors { get { return string.Empty; } }
        public virtual bool HasExecutionOrder { get { return false; } }
        public virtual object Clone() { return MemberwiseClone(); }
        public abstract void Accept(AbstractCFCItemVisitor visitor);
    }

    public class FakeText : FakeItem, ICFCText
    {
        public string Text { get; set; }
        public bool Modifiable { get; set; }
        public override void Accept(AbstractCFCItemVisitor visitor) { visitor.DoAction(this); }
    }

    public class FakePin : FakeItem, ICFCPin
    {
        public PinDirection Direction { get; set; }
        public bool Negated { get; set; }
        public bool HasSetReset { get { return false; } }
        public SetResetType SetReset { get { return SetResetType.None; } }
        public override void Accept(AbstractCFCItemVisitor visitor) { visitor.DoAction(this); }
    }

    public class FakeConnection : FakeItem, ICFCConnection
    {
        public ICFCPin SourcePin { get; set; }
        public ICFCPin DestinationPin { get; set; }
        public long SourcePinId { get { return SourcePin.Id; } }
        public long DestinationPinId { get { return DestinationPin.Id; } }
        public string GetExpression(int index) { return string.Empty; }
        public override void Accept(AbstractCFCItemVisitor visitor) { visitor.DoAction(this); }
    }

    public class FakeParameter : FakeItem, ICFCParameter2
    {
        public string InitialValue { get; set; }
        public string Instance { get; set; }
        public ParameterOrigin Origin { get; set; }
        public object Description { get; set; }
        public string Unit { get; set; }
        public string Min { get; set; }
        public string Max { get; set; }
        public string Category { get; set; }
        public IType Type { get; set; }
        public string Identifier { get; set; }
        public string Value { get; set; }
        public override void Accept(AbstractCFCItemVisitor visitor) { visitor.DoAction(this); }
    }

    public class FakeInputPin : FakePin, ICFCInput
    {
    }

    public class FakeOutputPin : FakePin, ICFCOutput
    {
    }

    public class FakePage : FakeItem, ICFCPage
    {
        public ICFCText Description { get; set; }
        public ICFCText Name { get; set; }
        public int MarginWidth { get; set; }
        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            if (visitor.DoAction(this))
            {
                if (Name != null) Name.Accept(visitor);
                if (Description != null) Description.Accept(visitor);
            }
            visitor.DoActionFinal(this);
        }
    }

    /// <summary>A box: an input, an output, their texts, its type and instance texts.</summary>
    [TypeGuid("{f5becf35-b1f3-4274-b411-81d4b63a1516}")]
    public class FakeBox : FakeItem, ICFCElement4
    {
        public FakeBox()
        {
            Inputs = new FakeList(this);
            Outputs = new FakeList(this);
            Texts = new FakeList(this);
            Parameters = new List<ICFCParameter>();
            PreparedParameters = new List<ICFCParameter>();
        }
        public IList<ICFCParameter> PreparedParameters { get; private set; }
        public IEnumerable<object> Items { get { return Inputs.Concat(Outputs).Concat(Texts); } }
        public ICFCItemList Inputs { get; private set; }
        public ICFCItemList Outputs { get; private set; }
        public IList<ICFCParameter> Parameters { get; private set; }
        public ICFCItemList Texts { get; private set; }
        public KindOfCall KindOfCall { get; set; }
        public int MinOutputPinCount { get { return 1; } }
        public bool EnEno { get; set; }
        public int MinInputPinCount { get { return 1; } }
        public int MaxInputPinCount { get { return 1; } }
        public bool HasEnEno { get { return true; } }
        public int MaxOutputPinCount { get { return 1; } }
        public ICFCPage OwningPage { get; set; }
        public long OwningPageId { get { return OwningPage != null ? OwningPage.Id : -1; } }
        public PageArea PageArea { get; set; }
        public override bool HasExecutionOrder { get { return true; } }
        public string GetExpression(int index) { return ((ICFCText)Texts[index]).Text; }
        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            if (visitor.DoAction(this))
            {
                foreach (ICFCItem item in Inputs.Concat(Outputs).Concat(Texts).ToList())
                    item.Accept(visitor);
            }
            visitor.DoActionFinal(this);
        }
    }

    /// <summary>A routing table that keeps the connections added to it, without stored paths.</summary>
    public class FakePathTable : ICFCConnectionPathTable
    {
        readonly List<ICFCRoutingConnection> _connections = new List<ICFCRoutingConnection>();
        public ICFCPoint[] GetPoints(object connection) { return null; }
        public ICFCRoutingConnection[] GetConnections(long? nSelectedPageId) { return _connections.ToArray(); }
        public void RemoveConnection(ICFCRoutingConnection connection) { _connections.RemoveAll(c => c.ConnectionId == connection.ConnectionId); }
        public void AddPoint(ICFCRoutingConnection connection, Point point, PointFlags flags, bool bJoint, bool bJoint2) { if (!ContainsConnection(connection)) _connections.Add(connection); }
        public bool ContainsConnection(ICFCRoutingConnection connection) { return _connections.Any(c => c.ConnectionId == connection.ConnectionId); }
        public int Count { get { return _connections.Count; } }
        public void Clear() { _connections.Clear(); }
        public void ClearControlpoints() { }
        public PELTELOR.ElreVia.Core.Objects.ICFCLineSegment GetLineSegment(Point gridPoint) { return null; }
        public void RemovePoint(LList<ICFCRoutingConnection> connections, ICFCPoint end) { }
        public ICFCRoutingPath this[long nEntry] { get { return null; } }
        public object Clone() { return MemberwiseClone(); }
    }

    public class FakeImplementation : ICFCImplementationObject, ICFCRoutingImplementationObject
    {
        public ICFCConnectionPathTable RoutingPaths { get; set; } = new FakePathTable();
        object ICFCRoutingImplementationObject.Find(long id) { return Find(id); }

        long _nextId = 1;

        public FakeImplementation()
        {
            Items = new FakeList(this);
        }

        public ICFCItemList Items { get; private set; }
        public object OwnerObject { get; set; }

        public FakePage AddPage(string stName)
        {
            var page = new FakePage { Id = _nextId++, Bounds = new Rectangle(0, 0, 40, 50) };
            page.Name = new FakeText { Id = _nextId++, Text = stName };
            page.Description = new FakeText { Id = _nextId++, Text = string.Empty };
            Items.Add(page);
            return page;
        }

        public FakeBox AddBox(FakePage page, string stType, int x, int y)
        {
            var box = new FakeBox { Id = _nextId++, OwningPage = page, Bounds = new Rectangle(x, y, 4, 3) };
            box.Inputs.Add(new FakeInputPin { Id = _nextId++, Direction = PinDirection.Input });
            box.Outputs.Add(new FakeOutputPin { Id = _nextId++, Direction = PinDirection.Output });
            box.Texts.Add(new FakeText { Id = _nextId++, Text = "IN" });
            box.Texts.Add(new FakeText { Id = _nextId++, Text = "OUT" });
            box.Texts.Add(new FakeText { Id = _nextId++, Text = stType });
            box.Texts.Add(new FakeText { Id = _nextId++, Text = string.Empty });
            Items.Add(box);
            return box;
        }

        public FakeConnection Connect(FakeBox from, FakeBox to)
        {
            var connection = new FakeConnection { Id = _nextId++, SourcePin = (ICFCPin)from.Outputs[0], DestinationPin = (ICFCPin)to.Inputs[0] };
            Items.Add(connection);
            return connection;
        }

        public ICFCItem Find(long id)
        {
            return All().FirstOrDefault(i => i.Id == id);
        }

        IEnumerable<ICFCItem> All()
        {
            foreach (ICFCItem item in Items)
            {
                yield return item;
                var page = item as FakePage;
                if (page != null) { yield return page.Name; yield return page.Description; }
                var box = item as FakeBox;
                if (box != null)
                    foreach (ICFCItem sub in box.Inputs.Concat(box.Outputs).Concat(box.Texts).Concat(box.Parameters))
                        yield return sub;
            }
        }

        public void Accept(AbstractCFCItemVisitor visitor)
        {
            if (visitor.DoAction(this))
            {
                foreach (ICFCItem item in Items.ToList())
                    item.Accept(visitor);
            }
            visitor.DoActionFinal(this);
        }

        public int GetExecutionOrder(ICFCItem item)
        {
            return Items.OfType<ICFCItem4>().Where(i => i.HasExecutionOrder).ToList().IndexOf(item as ICFCItem4);
        }

        public object Clone() { return MemberwiseClone(); }
    }
}
