/*
 * Top level of the template tree: a product type with its list of per-firmware-version entries.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectTemplates
{
    public interface IProjectTemplateWrapper
    {
        string ProductType { get; set; }
        List<IProjectVersionWrapper> ProjectVersions { get; set; }
    }
}
