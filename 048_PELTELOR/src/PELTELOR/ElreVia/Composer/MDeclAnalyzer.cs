/*
 * Turns a parsed module declaration into an analyzed one and checks it afterwards. Analyze checks
 * the module name and resolves the imported base module through AnalyzeModulePath and the
 * repository. It then validates the implementing function block and builds sections through
 * AnalyzeSections, which recurses via AnalyzeEntries, AnalyzeSec and AnalyzeDef against the specs
 * gathered from the declaration specs. Each failed step adds a message and makes Analyze return
 * null; names no spec knows go to a separate list. Check later validates an analyzed declaration
 * section by section against its transitive closure and runs every declaration spec's own check.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ApplicationObject;

//DOC: Analyzes a module's composition

namespace PELTELOR.ElreVia.Composer {

// ===== MDeclAnalyzer =====

public static class MDeclAnalyzer {
  //---------------------------------------------------------------------------
  // Main Functions - Analysis stage
  //---------------------------------------------------------------------------

  /// <summary>
  /// Analyze module decls
  /// </summary>
  public static IMDecl Analyze(AnalyzerArgs args, string stObjName, IMDeclSyn mds, IEnumerable<IDeclSpec>/*!*/ ds, IList<IMsg> unknownEnts) {
    if (mds == null || args == null || ds == null)
      throw new ArgumentNullException("Analyze");

    string st;

    // module name must equal name of POU
    if (!GenH.StrEqCI(stObjName, mds.ModuleName.Name)) {
      // The comparison is case-insensitive, so a module Foo in an object named FOO passes.
      st = string.Format(Strings.Err_Analyze_ModuleNameDiffersFromObjName_2, mds.ModuleName.Name, stObjName);
      args.Messages.Add(new Msg(ELogSeverity.All, st, mds.ModuleName.Pos));
      return null;
    }

    ICompileInfo ci = args.CompileInfo;
    IModuleRepository rep = args.Repository;

    // retrieve refdecl
    IMDecl refdecl = null;
    if (mds.Imports != null) {
      // The import is resolved from the module's own source project: every path component but the
      // last selects a library namespace, and the last names the declaration fetched from the
      // repository.
      Pair<int,string>? modulePath = AnalyzeModulePath(mds.Pos.ProjectHandle, new DPath(mds.Imports.Name));
      if (modulePath.HasValue)
        refdecl = rep.FindDecl(modulePath.Value.first, modulePath.Value.second);
      // if not found, back off
      if (refdecl == null) {
        // An unresolvable path and a resolved path naming no declaration both end here with the
        // same error.
        st = string.Format(Strings.Err_Analyze_BaseModuleNotFound_1, mds.Imports.Name);
        args.Messages.Add(new Msg(ELogSeverity.All, st, mds.Imports.Pos));
        return null;
      }
    }

    // retrieve fb
    IDecl fb = null;
    if (mds.ImplementedBy != null) {
      // The block is looked up in the module's own project and object; a declaration of another
      // kind with that name counts as not found.
      fb = ci.FindDeclaration(mds.Pos.ProjectHandle, mds.Pos.ObjectGuid, mds.ImplementedBy.Name);
      if (fb == null || fb.DeclType != EDeclType.FB) {
        st = string.Format(Strings.Err_Analyze_FBNotFound_1, mds.ImplementedBy.Name);
        args.Messages.Add(new Msg(ELogSeverity.All, st, mds.ImplementedBy.Pos));
        return null;
      }
      // find IModule interface
      int nModuleBaseHandle = LibH.GetModuleBaseLibHandle(ci);
      // IModule is searched in the module base library with an empty object Guid, so that library
      // has to be found first; -1 means it was not.
      if (nModuleBaseHandle == -1) {
        st = Strings.Err_Check_ACModuleBaseNotFoundInPool;
        args.Messages.Add(new Msg(ELogSeverity.All, st, mds.ImplementedBy.Pos));
        return null;
      }
      IDecl imoddecl = args.CompileInfo.FindDeclaration(nModuleBaseHandle, Guid.Empty, "IModule");
      if (imoddecl == null || imoddecl.DeclType != EDeclType.Interface) {
        st = Strings.Err_Check_IModuleNotFound;
        args.Messages.Add(new Msg(ELogSeverity.All, st, mds.ImplementedBy.Pos));
        return null;
      }
      // it must implement the interface
      if (!ci.ImplementsInterface(fb, imoddecl)) {
        st = string.Format(Strings.Err_Analyze_FBDoesNotImplementIModule_1, mds.ImplementedBy.Name);
        args.Messages.Add(new Msg(ELogSeverity.All, st, mds.ImplementedBy.Pos));
        // The Info message points the reader at the function block's own declaration as well as at
        // the reference.
        args.Messages.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, fb.Pos));
        return null;
      }
      // fb must have method SetIdentification as defined by interface IModule
      if (!CheckSetdentification(fb, mds.ImplementedBy.Pos, args.Messages))
        return null;
      // fb must be derived from base of refdecl
      if (refdecl != null) {
        // Only the function block of the direct import is compared; Extends walks fb's base-class
        // chain by name, so fb may be that block or derive from it at any depth.
        IDecl fbRef = MDH.GetFB(refdecl);
        if (!Extends(fb, fbRef)) {
          st = string.Format(Strings.Err_Analyze_FBDoesNotImplementBase_2, fb.Name, fbRef.Name);
          args.Messages.Add(new Msg(ELogSeverity.All, st, mds.ImplementedBy.Pos));
          return null;
        }
      }

    }
    // A module with neither an import nor an implementing function block is rejected.
    if (refdecl == null && fb == null) {
      st = Strings.Err_Analyze_ImplFBMissing;
      args.Messages.Add(new Msg(ELogSeverity.All, st, mds.Pos));
      return null;
    }

    // analyze sections
    IMDecl refdeclFull = (refdecl != null) ? MDH.GetTransitiveClosure(refdecl) : null;
    IList<ISec> secs = AnalyzeSections(mds, refdeclFull, SecSpecs(ds), args.Messages, unknownEnts);
    // AnalyzeEntries skips entries that fail their own analysis instead of returning null, so secs
    // can be non-null while errors were logged; the message list is checked as well for that
    // reason.
    if (secs == null || MDeclParser.ContainsError(args.Messages))
      return null;

    // The stored base is refdecl itself, not its closure.
    IMDecl ret = new MDecl(mds, fb, refdecl, secs);

    return ret;
  }


  /// <summary>
  /// Each component but the last is looked up as a library namespace starting from the handle found
  /// in the step before it, and the last component is returned as the declaration name. For
  /// components A, B, M starting at project 5, A is found from 5, B from A's handle, and the result
  /// is (B's handle, "M"). A single-component path yields (nProj, name) with prjLib null; a lookup
  /// returning -1 ends the loop and the method returns null.
  /// </summary>
  public static Pair<int, string>? AnalyzeModulePath(int nProj, DPath modulePath, out ILibManItem prjLib)
  {
    int nCurProj = nProj;
    prjLib = null;
    for (int p = 0; ((nCurProj != -1) && (p < (modulePath.NumComponents - 1))); p++)      
        nCurProj = LibH.FindLibByNamespace(nCurProj, modulePath[p], out prjLib);
    if (nCurProj == -1)
      return null;
    return Fun.Pair(nCurProj, modulePath[modulePath.NumComponents - 1]);
  }

  /// <summary>
  /// Overload for callers that do not need the library item from the last namespace step.
  /// </summary>
  public static Pair<int, string>? AnalyzeModulePath(int nProj, DPath modulePath)
  {
    ILibManItem dummy;
    return AnalyzeModulePath(nProj, modulePath, out dummy);
  }

  //---------------------------------------------------------------------------
  // FB stuff
  //---------------------------------------------------------------------------

  static bool CheckSetdentification(IDecl dclFB, ISourcePos pos, IList<IMsg> msgs) {
    string st;
    IDecl dclMethod;

    EMethodCheckRes r = GenH.HasMethodWithSignature(dclFB, "SetIdentification",
      Fun.Tuple<string>("POINTER TO BYTE", "POINTER TO ModuleInfo", "UDINT", "ModuleHandle", "POINTER TO MEnv"),
      Fun.Tuple<string>(), Fun.Tuple<string>(), out dclMethod);
    // Any result other than OK or MethodNotFound is reported as a wrong signature, with the
    // related Info pointing at the method; a missing method points at the function block instead.
    switch (r) {
    case EMethodCheckRes.MethodNotFound:
      st = string.Format(Strings.Err_Analyze_ModuleFBNoSetIdentification_1, dclFB.Name);
      msgs.Add(new Msg(ELogSeverity.All, st, pos));
      msgs.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, dclFB.Pos));
      return false;
    case EMethodCheckRes.WrongSignature:
    default:
      st = string.Format(Strings.Err_Analyze_ModuleFBSetIdentificationWrongSignature_1, dclFB.Name);
      msgs.Add(new Msg(ELogSeverity.All, st, pos));
      msgs.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, dclMethod.Pos));
      return false;
    case EMethodCheckRes.OK:
      return true;
    }
  }

  /// <summary>
  /// Each check is written as check &amp;&amp; ret, so it still runs after an earlier failure and
  /// all problems are reported in one pass.
  /// </summary>
  public static bool Check(AnalyzerArgs args, IMDecl mdcl, IEnumerable<IDeclSpec> ds) {
    IMDecl et = MDH.GetTransitiveClosure(mdcl);
    bool ret = CheckSections(args, mdcl, et, SecSpecs(ds));
    foreach (IDeclSpec d in ds)
      ret = d.Check(args, mdcl, et) && ret;
    return ret;
  }

  //---------------------------------------------------------------------------
  // Helpers
  //---------------------------------------------------------------------------

  static IEnumerable<ISecSpec> SecSpecs(IEnumerable<IDeclSpec> ds) {
    // Flattens the section specs of all declaration specs into one sequence, in the given order.
    return Fun.Join<ISecSpec>(Fun.Map<IDeclSpec, IEnumerable<ISecSpec>>(d => d.SecSpecs, ds));
      
  }
  
  /// <summary>
  /// True when dclFB or any class up its BaseClass chain has dclFBBase's name, compared
  /// case-insensitively. For C extends B extends A, Extends(C, A) tests C, then B, then A and
  /// returns true.
  /// </summary>
  static bool Extends(IDecl dclFB, IDecl dclFBBase) {
    IDecl fb = dclFB;
    bool bFound = false;
    while (fb != null && !bFound) {
      if (GenH.StrEqCI(fb.Name, dclFBBase.Name))
        bFound = true;
      else
        fb = fb.BaseClass;
    }
    return bFound;
  }

  //---------------------------------------------------------------------------
  // Analysis methods
  //---------------------------------------------------------------------------

  static IList<ISec> AnalyzeSections(IMDeclSyn mds, IMDecl mdBaseFull, IEnumerable<ISecSpec> specs,
                                     IList<IMsg> msgs, IList<IMsg> unkownEnts) {
    // The module's top level is handled as one entry list whose base entries are the closure's
    // sections, and no modifiers are passed at this level.
    IList<IEntry> entries = AnalyzeEntries(
        Fun.Cast<IEntrySyn>(mds.Sections),
        mdBaseFull != null ? Fun.Cast<IEntry>(mdBaseFull.Sections) : Fun.Tuple<IEntry>(),
        Fun.Tuple<string>(),
        Fun.Cast<IEntrySpec>(specs),
        mds.Pos, msgs, unkownEnts
        );
    // Null means a duplicate or a missing mandatory entry stopped analysis; entries that only
    // failed their own analysis are just left out.
    if (entries == null)
      return null;
    else
      return (IList<ISec>) Fun.Cast<ISec>(entries);
  }

  static IList<IEntry> AnalyzeEntries(IEnumerable<IEntrySyn> entries, IEnumerable<IEntry> baseEntries,
                                      IEnumerable<string> modifiers, IEnumerable<IEntrySpec> specs,
                                      ISourcePos pos, IList<IMsg> msgs, IList<IMsg> unkownEnts) {
    // dict records every name seen, even when its analysis failed, so a failed entry is not
    // reported again as missing. dictSecTargets maps a name to the targets used so far, or to null
    // when the first entry was a definition or an untargeted section.
    Dictionary<string, bool> dict = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
    Dictionary<string, List<string>> dictSecTargets = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);

    List<IEntry> li = new List<IEntry>();
    foreach (IEntrySyn e in entries) {
      ISecSyn ssyn = e as ISecSyn;
      IDefSyn dsyn = e as IDefSyn;
      if (ssyn != null) {
        // The base section is matched by name and target, so overriding works per target.
        ISec secBase = MDH.FindSec(baseEntries, ssyn.Name, ssyn.Target);
        ISec secNew = AnalyzeSec(ssyn, secBase, specs, msgs, unkownEnts);
        if (secNew != null)
          li.Add(secNew);
      }
      else {
        IDef defNew = AnalyzeDef(dsyn, specs, msgs, unkownEnts);
        if (defNew != null)
          li.Add(defNew);
      }
      // duplicate definitions?
      if (dictSecTargets.ContainsKey(e.Name)) {
        // A repeated name is allowed only when every entry with it is a targeted section. With
        // IO/a and IO/b both pass, a second IO/a is a duplicate section, and an untargeted IO is a
        // duplicate entry. The entry was already analyzed and added to li before this check.
        if (dsyn != null || (ssyn != null && ssyn.Target == "") || dictSecTargets[e.Name] == null) {
          string st = string.Format(Strings.Err_Analyze_DuplicateEntry_1, e.Name);
          msgs.Add(new Msg(ELogSeverity.All, st, pos));
          return null;
        }
        List<string> targets = dictSecTargets[e.Name];
        if (targets.Exists(stTarget => GenH.StrEqCI(stTarget, ssyn.Target))) {
          string st = string.Format(Strings.Err_Analyze_DuplicateSection_2, ssyn.Name, ssyn.Target);
          msgs.Add(new Msg(ELogSeverity.All, st, pos));
          return null;
        }
        targets.Add(ssyn.Target);
      }
      else {
        List<string> targets = null;
        // An untargeted section or a definition stores null, so any later entry with that name is
        // a duplicate.
        if (ssyn != null && ssyn.Target != "") {
          targets = new List<string>();
          targets.Add(ssyn.Target);
        }
        dictSecTargets.Add(e.Name, targets);
      }
      dict[e.Name] = true;
    }

    // check mandatory sections/definitions
    if (!MDH.HasUpdateOrHide(modifiers))
      foreach (IEntrySpec spec in specs)
        if (spec.IsMandatory && !dict.ContainsKey(spec.Name)) {
          // The check is skipped when MDH.HasUpdateOrHide finds update or hide among the enclosing
          // modifiers; only the first missing spec is reported.
          string st = (spec is ISecSpec) ? Strings.Err_Analyze_MissingMandatorySec_1 : Strings.Err_Analyze_MissingMandatoryDef_1;
          string stMsg = string.Format(st, spec.Name);
          msgs.Add(new Msg(ELogSeverity.All, stMsg, pos));
          return null;
        }
    return li;
  }

  /// <summary>
  /// Tries the exact name first, then the name with StandardExtension.SPrefix and a dot in front. A
  /// prefixed match is kept only when it is a SecSpecPrefixWrapper, and the syntax is then wrapped
  /// with that prefix. An exact match to a wrapper gets an empty prefix, so a wrapper spec is never
  /// paired with unwrapped syntax.
  /// </summary>
  static ISec AnalyzeSec(ISecSyn syn, ISec secBase, IEnumerable<IEntrySpec> specs, IList<IMsg> msgs, IList<IMsg> unknownEnts) {
    ISecSpec spec = (ISecSpec) Fun.Find<IEntrySpec>(s => s is ISecSpec && GenH.StrEqCI(syn.Name, s.Name), specs);
    if (spec == null) {
      spec = (ISecSpec) Fun.Find<IEntrySpec>(s => s is ISecSpec && GenH.StrEqCI(StandardExtension.SPrefix + "." + syn.Name, s.Name), specs);
      if (spec != null) {
        if (spec is SecSpecPrefixWrapper)
          syn = new SecSynPrefixWrapper(syn, StandardExtension.SPrefix);
        else
          spec = null;
      }
    }
    else
      if (spec is SecSpecPrefixWrapper)
        syn = new SecSynPrefixWrapper(syn, string.Empty);
    // Unknown names go to unknownEnts, not msgs, so the caller decides how to report them.
    if (spec == null) {
      string stMsg = string.Format(Strings.Err_Analyze_UnknownSec, syn.Name);
      unknownEnts.Add(new Msg(ELogSeverity.All, stMsg, syn.Pos));
      return null;
    }

    if (!CheckModifiers(spec, syn, msgs))
      return null;

    // A target is required exactly when the spec says HasTarget; an empty string means no target.
    if (spec.HasTarget != (syn.Target != "")) {
      string st;
      if (spec.HasTarget)
        st = Strings.Err_Analyze_ExpectedSecId;
      else
        st = Strings.Err_Analyze_ExpectedNoSecId;
      msgs.Add(new Msg(ELogSeverity.All, st, syn.Pos));
      return null;
    }

    // can't have modifiers without a base section
    if (MDH.HasUpdateOrHide(syn) && secBase == null) {
      // With the next check this ties modifiers to inheritance: an update or hide section must
      // override a base section, and an overriding section must carry one of them.
      string st = Strings.Err_Analyze_ModifiedSectionWithoutBase;
      msgs.Add(new Msg(ELogSeverity.All, st, syn.Pos));
      return null;
    }

    // must have update/hide if it has base section
    if (!MDH.HasUpdateOrHide(syn) && secBase != null) {
      string st = Strings.Err_Analyze_SecModifiedWithoutModifier;
      msgs.Add(new Msg(ELogSeverity.All, st, syn.Pos));
      msgs.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, secBase.SecSyn.Pos));
      return null;
    }

    // no entries allowed by hiding sections
    if (MDH.HasModifier(syn, new string[] { "HIDE" }))
      if (!MDH.HasModifier(syn, new string[] { "UPDATE" }))
        if (syn.Entries.Count != 0) {
          // HIDE alone forbids entries; HIDE together with UPDATE may still list them.
          string st = Strings.Err_Analyze_HiddenSecWithEntries;
          msgs.Add(new Msg(ELogSeverity.All, st, syn.Pos));
          return null;
        }

    // check entries
    IList<IEntry> enties = AnalyzeEntries(syn.Entries, (secBase != null ? secBase.Entries : Fun.Tuple<IEntry>()),
        syn.Modifiers, spec.EntrySpecs, syn.Pos, msgs, unknownEnts);
    // Nested entries are analyzed against the base section's entries with this section's
    // modifiers, so the same duplicate, modifier and mandatory rules apply one level down.
    if (enties != null)
      return new Sec(syn, enties, spec);
    else
      return null;
  }

  /// <summary>
  /// Uses the same spec lookup as sections, with the Def wrappers, but has no target or base; the
  /// value tokens are parsed by the spec's type and stored in the Def.
  /// </summary>
  static IDef AnalyzeDef(IDefSyn dsyn, IEnumerable<IEntrySpec> specs, IList<IMsg> msgs, IList<IMsg> unknownEnts) {
    IDefSpec spec = (IDefSpec) Fun.Find<IEntrySpec>(s => s is IDefSpec && GenH.StrEqCI(dsyn.Name, s.Name), specs);
    if (spec == null) {
      spec = (IDefSpec) Fun.Find<IEntrySpec>(s => s is IDefSpec && GenH.StrEqCI(StandardExtension.SPrefix + "." + dsyn.Name, s.Name), specs);
      if (spec != null) {
        if (spec is DefSpecPrefixWrapper)
          dsyn = new DefSynPrefixWrapper(dsyn, StandardExtension.SPrefix);
        else
          spec = null;
      }
    }
    else
      if (spec is DefSpecPrefixWrapper)
        dsyn = new DefSynPrefixWrapper(dsyn, string.Empty);
    if (spec == null) {
      string stMsg = string.Format(Strings.Err_Analyze_UnknownDef, dsyn.Name);
      unknownEnts.Add(new Msg(ELogSeverity.All, stMsg, dsyn.Pos));
      return null;
    }

    if (!CheckModifiers(spec, dsyn, msgs))
      return null;

    object val;
    if (!ParseDefValue<object>(msgs, spec.Type, dsyn, out val))
      return null;

    return new Def(dsyn, val, spec);
  }

  /// <summary>
  /// The delegate maps a token's line, column and length to a position in the definition's project
  /// and object, so parse messages point into the declaration. On failure v is default(T); on
  /// success the parsed object is cast to T, which throws if dt produced another type.
  /// </summary>
  public static bool ParseDefValue<T>(IList<IMsg> msgs, IDefType dt, IDefSyn dsyn, out T v) {
    ITokenStream toks = new TokenStreamFromList(dsyn.ValTokens);

    CreateSourcePos csf =
      delegate(int iLine, int iCol, int iLen) {
        long lPos = PositionHelper.CombinePosition(iLine, (short) iCol);
        return new SourcePosC(dsyn.Pos.ProjectHandle, dsyn.Pos.ObjectGuid, lPos, (short) iLen);
      };
    ParserArgs a = new ParserArgs(toks, csf, msgs);
    object val;
    if (!dt.Parse(a, out val)) {
      v = default(T);
      return false;
    }
    v = (T) val;
    return true;
  }
      
  /// <summary>
  /// Each modifier must appear case-insensitively in the spec's allowed list; the first one that
  /// does not is reported and checking stops. An entry with no modifiers passes.
  /// </summary>
  static bool CheckModifiers(IEntrySpec spec, IEntrySyn syn, IList<IMsg> msgs) {
    foreach (string stMod in syn.Modifiers) {
      IList<string> li = spec.AllowedModifiers;
      if (!Fun.Exists<string>(li, st => GenH.StrEqCI(stMod, st))) {
        string st = string.Format(Strings.Err_Analyze_InvalidModifier_1, stMod);
        msgs.Add(new Msg(ELogSeverity.All, st, syn.Pos));
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Pairs each top-level section with the closure section of the same name and target, continuing
  /// past failures.
  /// </summary>
  static bool CheckSections(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, IEnumerable<ISecSpec> specs) {
    bool ret = true;
    IEnumerable<IEntrySpec> entrySpecs = Fun.Cast<IEntrySpec>(specs);
    foreach (ISec sDcl in mdcl.Sections) {
      ISec sDclFull = MDH.FindSec(Fun.Cast<IEntry>(mdclFull.Sections), sDcl.SecSyn.Name, sDcl.SecSyn.Target);
      ret = CheckSection(args, mdcl, mdclFull, entrySpecs, sDcl, sDclFull) && ret;
    }
    return ret;
  }

  static bool CheckSection(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, IEnumerable<IEntrySpec> specs, ISec sec, ISec secFull) {
    // The spec is found by name among the current level's specs, the parent's EntrySpecs on
    // recursion; nested full sections are matched by name and target.
    ISecSpec spec = (ISecSpec) Fun.Find(s => s is ISecSpec && GenH.StrEqCI(sec.SecSyn.Name, s.Name), specs);
    bool ret = spec.Check(args, mdcl, mdclFull, sec, secFull);
    foreach (IEntry entry in sec.Entries) {
      ISec secNested = entry as ISec;
      if (secNested != null) {
        ISec secNestedFull = MDH.FindSec(secFull.Entries, secNested.SecSyn.Name, secNested.SecSyn.Target);
        ret = CheckSection(args, mdcl, mdclFull, spec.EntrySpecs, secNested, secNestedFull) && ret;
      }
    }
    return ret;
  }
}

} // namespace PELTELOR.ElreVia.Composer
