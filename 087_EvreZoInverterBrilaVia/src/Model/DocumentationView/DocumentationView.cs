/*
 * Renders documentation for library objects, POU signatures, properties and folders in an embedded
 * web browser. It either points the browser at a cached documentation URI or builds small HTML
 * pages in a string builder. The second constructor picks between the cached page and a status
 * page. While documentation is still being generated, it subscribes to the provider's
 * DocumentationCreated event; OnDocumentationCreated then unsubscribes, asks the provider again
 * and redraws through ShowCachedDocumentationPage. The Initialize overloads write their generated
 * HTML to the temporary file named in _stTempFileName. Event attachment and raising are handed to
 * a generic interface extension provider created during construction, when that creation succeeds.
 */
namespace EvreZo.Inverter.BrilaVia.Model.DocumentationView
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using System.Net;
  using System.Windows.Forms;
  using System.Xml;

  using EvreZo.Common.Editor.DocumentationView;

  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Commands;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Controls;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.LibManObject;
  using PELTELOR.ElreVia.Utilities;

  public class DocumentationView
  {
    #region Fields
    private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");

    private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

    private static readonly Guid GUID_GENERICINTERFACEEXTENSIONPROVIDER = new Guid("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}");
    #endregion

    #region Private Fields
    /// <summary>
    /// Stays null when the component manager fails to create the provider in the constructor, and
    /// AttachToEvent and RaiseEvent then throw NotImplementedException.
    /// </summary>
    private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = null;

    private Button _buttonBack;

    /// <summary>
    /// Mode given to the second constructor; it decides whether the view subscribes for
    /// asynchronous creation and which status page is shown first.
    /// </summary>
    private DocumentationInfoMode _docInfoMode;

    /// <summary>
    /// Used together with _stDisplayName to query the provider again once documentation creation
    /// has finished.
    /// </summary>
    private Guid _objectGuid;

    private string _stDisplayName;

    /// <summary>
    /// Path of the temporary HTML file written by the Initialize overloads. The property and folder
    /// overloads reuse an existing path, while the signature overload deletes the old file and
    /// takes a new temp path on every call.
    /// </summary>
    public string _stTempFileName;

    /// <summary>
    /// Cached documentation address; ShowCachedDocumentationPage navigates to it only when it is
    /// set and the mode is Normal.
    /// </summary>
    private Uri _uriPage;

    /// <summary>
    /// Version formatted into the UpdateImpossibleNewerLibrary message.
    /// </summary>
    private Version _versionExisting;

    private WebBrowser _webBrowser;
    #endregion

    #region Constructors
    public DocumentationView()
    {
      // Creation failures are swallowed so the view can still be constructed; the provider field
      // then stays null.
      try {
        this._baseGenericInterfaceExtensionProvider = ComponentManager.Singleton.CreateInstance<IGenericInterfaceExtensionProvider>(GUID_GENERICINTERFACEEXTENSIONPROVIDER);
      }
      catch {
      }
    }

    public DocumentationView(DocumentationInfoMode docInfoMode, Version versionExisting, string stDisplayName, Guid objectGuid, Uri uriPage)
      : this()
    {
      this._docInfoMode = docInfoMode;
      this._versionExisting = versionExisting;
      this._stDisplayName = stDisplayName;
      this._objectGuid = objectGuid;
      this._uriPage = uriPage;

      // With a known URI the page is shown at once in the given mode, though only Normal mode
      // actually navigates to that URI.
      if (this._uriPage != null) {
        this.ShowCachedDocumentationPage(docInfoMode);
      }
      else {
        // Subscribing here lets OnDocumentationCreated replace the waiting page once the provider
        // reports a result.
        if (this._docInfoMode == DocumentationInfoMode.Creating || this._docInfoMode == DocumentationInfoMode.Recreating) {
          // Warte auf das asynchrone Erstellen der Dokumentation
          Common.LibraryDocumentationProvider.DocumentationCreated += new EventHandler<LibraryDocumentationEventArgs>(this.OnDocumentationCreated);
        }

        // Shows the status page for the current mode, for example the creating message, until the
        // event arrives.
        this.ShowCachedDocumentationPage(this._docInfoMode);
      }
    }
    #endregion

    #region Public Methods
    /// <summary>Add event handler to set an event.</summary>
    /// <param name="stEvent">Name of the event</param>
    /// <param name="callback">Callback to raise</param>
    public void AttachToEvent(string stEvent, GenericEventDelegate callback)
    {
      // No provider means its creation in the constructor failed, so callers get
      // NotImplementedException instead of a null reference.
      if (this._baseGenericInterfaceExtensionProvider == null) {
        throw new NotImplementedException();
      }

      this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
    }

    internal void Initialize(ISignature signature)
    {
      // Builds a page for a POU signature: a grey header line, an optional comment paragraph and,
      // unless the signature is a user alias, a table of its variables.
      LStringBuilder sb = new LStringBuilder();
      sb.AppendLine("<html>");
      sb.AppendLine("<head>");
      sb.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
      sb.AppendLine("</head>");
      sb.AppendLine("<body>");
      sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");

      sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");
      // Header reads type, visibility and bold name; user-supplied text goes through HtmlText so
      // characters such as '<' and '&' are encoded.
      sb.AppendFormat("{0} {1} <strong>{2}</strong>", Common.GetPOUTypeString(signature), Common.GetVisibilityString(signature), HtmlText(signature.OrgName));
      ISignature2 signature2 = signature as ISignature2;

      // Base and interface expressions exist only on signatures that also implement ISignature2.
      if (signature2 != null) {
        if (signature2.BaseExpression != null) {
          sb.AppendFormat(" EXTENDS <strong>{0}</strong>", HtmlText(signature2.BaseExpression));
        }

        if (signature2.InterfaceExpressions != null) {
          // The first interface gets the IMPLEMENTS keyword and later ones a comma, so interfaces
          // I1 and I2 give ' IMPLEMENTS <strong>I1</strong>, <strong>I2</strong>'.
          for (int i = 0; i < signature2.InterfaceExpressions.Length; i++) {
            if (i == 0) {
              sb.AppendFormat(" IMPLEMENTS <strong>{0}</strong>", HtmlText(signature2.InterfaceExpressions[i]));
            }
            else {
              sb.AppendFormat(", <strong>{0}</strong>", HtmlText(signature2.InterfaceExpressions[i]));
            }
          }
        }
      }

      bool bHasType = false;

      // A user alias shows the type of its first entry in All, and bHasType then suppresses the
      // variable table.
      if (signature.GetFlag(SignatureFlag.UserAlias) && (signature.All.Length > 0)) {
        sb.AppendFormat(" : {0}", HtmlText(signature.All[0].Type));
        bHasType = true;
      }

      sb.AppendLine("</p>");

      // A documentation comment wins over a normal comment; the attribute value is inserted
      // without HTML encoding, so markup inside it is rendered.
      if (signature.HasAttribute("''DOCU__COMMENT") || signature.HasAttribute("''NORMAL__COMMENT")) {
        sb.AppendLine("<p>");

        if (signature.HasAttribute("''DOCU__COMMENT")) {
          sb.AppendLine(signature.GetAttributeValue("''DOCU__COMMENT"));
        }
        else if (signature.HasAttribute("''NORMAL__COMMENT")) {
          sb.AppendLine(signature.GetAttributeValue("''NORMAL__COMMENT"));
        }

        sb.AppendLine("</p>");
      }

      if (!bHasType) {
        sb.AppendLine("<p>");

        sb.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");

        sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>Name</font></td>");
        sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>Type</font></td>");
        sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>Comment</font></td>");
        sb.AppendLine("</tr>");
 
       
        IList<VariableInfo> inputs, outputs, inOuts, externalVariables;
        // Rows come from externalVariables; the flag test below chooses which of its entries
        // appear.
        Common.GetAllVariables(signature, out inputs, out outputs, out inOuts, out externalVariables);

        foreach (VariableInfo varInfo in externalVariables)
        {
            // Hidden variables never get a row.
            if (VisibilityUtil.IsHiddenVariable(varInfo.Variable))
            {
                continue;
            }

            // A row is written for input, in-out, output and external variables, for retain
            // variables of anything but a program, and for every visible member when the signature
            // is a user structure.
            if (varInfo.Variable.GetFlag(VarFlag.Input) ||
                varInfo.Variable.GetFlag(VarFlag.InOut) ||
                varInfo.Variable.GetFlag(VarFlag.Output) ||
                varInfo.Variable.GetFlag(VarFlag.External)||
                (varInfo.Variable.GetFlag(VarFlag.Retain) &&  signature.POUType != Operator.Program) ||
                signature.GetFlag(SignatureFlag.UserStructure))
            {
                sb.AppendLine("<tr>");
                sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><b>" + HtmlText(varInfo.Variable.OrgName) + "</b></font></td>");
                string type = string.Empty;
                if (varInfo.Variable.Type != null)
                {
                    // For enumeration types the table shows the enum's base type rather than the
                    // enum itself.
                    if (varInfo.Variable.Type is IEnumType2)
                    {
                        type = ((IEnumType2)varInfo.Variable.Type).BaseType.ToString();
                    }
                    else
                    {
                        type = varInfo.Variable.Type.ToString();

                    }
                   

                }
                sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + HtmlText(type) + "</font></td>");
                // A null comment yields an empty cell.
                sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + HtmlText(varInfo.Variable.Comment != null ? varInfo.Variable.Comment.ToString() : string.Empty) + "</font></td>");
                sb.AppendLine("</tr>");
            }
        }

        sb.AppendLine("</table>");
        
        sb.AppendLine("</p>");
      }

      sb.AppendLine("</font>");
      sb.AppendLine("</body>");
      sb.AppendLine("</html>");

      // The previous temp file is deleted, with failures ignored, and a fresh temp path is created
      // so each call writes a new file.
      if (this._stTempFileName != null) {
        try {
          File.Delete(this._stTempFileName);
        }
        catch {
        }

        this._stTempFileName = null;
      }

      if (this._stTempFileName == null) {
        this._stTempFileName = Path.GetTempFileName();
      }

      // This overload writes the file without navigating the browser.
      File.WriteAllText(this._stTempFileName, sb.ToString());
    }

    /// <summary>
    /// Builds a property page with the header 'PROPERTY name: type (accessors)' and the property's
    /// comment, writes it to the temp file and navigates the browser to it.
    /// </summary>
    private void Initialize(PropertyInfo propertyInfo)
    {
      LStringBuilder sb = new LStringBuilder();
      sb.AppendLine("<html>");
      sb.AppendLine("<head>");
      sb.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
      sb.AppendLine("</head>");
      sb.AppendLine("<body>");
      sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");

      string stGetSection = string.Empty;
      // Each accessor section is 'GET' or 'SET' followed by that accessor's visibility; Trim drops
      // the trailing space when the visibility string is empty.
      if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET)) {
        stGetSection = ("GET " + Common.GetVisibilityString(propertyInfo.GetterVisibility)).Trim();
      }

      string stSetSection = string.Empty;
      if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET)) {
        stSetSection = ("SET " + Common.GetVisibilityString(propertyInfo.SetterVisibility)).Trim();
      }

      string stExtendedGetSet;
      // With both accessors and empty visibility strings the text is '(GET, SET)'; with one
      // accessor only that one appears in parentheses, and with none the text is empty.
      if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET) && propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET)) {
        stExtendedGetSet = string.Format("({0}, {1})", stGetSection, stSetSection);
      }
      else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET)) {
        stExtendedGetSet = string.Format("({0})", stGetSection);
      }
      else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET)) {
        stExtendedGetSet = string.Format("({0})", stSetSection);
      }
      else {
        stExtendedGetSet = string.Empty;
      }

      sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");
      sb.AppendFormat("PROPERTY <strong>{0}</strong>: {1} <em>{2}</em>", HtmlText(propertyInfo.Variable.OrgName), HtmlText(propertyInfo.Variable.Type), HtmlText(stExtendedGetSet));
      sb.AppendLine("</p>");

      if (propertyInfo.Variable.HasAttribute("''DOCU__COMMENT") || propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT")) {
        sb.AppendLine("<p>");

        if (propertyInfo.Variable.HasAttribute("''DOCU__COMMENT")) {
          sb.AppendLine(propertyInfo.Variable.GetAttributeValue("''DOCU__COMMENT"));
        }
        else if (propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT")) {
          sb.AppendLine(propertyInfo.Variable.GetAttributeValue("''NORMAL__COMMENT"));
        }

        sb.AppendLine("</p>");
      }

      sb.AppendLine("</font>");
      sb.AppendLine("</body>");
      sb.AppendLine("</html>");

      // An existing temp path is reused and overwritten.
      if (this._stTempFileName == null) {
        this._stTempFileName = Path.GetTempFileName();
      }

      File.WriteAllText(this._stTempFileName, sb.ToString());
      this._webBrowser.Navigate(this._stTempFileName);
    }

    /// <summary>
    /// Builds a page for an object or folder: its name, prefixed with 'Folder' for folders,
    /// followed by the documentation text inserted unencoded; a null docuProperty gives an empty
    /// paragraph.
    /// </summary>
    internal void Initialize(IDocumentationProperty docuProperty, string stObjectName, bool bIsFolder)
    {
      // An empty name is rejected with ArgumentNullException just like a null one.
      if (string.IsNullOrEmpty(stObjectName)) {
        throw new ArgumentNullException("stObjectName");
      }

      LStringBuilder sb = new LStringBuilder();
      sb.AppendLine("<html>");
      sb.AppendLine("<body>");
      sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
      sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");

      if (bIsFolder) {
        sb.AppendFormat("{0} <strong>{1}</strong>", "Folder", HtmlText(stObjectName));
      }
      else {
        sb.AppendFormat("<strong>{0}</strong>", HtmlText(stObjectName));
      }

      sb.AppendLine("</p>");
      sb.AppendLine("<p>");
      sb.AppendLine(docuProperty != null ? docuProperty.Documentation : string.Empty);
      sb.AppendLine("</p>");
      sb.AppendLine("</font>");
      sb.AppendLine("</body>");
      sb.AppendLine("</html>");

      if (this._stTempFileName == null) {
        this._stTempFileName = Path.GetTempFileName();
      }

      File.WriteAllText(this._stTempFileName, sb.ToString());
      this._webBrowser.Navigate(this._stTempFileName);
    }

    /// <summary>Checks if a specified standard function is available.</summary>
    /// <param name="stFunction">Name of the function</param>
    /// <returns>True if the function is available.</returns>
    public bool IsFunctionAvailable(string stFunction)
    {
      if (stFunction == null) {
        throw new ArgumentNullException("stFunction");
      }

      // Only the two standard-command functions report true; every other name falls through to
      // false.
      switch (stFunction) {
        case "CanExecuteStandardCommand":
        case "ExecuteStandardCommand":
          return true;
      }

      return false;
    }

    private void OnBackClick(object sender, EventArgs e)
    {
      // Steps back in the browser history; OnWebBrowserNavigated keeps the back button's
      // visibility in step.
      this._webBrowser.GoBack();
    }

    public void OnDocumentationCreated(object sender, LibraryDocumentationEventArgs e)
    {
      // Unsubscribing first means this handler runs once per subscription, even if the provider
      // raises the event again.
      ILibraryDocumentationProvider provider = Common.LibraryDocumentationProvider;
      provider.DocumentationCreated -= new EventHandler<LibraryDocumentationEventArgs>(this.OnDocumentationCreated);

      switch (e.Status) {
        // Erfolgreich beendet:
        case DocumentationCreationStatus.Created:
          bool bExisting;
          Version versionExisting;
          // Querying again with the stored display name and GUID also refreshes _uriPage, which
          // ShowCachedDocumentationPage uses in Normal mode.
          this._uriPage = provider.TryGetLibraryDocumentation(this._stDisplayName, this._objectGuid, out bExisting, out versionExisting);

          // Normal mode is chosen when the provider reports no existing entry or returns a URI;
          // only an existing entry without a URI leads to the no-documentation page.
          if (!bExisting || (this._uriPage != null)) {
            // Es ist etwas vorhanden
            this.ShowCachedDocumentationPage(DocumentationInfoMode.Normal);
          }
          else {
            // Es ist nichts vorhanden.
            this.ShowCachedDocumentationPage(DocumentationInfoMode.NoDocumentation);
          }

          break;

        // Gerade am generieren:
        case DocumentationCreationStatus.Creating:// Das sollte nicht mehr vorkommen
          break;

        // Fehler beim generieren
        case DocumentationCreationStatus.CreatingError:
          // The provider's message is passed on and HTML-encoded into the error text.
          this.ShowCachedDocumentationPage(DocumentationInfoMode.CreationError, e.Message);
          break;
      }
    }

    /// <summary>Called after navigation to a certain page is complete.</summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">Event data</param>
    private void OnWebBrowserNavigated(object sender, WebBrowserNavigatedEventArgs e)
    {
      // The back button is shown only when the browser has history to return to.
      this._buttonBack.Visible = this._webBrowser.CanGoBack;
    }

    /// <summary>Raise an event.</summary>
    /// <param name="stEvent">Name of the event to be raised</param>
    /// <param name="eventData">Data of the event</param>
    public void RaiseEvent(string stEvent, XmlDocument eventData)
    {
      if (this._baseGenericInterfaceExtensionProvider == null) {
        throw new NotImplementedException();
      }

      this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
    }

    /// <summary>
    /// Navigates to the cached URI only in Normal mode with a URI set; otherwise it assigns an
    /// inline status page through DocumentText. Modes without a case, including Normal without a
    /// URI, give a page with an empty body.
    /// </summary>
    internal void ShowCachedDocumentationPage(DocumentationInfoMode docInfoMode, string stAlternativeMessage = null)
    {
      // This can run from the asynchronous creation event, so a browser that is already disposed
      // is left untouched.
      if (this._webBrowser.IsDisposed) {
        return;
      }

      if (this._uriPage != null && docInfoMode == DocumentationInfoMode.Normal) {
        this._webBrowser.Url = this._uriPage;
      }
      else {
        // A null message becomes empty so the CreationError format still receives an argument.
        if (stAlternativeMessage == null) {
          stAlternativeMessage = string.Empty;
        }

        LStringBuilder sb = new LStringBuilder();

        sb.AppendLine("<html>");
        sb.AppendLine("<body>");
        sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");

        switch (docInfoMode) {
          case DocumentationInfoMode.Creating:
          case DocumentationInfoMode.Recreating:
            sb.AppendLine("<p style='color:blue'><i>");
            sb.AppendLine(Strings.LibraryDocumentationCreating);
            sb.AppendLine("</i></p>");
            break;

          case DocumentationInfoMode.NoDocumentation:
            sb.AppendLine("<p>");
            sb.AppendLine(Strings.LibraryDocumentationMissing);
            sb.AppendLine("</p>");
            break;

          case DocumentationInfoMode.UpdateImpossibleNewerLibrary:
            sb.AppendLine("<p>");
            // The argument is the version passed to the constructor, rendered with its ToString.
            sb.AppendLine(string.Format(Strings.UpdateImpossibleNewerLibrary, this._versionExisting));
            sb.AppendLine("</p>");
            break;

          case DocumentationInfoMode.CreationError:
            sb.AppendLine("<p>");
            sb.AppendLine(string.Format(Strings.LibraryDocumentationCannotShow, HtmlText(stAlternativeMessage)));
            sb.AppendLine("</p>");
            break;
        }

        sb.AppendLine("</font>");
        sb.AppendLine("</body>");
        sb.AppendLine("</html>");

        this._webBrowser.DocumentText = sb.ToString();
      }
    }

    /// <summary>
    /// Convert.ToString turns null into an empty string, and any other value into its text, before
    /// HTML encoding.
    /// </summary>
    private static string HtmlText(object value)
    {
      return WebUtility.HtmlEncode(Convert.ToString(value));
    }
    #endregion
  }
}
