// Stand-in for the platform's CFC object plug-in: a text of an element or a page (a pin's name, a
// box's type or instance, a variable, a page's name).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{72f2b13f-5349-4a8a-bbe6-2bccf3f42179}")]
    [StorageVersion("3.3.0.0")]
    public class CFCText : CFCItem, ICFCText
    {
        [DefaultSerialization("Text")]
        [StorageVersion("3.3.0.0")]
        private string _stText = string.Empty;

        [DefaultSerialization("Modifiable")]
        [StorageVersion("3.3.0.0")]
        private bool _bModifiable = true;

        public string Text
        {
            get { return _stText; }
            set { _stText = value; }
        }

        public bool Modifiable
        {
            get { return _bModifiable; }
            set { _bModifiable = value; }
        }

        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            visitor.DoAction(this);
        }
    }
}
