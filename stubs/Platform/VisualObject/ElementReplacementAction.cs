// Stand-in for the visual object plug-in's element replacement action (not in this repo): swaps
// elements of a visualization for their replacements, found by their identification, at the top
// of the element list or nested in a group, and swaps them back on undo. It works on the
// visualization it was given where that is held for modification (as in a profile switch), else
// it takes the object for modification itself.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{84889670-b24e-47e5-abf6-76af2afeda47}")]
    public class ElementReplacementAction : IElementReplacementAction
    {
        IMetaObject _moVisu;
        List<IVisualElem> _toDelete;
        List<IVisualElem> _toInsert;

        public void Initialize(IMetaObject moVisu, List<IVisualElem> lstElemToDelete, List<IVisualElem> lstElemToInsert)
        {
            _moVisu = moVisu;
            _toDelete = lstElemToDelete;
            _toInsert = lstElemToInsert;
        }

        public int CountReplacements
        {
            get { return _toInsert.Count; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            Replace(_toInsert);
            return null;
        }

        public object Undo()
        {
            Replace(_toDelete);
            return null;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        /// <summary>Puts each of these elements in the place of the element with its identification.</summary>
        void Replace(List<IVisualElem> replacements)
        {
            bool bTake = !SystemInstances.ObjectMgr.IsObjectToModify(_moVisu);
            IMetaObject mo = bTake ? SystemInstances.ObjectMgr.GetObjectToModify(_moVisu.ProjectHandle, _moVisu.ObjectGuid) : _moVisu;
            try
            {
                IVisualElemList list = ((IVisualObject)mo.Object).VisualElemList;
                foreach (IVisualElem replacement in replacements)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].Identification == replacement.Identification)
                            list[i] = replacement;
                        else
                            ReplaceNested(list[i], replacement);
                    }
                }
            }
            finally
            {
                if (bTake)
                    SystemInstances.ObjectMgr.SetObject(mo, true, null);
            }
        }

        static void ReplaceNested(IVisualElem elem, IVisualElem replacement)
        {
            IVisualElem5 group = elem as IVisualElem5;
            IVisualElem[] nested = group != null ? group.NestedElements : null;
            if (nested == null)
                return;
            for (int i = 0; i < nested.Length; i++)
            {
                if (nested[i].Identification == replacement.Identification)
                    nested[i] = replacement;
                else
                    ReplaceNested(nested[i], replacement);
            }
            group.NestedElements = nested;
        }
    }
}
