// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryProfile
    {
        public RepositoryProfile(VisualizationProfile profile, RepositoryContent result)
        {
        }
        public RepositoryContent Content { get; set; }

        public VisualizationProfile Profile { get; set; }

        public VisualizationProfile _Profile { get; set; }

        public object _Content { get; set; }

        public RepositoryProfile Duplicate()
        {
            throw new NotImplementedException();
        }
    }
}
