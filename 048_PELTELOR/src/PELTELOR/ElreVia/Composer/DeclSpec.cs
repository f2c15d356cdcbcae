/*
 * Holds a declaration specification: a validation delegate, the section specifications and the
 * extension declaration creators. The constructor checks all three for null and stores them as
 * lists built by ListH.Create. Check passes its three arguments straight to the stored delegate.
 * Both properties hand out the stored lists themselves, so a caller that changes them changes the
 * specification. DeclPrefixSpec only gives the same state a separate type.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
    //standard implementation of declaration specification
    class DeclSpec : IDeclSpec
    {
        private CheckDecl                        m_check;
        private List<ISecSpec>                   m_specs;
        private List<IExtensionDeclCreator>      m_extDeclCreators;

        //PRE: arguments not null; no element of lists null
        //POST: none
        public DeclSpec(CheckDecl check, IEnumerable<ISecSpec> specs, IEnumerable<IExtensionDeclCreator> extDeclCreators)
        {
            // Null elements are rejected here as well as null arguments, so later code can walk
            // SecSpecs and DeclCreators without checking each element.
            if (check == null ||
                specs == null || Fun.Exists(specs, s => s == null) ||
                extDeclCreators == null || Fun.Exists(extDeclCreators, e => e == null))
                throw new System.ArgumentNullException("DeclSpec");

            m_check            = check;
            m_specs            = ListH.Create(specs);
            m_extDeclCreators  = ListH.Create(extDeclCreators);
        }

        public IList<ISecSpec> SecSpecs
        {
            get { return m_specs; }
        }

        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return m_check(args, mdcl, mdclFull);
        }

        public IList<IExtensionDeclCreator> DeclCreators
        {
            get { return m_extDeclCreators; }
        }
    }


    class DeclPrefixSpec : DeclSpec
    {
        //PRE: arguments not null; no element of lists null
        //POST: none
        public DeclPrefixSpec(CheckDecl check, IEnumerable<ISecSpec> specs, IEnumerable<IExtensionDeclCreator> extDeclCreators)
            : base(check, specs, extDeclCreators)
        {}
    }
}
