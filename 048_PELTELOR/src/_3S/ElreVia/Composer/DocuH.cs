/*
 * Builds HTML documentation pages for a module declaration. GetDocumentationOfDeclObject finds the
 * loaded module that matches the declaration and writes a header. It can add the module's import
 * and description, then joins the HTML fragments returned by each DocuProvider; the parameter, IO
 * and slot table builders here match that delegate's shape. Last, it can add a table of comments
 * gathered recursively from the declaration's sections. Inheritance marks in the tables come from
 * searching the imported declaration's section tree for a section whose target equals the member
 * id. An empty string means "nothing to show" at every level, and the view factory then creates no
 * view.
 */
namespace PELTELOR.ElreVia.Composer
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using System.Web;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core.Objects;

  public static class DocuH
  {
    static readonly Guid GUID_READ_MODULE_DECLS = new Guid("{32B0EB92-CE70-43b8-83D8-1AEACD8181E2}");

    /// <summary>
    /// Shared cell attributes: the grey one styles header cells and the white one styles data rows.
    /// Both add side padding and a light bottom rule, so rows stay apart in the collapsed-border
    /// tables.
    /// </summary>
    static readonly String DOC_GREYCELL = "valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'";
    static readonly String DOC_WHITECELL = "valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'";


    #region documentation generation

    /// <summary>
    /// gets the local documentation of a module declaration
    /// </summary>
    /// <param name="mDeclO">the mdecl object</param>
    /// <param name="declSyn">the declaration AST</param>
    /// <param name="providers">sub documentation extractors to include into the module documentation</param>
    /// <param name="bModuleDocu">true iff module documentation is included</param>
    public static string GetDocumentationOfDeclObject(IModuleDeclObject mDeclO, IMDeclSyn2 declSyn, IEnumerable<DocuProvider> providers, bool bModuleDocu)
    {
      // Null when no loaded module matches; the imports, description and provider sections are
      // then skipped entirely.
      IModule module = GetModule(declSyn);
      // header and also technical information
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("<html>");
      sb.AppendLine("<body>");
      sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
      sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");
      sb.AppendFormat("<font size='-1'><b>" + Strings.Doc_SimplMod + " </b>" + mDeclO.MetaObject.Name + "</font>");
      sb.AppendFormat("</p>");

      if (module != null)
      {
        // Imports and description are written only for the module overview view; the provider-only
        // views show just the header and their tables.
        if (bModuleDocu)
        {
          sb.AppendLine("<p>");
          // imports
          if (module.Declaration.Imports != null)
          {
            // A non-null Imports means the declaration builds on another one; the imported
            // module's name is shown.
            sb.AppendLine("<font size='-1'><b>" + Strings.Doc_SimplImp + ": </b>" + HttpUtility.HtmlEncode(module.Declaration.Imports.DeclSyn.ModuleName.Name) + "</font><br>");
          }
          // description
          sb.AppendLine("<font size='-1'><b>" + Strings.Doc_Desc + ": </b>" + HttpUtility.HtmlEncode(module.MetaData.Description) + "</font>");
          sb.AppendLine("</p>");
        }

        //providers
        StringBuilder sbProvs = new StringBuilder();
        // Each provider receives the resolved module and returns an HTML fragment, or an empty
        // string when it has nothing to list.
        foreach (DocuProvider dp in providers)
        {
          sbProvs.Append(dp(module));
        }
        // When the provider list is not empty but every provider returned an empty string, the
        // whole page is dropped. For example, the parameter view on a module with zero parameters
        // yields "" and so no view. With an empty provider list, as in the module overview, an
        // empty join does not drop the page.
        if (sbProvs.ToString() == "" && Fun.Count(providers) > 0)
        {
          return "";
        }
        sb.Append(sbProvs.ToString());
      }

      // Declaration comments appear only in module-documentation mode. Without that mode and
      // without a module, the page would hold only the header, so "" is returned instead.
      if (bModuleDocu)
      {
        // comments
        String st = GetCommentDocumentation(declSyn);
        if (st != "")
        {
          sb.Append(st);
        }
      }
      else if (module == null)
      {
        return "";
      }
      sb.AppendLine("</font>");
      sb.AppendLine("</body>");
      sb.AppendLine("</html>");

      return sb.ToString();
    }
    
    /// <summary>
    /// Search corresponding module for the given mdecl declaration
    /// </summary>
    /// <param name="declSyn">the declaration AST</param>
    /// <returns>the module or null if not found</returns>
    private static IModule GetModule(IMDeclSyn2 declSyn)
    {
      // Matches the module name case-insensitively and also requires the same project handle, so
      // equally named modules in other projects are not picked. Gives null when no module in the
      // repository matches.
      IModule module = Fun.Find<IModule>(m => GenH.StrEqCI(((IMDeclSyn)declSyn).ModuleName.Name, m.ModuleName) && ((IMDeclSyn)declSyn).Pos.ProjectHandle == m.Declaration.DeclSyn.Pos.ProjectHandle, ModuleRepository.Singleton.AllModules);
      return module;
    }

    /// <summary>
    /// Get parameter documentation for this module
    /// </summary>
    /// <param name="md">the module (without any documentation)</param> 
    /// <returns>the documentation html</returns>
    public static String GetParameterDocumentation(IModule md)
    {
      // An empty result here lets GetDocumentationOfDeclObject suppress the parameter view.
      if (md.Params.Count == 0)
      {
        return "";
      }
      StringBuilder sb = new StringBuilder();

      sb.AppendLine("<p>");
      sb.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");

      // header
      sb.AppendLine("<tr>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Param + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Type + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Desc + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Init + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Limits + "</font></td>");
      sb.AppendLine("</tr>");

      foreach (IModuleParamDecl pd in md.Params)
      {
        // Non-null only when the parameter's id equals a section target inside the imported
        // declaration; the name is then shown as inherited.
        String stInherit = FindParentModuleName(md, pd.Id);

        sb.AppendLine("<tr>");
        // Shows the parameter name, falling back to its id when the name is an empty string.
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'><b>" + HttpUtility.HtmlEncode((pd.Name != "" ? pd.Name : pd.Id)) + ((stInherit != null) ? (" <i>(" + Strings.Doc_Inherit + " " + HttpUtility.HtmlEncode(stInherit) + ")</i>") : "") + "</b></font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(pd.Type) + "</font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(pd.Description) + "</font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(pd.InitialValue) + "</font></td>");
        String stLimits = "";
        // Only IModuleParamDecl3 carries Min and Max; other parameter declarations get an empty
        // limits cell.
        if (pd is IModuleParamDecl3)
        {
          IModuleParamDecl3 pd3 = (IModuleParamDecl3)pd;
          if (pd3.Min != null || pd3.Max != null)
          {
            // A missing bound is left blank. For example, Min "0" with Max null gives "0 < Value <
            // ", and both null skips the text entirely.
            stLimits = (pd3.Min ?? "") + " < Value < " + (pd3.Max ?? "");
          }
        }
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(stLimits) + "</font></td>");
        sb.AppendLine("</tr>");
      }
      sb.AppendLine("</table>");
      sb.AppendLine("</p>");

      return sb.ToString();
    }

    /// <summary>
    /// Scans parent hierarchy of this module for a module declaration where this parameter is defined (having the same SecTarget).
    /// </summary>
    /// <param name="md">the module</param>
    /// <param name="stSecTarget">id to compare</param>
    /// <returns>the parent module name or null</returns>
    private static String FindParentModuleName(IModule md, string stSecTarget)
    {
      String stInherit = null;
      // Searches only the sections of the directly imported declaration; a null Imports gives
      // null, so nothing is marked inherited.
      ISec pIDecl = FindSecTargetInDecl(md.Declaration.Imports, stSecTarget);
      if (pIDecl != null)
      {
        // Resolves the declaration object that owns the matching section from the section's
        // project handle and object guid.
        IModuleDeclObject mdecl = OH.Resolve<IModuleDeclObject>(((IEntrySyn)pIDecl.SecSyn).Pos.ProjectHandle, ((IEntrySyn)pIDecl.SecSyn).Pos.ObjectGuid);
        // Falls back to the import's module name in case the owning object cannot be resolved.
        stInherit = md.Declaration.Imports.DeclSyn.ModuleName.Name;
        if (mdecl != null)
        {
          // When resolution succeeds, the object's own name is preferred over the module name.
          stInherit = ((IObject)mdecl).MetaObject.Name;
        }
      }
      return stInherit;
    }

    /// <summary>
    /// documentation provider for IOs
    /// </summary>
    /// <param name="md">the documented module</param>
    /// <returns>HTML</returns>
    public static String GetIODocumentation(IModule md)
    {
      // An empty result lets the caller suppress the IO view when the module has no IOs.
      if (md.Ios.Count == 0)
      {
        return "";
      }
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("<p>");
      sb.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");
      // header
      sb.AppendLine("<tr>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_IO + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Dir + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Type + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Desc + "</font></td>");
      sb.AppendLine("</tr>");

      foreach (IModuleIoDecl id in md.Ios)
      {
        String stInherit = FindParentModuleName(md, id.Id);

        sb.AppendLine("<tr>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'><b>" + HttpUtility.HtmlEncode(id.DisplayName) + ((stInherit != null) ? (" <i>(" + Strings.Doc_Inherit + " " + HttpUtility.HtmlEncode(stInherit) + ")</i>") : "") + "</b></font></td>");
        // The direction is passed as an object, so the encoded text is its string form.
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode((object)id.Dir) + "</font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(id.Type) + "</font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(id.Description) + "</font></td>");
        sb.AppendLine("</tr>");
      }
      sb.AppendLine("</table>");
      sb.AppendLine("</p>");

      return sb.ToString();
    }

    /// <summary>
    /// documentation provider for slots
    /// </summary>
    /// <param name="md">the documented module</param>
    /// <returns>HTML</returns>
    public static String GetSlotDocumentation(IModule md)
    {
      // An empty result lets the caller suppress the slot view when the module has no slots.
      if (md.Slots.Count == 0)
      {
        return "";
      }
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("<p>");
      sb.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");
      // header
      sb.AppendLine("<tr>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Slot + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Own + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Type + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Role + "</font></td>");
      sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Cardinal + "</font></td>");
      sb.AppendLine("</tr>");


      foreach (IModuleSlotDecl sl in md.Slots)
      {
        String stInherit = FindParentModuleName(md, sl.Id);

        sb.AppendLine("<tr>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'><b>" + sl.Id + ((stInherit != null) ? (" <i>(" + Strings.Doc_Inherit + " " + HttpUtility.HtmlEncode(stInherit) + ")</i>") : "") + "</b></font></td>");
        // Ownership and slot type share one cell, e.g. "Ownership (SlotType)".
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode((object)sl.Ownership) + " (" + HttpUtility.HtmlEncode((object)sl.SlotType) + ")</font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode((object)sl.Type) + "</font></td>");
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + HttpUtility.HtmlEncode(sl.Role) + "</font></td>");
        // Cardinality is written as a range; a slot with minimum 0 and maximum 1 shows "[0..1]".
        sb.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>[" + HttpUtility.HtmlEncode((object)sl.MinConnections) + ".." + HttpUtility.HtmlEncode((object)sl.MaxConnections) + "]</font></td>");
        sb.AppendLine("</tr>");
      }
      sb.AppendLine("</table>");
      sb.AppendLine("</p>");

      return sb.ToString();
    }

    /// <summary>
    /// gets the html documentation part from parameter comments
    /// </summary>
    /// <param name="declSyn">the declaration containing comments</param>
    /// <returns>html code or empty string</returns>
    public static String GetCommentDocumentation(IMDeclSyn2 declSyn)
    {
      StringBuilder sb = new StringBuilder();
      StringBuilder comment = new StringBuilder();
      // The declaration's own comment, with comment markers stripped and HTML-encoded; empty when
      // the declaration has no comment.
      string stMainComment = declSyn.Comment != null ? CommentToHTML(declSyn.Comment.Comment) : "";
      // Views the top-level sections as IEntrySyn through an identity map. Rows are collected into
      // comment, starting with an empty path prefix.
      AddDocumentation(ref comment, string.Empty, Fun.Map<ISecSyn, IEntrySyn>((ISecSyn sec) => sec, (IEnumerable<ISecSyn>)((IMDeclSyn)declSyn).Sections));
      // Returns "" when there is neither a main comment nor any commented entry, so
      // GetDocumentationOfDeclObject adds nothing.
      if (stMainComment == "" && comment.ToString() == "")
      {
        return "";
      }
      sb.AppendLine("<p>");
      if (stMainComment != "")
      {
        sb.AppendLine("<font size='-1'><b>" + Strings.Doc_Decl + ": </b>" + stMainComment + "</font>");
      }

      // The section table is written only when at least one entry produced a row; the header row
      // alone is never emitted.
      if (comment.ToString() != "")
      {
        sb.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");
        // header
        sb.AppendLine("<tr>");
        sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Sec + "</font></td>");
        sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Def + "</font></td>");
        sb.AppendLine("<td " + DOC_GREYCELL + " ><font size='-1'>" + Strings.Doc_Com + "</font></td>");
        sb.AppendLine("</tr>");
        sb.Append(comment.ToString());
        sb.AppendLine("</table>");
      }
      sb.AppendLine("</p>");
      return sb.ToString();
    }

    /// <summary>
    /// escape chars in comments and remove comment-specific parts, like "(*"
    /// </summary>
    private static String CommentToHTML(String stComment)
    {
      // Removes every occurrence of the markers, including ones inside the text, so "a // b"
      // becomes "a  b". The result is then HTML-encoded.
      return HttpUtility.HtmlEncode(stComment.Replace("*)", "").Replace("(*", "").Replace("//", ""));
    }

    /// <summary>
    /// Depth-first walk that appends one three-column row per commented entry: sections put their
    /// dotted path in the first column and plain entries in the second. Every section is then
    /// entered with its path extended by "Name." or "Name(Target).", even when the section itself
    /// has no comment. For example, a section Inputs with target X holding entry Speed gives
    /// "Inputs(X).Speed".
    /// </summary>
    private static void AddDocumentation(ref StringBuilder comment, String stSecPath, IEnumerable<IEntrySyn> entries)
    {
      foreach (IEntrySyn entry in entries)
      {
        // Entries that are not IEntrySyn2 cannot carry a comment, so they produce no row, but
        // sections among them are still descended into.
        IEntrySyn2 entry2 = entry as IEntrySyn2;
        ISecSyn secEntry = entry as ISecSyn;
        if (entry2 != null && entry2.Comment != null)
        {
          // entry has actually a comment, so add
          comment.AppendLine("<tr>");
          if (secEntry != null)
          {
            // this is a section entry and I have to add the section name
            if (secEntry.Target != String.Empty)
            {
              comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'><b>" + stSecPath + ((IEntrySyn)secEntry).Name + "(" + secEntry.Target + ")</b></font></td>");
              comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'></font></td>");
              comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + CommentToHTML(entry2.Comment.Comment) + "</font></td>");
            }
            else
            {
              comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'><b>" + stSecPath + ((IEntrySyn)secEntry).Name + "</b></font></td>");
              comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'></font></td>");
              comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + CommentToHTML(entry2.Comment.Comment) + "</font></td>");
            }
          }
          else
          {
            comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'></font></td>");
            comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'><b>" + stSecPath + ((IEntrySyn)entry2).Name + "</b></font></td>");
            comment.AppendLine("<td " + DOC_WHITECELL + " ><font size='-1'><font size='-1'>" + CommentToHTML(entry2.Comment.Comment) + "</font></td>");
          }
          comment.AppendLine("</tr>");
        }
        // Recursion is independent of the row above, so commented children of uncommented sections
        // are still listed.
        if (secEntry != null)
        {
          // this is a section entry -> go into and recalculate
          if (secEntry.Target != String.Empty)
          {
            AddDocumentation(ref comment, stSecPath + ((IEntrySyn)secEntry).Name + "(" + secEntry.Target + ").", secEntry.Entries);
          }
          else
          {
            AddDocumentation(ref comment, stSecPath + ((IEntrySyn)secEntry).Name + ".", secEntry.Entries);
          }
        }
      }
    }

    /// <summary>
    /// Pre-order search: each top-level section's target is compared case-insensitively, then its
    /// subtree is searched before moving on. Gives the first match in that order, or null for a
    /// null declaration or when nothing matches.
    /// </summary>
    public static ISec FindSecTargetInDecl(IMDecl decl, String stTarget)
    {
      if (decl == null) return null;
      ISec pIDecl = null;
      foreach (ISec pSec in decl.Sections)
      {
        if (GenH.StrEqCI(pSec.SecSyn.Target, stTarget))
        {
          pIDecl = pSec;
          break;
        }
        else
        {
          pIDecl = FindSecTargetInDeclRec(pSec, stTarget);
          if (pIDecl != null)
            break;
        }
      }
      return pIDecl;
    }
    /// <summary>
    /// Descends only into entries that are sections; plain entries are never compared.
    /// </summary>
    private static ISec FindSecTargetInDeclRec(ISec sec, String stTarget)
    {
      ISec pIDecl = null;
      foreach (IEntry pEntry in sec.Entries)
      {
        if (pEntry is ISec)
        {
          if (GenH.StrEqCI((pEntry as ISec).SecSyn.Target, stTarget))
          {
            pIDecl = (ISec)pEntry;
            break;
          }
          else
          {
            pIDecl = FindSecTargetInDeclRec((ISec)pEntry, stTarget);
            if (pIDecl != null)
            {
              break;
            }
          }

        }
      }
      return pIDecl;
    }
    #endregion




    static Fun1<ISecSyn, IEntrySyn> lm;
  }




}
