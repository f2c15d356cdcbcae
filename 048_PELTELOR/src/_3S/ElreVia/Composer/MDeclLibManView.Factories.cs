/*
 * Library-manager view factories for module declarations. MDeclLibManViewDocuFactory resolves the
 * object, parses its declaration text and renders HTML through DocuH with its fixed provider list.
 * It then writes the HTML to a temporary file and shows it in a WebBrowser with navigation and
 * interaction turned off. Four subclasses fix the title and providers: the module overview uses no
 * providers with module documentation on, and the parameter, IO and slot views each use one
 * provider with it off. MDeclLibManViewGenerallFactory instead returns an MDeclLibManView. Each
 * factory accepts only objects of type IModuleDeclObject.
 */
namespace PELTELOR.ElreVia.Composer
{
  using System;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Windows.Forms;
  using System.Drawing;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.LibManObject;
  using PELTELOR.ElreVia.LibManEditor;

  public class MDeclLibManViewDocuFactory : ILibManEditorViewFactory
  {
    IEnumerable<DocuProvider> m_Providers;
    bool m_bModuleDocu;
    String m_stTitle;
    /// <summary>
    /// One temp path per factory instance, created on the first shown view. Later views from the
    /// same factory overwrite the same file.
    /// </summary>
    String m_stTempFileName;

    public MDeclLibManViewDocuFactory(String stTitle, IEnumerable<DocuProvider> providers, bool bModuleDocu)
    {
      m_Providers = providers;
      m_bModuleDocu = bModuleDocu;
      m_stTitle = stTitle;
    }

    #region ILibManEditorViewFactory Members

    public String Name { get { return m_stTitle; } }
    public String Description { get { return ""; } }

    private Icon Icon
    {
      get { return MiscHelpers.LoadIcon("MDecl.ico"); }
    }

    public Icon SmallIcon
    {
      // Builds the requested size from the loaded .ico; every access calls LoadIcon again.
      get { return new Icon(Icon, 16, 16); }
    }

    public Icon LargeIcon
    {
      get { return new Icon(Icon, 32, 32); }
    }

    public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
    {
      return OH.HasObjType<IModuleDeclObject>(nProjectHandle, objectGuid);
    }

    public Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
    {
      WebBrowser browser = new WebBrowser();
      // Navigation, drops, context menu and shortcuts are turned off so the page stays a static
      // display.
      browser.AllowNavigation = false;
      browser.AllowWebBrowserDrop = false;
      browser.Dock = DockStyle.Fill;
      browser.IsWebBrowserContextMenuEnabled = false;
      browser.Location = new Point(0, 0);
      browser.MinimumSize = new Size(20, 20);
      browser.Name = "browser";
      browser.Size = new Size(320, 320);
      browser.TabIndex = 0;
      browser.WebBrowserShortcutsEnabled = false;
      IModuleDeclObject ano = OH.Resolve<IModuleDeclObject>(nProjectHandle, objectGuid);
      if (ano == null)
      {
        // A null return tells the caller there is no view for this object.
        return null;
      }
      IMDeclSyn2 declSyn = null;
      {
        // Parse messages go into a fresh list that is not read afterwards; a null parse result
        // also yields no view.
        declSyn = MDecls.Parse(ano.DeclText.Text, nProjectHandle, objectGuid, new List<IMsg>());
      }
      if (declSyn == null)
      {
        return null;
      }
      String doc = DocuH.GetDocumentationOfDeclObject(ano, declSyn, m_Providers, m_bModuleDocu);
      // An empty string means DocuH found nothing to show, e.g. the slot view on a module without
      // slots.
      if (doc != String.Empty)
      {
        if (m_stTempFileName == null)
        {
          m_stTempFileName = Path.GetTempFileName();
        }
        File.WriteAllText(m_stTempFileName, doc);
        browser.Navigate(m_stTempFileName);
        // Deletes the temp file once this browser's window handle is destroyed.
        browser.HandleDestroyed += new EventHandler(OnHandleDestroyed);
        return browser;
      }
      return null;
    }

    void OnHandleDestroyed(object sender, EventArgs e)
    {
      // Deletion failures are swallowed, since the file may still be open in a viewer; it is then
      // left on disk.
      if (m_stTempFileName != null)
      {
        try
        {
          if (File.Exists(m_stTempFileName))
          {
            File.Delete(m_stTempFileName);
          }
        }
        catch
        {
          // ignore, may still being open in viewer
        }
      }
    }

    #endregion
  }

  [TypeGuid("{F739AEA8-4282-41A7-A50D-53F20AF8C73B}")]
  public class MDeclLibManViewModuleFactory : MDeclLibManViewDocuFactory, ILibManEditorViewFactory
  {
    /// <summary>
    /// Empty provider list with module documentation on: header, imports, description and
    /// declaration comments, with no tables.
    /// </summary>
    public MDeclLibManViewModuleFactory()
      : base(Strings.Doc_Module, Fun.Tuple(new DocuProvider[] { }), true)
    {

    }
  }

  [TypeGuid("{E9D9EF22-85F1-4805-85AE-AD15FB74C817}")]
  public class MDeclLibManViewParameterFactory : MDeclLibManViewDocuFactory, ILibManEditorViewFactory
  {
    /// <summary>
    /// Parameter table only, without module documentation; modules without parameters get no view.
    /// </summary>
    public MDeclLibManViewParameterFactory()
      : base(Strings.Doc_Params, Fun.Tuple(new DocuProvider[] { DocuH.GetParameterDocumentation }), false)
    {

    }
  }

  [TypeGuid("{D5DE91C1-99CF-403E-AEE7-038E9FDDE84F}")]
  public class MDeclLibManViewIOFactory : MDeclLibManViewDocuFactory, ILibManEditorViewFactory
  {

    public MDeclLibManViewIOFactory()
      : base(Strings.Doc_IOs, Fun.Tuple(new DocuProvider[] { DocuH.GetIODocumentation }), false)
    {

    }
  }

  [TypeGuid("{E501739F-4653-49FF-BD35-ED42B4203E6A}")]
  public class MDeclLibManViewSlotFactory : MDeclLibManViewDocuFactory, ILibManEditorViewFactory
  {
    public MDeclLibManViewSlotFactory()
      : base(Strings.Doc_Slots, Fun.Tuple(new DocuProvider[] { DocuH.GetSlotDocumentation }), false)
    {
    }
  }

  /// <summary>
  /// the standard mdecl-lib-man-view
  /// </summary>
  [TypeGuid("{EF0B4FAB-D656-450c-995F-D8EA96902BAE}")]
  public class MDeclLibManViewGenerallFactory : ILibManEditorViewFactory
  {
    public String Name { get { return Strings.Editor_MDeclLibMan_Name; } }
    public String Description { get { return ""; } }

    public Icon SmallIcon
    {
      get { return new Icon(Icon, 16, 16); }
    }

    public Icon LargeIcon
    {
      get { return new Icon(Icon, 32, 32); }
    }

    private Icon Icon
    {
      get { return MiscHelpers.LoadIcon("MDecl.ico"); }
    }

    public bool AcceptsObject(ILibManItem item, int nProj, Guid gdObj)
    {
      return OH.HasObjType<IModuleDeclObject>(nProj, gdObj);
    }

    public System.Windows.Forms.Control CreateView(ILibManItem item, int nProj, Guid gdObj)
    {
      return new MDeclLibManView(nProj, gdObj);
    }

  }
}
