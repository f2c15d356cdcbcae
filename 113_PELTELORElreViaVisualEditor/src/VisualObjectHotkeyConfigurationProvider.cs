/*
 * Gives hotkey editors access to a visual object's hotkey configuration and to its visual
 * elements. One instance serves both interfaces, because ElementProvider returns the instance
 * itself. Element lookups flatten the object's element list through a FlatVisualElemList component
 * created anew on each call, then scan it in order. Every method throws ArgumentException when the
 * object is not of the visual object type it needs.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Adapter for visual object hotkey editors to the IHotkeysConfigurationProvider interface.
    /// </summary>
    class VisualObjectHotkeyConfigurationProvider : IHotkeysConfigurationProvider, IVisualElementForHotkeysProvider
    {
        #region IHotkeysConfigurationProvider Members

        /// <summary>
        /// Requires IVisualObject4, a narrower type than the IVisualObject the element methods
        /// accept, so an object may pass those methods and still fail here.
        /// </summary>
        public PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration GetHotkeysConfiguration(PELTELOR.ElreVia.Core.Objects.IObject obj)
        {
            IVisualObject4 visObj4 = obj as IVisualObject4;
            if (visObj4 == null)
            {
                throw new ArgumentException("Wrong object type in VisualObjectHotkeyConfigurationProvider");
            }
            return visObj4.Hotkeys;
        }

        public PELTELOR.ElreVia.VisualObject.IVisualElementForHotkeysProvider ElementProvider
        {
            get { return this; }
        }
        #endregion

        #region IVisualElementForHotkeysProvider Members
        public PELTELOR.ElreVia.VisualElem.IVisualElem GetElementById(IObject obj, int nElementId)
        {
            IVisualObject visObj = obj as IVisualObject;
            if (visObj == null)
            {
                throw new ArgumentException("Wrong object type in VisualObjectHotkeyConfigurationProvider");
            }

            // A new flattened view is built on each call, so results reflect the element list at
            // call time and nothing is cached between calls.
            IFlatVisualElementList flatList =
                (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatList.Initialize(visObj.VisualElemList);
            foreach (IVisualElem elem in flatList)
            {
                // Only elements implementing IVisualElem6 are compared by Id; all others are
                // passed over. The first match in flat-list order wins, and null means no element
                // has that Id.
                if (elem is IVisualElem6 && ((IVisualElem6)elem).Id == nElementId)
                {
                    return elem;
                }
            }
            return null;
        }

        public ICollection<IVisualElem> GetAllElements(PELTELOR.ElreVia.Core.Objects.IObject obj)
        {
            IVisualObject visObj = obj as IVisualObject;
            if (visObj == null)
            {
                throw new ArgumentException("Wrong object type in VisualObjectHotkeyConfigurationProvider");
            }

            IFlatVisualElementList flatList =
                (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatList.Initialize(visObj.VisualElemList);
            // Copies the elements into a new list, so the caller gets a plain collection that does
            // not depend on the flattened view.
            List<IVisualElem> lstElems = new List<IVisualElem>();
            foreach (IVisualElem elem in flatList)
            {
                lstElems.Add(elem);
            }
            return lstElems;
        }
        #endregion
    }
}
