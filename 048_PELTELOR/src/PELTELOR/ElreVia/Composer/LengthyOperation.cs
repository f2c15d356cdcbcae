/*
 * Wraps the engine's lengthy operation. The constructor starts it and Dispose calls Finish, so a
 * using block ends progress reporting even when its body throws.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Composer
{
    class LengthyOperation : IDisposable
    {
        private IProgressCallback m_cb;

        public LengthyOperation ()
        {
            m_cb = SystemInstances.Engine.StartLengthyOperation();
        }

        public IProgressCallback ProgressCallback
        {
            get { return m_cb; }
        }

        #region IDisposable Members

        public void Dispose ()
        {
            m_cb.Finish();
        }
        #endregion
    }
}
