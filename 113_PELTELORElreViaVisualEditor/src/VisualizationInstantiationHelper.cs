/*
 * Decides whether the visualization behind a meta object can be instantiated on the target.
 * IsInstantiatable runs its checks in a fixed order, and the first one that decides wins. A
 * visualization whose usage type is not VisualizationElement is rejected, as is one with any local
 * variable that is not an input variable. One under a parent that uses integrated visualization is
 * accepted. Otherwise the visualization manager under the parent is asked whether the object is
 * among the active visualizations of its first client that needs a downloaded visualization.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Wraps logic to determine whether a visualization could be instantiated on the current TargetSystem.
    /// </summary>
    internal class VisualizationInstantiationHelper
    {
        IMetaObject _mo;

        public VisualizationInstantiationHelper(IMetaObject mo)
        {
            System.Diagnostics.Debug.Assert(null != mo);
            // These assertions only run in debug builds; release builds accept a null object or an
            // empty parent guid here.
            System.Diagnostics.Debug.Assert(mo.ParentObjectGuid != Guid.Empty);
            _mo = mo;
        }

        bool IsDialog()
        {
            System.Diagnostics.Debug.Assert(null != _mo);

            // Without a visual property the object is not treated as a dialog.
            IVisualProperty ivp = _mo.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty;
            if (null == ivp)
            {
                return false;
            }

            return VisualUsageType.VisualizationElement != ivp.UsageType;
        }

        public bool IsInstantiatable()
        {
            if (IsDialog())
            {
                return false;
            }

            if (ContainsInputVariables())
            {
                return false;
            }

            if (Utilities.UsesIntegratedVisualization(_mo.ProjectHandle, _mo.ParentObjectGuid))
            {
                return true;
            }

            return IsVisualizationInstantiatedOnTarget();
        }

        bool ContainsInputVariables()
        {
            System.Diagnostics.Debug.Assert(null != _mo);

            // A new interface service is created and initialized from the visual object on every
            // call.
            IVisualInterfaceService visualInterfaceService = (IVisualInterfaceService)ComponentManager.Singleton.CreateInstance(Guids.VisualInterfaceVariablesService);
            visualInterfaceService.Initialize((IVisualObject)_mo.Object);

            IVisualInterfaceVariable[] varArr = visualInterfaceService.GetVariables(GetVariablesRequest.LocalVariables);
            System.Diagnostics.Debug.Assert(null != varArr);

            bool bOnlyInputVars = true;

            // Stops at the first variable that is not an input variable. Example: [input, input]
            // returns false, [input, other] returns true, and an empty list returns false.
            foreach (IVisualInterfaceVariable var in varArr)
            {
                if (var.VariableType != PELTELOR.ElreVia.Core.LanguageModel.Operator.VariableInput)
                {
                    bOnlyInputVars = false;
                    break;
                }
            }

            return !bOnlyInputVars;
        }

        bool IsVisualizationInstantiatedOnTarget()
        {
            System.Diagnostics.Debug.Assert(null != _mo);

            // When CompilerVersions.LT_V34 is true, every visualization counts as instantiated
            // without asking the manager.
            if (CompilerVersions.LT_V34)
            {
                return true;
            }

            Guid gdVisuManager = Utilities.FindVisualManager(_mo.ProjectHandle, _mo.ParentObjectGuid);
            if (gdVisuManager == Guid.Empty)
            {
                // Without a visualization manager under the parent, nothing can be instantiated.
                return false;
            }

            IVisualManagerObject visuMgr = (IVisualManagerObject)SystemInstances.ObjectMgr.GetObjectToRead(_mo.ProjectHandle, gdVisuManager).Object;
            IVisualManagerObject3 visuMgr3 = visuMgr as IVisualManagerObject3;
            if (null == visuMgr3)
            {
                // A manager that does not implement IVisualManagerObject3 cannot report
                // instantiations, and the visualization is then counted as instantiated.
                return true;
            }

            IVisualizationClientInstantiation vci;
            try
            {
                vci = (IVisualizationClientInstantiation)ComponentManager.Singleton.CreateInstance(Guids.VisualizationInstantiation);
            }
            catch
            {
                // Any failure to create the instantiation component counts as not instantiated.
                return false;
            }

            vci.Initialize(_mo.ProjectHandle, gdVisuManager);
            IVisualizationClientInstantiationInformation vcii =
                vci.GetInstantiationInformation(
                visuMgr3.VisualizationInstantiationStorage);

            // Only the first client that requires a downloaded visualization is checked. Null is
            // possible and counts as not instantiated.
            IMetaObjectStub mos = FindFirstTargetClient(gdVisuManager);
            // In debug builds the assertion reports a missing client before the null check returns
            // false.
            System.Diagnostics.Debug.Assert(null != mos);
            if (null == mos)
            {
                return false;
            }

            ICollection<IVisualObjectId> coll = vcii.GetActiveVisualizationsForClient(mos.ProjectHandle, mos.ObjectGuid);
            foreach (IVisualObjectId voId in coll)
            {
                // Both the project handle and the object guid must match; the same guid in another
                // project does not count.
                if (voId.ProjectHandle == _mo.ProjectHandle &&
                    _mo.ObjectGuid == voId.VisualObject)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks the manager's sub objects in SubObjectGuids order and loads only those whose type
        /// implements IVisualizationClientObject. It returns the first one that requires a
        /// downloaded visualization, or null if none does.
        /// </summary>
        IMetaObjectStub FindFirstTargetClient(Guid gdVisuManager)
        {
            IMetaObjectStub mosVisuMgr =
                SystemInstances.ObjectMgr.GetMetaObjectStub(_mo.ProjectHandle, gdVisuManager);

            foreach (Guid subObjGuid in mosVisuMgr.SubObjectGuids)
            {
                IMetaObjectStub curMos =
                    SystemInstances.ObjectMgr.GetMetaObjectStub(_mo.ProjectHandle, subObjGuid);

                Type objType = curMos.ObjectType;
                if (typeof(IVisualizationClientObject).IsAssignableFrom(objType))
                {
                    IVisualizationClientObject ivco =
                        (IVisualizationClientObject)SystemInstances.ObjectMgr.GetObjectToRead(curMos.ProjectHandle, curMos.ObjectGuid).Object;

                    if (ivco.RequiresDownloadedVisualization)
                    {
                        return curMos;
                    }
                }
            }

            return null;
        }
    }
}
