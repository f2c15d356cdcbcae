// Stand-in for the platform's target visu light check (type guid {53494E0C-...}): whether the
// device above a visualization runs the target visu light (its target setting
// "visualization\TargetConstraints\TargetVisuLight"), and which elements it supports there: those
// that the device's lists of target visual elements make available ('|'-separated names; an empty
// list of available elements makes all available). The light's own restrictions of single members
// are not known: a member is supported where its element is.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{53494E0C-D7F0-4C55-98DF-D4005C12C4D8}")]
    public class TargetVisuLight : ITargetVisuLight
    {
        const string CONSTRAINTS = "visualization\\TargetConstraints\\";

        ITargetSettings _settings;

        /// <summary>Finds the target settings of the device that the object lies below.</summary>
        public void Initialize(int projectHandle, Guid guidOwningObject)
        {
            _settings = null;
            Guid guid = guidOwningObject;
            while (guid != Guid.Empty && SystemInstances.ObjectMgr.ExistsObject(projectHandle, guid))
            {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    var device = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid).Object;
                    var device5 = device as IDeviceObject5;
                    _settings = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(device5 != null ? device5.DeviceIdentificationNoSimulation : device.DeviceIdentification);
                    return;
                }
                guid = mos.ParentObjectGuid;
            }
        }

        public bool IsTargetVisuLight()
        {
            return _settings != null && _settings.GetBoolValue(CONSTRAINTS + "TargetVisuLight", false);
        }

        public bool IsSupportedElement(string nameMappedElem)
        {
            if (!IsTargetVisuLight())
                return true;
            string[] available = List("AvailableElements");
            return (available.Length == 0 || available.Concat(List("AdditionalAvailableElements")).Contains(nameMappedElem, StringComparer.OrdinalIgnoreCase))
                && !List("NotAvailableElements").Contains(nameMappedElem, StringComparer.OrdinalIgnoreCase);
        }

        public bool IsSupportedElementMember(object ve, object cRCIdNumber, bool arg2)
        {
            return IsSupportedElement(((IVisualElem)ve).ElementName);
        }

        string[] List(string stName)
        {
            return _settings.GetStringValue(CONSTRAINTS + "TargetVisualElements\\" + stName, string.Empty)
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        }
    }
}
