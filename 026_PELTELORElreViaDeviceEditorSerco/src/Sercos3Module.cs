using System.Collections;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A module of a Sercos III device as read from its description: its parameters for the
    /// phases, its function groups and its module type code.
    /// </summary>
    public class Sercos3Module
    {
        public string strModuleName;
        public string ModuleRefId;
        public IBuilderStringRef strInterface;
        public SDDML.FSPTypeIOModul Modul;
        public ulong uiModulTypeCodeSoll;
        public bool Passive;
        public bool Removable;

        public ArrayList _ParamsPhase2 = new ArrayList();
        public ArrayList _ParamsPhase3 = new ArrayList();
        public ArrayList _ParamsPhase4 = new ArrayList();
        public ArrayList _AvailableParams = new ArrayList();
        public ArrayList _FunctionsGroups = new ArrayList();

        public int NumberParamsPhase2
        {
            get { return _ParamsPhase2.Count; }
        }

        public int NumberParamsPhase3
        {
            get { return _ParamsPhase3.Count; }
        }

        public int NumberParamsPhase4
        {
            get { return _ParamsPhase4.Count; }
        }

        public int NumberAvailableParams
        {
            get { return _AvailableParams.Count; }
        }

        public int NbrOfFunctionGroups
        {
            get { return _FunctionsGroups.Count; }
        }
    }
}
