/*
 * Queues visualization GUIDs during a project import and, in ExecuteUpdates, converts enums used
 * by those visualizations into text-list enumerations. For each queued visualization it walks the
 * elements and their type nodes. It keeps only nodes marked as text-change or integer combo-box
 * nodes, and from those only the properties flagged as accepting text-list enums. Each such
 * property value is resolved as an expression in the visualization's application context. If its
 * type is an enum, every same-named enum found in the importing project is converted.
 * AddVisualization calls must come before ExecuteUpdates, and the queue is never cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TextList
{
    class EnumInVisuProjectImportUpdater
    {
        /// <summary>
        /// Handle of the project being imported; used both to read the queued visualizations and to
        /// enumerate candidate enum objects.
        /// </summary>
        int _nImportingProjectHandle;
        /// <summary>
        /// GUIDs are not de-duplicated, so a visualization added twice is processed twice.
        /// </summary>
        List<Guid> _lstVisusToCheck = new List<Guid>();

        public EnumInVisuProjectImportUpdater(int nImportingProjectHandle)
        {
            _nImportingProjectHandle = nImportingProjectHandle;
        }

        public void  AddVisualization(Guid gdVisualization)
        {
            _lstVisusToCheck.Add(gdVisualization);
        }

        public void ExecuteUpdates()
        {
            // Incremented per successful conversion and overwritten with -1 on any failure; only a
            // positive final value triggers the visualization update. Example: two successes then
            // a failure end at -1, while a failure then two successes end at 1.
            int executeResult = 0;

            foreach (Guid visuGuid in _lstVisusToCheck)
            {
                IMetaObject mo;
                IObjectManager om = (IObjectManager)APEnvironment.ObjectMgr;
                // GUIDs that do not resolve to an object in the importing project are skipped.
                if ((mo = om.GetObjectToRead(_nImportingProjectHandle, visuGuid)) == null)
                {
                    continue;
                }
                
                IVisualObject visu;
                if((visu = mo.Object as IVisualObject) == null)
                {
                    continue;
                }

                // The precompile context of the visualization's application is needed to resolve
                // property value text to a type.
                IPreCompileContext ctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(visu.ApplicationGuid);
                if (ctx == null)
                {
                    continue;
                }

                // Elements are iterated through a flat wrapper initialized from the
                // visualization's element list.
                IFlatVisualElementList fvel=APEnvironment.CreateFlatVisualElementWrapper();
                fvel.Initialize(visu.VisualElemList);
                foreach (IVisualElem ve in fvel)
                {
                    // Elements without a description tree or without type nodes contribute
                    // nothing.
                    ITypeNode[] typeNodes=ve.DescriptionTree==null?null:ve.DescriptionTree.TypeNodes;
                    if(typeNodes==null)
                    {
                        continue;
                    }
                    foreach(ITypeNode node in typeNodes)
                    {
                        // Only type nodes carrying at least one of these three identification
                        // attributes are examined.
                        if(!node.Attributes.HasAttribute(Attributes.NodeIdentificationAttributes.VisuElemsVisuFbElemSimpleTextChanges)
                            && !node.Attributes.HasAttribute(Attributes.NodeIdentificationAttributes.ComboBoxIntegerAnalyzeNumVar)
                            && !node.Attributes.HasAttribute(Attributes.NodeIdentificationAttributes.VisuElemsWinControlsVisuFbElemTextFieldTextChanges))
                        {
                            continue;
                        }
                        // The properties are taken from the node's first child. Each child of it
                        // must be a basic type node with a value and the AcceptsTextListEnum
                        // attribute.
                        ITypeNode propertiesNode=node.GetChild(0);
                        for(int i=0;i<propertiesNode.ChildCount;i++)
                        {
                            IBasicTypeNode sTypeNode=propertiesNode.GetChild(i) as IBasicTypeNode;
                            if(sTypeNode==null || sTypeNode.Value==null|| !sTypeNode.Attributes.HasAttribute(Attributes.NodeIdentificationAttributes.AcceptsTextListEnum))
                            {
                                continue;
                            }

                            // The property value is evaluated as an expression in the
                            // language-model context of this visualization object; only results of
                            // enum type continue.
                            IExpressionInfo exInfo=ctx.GetExpressionInfo(Utilities.GetLanguageModelContextGuid(ctx, visu.MetaObject.ObjectGuid),sTypeNode.Value.ToString());
                            if(exInfo==null || exInfo.Type==null|| !(exInfo.Type.Class==TypeClass.Enum))
                            {
                                continue;  
                            }

                            // Enum candidates are matched by exact, case-sensitive comparison of
                            // their name with the resolved type's string form.
                            foreach (IMetaObjectStub enumMos in TextListEnumerationHelper.GetAllEnums(_nImportingProjectHandle))
                            {
                                if(!string.Equals(enumMos.Name,exInfo.Type.ToString()))
                                {
                                    continue;
                                }

                                IMetaObject mo1;
                                if((mo1=om.GetObjectToRead(enumMos.ProjectHandle,enumMos.ObjectGuid))==null)
                                {
                                    continue;
                                }

                                IDUTObject enumObj;
                                // The object must be a DUT that the helper recognizes as an enum.
                                if(!((enumObj=mo1.Object as IDUTObject)!=null && TextListEnumerationHelper.IsEnum(enumObj)))
                                {
                                    continue;
                                }
                                
                                try
                                {
                                    TextListEnumerationHelper.ConvertToTextListEnumeration(enumObj,enumMos.ProjectHandle,enumMos.ObjectGuid,enumMos.Name,enumMos.Index,null);
                                    executeResult++;
                                }
                                catch 
                                {
                                    // The exception is swallowed, so the remaining enums and
                                    // visualizations are still processed.
                                    executeResult=-1;
                                }                                
                            }
                        }
                    }
                }

            }

            if(executeResult>0)
            {
                // A single global visualization update runs once, after all queued visualizations
                // have been handled.
                TextListEnumerationHelper.UpdateVisus(UpdateType.AddTextList,null);
            }
        }

    }
}
