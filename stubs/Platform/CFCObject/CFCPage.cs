// Stand-in for the platform's CFC object plug-in: a page of a chart, with its name and
// description texts and the width of its margins.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{ccd3e0f5-8ae3-4237-8d37-0cf1c2d18184}")]
    [StorageVersion("3.3.0.0")]
    public class CFCPage : CFCItem, ICFCPage
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        private CFCText _name = new CFCText();

        [DefaultSerialization("Description")]
        [StorageVersion("3.3.0.0")]
        private CFCText _description = new CFCText();

        [DefaultSerialization("MarginWidth")]
        [StorageVersion("3.3.0.0")]
        private int _nMarginWidth;

        public ICFCText Name
        {
            get { return _name; }
        }

        public ICFCText Description
        {
            get { return _description; }
        }

        public int MarginWidth
        {
            get { return _nMarginWidth; }
            set { _nMarginWidth = value; }
        }

        public override IEnumerable<ICFCItem> SubItems
        {
            get { return new ICFCItem[] { _name, _description }; }
        }

        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            if (visitor.DoAction(this))
            {
                _name.Accept(visitor);
                _description.Accept(visitor);
            }
            visitor.DoActionFinal(this);
        }
    }
}
