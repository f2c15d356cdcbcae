// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface IGeneratorFactory
    {
        Guid[] DependsOn { get; }

        Guid Guid { get; }

        string DisplayName { get; }

        string DisplayDescription { get; }

        IGenerator Create();

        IGeneratorSettingsEditor CreateSettingsEditor();

        IGeneratorSettings CreateDefaultSettings();
    }
}
