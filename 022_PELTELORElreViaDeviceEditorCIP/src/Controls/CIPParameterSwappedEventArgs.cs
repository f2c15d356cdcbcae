/*
 * Event data for an exchange of two assembly parameters, holding both positions;
 * AssemblyControl.SwapParameter raises it after swapping the list entries and the model nodes.
 * With the parameterless constructor, both indices stay zero until set.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public class CIPParameterSwappedEventArgs : EventArgs
    {
        private int _index1;
        private int _index2;

        public CIPParameterSwappedEventArgs()
        {
        }

        public CIPParameterSwappedEventArgs(int index1, int index2)
            :this()
        {
            this._index1 = index1;
            this._index2 = index2;
        }

        public int Index1
        {
            get { return _index1; }
            set { _index1 = value; }
        }

        public int Index2
        {
            get { return _index2; }
            set { _index2 = value; }
        }
    }
}
