/*
 * Base of the nodes of a box tree: each node carries its own flags, and Visit hands the node to
 * the visitor method for its kind.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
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

        /// <summary>
        /// Only BoxTreeOperand answers true; NWLLanguageSnippetProvider accepts such a tree as
        /// needing no code of its own.
        /// </summary>
        public virtual bool IsOperand()
        {
            return false;
        }
    }
}
