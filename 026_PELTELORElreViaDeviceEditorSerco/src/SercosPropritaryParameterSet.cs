using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosPropritaryParameterSet
    {
        public static byte[] ConvertStringToArray(string stValue, int ulSize)
        {
            throw new NotImplementedException();
        }

        public static string ConvertArrayToString(byte[] bValues)
        {
            throw new NotImplementedException();
        }

        public static string ConvertArrayToString(byte[] arrBytesForSafetyConfigParam, object hex)
        {
            throw new NotImplementedException();
        }

        public SercosPropritaryParameterSet()
        {
        }
        public uint uiPhase { get; set; }

        public bool bIsProcedureCommand { get; set; }

        public uint uiEIDNOffset { get; set; }

        public string stEIDNList { get; set; }

        public string GetDefault { get; set; }

        public uint uiByteLength { get; set; }

        public EIDN EIDN { get; set; }

        public IList<SercosParameter> Parameters { get; set; }

        public bool bVisible { get; set; }

        public bool bEditable { get; set; }

        public byte[] byDefData { get; set; }

        public byte[] byConfigData { get; set; }
    }
}
