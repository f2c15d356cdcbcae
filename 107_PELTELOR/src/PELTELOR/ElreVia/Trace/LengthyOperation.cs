/*
 * Brackets a lengthy engine operation: constructing it starts the operation and keeps its progress
 * callback, and disposing it finishes that callback.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Trace
{
    internal class LengthyOperation : IDisposable
    {
        public LengthyOperation()
        {
            m_cb = APEnvironment.Engine.StartLengthyOperation();
        }
        private IProgressCallback m_cb;
        public IProgressCallback ProgressCallback
        {
            get
            {
                return m_cb;
            }
        }

        /// <summary>
        /// Use this in a using block so Finish still runs when the wrapped work throws.
        /// </summary>
        public void Dispose()
        {
            m_cb.Finish();
        }
    }
}
