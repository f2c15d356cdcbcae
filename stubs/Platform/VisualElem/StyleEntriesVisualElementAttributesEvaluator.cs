// Stand-in for the visualization styles plug-in's evaluator of an element type's style entry
// attributes (which members a new element takes from the style's colors and fonts). The stand-in
// has no styles installed (see Core.StyleUtilities), so an element type gets no initializations
// from a style and keeps its own defaults.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{08c77af1-81ae-481c-a350-839d6b136966}")]
    public class StyleEntriesVisualElementAttributesEvaluator : IStyleEntriesVisualElementAttributesEvaluator
    {
        public void Intialize(object typeName)
        {
        }

        public List<IInitializationFromStyle> GetStyleInitializations()
        {
            return new List<IInitializationFromStyle>();
        }
    }
}
