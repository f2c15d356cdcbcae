// Stand-in for the platform: the base of the box tree elements of a graphical network (their modifiers; a visitor goes through them).
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public abstract class BoxTree : AbstractNWLItem, IBoxTree
    {
        [DefaultSerialization("Flags")]
        Flags _flags = new Flags();

        public IFlags Flags
        {
            get { return _flags; }
        }

        public abstract void Visit(IBoxTreeVisitor visitor);

        public virtual bool IsOperand()
        {
            return false;
        }
    }
}
