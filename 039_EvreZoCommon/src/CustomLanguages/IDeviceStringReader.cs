/*
 * Reads per-language string collections from device XML supplied by an IDeviceXmlProvider, and
 * reports the device XML version.
 */
using System;
using System.Collections.Generic;

namespace EvreZo.Common.CustomLanguages
{
    public interface IDeviceStringReader
    {
        Version DeviceXmlVersion { get; }

        IEnumerable<ILanguageStringCollection> GetStringsFromDeviceXml(IDeviceXmlProvider deviceXmlProvider);
    }
}
