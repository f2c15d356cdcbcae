/*
 * Finds visual elements whose description tree holds type nodes tagged with the CreateArrayInfo
 * attribute, and lets an array-info updater from APEnvironment check and rewrite their array
 * variable info when its wrong-borders test says so. AllRelevantElems flattens the object's
 * element list and walks each element's type-node tree depth first, pairing the element with every
 * tagged node it finds. IsToUpdate stops at the first element the updater flags, while Update
 * repairs every flagged element and records an Information message for it. The class keeps no
 * state of its own, so the start, end and profile hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    class HistogramWrongArrayDimensionUpdater : IOneTimeProfileSwitchUpdater
    {
        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        public void Update(IVisualObject vo)
        {
            // A null updater is only asserted here, whereas IsToUpdate returns false when no
            // updater can be created.
            var updater = APEnvironment.TryCreateArrayInfoUpdater();
            Debug.Assert(updater != null, "updater != null");

            // An element appears once per tagged type node, so an element with three tagged nodes
            // is checked up to three times and gets a message each time the check passes.
            foreach (var tuple in AllRelevantElems(vo))
            {
                var provider = tuple.Item1 as IVisualElemMemberProvider;
                if (provider != null && updater.IsToUpdateForWrongBorders(provider, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid))
                {
                    updater.UpdateArrayVarInfo(provider, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
                    AddMessageForElement(tuple.Item1, vo, Strings.AutomaticallyFixedWrongArrayUpperBorder);
                }
            }
        }

        private void AddMessageForElement(IVisualElem elem, IVisualObject vo, string msgText)
        {
            var sourcePosition = APEnvironment.CreateVisualSourcePosition();
            // The element number is the IVisualElem6 Id narrowed to short, so the element must
            // implement IVisualElem6 or this cast throws InvalidCastException.
            sourcePosition.SetElementNumber((short)((IVisualElem6)elem).Id);

            var msg = new VisualElementRepositoryMessage(msgText, ElreVia.Core.Messages.Severity.Information,
                vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, sourcePosition.Position, 0, 0);
            // One Information message per repaired element goes into the shared message storage
            // under the repository message category.
            APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");

            var updater = APEnvironment.TryCreateArrayInfoUpdater();
            if (updater == null)
            {
                return false;
            }

            foreach (var tuple in AllRelevantElems(vo))
            {
                var provider = tuple.Item1 as IVisualElemMemberProvider;
                if (provider != null && updater.IsToUpdateForWrongBorders(provider, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid))
                {
                    return true;
                }
            }

            return false;
        }

        public int Ordinal
        {
            // Fixed ordering value for this updater; the GUID updater alongside it uses 100.
            get { return 1000; }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
        } 
        

        private IEnumerable<Tuple<IVisualElem, ITypeNode>> AllRelevantElems(IVisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");

            var flatList = APEnvironment.CreateFlatVisualElementWrapper();
            flatList.Initialize(vo.VisualElemList);
            foreach (IVisualElem elem in flatList)
            {
                foreach (var tn in FindTypeNodesByAttribute(elem, "CreateArrayInfo"))
                {
                    yield return new Tuple<IVisualElem, ITypeNode>(elem, tn);
                }
            }
        }

        // alle TNs, bei denen das gewünschte Attribut gesetzt ist
        private static IEnumerable<ITypeNode> FindTypeNodesByAttribute(IVisualElem elem, string stAttr)
        {
            Debug.Assert(elem != null, "elem != null");

            // An element without a description tree yields no type nodes and so is never treated
            // as relevant.
            if (elem.DescriptionTree != null)
            {
                foreach (var tn in elem.DescriptionTree.TypeNodes)
                {
                    foreach (var item in FindTypeNodesByAttribute(tn, stAttr))
                    {
                        yield return item;
                    }
                }
            }
        }

        // alle TNs, bei denen das gewünschte Attribut gesetzt ist
        private static IEnumerable<ITypeNode> FindTypeNodesByAttribute(ITypeNode tn, string stAttr)
        {
            Debug.Assert(tn != null, "tn != null");
            Debug.Assert(stAttr != null, "stAttr != null");

            // Pre-order: a tagged node is yielded before its tagged descendants, and a tagged
            // parent does not stop the search into its children.
            if (tn.Attributes.HasAttribute(stAttr))
            {
                yield return tn;
            }

            foreach (ITypeNode tnSub in tn)
            {
                foreach (var item in FindTypeNodesByAttribute(tnSub, stAttr))
                {
                    yield return item;
                }
            }
        }
    }
}
