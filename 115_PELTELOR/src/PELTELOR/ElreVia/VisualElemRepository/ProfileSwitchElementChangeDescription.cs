// An update of a profile switch that an
// element type of a library announces for the visualizations using it.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{61f8b2c4-0d37-4a9e-b5c1-2e4a7f9d0c86}")]
    public class ProfileSwitchElementChangeDescription : ProfileSwitchChangeDescriptionBase
    {
        [DefaultSerialization("ElementType")]
        private string _stElementType;

        // Do not remove! (necessary for serialization)
        public ProfileSwitchElementChangeDescription()
        {
        }

        public ProfileSwitchElementChangeDescription(string stElementType, string stUpdateName, string stLibraryTitle, string stLibraryCompany, Version changeVersion)
            : base(stUpdateName, stLibraryTitle, stLibraryCompany, changeVersion, false)
        {
            _stElementType = stElementType;
        }

        public string ElementType { get { return _stElementType; } }

        /// <summary>Runs the update on a visualization that uses the element type (nested elements too).</summary>
        public override void Execute(ProfileSwitchUpdateInformation updateInfo, IObject obj, bool bToNewer)
        {
            var visu = obj as IVisualObject;
            if (visu != null)
            {
                IFlatVisualElementList elements = APEnvironment.CreateFlatVisualElementWrapper();
                elements.Initialize(visu.VisualElemList);
                if (!elements.Cast<IVisualElem>().Any(e => string.Equals(e.TypeName, _stElementType, StringComparison.OrdinalIgnoreCase)))
                    return;
            }
            base.Execute(updateInfo, obj, bToNewer);
        }
    }
}
