/*
 * Detects and repairs visual objects whose language-model GUIDs clash or whose elements name the
 * wrong owning object. StartCheckForUpdate loads every IVisualObject5 in the project and groups
 * object GUIDs by their VisuInputsFBGuid. IsToUpdate consults that map and EndCheckForUpdate drops
 * it, so the check for GUIDs shared between objects only runs between those two calls. IsToUpdate
 * also reports duplicate element-specific GUIDs within one object and elements owned by another
 * object. Update calls Update on the object's GUID info, then resets ownership and element GUIDs
 * on every element and direct sub-element.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class InconsistentGuidsProfileSwitchUpdater : IOneTimeProfileSwitchUpdater
    {
        /// <summary>
        /// Maps each VisuInputsFBGuid to the GUIDs of all objects using it; null outside the
        /// StartCheckForUpdate/EndCheckForUpdate window.
        /// </summary>
        private Dictionary<Guid, List<Guid>> _dictInputsGuid2ObjGuids;

        public void StartCheckForUpdate(int projectHandle)
        {
            _dictInputsGuid2ObjGuids = new Dictionary<Guid, List<Guid>>();
            foreach (var guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                // The type is tested on the meta-object stub first, so only visual objects get
                // loaded for reading.
                if (typeof(IVisualObject5).IsAssignableFrom(
                    APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ObjectType))
                {
                    var vo5 = (IVisualObject5)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object;

                    List<Guid> list;
                    if (!_dictInputsGuid2ObjGuids.TryGetValue(vo5.LanguageModelGuidInfo.VisuInputsFBGuid, out list))
                    {
                        list = new List<Guid>();
                        _dictInputsGuid2ObjGuids.Add(vo5.LanguageModelGuidInfo.VisuInputsFBGuid, list);
                    }

                    // Example: objects X and Y that both have FB GUID A give A -> [X, Y].
                    list.Add(guid);
                }
            }
        }

        public void Update(IVisualObject vo)
        {
            var vo5 = vo as IVisualObject5;
            System.Diagnostics.Debug.Assert(vo5 != null, "vo5 != null");

            vo5.LanguageModelGuidInfo.Update();

            // Nested and sub elements are visited too, matching what IsToUpdate checks.
            var flatList = APEnvironment.CreateFlatVisualElementWrapper();
            flatList.Initialize(vo.VisualElemList);
            foreach (IVisualElem flatElem in flatList)
            foreach (IVisualElem elem in AllVisuElements(flatElem))
            {
                // Ownership is set to this object's GUID, the value IsToUpdate compares against.
                elem.OwningObjectGuid = vo.MetaObject.ObjectGuid;

                var elem4 = elem as IVisualElem4;
                if (elem4 != null)
                {
                    elem4.UpdateElementSpecificLanguageModelGuids();
                }
            }
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            var vo5 = vo as IVisualObject5;

            List<Guid> guids;
            if (vo5 != null &&
                _dictInputsGuid2ObjGuids != null &&
                _dictInputsGuid2ObjGuids.TryGetValue(vo5.LanguageModelGuidInfo.VisuInputsFBGuid, out guids))
            {
                // The list also holds this object's own GUID, so any other entry means a second
                // object shares the FB GUID; with A -> [X, Y], both X and Y report true.
                foreach (var g in guids)
                {
                    if (g != vo.MetaObject.ObjectGuid)
                    {
                        return true;
                    }
                }
            }

            // Element-specific GUIDs are collected across the flattened elements of this object,
            // and seeing one twice means a duplicate; sub-elements take part only in the owner
            // check below.
            var allGuids = new HashSet<Guid>();

            if (vo.VisualElemList != null)
            {
                var flatList = APEnvironment.CreateFlatVisualElementWrapper();
                flatList.Initialize(vo.VisualElemList);
                foreach (IVisualElem elem in flatList)
                {
                    var elem4 = elem as IVisualElem4;
                    if (elem4 != null)
                    {
                        foreach (var guid in elem4.GetElementSpecificLanguageModelGuids())
                        {
                            if (allGuids.Contains(guid))
                            {
                                return true;
                            }

                            allGuids.Add(guid);
                        }
                    }

                    // Each element and its direct sub-elements must name this object as owner.
                    foreach (var e in AllVisuElements(elem))
                    {
                        if (e.OwningObjectGuid != vo.MetaObject.ObjectGuid)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private IEnumerable<IVisualElem> AllVisuElements(IVisualElem elem)
        {
            System.Diagnostics.Debug.Assert(elem != null, "elem != null");

            // The element itself comes first, then only one level of sub-elements from
            // IVisualElem8; deeper nesting is not followed, and a null list yields just the
            // element.
            yield return elem;

            var elem8 = elem as IVisualElem8;
            if (elem8 != null)
            {
                var list = elem8.GetSubElements();
                if (list != null)
                {
                    foreach (IVisualElem e in list)
                    {
                        yield return e;
                    }
                }
            }
        }

        public void EndCheckForUpdate()
        {
            // Clearing the map also turns off the cross-object check in IsToUpdate until the next
            // StartCheckForUpdate.
            _dictInputsGuid2ObjGuids = null;
        }

        public int Ordinal
        {
            get { return 100; }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
        }
    }
}
