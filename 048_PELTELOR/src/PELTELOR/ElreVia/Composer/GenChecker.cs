/*
 * Validates top-level module instances and every submodule under them against the module
 * repository and the project. It logs each problem through the generator's logger at a position
 * inside the matching editor, and returns false if any error was found. Check first runs Pass1,
 * which maps every instance to its top-level owner, collects reference connections and required
 * references, and gathers the home applications in use. It then runs CheckInstance on each
 * instance, and CheckReferences only if all earlier checks passed. Project lookups go through
 * three delegates that Create builds around the project handle.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
   /// <summary>
   /// class for checking an application description in private format
   /// </summary>
   public class GenChecker
   {
      /// <summary>
      /// Answers whether a device object with the given name exists; CheckHomeLocation calls it
      /// with the device part of a home location.
      /// </summary>
      Fun1<string, bool> m_devObjExists;
      /// <summary>
      /// Takes an application path and a task name and answers whether that task exists in that
      /// application; CheckTasks calls it for tasks that are not fixed.
      /// </summary>
      Fun2<string, string, bool> m_taskExists;
      /// <summary>
      /// Checks one IO mapping against its declaration and returns an error text, or an empty
      /// string when nothing is wrong; CheckIo logs any non-empty result.
      /// </summary>
      CheckIoT m_checkIo;

      /// <summary>
      /// Takes the three lookups directly, so a caller can supply its own delegates in place of the
      /// project-backed ones that Create builds.
      /// </summary>
      public GenChecker(Fun1<string, bool> devObjExists, 
                        Fun2<string, string, bool> taskExists,
                        CheckIoT checkIo)
      {
         m_devObjExists = devObjExists;
         m_taskExists = taskExists;
         m_checkIo = checkIo;
      }

      public static GenChecker Create(IGeneratorArgs args)
      {
         // The handle is captured by all three delegates below, so every lookup runs against the
         // project that was current when Create ran.
         int nProj = args.ProjectHandle;
         // Wraps the name in a DPath before the lookup, so a dotted name is treated as a path and
         // not as a plain string.
         Fun1<string, bool> devObjExists = delegate(string stDevName)
         {
            return GenH.DeviceObjExists(nProj, new DPath(stDevName));
         };
         // Guid.Empty means not found at both steps, so an unknown application also answers false
         // rather than failing.
         Fun2<string, string, bool> taskExists = delegate(string stAppPath, string stTaskName)
         {
            Guid gApp = GenH.FindAppByPath(nProj, stAppPath);
            if (gApp != Guid.Empty)
            {
               Guid gTask = GenH.FindTaskByName(nProj, gApp, stTaskName);
               return gTask != Guid.Empty;
            }
            return false;
         };
         // One dictionary is shared by every checkIo call made through this GenChecker and is
         // handed to IOH.CheckIo each time, so whatever IOH.CheckIo records there persists across
         // instances and across repeated Check calls on the same object.
         IDictionary<string, string> mapped = new Dictionary<string, string>();
         // Anything other than a two-part application path yields an empty string, which CheckIo
         // reads as no error. An application that cannot be found in the project also yields an
         // empty string.
         CheckIoT checkIo = delegate(string stAppPath, IModuleInstance mi, IModuleIoDecl iod, IIoConnection ioc)
         {
            DPath dpAppPath = new DPath(stAppPath);
            if (dpAppPath.NumComponents != 2)  // no need to check pool
               return "";
            Guid gApp = GenH.FindAppByPath(nProj, stAppPath);
            if (gApp != Guid.Empty)
               return IOH.CheckIo(nProj, gApp, args.Repository, mi, iod, ioc, mapped, true);
            return "";
         };

         return new GenChecker(devObjExists, taskExists, checkIo);
      }

      /// <summary>
      /// check the given list of top-level module instances
      /// </summary>
      /// <param name="args"></param>
      /// <param name="toplevel"></param>
      /// <returns></returns>
      public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
      {
         // Nothing is cached between the instance checks; each one looks its module up in the
         // repository again.
         IModuleRepository rep = args.Repository;

         args.ProgressCB.NextTask(Strings.Gen_Std_Check_Task, -1, "");
         
         bool bRes = true;

         Dictionary<IModuleInstance, IModuleInstance> tls;  // mapping from submodule instances, including toplevel instances ones, to toplevel instances
         List<Pair<IModuleInstance, IModuleReferenceConnection>> refs;  // list of references
         List<Pair<IModuleInstance, IDecl>> mustRefs;  // list of known references that work w/o an explicit reference
         IEnumerable<string> allAppNames;  // app names for tasks from pool modules, need to be checked with all known apps

         // Pass1's result seeds bRes, so a duplicate-parent error from Pass1 still makes Check
         // return false even when every instance check below succeeds.
         bRes = Pass1(args, toplevel, out tls, out refs, out mustRefs, out allAppNames);

         foreach (IModuleInstance mi in toplevel)
         {
            IModule md = rep.Find(mi.ModulePath);
            // A missing module and a module without top-level info are separate cases. In the
            // second case the subtree is still checked, because only a missing module (md null)
            // skips it.
            if (null == md)  // this really is a toplevel module?
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_ModuleNotFound_1, mi.ModulePath);
               Logging.ErrorTree(args.Logger, mi, stMsg);
               bRes = false;
            }
            else if (md.ToplevelInfo == null)
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_NotAToplevelModule_1, mi.ModulePath);
               Logging.ErrorTree(args.Logger, mi, stMsg);
               bRes = false;
            }
            // The subtree from GenH.SubTree is walked once per top-level instance, and progress is
            // reported once per visited instance.
            if (md != null)
               foreach (IModuleInstance miCheck in GenH.SubTree(mi))
               {
                  args.ProgressCB.TaskProgress(miCheck.InstanceName);
                  // Because of &=, each CheckInstance call always runs even after an earlier
                  // failure, so every problem in the tree is logged in one pass.
                  bRes &= CheckInstance(args, md, mi, miCheck, allAppNames, tls, toplevel);
               }
         }
         // Reference checking runs only when everything else succeeded, which keeps
         // CheckReferences away from modules that were already reported as missing.
         if (bRes)
            bRes &= CheckReferences(args, refs, mustRefs, tls);
         return bRes;
      }

      /// <summary>
      /// Walks the subtree of each top-level instance whose module exists and fills the four
      /// outputs that Check and CheckInstance consume. Instances whose module is missing are
      /// skipped here and reported later by Check.
      /// </summary>
      static bool Pass1(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, out Dictionary<IModuleInstance, IModuleInstance> tls, out List<Pair<IModuleInstance, IModuleReferenceConnection>> refs, out List<Pair<IModuleInstance, IDecl>> mustRefs, out IEnumerable<string> allAppNames)
      {
         bool bRes = true;
         tls = new Dictionary<IModuleInstance, IModuleInstance>();
         refs = new List<Pair<IModuleInstance, IModuleReferenceConnection>>();
         mustRefs = new List<Pair<IModuleInstance, IDecl>>();

         List<string> allNames = new List<string>();

         allAppNames = Fun.Tuple<string>();

         foreach (IModuleInstance mi in toplevel)
         {
            IModule md = args.Repository.Find(mi.ModulePath);
            if (md != null)
            {
               string stHome = GenH.GetHomeLocationTL(md, mi);
               allNames.Add(stHome);

               foreach (IModuleInstance miSub in GenH.SubTree(mi))
               {
                  // An instance reachable from two top-level instances is reported once for each
                  // extra visit. tls keeps the first top-level instance that reached it.
                  if (tls.ContainsKey(miSub))
                  {
                     string stMsg = string.Format(Strings.Gen_Std_Check_MoreThanOneParent_1, miSub.InstanceName);
                     Logging.ErrorTree(args.Logger, miSub, stMsg);
                     bRes = false;
                  }
                  else
                     tls.Add(miSub, mi);

                  // References are recorded for every visited instance, including ones just
                  // reported as having more than one parent.
                  RecordReferences(args, miSub, refs, mustRefs);
               }
            }
         }

         // Drops empty names and the pool (compared case-insensitively) and removes duplicates.
         // For example, homes "Dev.App", "POU Pool" and "Dev.App" leave just "Dev.App". CheckTasks
         // uses this list when a top-level instance lives in the pool.
         allAppNames = Fun.Unique(Fun.Filter(delegate(string stHome) { return stHome != "" && !GenH.StrEqCI("POU Pool", stHome); }, allNames));

         return bRes;
      }

      /// <summary>
      /// mdTl and tl are the top-level module and instance that own mi; only CheckIo needs them, to
      /// find the home location and the available tasks.
      /// </summary>
      bool CheckInstance(IGeneratorArgs args, IModule mdTl, IModuleInstance tl, IModuleInstance mi, IEnumerable<string> allAppNames, IDictionary<IModuleInstance, IModuleInstance> tls, IEnumerable<IModuleInstance> toplevel)
      {
         bool bRes = true;
         // An unknown module ends the checks for this instance at once, since every later check
         // needs its declaration.
         IModule md = args.Repository.Find(mi.ModulePath);
         if (null == md)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_ModuleNotFound_1, mi.ModulePath);
            Logging.ErrorTree(args.Logger, mi, stMsg);
            return false;
         }

         // All six checks run even after one fails, because &= evaluates its right side every
         // time, so each one can add its own messages.
         bRes &= CheckToplevel(args, md, mi, allAppNames);
         bRes &= CheckSlots(args, md, mi);
         bRes &= CheckParameters(args, md, mi);
         bRes &= CheckIo(args, mdTl, tl, md, mi);
         bRes &= CheckVarSizeArrays(args, md, mi);
         bRes &= CheckInstRefs(args, md, mi);

         return bRes;
      }

      bool CheckToplevel(IGeneratorArgs args, IModule md, IModuleInstance mi, IEnumerable<string> allAppNames)
      {
         bool bRes = true;
         // Two independent rule pairs follow. The first makes the instance carry top-level info
         // exactly when its module declares it. The second makes a top-level module appear only
         // without a parent and any other module only with one.
         if (md.ToplevelInfo != null && mi.ToplevelInfo == null)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_MissingToplevelInfo_2, mi.InstanceName, mi.ModulePath);
            Logging.ErrorTree(args.Logger, mi, stMsg);
            bRes = false;
         }
         else if (md.ToplevelInfo == null && mi.ToplevelInfo != null)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_UnexpectedToplevelInfo_2, mi.InstanceName, mi.ModulePath);
            Logging.ErrorTree(args.Logger, mi, stMsg);
            bRes = false;
         }
         if (md.ToplevelInfo != null && mi.Parent != null)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_ToplevelAsSubmodule_2, mi.InstanceName, mi.ModulePath);
            Logging.ErrorTree(args.Logger, mi, stMsg);
            bRes = false;
         }
         else if (md.ToplevelInfo == null && mi.Parent == null)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_NonToplevelAsToplevel_2, mi.InstanceName, mi.ModulePath);
            Logging.ErrorTree(args.Logger, mi, stMsg);
            bRes = false;
         }

         // The home location is checked first; tasks are checked only when the home location is
         // valid, since task lookups need a usable application path.
         if (md.ToplevelInfo != null && mi.ToplevelInfo != null)
         {
            if (CheckHomeLocation(args, mi, md))
               bRes &= CheckTasks(args, mi, md, allAppNames);
            else
               bRes = false;
         }

         return bRes;
      }

      /// <summary>
      /// A home location is valid when it is exactly "POU Pool" (case-sensitive here), or when it
      /// has the form device.application. In that form the device object must exist and the
      /// application name must be an IEC identifier.
      /// </summary>
      bool CheckHomeLocation(IGeneratorArgs args, IModuleInstance mi, IModule md)
      {
         bool bRes = true;

         string stApp = GenH.GetHomeLocationTL(md, mi);
         if (stApp == null || stApp == "")
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_AppNotSet_1, mi.InstanceName);
            ErrorToplevel(args.Logger, mi, ToplevelEditorPosition.HomeLocation, stMsg);
            bRes = false;
         }
         else if (stApp != "POU Pool")
         {
            // Only the whole string is trimmed before splitting. " Dev1.App " gives ["Dev1",
            // "App"], while "Dev1.App.X" gives three parts and is rejected as an invalid path.
            string[] arApp = stApp.Trim().Split('.');
            if (arApp.Length != 2)
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_InvAppPath_2, stApp, mi.InstanceName);
               ErrorToplevel(args.Logger, mi, ToplevelEditorPosition.HomeLocation, stMsg);
               bRes = false;
            }
            else if (!m_devObjExists(arApp[0]))
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_DevNotFound_3, stApp, mi.InstanceName, arApp[0]);
               ErrorToplevel(args.Logger, mi, ToplevelEditorPosition.HomeLocation, stMsg);
               bRes = false;
            }
            else if (!args.CompileInfo.IsIECIdentifier(arApp[1]))
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_AppNotIECId_2, stApp, mi.InstanceName);
               ErrorToplevel(args.Logger, mi, ToplevelEditorPosition.HomeLocation, stMsg);
               bRes = false;
            }
         }

         return bRes;
      }

      /// <summary>
      /// Goes through each standard task in GenH.StandardTasks and skips those the module does not
      /// describe (mti null). Once any error is found, bRes stays false and the existence check for
      /// later tasks is skipped.
      /// </summary>
      bool CheckTasks(IGeneratorArgs args, IModuleInstance mi, IModule md, IEnumerable<string> allAppNames)
      {
         bool bRes = true;
         foreach (EStandardTask eTask in GenH.StandardTasks)
         {
            string stTaskName = GenH.GetTaskName(md, mi, eTask);
            IModuleStandardTaskInfo mti = md.ToplevelInfo.GetStandardTaskinfo(eTask);
            // A task the module describes must have a name set on the instance.
            if (mti != null)
            {
               if (stTaskName == null || stTaskName == "")
               {
                  string stMsg = String.Format(Strings.Gen_Std_Check_TaskNotSet_2, mti.Description, mi.InstanceName);
                  ErrorToplevelStdTask(args.Logger, mi, eTask, stMsg);
                  bRes = false;
               }
            }
            // Tasks flagged TaskFixed are exempt from the existence check; for the others, the
            // named task must exist in the destination application.
            if (bRes && mti != null && 0 == (mti.Flags & EModuleStandardTaskFlags.TaskFixed))
            {
               string stDestApp = GenH.GetHomeLocationTL(md, mi);
               // For a pool instance, the task must exist in every known application from Pass1.
               // For example, with apps "D1.A" and "D2.B", it must exist in both. Otherwise only
               // the instance's own home application is checked.
               IEnumerable<string> apps = GenH.StrEqCI("POU Pool", stDestApp) ? allAppNames : Fun.Tuple(stDestApp);
               Fun1<string, bool> missing = delegate(string stApp) { return !m_taskExists(stApp, stTaskName); };
               // A non-null result names the first application that lacks the task, and only that
               // one is reported.
               string stMissingApp = Fun.Find(missing, apps);
               if (stMissingApp != null)
               {
                  string stMsg = String.Format(Strings.Gen_Std_Check_StdTaskNotFound_3, stTaskName, mi.InstanceName, stMissingApp);
                  ErrorToplevelStdTask(args.Logger, mi, eTask, stMsg);
                  bRes = false;
               }
            }
         }

         return bRes;
      }

      /// <summary>
      /// Matches the instance's slots to the module's slot declarations by id, ignoring case. It
      /// then reports declarations with no slot, slots with no declaration, and connection count,
      /// ownership, type and target problems on matched pairs.
      /// </summary>
      static bool CheckSlots(IGeneratorArgs args, IModule md, IModuleInstance mi)
      {
         List<IModuleSlotDecl> cmMissing = new List<IModuleSlotDecl>();
         List<ISlotInstance> cmUnused = new List<ISlotInstance>();
         List<Pair<ISlotInstance, IModuleSlotDecl>> cmPairs = new List<Pair<ISlotInstance, IModuleSlotDecl>>();

         Comparison<string> strCmp = new Comparison<string>(GenH.StrCmpCI);
         // The first output list receives declarations with no matching slot instance, the second
         // receives slot instances with no declaration, and the third receives matched pairs
         // (instance first).
         Fun.Diff
            <ISlotInstance, IModuleSlotDecl, string>
            (
               mi.Slots, md.Slots,
               delegate(ISlotInstance c) { return c.SlotId; },
               delegate(IModuleSlotDecl d) { return d.Id; },
               strCmp,
               cmMissing, cmUnused, cmPairs
            );

         bool bRes = true;
         foreach (IModuleSlotDecl d in cmMissing)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_MissingSlotConnection_1, d.Id);
            Logging.ErrorTree(args.Logger, mi, stMsg);
            bRes = false;
         }
         foreach (ISlotInstance c in cmUnused)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_InvalidSlotConnection_1, c.SlotId);
            Logging.ErrorTree(args.Logger, mi, c.SlotId, stMsg);
            bRes = false;
         }
         foreach (Pair<ISlotInstance, IModuleSlotDecl> pair in cmPairs)
         {
            IModuleSlotDecl d = pair.second;
            ISlotInstance c = pair.first;
            // A MaxConnections of 0 means no upper limit. With max 2 and 3 connections only
            // too-many is reported; the minimum is checked only when the maximum did not fire.
            if (d.MaxConnections != 0 && c.Modules.Count > d.MaxConnections)
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_TooManyConnections_1, d.Id);
               Logging.ErrorTree(args.Logger, mi, c.SlotId, stMsg);
               bRes = false;
            }
            else if (c.Modules.Count < d.MinConnections)
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_TooFewConnections_3, d.Id, d.MinConnections, c.Modules.Count);
               Logging.ErrorTree(args.Logger, mi, c.SlotId, stMsg);
               bRes = false;
            }
            foreach (IModuleConnection cm in c.Modules)
            {
               IModuleInstance miC = cm.Target;
               // A connection without a resolved target is treated as a reference connection and
               // reported with its target path. The loop then moves on, because the later checks
               // need the target instance.
               if (null == miC)
               {
                  IModuleReferenceConnection cmRef = (IModuleReferenceConnection)cm;
                  string stMsg = string.Format(Strings.Gen_Std_Check_ReferenceTargetNotFound_1, cmRef.TargetPath);
                  Logging.ErrorTree(args.Logger, mi, c.SlotId, stMsg);
                  bRes = false;
                  continue;
               }
               if (cm.Ownership != d.Ownership)
               {
                  string stMsg = string.Format(Strings.Gen_Std_Check_InvOwnership_3, miC.InstanceName, cm.Ownership, d.Ownership);
                  Logging.ErrorTree(args.Logger, mi, c.SlotId, stMsg);
                  bRes = false;
               }

               // A missing target module is not reported here; CheckConnection returns true for
               // it, and the internal-top-level check below is skipped.
               IModule mdC = args.Repository.Find(miC.ModulePath);
               bRes &= CheckConnection(args, mi, d, c, mdC, miC);

               // An internally owned connection may not point at a module that declares top-level
               // info.
               if (mdC != null && cm.Ownership == ESlotOwnership.INTERNAL && mdC.ToplevelInfo != null)
               {       
                  string stMsg = string.Format(Strings.Gen_Std_Check_UnexpTL_1, miC.InstanceName);
                  Logging.ErrorTree(args.Logger, mi, c.SlotId, stMsg);
                  bRes = false;
               }
            }
         }

         return bRes;
      }

      /// <summary>
      /// Compares the home applications of the top-level instances that own each end of the
      /// connection. Same application or a pool target requires a direct interface match; otherwise
      /// the target needs a proxy.
      /// </summary>
      static bool CheckConnection(IGeneratorArgs args, IModuleInstance mi, IModuleSlotDecl slotd, ISlotInstance sloti, IModule mdC, IModuleInstance miC)
      {
         if (mdC == null)  // need no tl info checks if unknown module was already reported
            return true;

         bool bRes = true;
         ICompileInfo ci = args.CompileInfo;
         // The home locations are taken from the owning top-level instances, because only those
         // carry a home location.
         IModuleInstance tl = GenH.GetToplevelInst(mi);
         IModuleInstance tlc = GenH.GetToplevelInst(miC);
         IModule md = args.Repository.Find(tl.ModulePath);
         IModule mdc = args.Repository.Find(tlc.ModulePath);
         string stApp = GenH.GetHomeLocationTL(md, tl);
         string stAppC = GenH.GetHomeLocationTL(mdc, tlc);
         // Names are compared case-insensitively. "D1.App" and "d1.app" count as the same
         // application, and a pool target counts as reachable from any application.
         bool bIsSameOrPool = GenH.StrEqCI(stApp, stAppC) || GenH.StrEqCI("POU Pool", stAppC);
         // A pool instance may only connect to other pool instances.
         if (GenH.StrEqCI("POU Pool", stApp) && !GenH.StrEqCI("POU Pool", stAppC))
         {
            string stMsg = string.Format(Strings.Gen_Std_Check_IPoolInstanceMayNotReference_1, miC.InstanceName);
            Logging.ErrorTree(args.Logger, mi, sloti.SlotId, stMsg);
            bRes = false;
         }
         // Local or pool connections need the target's function block to implement the slot's
         // interface type.
         if (bIsSameOrPool && !MDLH.ImplementsInterface(ci, mdC.FBDeclaration, slotd.Type))
         {
            string stMsg = string.Format(Strings.Gen_Std_Check_InvType_3, miC.InstanceName, mdC.FBDeclaration.Name, slotd.Type.GetQualifiedName(mdC.FBDeclaration.Pos.ProjectHandle, Guid.Empty));
            Logging.ErrorTree(args.Logger, mi, sloti.SlotId, stMsg);
            bRes = false;
         }
         else if (!bIsSameOrPool && mdC.ProxyDecls.Count == 0)
         {
            string stMsg = string.Format(Strings.Gen_Std_Check_Ref_Remote_No_Proxy_1, miC.InstanceName);
            Logging.ErrorTree(args.Logger, mi, sloti.SlotId, stMsg);
            bRes = false;
         }
         else if (!bIsSameOrPool)
         {
            // Only the first proxy declaration is checked against the slot type.
            IModuleProxyDecl proxyDecl = Fun.First(mdC.ProxyDecls);
            if (!MDLH.ImplementsInterface(ci, proxyDecl.FBDecl, slotd.Type))
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_InvProxyType_3, miC.InstanceName, proxyDecl.FBDecl.Name, slotd.Type.GetQualifiedName(proxyDecl.FBDecl.Pos.ProjectHandle, Guid.Empty));
               Logging.ErrorTree(args.Logger, mi, sloti.SlotId, stMsg);
               bRes = false;
            }
            // A cross-application connection is rejected when GenH.DeviceEq considers both home
            // locations to be on the same device.
            if (GenH.DeviceEq(stApp, stAppC))
            {
               string stMsg = Strings.Gen_Std_Check_InterAppSameDev;
               Logging.ErrorTree(args.Logger, mi, sloti.SlotId, stMsg);
               bRes = false;
            }
         }

         return bRes;
      }

      /// <summary>
      /// Matches parameter values to declarations by id, ignoring case. Then it validates each
      /// value, and it uses the declaration's initial value where the instance gives none.
      /// </summary>
      static bool CheckParameters(IGeneratorArgs args, IModule md, IModuleInstance mi)
      {
         bool bRes = true;
         List<IParamValue> cmMissing = new List<IParamValue>();
         List<IModuleParamDecl> cmUnused = new List<IModuleParamDecl>();
         List<Pair<IParamValue, IModuleParamDecl>> cmPairs = new List<Pair<IParamValue, IModuleParamDecl>>();
         Comparison<string> strCmp = new Comparison<string>(GenH.StrCmpCI);

         // The output lists are passed in the reverse order from CheckSlots. cmUnused receives
         // declarations with no value, and cmMissing receives values whose id matches no
         // declaration.
         Fun.Diff
            <IParamValue, IModuleParamDecl, string>
            (
               mi.ParameterValues, md.Params,
               delegate(IParamValue p) { return p.DeclId; },
               delegate(IModuleParamDecl d) { return d.Id; },
               strCmp,
               cmUnused, cmMissing, cmPairs
            );
         // Values whose id has no declaration are errors; their position falls back to the first
         // parameter, since ErrorParam finds no index for them.
         foreach (IParamValue p in cmMissing)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_InvParam_1, p.DeclId);
            ErrorParam(args.Logger, md, mi, p.DeclId, stMsg);
            bRes = false;
         }
         foreach (Pair<IParamValue, IModuleParamDecl> pair in cmPairs)
         {
            IParamValue p = pair.first;
            IModuleParamDecl d = pair.second;
            CheckParameterValidity(args, md, mi, p.Value, d, ref bRes);
            if (d is IModuleParamDecl3)
            {
               // check if min and max parameter value are valid
               CheckLimitValidity(args, md, mi, d, ref bRes);
               // check if parameter value is in range of min and max
               CheckParameterLimits(args, md, mi, p.Value, d, ref bRes);
            }
         }
         // Declarations without a value are checked through their initial value, so a bad default
         // is still reported on this instance.
         foreach (IModuleParamDecl d in cmUnused)
         {
            CheckParameterValidity(args, md, mi, d.InitialValue, d, ref bRes);
            if (d is IModuleParamDecl3)
            {
               // check if min and max parameter value are valid
               CheckLimitValidity(args, md, mi, d, ref bRes);
               // check if parameter value is in range of min and max
               CheckParameterLimits(args, md, mi, d.InitialValue, d, ref bRes);
            }
         }

         return bRes;
      }

      /// <summary>
      /// Reports an invalid literal and only ever sets bOK to false, so one flag collects the
      /// results of several checks.
      /// </summary>
      static void CheckParameterValidity(IGeneratorArgs args, IModule md, IModuleInstance mi, string stVal, IModuleParamDecl pd, ref bool bOK)
      {
         // The literal is checked against the declared type in the context of the module's
         // function block declaration.
         if (!args.CompileInfo.IsValidLiteral(md.FBDeclaration, stVal, pd.Type))
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_InvParamVal_3, pd.Id, stVal, pd.Type);
            ErrorParam(args.Logger, md, mi, pd.Id, stMsg);
            bOK = false;
         }
      }

      /// <summary>
      /// Range-checks only numeric and time types; the caller has already made sure pd is an
      /// IModuleParamDecl3.
      /// </summary>
      static void CheckParameterLimits(IGeneratorArgs args, IModule md, IModuleInstance mi, string stVal, IModuleParamDecl pd, ref bool bOK)
      {
         string errMsg = String.Empty;

         // check if value is in limits
         TypeClass cl = CompileInfo.PCU.GetCompiledType(pd.Type).Class;
         if (TypeH.IsNumeric(cl) || TypeH.IsTime(cl))
            if (!TypeH.IsValueInLimits(stVal, (pd as IModuleParamDecl3).Min, (pd as IModuleParamDecl3).Max, CompileInfo.PCU.GetCompiledType(pd.Type).Class, out errMsg))
            {
               // Any detail from TypeH.IsValueInLimits is appended after a colon; an empty detail
               // adds nothing.
               string msg = string.Format(Strings.Gen_Std_ValNotInLimit_1, pd.Id) + (errMsg != string.Empty ? ": " + errMsg : string.Empty);
               ErrorParam(args.Logger, md, mi, pd.Id, msg);
               bOK = false;
            }
      }

      /// <summary>
      /// Checks that the declared minimum and maximum themselves fit together. This applies only to
      /// numeric or time types and only when both limits are given.
      /// </summary>
      static void CheckLimitValidity(IGeneratorArgs args, IModule md, IModuleInstance mi, IModuleParamDecl pd, ref bool bOK)
      {
         string errMsg = string.Empty;

         // check if limits are valid
         TypeClass cl = CompileInfo.PCU.GetCompiledType(pd.Type).Class;
         if (TypeH.IsNumeric(cl) || TypeH.IsTime(cl))
            // if min and max value are used
            if ((pd as IModuleParamDecl3).Min != null && (pd as IModuleParamDecl3).Max != null)
               // and limits are not valid
               if (!TypeH.IsMinMaxInLimits((pd as IModuleParamDecl3).Max, (pd as IModuleParamDecl3).Min, pd.Type, ref errMsg))
               {
                  string msg = string.Format(Strings.Gen_Std_LimitsNotCorrect, pd.Id) + (errMsg != string.Empty ? ": " + errMsg : string.Empty);
                  ErrorParam(args.Logger, md, mi, pd.Id, msg);
                  bOK = false;
               }
      }

      /// <summary>
      /// check privat module instance formats io-mapping:
      /// - is every mapping needed?
      /// - is every mapping valid?
      /// </summary>
      /// <param name="args"></param>
      /// <param name="md"></param>
      /// <param name="mi"></param>
      /// <returns></returns>
      bool CheckIo(IGeneratorArgs args, IModule mdTl, IModuleInstance tl, IModule md, IModuleInstance mi)
      {
         // Every mapping is judged against the home location of the owning top-level instance, not
         // the instance's own.
         bool bOK = true;
         string stHomeLoc = GenH.GetHomeLocationTL(mdTl, tl);

         // Pool instances may not have IO mappings at all; this single error replaces all the
         // other IO checks.
         if (mi.IoMapping.Count != 0 && GenH.StrEqCI("POU Pool", stHomeLoc))
         {
            ErrorIo(args.Logger, md, mi, "", Strings.Gen_Std_Check_IoInPool);
            return false;
         }

         Dictionary<string, bool> mappings = // ignores all but first mapping with same decl id
            Fun.DictFromPairs<string, bool>
            (
            Fun.Map(delegate(IIoMapping iom_) { return Fun.Pair(iom_.DeclId.ToUpperInvariant(), true); },
                mi.IoMapping)
            );

         // Both tables are keyed by the upper-case id, so ids such as "Out1" and "OUT1" match each
         // other.
         Dictionary<string, IModuleIoDecl> ioDecls =
                Fun.DictFromPairs<string, IModuleIoDecl>
               (
                  Fun.Map(delegate(IModuleIoDecl iod_) { return Fun.Pair(iod_.Id.ToUpperInvariant(), iod_); },
                     md.Ios)
               );

         // Each mapping must name a declared IO and pass m_checkIo, where an empty string means no
         // error.
         foreach (IIoMapping iom in mi.IoMapping)
         {
            if (!ioDecls.ContainsKey(iom.DeclId.ToUpperInvariant()))
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_InvMapping_2, mi.InstanceName, iom.DeclId);
               ErrorIo(args.Logger, md, mi, iom.DeclId, stMsg);
               bOK = false;
            }
            else  // check if iod and ioc are compatible here
            {
               IModuleIoDecl iod = ioDecls[iom.DeclId.ToUpperInvariant()];
               string stRes = m_checkIo(stHomeLoc, mi, iod, iom.Connection);
               if (stRes != "")
               {
                  string stMsg = string.Format(Strings.Gen_Std_Check_IoGeneric_2, mi.InstanceName, stRes);
                  ErrorIo(args.Logger, md, mi, iod.Id, stMsg);
                  bOK = false;
               }
            }
         }

         // Each declared IO gets a coverage check and an IO-task check.
         foreach (IModuleIoDecl iod in md.Ios)
         {
            string stIoNameU = iod.Id.ToUpperInvariant();

            // iodecls from device are not mapped by the application

            List<string> lstDevIoNames = new List<string>();
            // The device IO ids are recomputed for each declaration, from the connection-type
            // entries that the module's device extension generates.
            IDevGenDecl gd = (IDevGenDecl)md.GetExtensionDecl(DevGenDeclCreator.ID);
            if (gd != null)
               lstDevIoNames.AddRange(
                  Fun.Map<IGenDevIODecl, string>(delegate(IGenDevIODecl gio2) { return (gio2 as IGenDevIOConnectionDecl).IOID.ToUpperInvariant(); },
                  Fun.Filter<IGenDevIODecl>(delegate(IGenDevIODecl gio1) { return gio1 is IGenDevIOConnectionDecl; },
                  gd.GeneratedIOs)));

            // A declared IO with neither a mapping nor a device-generated connection is only a
            // warning and does not change the result.
            if (!mappings.ContainsKey(stIoNameU) && !lstDevIoNames.Contains(stIoNameU))
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_MissingMapping_2, mi.InstanceName, iod.Id);
               WarningIo(args.Logger, md, mi, iod.Id, stMsg);
            }
            // Every IO declaration is cast to IModuleIoDecl2. A set IoTask must be one of the
            // owning top-level module's tasks.
            IModuleIoDecl2 iod2 = (IModuleIoDecl2)iod;
            if (mdTl != null && iod2.IoTask != null && !GenH.TaskExists(mdTl, iod2.IoTask) )
            {
               string stMsg = String.Format(Strings.Gen_Std_Check_IncompatibleIoTask_6, mi.InstanceName, tl.InstanceName, iod.Id, iod2.IoTask, md.ModuleName, mdTl.ModuleName);
               ErrorIo(args.Logger,md,mi,iod.Id,stMsg);
               bOK = false;
            }
         }

         return bOK;
      }

      /// <summary>
      /// Each variable-size array must yield an integer element count from
      /// GenStandard.GetVarSizeCount, and a null count is an error that names the array's size
      /// variable path.
      /// </summary>
      static bool CheckVarSizeArrays(IGeneratorArgs args, IModule md, IModuleInstance mi)
      {
         bool bRes = true;

         IDictionary<string, string> ltd = GenH.ParamValueDict(mi);
         foreach (IModuleVarArray2 a in md.VarArrays)
         {
            long? ln = GenStandard.GetVarSizeCount(args.CompileInfo, md, mi, a);
            if (!ln.HasValue)
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_ArraySizeValNoInt_2, a.ArraySizeVarPath, a.Id);
               Logging.ErrorTree(args.Logger, mi, stMsg);
               bRes = false;
            }
         }

         return bRes;
      }

      /// <summary>
      /// Matches instance references to their declarations by id, ignoring case, and checks their
      /// counts the same way slots are checked.
      /// </summary>
      static bool CheckInstRefs(IGeneratorArgs args, IModule md, IModuleInstance mi)
      {
         List<IModuleInstRefDecl> cmMissing = new List<IModuleInstRefDecl>();
         List<IModuleInstRef> cmUnused = new List<IModuleInstRef>();
         List<Pair<IModuleInstRef, IModuleInstRefDecl>> cmPairs = new List<Pair<IModuleInstRef, IModuleInstRefDecl>>();

         Comparison<string> strCmp = GenH.StrCmpCI;
         // cmMissing receives declarations with no reference, cmUnused receives references with no
         // declaration, and cmPairs receives matched pairs.
         Fun.Diff
            <IModuleInstRef, IModuleInstRefDecl, string>
            (
               mi.InstReferences, md.InstanceRefs,
               delegate(IModuleInstRef ri) { return ri.DeclId; },
               delegate(IModuleInstRefDecl rid) { return rid.Id; },
               strCmp,
               cmMissing, cmUnused, cmPairs
            );

         bool bRes = true;
         // A declaration without a reference is an error only when it requires at least one
         // connection.
         foreach (IModuleInstRefDecl d in cmMissing)
         {
            if (0 < d.MinConnections)
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_MissingInstRef_1, d.Id);
               ErrorRefInst(args.Logger, md, mi, d.Id, stMsg);
               bRes = false;
            }
         }
         // Logged with an empty id, so the position falls back to index 0 unless some
         // declaration's id is empty.
         foreach (IModuleInstRef r in cmUnused)
         {
            string stMsg = string.Format(Strings.Gen_Std_Check_InvalidInstRef_1, r.DeclId);
            ErrorRefInst(args.Logger, md, mi, "", stMsg);
            bRes = false;
         }
         foreach (Pair<IModuleInstRef, IModuleInstRefDecl> pair in cmPairs)
         {
            IModuleInstRefDecl d = pair.second;
            IModuleInstRef r = pair.first;
            // As with slots, a MaxConnections of 0 means unlimited, and the minimum is checked
            // only when the maximum did not fire.
            if (d.MaxConnections != 0 && r.Instances.Count > d.MaxConnections)
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_TooManyInstRefs_1, d.Id);
               ErrorRefInst(args.Logger, md, mi, d.Id, stMsg);
               bRes = false;
            }
            else if (r.Instances.Count < d.MinConnections)
            {
               string stMsg = string.Format(Strings.Gen_Std_Check_TooFewInstRefs_3, d.Id, d.MinConnections, r.Instances.Count);
               ErrorRefInst(args.Logger,md,mi,d.Id,stMsg);
               bRes = false;
            }
         }

         return bRes;
      }

      /// <summary>
      /// Adds to refs every reference-owned connection in the instance's slots, paired with the
      /// instance that makes it. It adds to mustRefs a required declaration when the module's
      /// declarations ask for one.
      /// </summary>
      static void RecordReferences(IGeneratorArgs args, IModuleInstance mi, List<Pair<IModuleInstance, IModuleReferenceConnection>> refs, IList<Pair<IModuleInstance, IDecl>> mustRefs)
      {
         // Only REFERENCE connections are cast to IModuleReferenceConnection; other ownership
         // kinds are filtered out first.
         foreach (ISlotInstance si in mi.Slots)
            refs.AddRange
            (
               Fun.Map
               (
                  delegate(IModuleConnection cmRef) { return Fun.Pair(mi, (IModuleReferenceConnection)cmRef); },
                  Fun.Filter(delegate (IModuleConnection cm) { return cm.Ownership == ESlotOwnership.REFERENCE; }, si.Modules)
               )
            );

         IModule md = args.Repository.Find(mi.ModulePath);

         if (null == md)
            return;

         // The Constraints/Referenced_By entry is looked up in the transitive closure of the
         // module declaration, so an inherited constraint also counts.
         IMDecl mdclos = MDH.GetTransitiveClosure(md.Declaration);
         IEnumerable<IEntry> cmReferences = MDH.FindByPath(mdclos, "Constraints", "Referenced_By");
         if (!Fun.IsEmpty(cmReferences))
         {
            // Only the first matching entry is used. Its value is taken as a DPath and resolved by
            // name in the project and object of the declaration that implements the module.
            IDef def = (IDef)Fun.First(cmReferences);
            string stRefNameFinal = ((DPath)def.Value).ToString();
            IDecl iDecl = md.Declaration.ImplementedBy;
            ISourcePos pos = iDecl.Pos;
            // A name that cannot be resolved adds nothing, so that constraint is never enforced.
            IDecl realDecl = args.CompileInfo.FindDeclaration(pos.ProjectHandle, pos.ObjectGuid, stRefNameFinal);
            if (realDecl != null)
               mustRefs.Add(Fun.Pair(mi, realDecl));
         }
      }

      /// <summary>
      /// Starts with every required reference as missing. It drops those that some recorded
      /// reference satisfies and reports the rest.
      /// </summary>
      static bool CheckReferences(IGeneratorArgs args, IEnumerable<Pair<IModuleInstance, IModuleReferenceConnection>> refs, IEnumerable<Pair<IModuleInstance, IDecl>> mustRefs, IDictionary<IModuleInstance, IModuleInstance> tls)
      {
         bool bRes = true;

         // Keyed by the instance that must be referenced; the value is the interface its referrer
         // has to implement.
         Dictionary<IModuleInstance, IDecl> missingRefs = Fun.DictFromPairs<IModuleInstance, IDecl>(mustRefs);
         // A reference satisfies the requirement when it targets the required instance and the
         // referring instance's function block implements the required declaration.
         foreach (Pair<IModuleInstance, IModuleReferenceConnection> targetPair in refs)
         {
            IModuleInstance miTarget = targetPair.second.Target;
            if (missingRefs.ContainsKey(miTarget))
            {
               IModule md = args.Repository.Find(targetPair.first.ModulePath);
               if (args.CompileInfo.ImplementsInterface(md.FBDeclaration, missingRefs[miTarget]))
                  missingRefs.Remove(miTarget);
            }
         }

         // Entries still here had no qualifying referrer; each is reported on the instance that
         // needed one.
         foreach (KeyValuePair<IModuleInstance, IDecl> pair in missingRefs)
         {
            string stMsg = String.Format(Strings.Gen_Std_Check_MustRef_2, pair.Key.InstanceName, pair.Value.Name);
            Logging.ErrorTree(args.Logger, pair.Key, stMsg);
            bRes = false;
         }

         return bRes;
      }

      /// <summary>
      /// Points the error at the matching task field of the top-level editor; any task other than
      /// HIGH, MEDIUM or LOW keeps the TaskHigh position.
      /// </summary>
      void ErrorToplevelStdTask(ILogger logger, IModuleInstance mi, EStandardTask task, string stMsg)
      {
         ToplevelEditorPosition pos = ToplevelEditorPosition.TaskHigh;
         switch (task)
         {
            case EStandardTask.HIGH: pos = ToplevelEditorPosition.TaskHigh; break;
            case EStandardTask.MEDIUM: pos = ToplevelEditorPosition.TaskMedium; break;
            case EStandardTask.LOW: pos = ToplevelEditorPosition.TaskLow; break;
         }

         LogToplevel(logger, ELogSeverity.Error, mi, (ushort)pos, stMsg);
      }

      /// <summary>
      /// Attaches the message to a position inside the top-level editor of the given instance.
      /// </summary>
      void LogToplevel(ILogger logger, ELogSeverity severity, IModuleInstance mi, uint uiPosition, string stMsg)
      {
         logger.Log(severity, Logging.PosSubed(mi, ToplevelEditorFactory.TheGuid, uiPosition), stMsg);
      }

      void ErrorToplevel(ILogger logger, IModuleInstance mi, ToplevelEditorPosition toplevelPosOffset, string stMsg)
      {
         LogToplevel(logger, ELogSeverity.Error, mi, (ushort)toplevelPosOffset, stMsg);
      }

      /// <summary>
      /// The position is the index of the parameter in md.Params, matched ignoring case. An unknown
      /// id falls back to index 0.
      /// </summary>
      static void ErrorParam(ILogger logger, IModule md, IModuleInstance mi, string stParamId, string stMsg)
      {
         int index = Fun.FindFirstIdx(delegate(IModuleParamDecl pd) { return GenH.StrEqCI(stParamId, pd.Id); }, md.Params);
         logger.Log(ELogSeverity.Error, Logging.PosSubed(mi, ParamEditorFactory.TheGuid, (uint)(index == -1 ? 0 : index)), stMsg);
      }

      /// <summary>
      /// Finds the IO's index in md.Ios by id, ignoring case, and logs at that position in the IO
      /// editor. An id not found there, such as "", maps to index 0.
      /// </summary>
      static void LogIo(ILogger logger, ELogSeverity sev, IModule md, IModuleInstance mi, string stIoId, string stMsg)
      {
         int iIndex = Fun.FindFirstIdx(delegate(IModuleIoDecl iod) { return GenH.StrEqCI(stIoId, iod.Id); }, md.Ios);
         logger.Log(sev, Logging.PosSubed(mi, IoEditorFactory.TheGuid, (uint)(iIndex == -1 ? 0 : iIndex)), stMsg);
      }

      static void ErrorIo(ILogger logger, IModule md, IModuleInstance mi, string stIoId, string stMsg)
      {
         LogIo(logger, ELogSeverity.Error, md, mi, stIoId, stMsg);
      }

      static void WarningIo(ILogger logger, IModule md, IModuleInstance mi, string stIoId, string stMsg)
      {
         LogIo(logger, ELogSeverity.Warning, md, mi, stIoId, stMsg);
      } 

      /// <summary>
      /// Uses the same index scheme as ErrorParam and LogIo, but over the module's instance
      /// reference declarations and the instance reference editor.
      /// </summary>
      static void ErrorRefInst(ILogger logger, IModule md, IModuleInstance mi, string stId, string stMsg)
      {
         int iIndex = Fun.FindFirstIdx(delegate(IModuleInstRefDecl rid) { return GenH.StrEqCI(stId, rid.Id); }, md.InstanceRefs);
         logger.Log(ELogSeverity.Error, Logging.PosSubed(mi, InstRefEditorFactory.TheGuid, (uint)(iIndex == -1 ? 0 : iIndex)), stMsg);
      }
   }
}
