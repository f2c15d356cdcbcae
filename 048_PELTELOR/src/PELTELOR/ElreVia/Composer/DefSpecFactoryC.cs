/*
 * Creates the specification objects that describe definitions and sections. Each method passes its
 * arguments unchanged to the constructor of the matching concrete type and returns the new object.
 * One shared instance is kept and exposed through Instance. The text, image and FB-variable
 * variants take no IDefType, unlike CreateDefSpec. CreateSecSpec also takes the entry specs and a
 * SectionChecker delegate.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    // implementation of this factory
    public class DefSpecFactoryC : IDefSpecFactory
    {
        private static DefSpecFactoryC s_inst = new DefSpecFactoryC();
        public static DefSpecFactoryC Instance { get { return s_inst; } }

        // implementation of IDefSpecFactory - see there for method documentation

        public ISourcePos CreateSourcePos(ISignature2 sig, ISourcePosition p) { return new SourcePos(sig, p); }

        public IDefSpec CreateDefSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, IDefType dt)
        { return new DefSpec(stName, bIsMandatory, allowedModifiers, dt); }

        public ISecSpec CreateSecSpec(string stName, bool bIsMandatory, IList<string>  allowedModifiers, bool bHasTarget,
                                      IEnumerable<IEntrySpec> entries, SectionChecker checkEntries)
        { return new SecSpec(stName, bIsMandatory, allowedModifiers, bHasTarget, entries, checkEntries); }

        public IDefSpec CreateDefSpecText(string stName, bool bIsMandatory, IList<string>  allowedModifiers)
        { return new DefSpecText(stName, bIsMandatory, allowedModifiers); }

        public IDefSpec CreateDefSpecImage(string stName, bool bIsMandatory, IList<string>  allowedModifiers)
        { return new DefSpecImage(stName, bIsMandatory, allowedModifiers); }

        public IDefSpec CreateDefSpecFBVar(string stName, bool bIsMandatory, IList<string>  allowedModifiers)
        { return new DefSpecFBVar(stName, bIsMandatory, allowedModifiers); }
    }
}
