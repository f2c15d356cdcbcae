/*
 * Provides a placeholder list-member node for a visual element that cannot be compared. It shows
 * the element's name with one hint child. The hint text depends on whether a visual profile is
 * active, and the hint never matches any node. VirtualIndex is just a number the caller sets and
 * reads back.
 */
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Represents a tree node for visual elements which are not available.
    /// </summary>
    internal sealed class VisualElemNotAvailableDiffNode : IconStringDiffNode, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Holds whatever the caller sets; it starts at 0.
        /// </summary>
        private Int32 _dummyVirtIndex;

        internal VisualElemNotAvailableDiffNode(IDiffGenericContentProviderBase provider, IVisualElem visualElem)
            : base(provider, visualElem.ElementName, null)
        {
            AddChild(new NotInstalledHintNode(provider));
        }

        public Int32 VirtualIndex
        {
            get { return _dummyVirtIndex; }
            set { _dummyVirtIndex = value; }
        }
    }

    internal sealed class NotInstalledHintNode : IconStringDiffNode
    {
        /// <summary>
        /// Chooses the not-installed message when a profile is active, otherwise the no-profile
        /// message.
        /// </summary>
        internal NotInstalledHintNode(IDiffGenericContentProviderBase provider)
            : base(provider, Common.VisualProfileManager.ActiveProfile != null ? Strings.Diff_CannotCompareNotInstalled : Strings.Diff_CannotCompareWithoutVisuProfile, null)
        { }

        public override Boolean EqualsFlat(IDiffGenericNode other_)
        {
            return false;
        }
    }
}
