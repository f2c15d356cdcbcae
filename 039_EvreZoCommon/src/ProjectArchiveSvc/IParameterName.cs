/*
 * Declares metadata for drive parameters keyed by PNO, a long tag. It also declares a collection
 * of IParameterNameInfo1 entries with lookup by tag and bulk add.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IParameterNameInfo
    {
        long PNO { get; set; }
        string Name { get; set; }
        /// <summary>
        /// EnumValues is a typed list of strings, while Enums is an untyped object; both are
        /// read-only here.
        /// </summary>
        List<string> EnumValues { get; }
        string Units { get; set; }
        string Type { get; set; }
        object Enums { get; }
    }

    [ReleasedInterface]
    public interface IParameterNameInfo1 : IParameterNameInfo
    {
        bool ValidTag { get; set; }
    }

    [ReleasedInterface]
    public interface IParameterNameInfoCollection
    {
        List<IParameterNameInfo1> ParameterList { get; }
        IParameterNameInfo1 GetParameter(long tag);
        void AddParameters(List<IParameterNameInfo1> parameters);
    }
}
