/*
 * Declares parameter reads and writes on a drive that is addressed by IPAddress on every call,
 * with each parameter keyed by a long tag. Later versions add richer result objects, bulk calls
 * over a tag list that return collections with per-tag lookup, and enum text in English. Each
 * numbered interface inherits all earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IDriveParameterService
    {
        List<string> GetEnumParameterValues(IPAddress ipaddress, long tag);
        Dictionary<long, string> GetAllParameterNames(IPAddress ipaddress);
        string GetParameterName(IPAddress ipaddress, long tag);
        object GetParameterValue(IPAddress ipaddress, long tag);
        /// <summary>
        /// The value is passed in as a string whatever the parameter's type, while
        /// GetParameterValue returns object, so reads and writes differ in type.
        /// </summary>
        void SetParameterValue(IPAddress ipaddress, long tag, string value);
    }

    [ReleasedInterface]
    public interface IDriveParameterService1 : IDriveParameterService
    {
        IParameterNameInfo GetParameterNameInfo(IPAddress ipaddress, long tag);
        IParameterValueInfo GetParameterValueInfo(IPAddress ipaddress, long tag);
        XmlDocument GetDriveMenus(IPAddress ipaddress);
    }

    [ReleasedInterface]
    public interface IDriveParameterService2 : IDriveParameterService, IDriveParameterService1
    {
        /// <summary>
        /// Returns IParameterValueInfo1, which adds ValidTag on top of IParameterValueInfo's PNO,
        /// Value, Units and timestamps.
        /// </summary>
        IParameterValueInfo1 GetParameterValueInfoWithTimeStamp(IPAddress ipaddress, long tag);
        IParameterNameInfoCollection GetAllParameters(IPAddress ipaddress);
        IParameterNameInfoCollection GetParameterNameInfos(IPAddress ipaddress, List<long> tagList);
        IParameterValueInfoCollection GetParameterValueInfos(IPAddress ipaddress, List<long> tagList); 
        IParameterValueInfoCollection GetParameterValueInfosWithTimeStamp(IPAddress ipaddress, List<long> tagList);
    }

    [ReleasedInterface]
    public interface IDriveParameterService3: IDriveParameterService, IDriveParameterService1, IDriveParameterService2
    {
        IParameterValueInfo GetEnumParameterValueInfoInEnglish(IPAddress ipaddress, long tag);
        IParameterValueInfo1 GetEnmParameterValueInfoInEnglishWithTimeStamp(IPAddress ipaddress, long tag);
        object GetEnumParameterValueInEnglish(IPAddress ipaddress, long tag);
        /// <summary>
        /// The timestamp comes back through the out parameter, which the implementation must assign
        /// before returning.
        /// </summary>
        object GetEnumParameterValueInEnglishWithTimeStamp(IPAddress ipaddress, long tag, out TimeSpan timeStamp);
    }
}
