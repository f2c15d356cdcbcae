/*
 * Event data with one parameter index, raised by AssemblyControl when a parameter is added,
 * removed or edited; the parameterless constructor leaves the index at zero.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public class CIPParameterChangedEventArgs : EventArgs
    {
        private int _index;

        public CIPParameterChangedEventArgs()
        {
        }

        public CIPParameterChangedEventArgs(int index)
            : this()
        {
            this._index = index;
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
    }
}
