/*
 * Holds the validation delegate, the entry specifications and the parent section path of an
 * inserts declaration. The constructor rejects null arguments and null entries, and Check forwards
 * to the delegate.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    //standard implementation of defaults declaration specification
    class InsertsDeclSpec : IInsertDeclSpec
    {
        private CheckDecl            m_check;
        private IList<IEntrySpec>   m_specs;
        private string              m_stParSecPath;

        //PRE: arguments not null; no element of lists null
        //POST: none
        public InsertsDeclSpec(CheckDecl check, IList<IEntrySpec> specs, string stParSecPath)
        {
            if (check == null ||
                specs == null || Fun.Exists(specs, s => s == null) ||
                stParSecPath == null)
                throw new ArgumentNullException("DefaultsDeclSpec");

            m_check         = check;
            // The caller's list reference is stored as it is, so later changes the caller makes to
            // it show through EntrySpecs.
            m_specs         = specs;
            m_stParSecPath  = stParSecPath;
        }

        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return m_check(args, mdcl, mdclFull);
        }

        public IList<IEntrySpec> EntrySpecs
        {
            get { return m_specs; }
        }

        public string ParentSecPath
        {
            get { return m_stParSecPath; }
        }
    }
}
