/*
 * Provides disposable scopes for an object that is open for modification. CommitWrapper commits it
 * on Dispose unconditionally; CommitWrapperM commits only when bCommit was true at construction.
 * Both constructors reject a null object and one for which OH.IsToModify is false, and they store
 * its meta-object. Dispose commits that meta-object's current Object, passing true.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Commits <paramref name="o"/> on Dispose().
    /// </summary>
    class CommitWrapper : IDisposable
    {
        readonly IMetaObject m_mo;

        public CommitWrapper (IObject o)
        {
            if (o == null)
                throw new ArgumentNullException("CommitWrapper");
            if (!OH.IsToModify(o))
                throw new ArgumentException("CommitWrapper");
            m_mo = o.MetaObject;
        }

        public CommitWrapper (IMetaObject mo)
            : this(mo.Object)
        {
        }

        #region IDisposable Members

        public void Dispose ()
        {
            OH.Commit(m_mo.Object, true);
        }
        #endregion
    }

    class CommitWrapperM : IDisposable
    {
        readonly IMetaObject m_mo;
        /// <summary>
        /// Fixed at construction; false makes Dispose do nothing and leaves the object uncommitted.
        /// </summary>
        readonly bool m_bCommit;

        public CommitWrapperM (IObject o, bool bCommit)
        {
            if (o == null)
                throw new ArgumentNullException("CommitWrapper");
            if (!OH.IsToModify(o))
                throw new ArgumentException("CommitWrapper");
            m_mo = o.MetaObject;
            m_bCommit = bCommit;
        }

        public CommitWrapperM (IMetaObject mo, bool bCommit)
            : this(mo.Object, bCommit)
        {
        }

        #region IDisposable Members

        public void Dispose ()
        {
            if (m_bCommit)
                OH.Commit(m_mo.Object, true);
        }
        #endregion
    }
}
