using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// The format check of a network list while its code is built: modifiers whose meaning changed
    /// with the compiler are reported as messages of the format check, with what a repair would do.
    /// </summary>
    internal class AdapterFormatCheck : IAdapterFormatCheck
    {
        int _nProjectHandle;
        Guid _objectGuid;

        public void Initialize(int nProjectHandle, Guid guidObj)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = guidObj;
        }

        /// <summary>A modifier that the user has confirmed once is not reported again.</summary>
        public bool IsFlagsFixed(IFlags flags)
        {
            Flags f = flags as Flags;
            return f != null && f.Fixed;
        }

        public void ReportFormatCheckWarning(long lPosition, string stMessage, long lItemId, long lParentItemId, int nIndexInParent, GuessAction guessAction, string stHint = null)
        {
            IMessageCategory category = NWLSystemInterface.s_formatCheckMessageCategory;
            if (category == null)
                return;
            RepairContext repairContext = new RepairContext(lItemId, lParentItemId, nIndexInParent, guessAction, stHint);
            APEnvironment.MessageStorage.AddMessage(category,
                new NWLFormatCheckMessage(_nProjectHandle, _objectGuid, lPosition, stMessage, Severity.Warning, repairContext));
        }

        /// <summary>
        /// Warnings are flagged when the project was stored with an older compiler than the one in
        /// use, as then the meaning of modifiers may have changed.
        /// </summary>
        public bool ProcessCompilerVersion()
        {
            Version projectVersion;
            if (NWLSystemInterface.ProjectVersions == null
                || !NWLSystemInterface.ProjectVersions.TryGetValue(_nProjectHandle, out projectVersion))
                return false;
            return projectVersion < APEnvironment.CompilerVersionMgr.CompilerVersionToUse();
        }

        public void SetCriticalWarning(bool bValue)
        {
            NWLSystemInterface.CriticalWarning = bValue;
        }
    }
}
