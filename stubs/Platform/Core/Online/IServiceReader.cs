// Stand-in for the platform's service reader: the reply of a service, its header and its tags.
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IServiceReader : IServiceTagEnumerator, IDisposable
    {
        IServiceHeader Header { get; }

        TargetByteOrder ByteOrder { get; set; }

        IServiceTagEnumerator GetEnumerator();

        byte[] GetContent();

        void Close();
    }
}
