/*
 * Declares a factory that creates an IProjectTemplateService.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectTemplates
{
    public interface IProjectTemplateSvcFactory
    {
        IProjectTemplateService CreateProjectTemplateService();
    }
}
