using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3Module
    {
        public Sercos3Module()
        {
        }
        public IList<object> _ParamsPhase2 { get; set; }

        public object _FunctionsGroups { get; set; }

        public int NbrOfFunctionGroups { get; set; }

        public bool Passive { get; set; }

        public ulong uiModulTypeCodeSoll { get; set; }

        public IBuilderStringRef strInterface { get; set; }

        public string ModuleRefId { get; set; }

        public SDDML.FSPTypeIOModul Modul { get; set; }

        public string strModuleName { get; set; }

        public bool Removable { get; set; }

        public object _ParamsPhase4 { get; set; }

        public object _ParamsPhase3 { get; set; }

        public object _AvailableParams { get; set; }

        public int NumberAvailableParams { get; set; }

        public int NumberParamsPhase4 { get; set; }

        public int NumberParamsPhase3 { get; set; }

        public int NumberParamsPhase2 { get; set; }
    }
}
