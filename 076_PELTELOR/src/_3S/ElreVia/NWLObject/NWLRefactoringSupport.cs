/*
 * Supplies extra cross-reference nodes for parameter names on graphical boxes whose pins are not
 * connected. Two public entry points turn a name or a regex into a string predicate and share one
 * private search. The search walks every object of the primary project, visits the networks of any
 * object exposing an INWLImplementationObject through an "Implementation" property, and creates a
 * declaration node for each unconnected input or output pin whose name matches and is a variable
 * of the box type's signature. Nothing is returned unless occurrence and match type both include
 * Declaration and the search type includes All or InActiveConfiguration.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{CE2B6CB2-0271-4982-A4E6-47A4DABF572B}")]
    class NWLRefactoringSupport : IAdditionalCrossReferenceProvider
    {
        public NWLRefactoringSupport()
        {
        }

        private IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Predicate<string> matcher, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
        {
            LList<ICrossReferenceNode> lNodes = new LList<ICrossReferenceNode>();

            // Without a primary project the result is an empty list.
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
            {
                return lNodes;
            }

            if (!occurence.HasFlag(CrossRefOccurence.Declaration))
            {
                return lNodes;
            }

            if (!matchType.HasFlag(CrossReferenceMatchType.Declaration))
            {
                return lNodes;
            }

            if (searchType.HasFlag(CrossRefSearchType.All) || searchType.HasFlag(CrossRefSearchType.InActiveConfiguration))
            {
                Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(proj.Handle);
                Guid guidCurrentAppl = Guid.Empty;
                foreach (Guid guid in guids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, guid);
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        // take the last application in the internal list of all appls (usually sorted by name) 
                        // in order to be in sync with logic in function GetAllDeclarations. 
                        // Sorting doesn't workd here because the name of NWLImplementationObject returns an empty string at this point in time.
                        // That's why we have to take the last one.
                        guidCurrentAppl = guid;
                    }
                    // Each object is paired with the application seen most recently before it in
                    // the list; objects listed before any application get Guid.Empty.
                    CreateCrossRefNode(matcher, lNodes, proj, guidCurrentAppl, guid, guidObject, mos, searchType);
                }
            }

            return lNodes;
        }

        private static void CreateCrossRefNode(Predicate<string> matcher, LList<ICrossReferenceNode> nodes, IProject proj, Guid guidApp, Guid guid, Guid guidObject, IMetaObjectStub mos, CrossRefSearchType searchType)
        {
            // The property is first checked on the stub's type and then read by reflection from
            // the loaded object's own type.
            if (mos.ObjectType.GetProperty("Implementation") != null)
            {
                IMetaObject iMeta = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, guid);

                PropertyInfo pi = iMeta.Object.GetType().GetProperty("Implementation");
                INWLImplementationObject impl = null;
                if (pi != null)
                {
                    impl = pi.GetValue(iMeta.Object, null) as INWLImplementationObject;
                    if (impl != null)
                    {
                        // Collects boxes that Common.OperatorLikeCall does not classify as
                        // operator-like calls.
                        CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
                            {
                                IBoxTreeBox box = item as IBoxTreeBox;
                                if (box != null && !Common.OperatorLikeCall(box))
                                {
                                    return true;
                                }
                                return false;
                            });

                        foreach (INetwork network in impl.NetworkList)
                        {
                            // Only INetwork4 networks accept the visitor; other networks are
                            // skipped.
                            if (network is INetwork4)
                            {
                                ((INetwork4)network).Accept(visitor);
                                foreach (INWLItem item in visitor.Result)
                                {
                                    if (item is IBoxTreeBox)
                                    {
                                        IBoxTreeBox box = item as IBoxTreeBox;
                                        bool empty = false;
                                        string text = string.Empty;

                                        for (int j = 0; j < box.InputParams.Names.Count(); j++)
                                        {
                                            text = box.InputParams.Names[j];
                                            // An input counts as unconnected only when its item is
                                            // an operand with an empty expression; a null item or
                                            // any other kind of item counts as connected.
                                            empty = (box.InputItemList[j] != null && box.InputItemList[j] is IBoxTreeOperand && String.IsNullOrEmpty((box.InputItemList[j] as IBoxTreeOperand).Operand.OperandExpr));
                                            if (matcher(text) && empty)
                                            {
                                                // The box type is resolved to signatures in the
                                                // scope of this object, and the first signature must
                                                // declare an input of the same name, compared
                                                // case-insensitively.
                                                ISignature[] sigs = APEnvironment.LanguageModelMgr.FindSignaturesByName(proj.Handle, guid, box.BoxType);
                                                if (sigs != null && sigs.Length > 0)
                                                {
                                                    ISignature sig = sigs.FirstOrDefault();
                                                    var v = sig.AllInputs.FirstOrDefault(p => p.OrgName.Equals(text, StringComparison.InvariantCultureIgnoreCase));
                                                    if (v != null)
                                                    {
                                                        // The position points at the box item with the
                                                        // length of the parameter name, and inputs are
                                                        // recorded with AccessFlag.Declaration.
                                                        ISourcePosition sp = APEnvironment.CrossReferenceService.CreateSourcePosition(proj.Handle, guid, item.Id, null, (short)text.Length);
                                                        IAccessInfo2 ai = APEnvironment.CrossReferenceService.CreateAccessInfo(sp, AccessFlag.Declaration, guidApp, guid) as IAccessInfo2;
                                                        nodes.Add(APEnvironment.CrossReferenceService.CreateNode(text, ai, v, sig, CrossRefSearchType.InActiveConfiguration, CrossRefOccurence.Declaration, CrossReferenceMatchType.Declaration));
                                                    }
                                                }
                                            }

                                        }

                                        for (int j = 0; j < box.OutputParams.Names.Count(); j++)
                                        {
                                            text = box.OutputParams.Names[j];
                                            // An output index beyond the outputs list counts as
                                            // connected.
                                            empty = (j < box.Outputs.List.Length && box.Outputs.List[j] != null && box.Outputs.List[j] != null && String.IsNullOrEmpty(box.Outputs.List[j].OperandExpr));
                                            if (matcher(text) && empty)
                                            {
                                                ISignature[] sigs = APEnvironment.LanguageModelMgr.FindSignaturesByName(proj.Handle, guid, box.BoxType);
                                                if (sigs != null && sigs.Length > 0)
                                                {
                                                    ISignature sig = sigs.FirstOrDefault();
                                                    var v = sig.AllOutputs.FirstOrDefault(p => p.OrgName.Equals(text, StringComparison.InvariantCultureIgnoreCase));
                                                    if (v != null)
                                                    {
                                                        ISourcePosition sp = APEnvironment.CrossReferenceService.CreateSourcePosition(proj.Handle, guid, item.Id, null, (short)text.Length);
                                                        // Outputs are recorded with AccessFlag.Write, unlike
                                                        // inputs.
                                                        IAccessInfo2 ai = APEnvironment.CrossReferenceService.CreateAccessInfo(sp, AccessFlag.Write, guidApp, guid) as IAccessInfo2;
                                                        nodes.Add(APEnvironment.CrossReferenceService.CreateNode(text, ai, v, sig, CrossRefSearchType.InActiveConfiguration, CrossRefOccurence.Declaration, CrossReferenceMatchType.Declaration));
                                                    }
                                                }
                                            }

                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // Each sub-object of a property object is searched by recursion with the same
            // application guid.
            if (typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType))
            {
                // make sure that this switch is not set aside, because the declaration of properties can not be 
                // determined by an entry in the language model
                foreach (Guid subObjGuid in mos.SubObjectGuids)
                {
                    IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, subObjGuid);
                    CreateCrossRefNode(matcher, nodes, proj, guidApp, subObjGuid, guidObject, subMos, searchType);
                }
            }
        }

        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = new Guid())
        {
            // Matches the whole name, compared ordinally and case-insensitively.
            Predicate<string> matcherName = s => stName.Equals(s, StringComparison.OrdinalIgnoreCase);

            return GetAdditionalCrossReferences(matcherName, guidObject, searchType, occurence, matchType, guidApplication);
        }

        public IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = new Guid())
        {
            // IsMatch succeeds on a match anywhere in the name unless the pattern is anchored.
            return GetAdditionalCrossReferences(regex.IsMatch, guidObject, searchType, occurence, matchType, guidApplication);
        }
    }
}
