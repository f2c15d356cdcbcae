/*
 * Reports a project error for a device that defines the same parameter group more than once, and
 * keeps the duplicated groups for later use. Its text names the device, falling back to "Unknown
 * device" when no object stub is found, and quotes the PGN of the first duplicate; its severity is
 * always Error.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public class DoublePGError : J1939ErrorBase
    {
        List<ConfigParameterGroup> m_lDoublePGs;

        public DoublePGError(int nProjectHandle, Guid objectGuid, bool bCompileMessage, List<ConfigParameterGroup> lDoublePGs)
            : base(nProjectHandle, objectGuid, bCompileMessage)
        {
            this.m_lDoublePGs = lDoublePGs;
        }

        public List<ConfigParameterGroup> DoublePG { get { return m_lDoublePGs; } }
        
        /// <summary>
        /// The list must not be empty, because the text reads DoublePG[0].
        /// </summary>
        public override string Text
        {
            get
            {
                IMetaObjectStub DeviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                string sName = "Unknown device";
                if (DeviceStub != null)
                    sName = DeviceStub.Name;

                return string.Format(ErrorTexts.MultiplePGNDefinition, sName, DoublePG[0].uiPGN);
            }
        }

        public override Severity Severity
        {
            get { return Severity.Error; }
        }

        /// <summary>
        /// Every instance encodes the same fixed position.
        /// </summary>
        public override long Position { get { return MessagePositionHelper.EncodePosition(1, 0); } }
    }
}
