using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Trace;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Trend;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Hands out the creator of a visual element by the element's IEC type name, or for an element
    /// (its type, filled from it). The trace elements have creators of their own, and so have the
    /// trend's selector and legend elements, told by the interface their installed element
    /// implements; every other installed element type gets the common creator, which sets the
    /// position, the input actions and the complex inputs.
    /// </summary>
    [TypeGuid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}")]
    public class VisualElemCreatorFactory : IVisualElemCreatorFactory
    {
        public IVisualElemCreator CreateInstance(object elementOrTypeName)
        {
            GenericVisualElem elem = elementOrTypeName as GenericVisualElem;
            if (elem == null)
                return CreateInstance((string)elementOrTypeName);
            IVisualElemCreator creator = CreateInstance(elem.TypeName);
            ((ICreatorFillingFromElement)creator).Fill(elem);
            return creator;
        }

        private static IVisualElemCreator CreateInstance(string stTypeName)
        {
            switch (stTypeName)
            {
                case TraceCreator.TYPE_NAME:
                    return new TraceCreator();
                case RuntimeTraceCreator.TYPE_NAME:
                    return new RuntimeTraceCreator();
            }
            IVisualElementIdentification7 installed = APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName) as IVisualElementIdentification7;
            if (installed != null && installed.IsInterfaceImplemented(DateRangeSelectorCreator.INTERFACE))
                return new DateRangeSelectorCreator(stTypeName);
            if (installed != null && installed.IsInterfaceImplemented(TimeSelectorCreator.INTERFACE))
                return new TimeSelectorCreator(stTypeName);
            if (installed != null && installed.IsInterfaceImplemented(LegendDisplayerCreator.INTERFACE))
                return new LegendDisplayerCreator(stTypeName);
            return new ElementCreator(stTypeName);
        }
    }
}
