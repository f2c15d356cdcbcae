// The common part of the one-time updaters
// that a profile switch runs over the visualizations of a project. The element-specific fixes of
// most updaters derived from it are described nowhere in the repository and are not written: they
// find nothing to update (see README).
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal abstract class ProfileSwitchUpdaterBase : IOneTimeProfileSwitchUpdater
    {
        protected VisualizationProfile OldProfile { get; private set; }

        protected VisualizationProfile NewProfile { get; private set; }

        protected int ProjectHandle { get; private set; }

        public virtual void StartCheckForUpdate(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public virtual void EndCheckForUpdate()
        {
            ProjectHandle = -1;
        }

        public virtual bool IsToUpdate(IVisualObject vo)
        {
            return false;
        }

        public virtual void Update(IVisualObject vo)
        {
        }

        public abstract int Ordinal { get; }

        /// <summary>Whether the new profile holds the element type stTo but not stFrom, and the visualization (nested elements too) stFrom.</summary>
        protected bool IsToReplace(IVisualObject vo, string stFrom, string stTo)
        {
            var types = NewProfile.RepositoryProfile.Content.Elements.Select(e => e.TypeName).ToList();
            if (!types.Contains(stTo, StringComparer.OrdinalIgnoreCase) || types.Contains(stFrom, StringComparer.OrdinalIgnoreCase))
                return false;
            IFlatVisualElementList elements = APEnvironment.CreateFlatVisualElementWrapper();
            elements.Initialize(vo.VisualElemList);
            return elements.Any(e => string.Equals(e.TypeName, stFrom, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Replaces the elements of the visualization through the element converter.</summary>
        protected static void Replace(IElementConverter converter, IVisualObject vo)
        {
            IUndoableAction action = converter.ReplaceElements(vo.MetaObject, vo.VisualElemList);
            if (action != null)
                action.Redo();
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
            OldProfile = oldProfile;
            NewProfile = newProfile;
        }
    }
}
