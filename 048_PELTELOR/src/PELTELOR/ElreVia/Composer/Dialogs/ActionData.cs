using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Composer.Dialogs
{
    /// <summary>
    /// Identifies the object, project and declaration idents affected by a link change.
    /// </summary>
    public class ActionData
    {
        public Guid objectGuid;
        public int nProjectHandle;
        public string stDeclId; // first decl ident of link
        public string stChannel; // first decl ident of channel. For composer only
        public string stLastChannel; // last decl ident of channel. For composer only
        public string stDestDeclId; // first decl ident of other link. For composer only
        public EIoConnectionType ConnectionType;

        /// <summary>
        /// Starts with empty guid, handle 0, no idents and an IoChannel connection type.
        /// </summary>
        public ActionData()
        {
            this.objectGuid = Guid.Empty;
            this.nProjectHandle = 0;
            this.stDeclId = null;
            this.stChannel = null;
            this.stLastChannel = null;
            this.stDestDeclId = null;
            this.ConnectionType = EIoConnectionType.IoChannel;
        }
        /// <summary>
        /// Field-by-field copy. The strings are immutable, so later changes to either instance do
        /// not affect the other.
        /// </summary>
        public ActionData Clone()
        {
            ActionData ad = new ActionData();
            ad.objectGuid = objectGuid;
            ad.nProjectHandle = nProjectHandle;
            ad.stDeclId = stDeclId;
            ad.stChannel = stChannel;
            ad.stLastChannel = stLastChannel;
            ad.stDestDeclId = stDestDeclId;
            ad.ConnectionType = ConnectionType;
            return ad;
        }
    }    
}
