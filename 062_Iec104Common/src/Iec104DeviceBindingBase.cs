/*
 * Declares the two binding contracts that the verifiers read: a mapping binding with object kind,
 * address, size, range, access name and variable type, and a data-link binding with timeouts T1,
 * T2 and T3.
 */
using System;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.DeviceObject;

namespace Iec104.Common
{
    public interface IIec104MappingBinding: IDeviceBinding,IDeviceIndexed, CodeBase.Mappings.IMapRangeable
    {
        int ObjectType { get; }

        int ObjectAddress { get; }

        int Size { get; }

        string Range { get; }

        string AccessName { get; }

        string MappingVariableType { get; }
    }

    public interface IIec104DataLinkBinding : IDeviceBinding
    {
        int TimeOutT1 { get; }

        int TimeOutT2 { get; }
        int TimeOutT3 { get; }
    }
}
