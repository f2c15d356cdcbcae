using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Trace;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Hands out the creator of a visual element by the element's IEC type name. The trace
    /// elements have creators of their own; every other installed element type gets the common
    /// creator, which sets the position and the input actions.
    /// </summary>
    [TypeGuid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}")]
    public class VisualElemCreatorFactory : IVisualElemCreatorFactory
    {
        public IVisualElemCreator CreateInstance(object stElementTypeName)
        {
            string stTypeName = (string)stElementTypeName;
            switch (stTypeName)
            {
                case TraceCreator.TYPE_NAME:
                    return new TraceCreator();
                case RuntimeTraceCreator.TYPE_NAME:
                    return new RuntimeTraceCreator();
                default:
                    return new ElementCreator(stTypeName);
            }
        }
    }
}
