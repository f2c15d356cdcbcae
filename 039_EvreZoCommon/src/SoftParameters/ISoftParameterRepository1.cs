/*
 * Extends the repository with a DriveCustomizationChanged event, creation of a default
 * application, and adding a list of soft menus under one parent in a single call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameterRepository1 : ISoftParameterRepository
    {
        event EventHandler DriveCustomizationChanged;

        void CreateDefaultApplication();

        void AddSoftMenuRange(ISoftMenu parentMenu, System.Collections.Generic.List<ISoftMenu> softMenusToAdd);
    }
}
