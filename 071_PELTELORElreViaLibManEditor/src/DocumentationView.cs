/*
 * Shows library documentation inside an embedded web browser, either as an external page given by
 * a Uri or as small generated HTML pages. A constructor takes a DocumentationInfoMode and shows
 * the matching page or status message through ShowCachedDocumentationPage. While documentation is
 * being created, the control listens once to the provider's DocumentationCreated event and then
 * switches to the finished page, a "missing" note or an error text. The Initialize overloads
 * instead render a summary of an object or folder, a signature or a property into a temp file that
 * is reused, and navigate to it. Copy and select-all are offered both as direct calls and as
 * string-named functions called with XML, and generic events are passed on to a provider taken
 * from the environment.
 */
#region Using directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

using System.Diagnostics.CodeAnalysis;
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Xml;

// disable "missing Xml-comment"
#pragma warning disable 1591

#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// User control that holds a WebBrowser and a Back button; the fields under Data carry the
	/// state shared by the constructor, the documentation callback and the Initialize overloads.
	/// </summary>
	public class DocumentationView : UserControl, ILibManEditorViewHasExtendedFunctions, IGenericInterfaceExtensionProvider
	{
		#region Implementation

		/// <summary>
		/// Builds the child controls first, because every other member uses _webBrowser; the
		/// extension provider it then asks for may be null, and in that case the three event
		/// methods below throw NotSupportedException.
		/// </summary>
		public DocumentationView()
		{
			this.InitializeComponent();

			this._baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		/// <summary>
		/// Stores all arguments before anything is shown, since ShowCachedDocumentationPage and
		/// OnDocumentationCreated read them from the fields.
		/// </summary>
		public DocumentationView(DocumentationInfoMode docInfoMode, Version versionExisting, string stDisplayName, Guid objectGuid, Uri uriPage)
			: this()
		{
			this._docInfoMode = docInfoMode;
			this._versionExisting = versionExisting;
			this._stDisplayName = stDisplayName;
			this._objectGuid = objectGuid;
			this._uriPage = uriPage;

			// With a known Uri and Normal mode the browser goes straight to that page; any other
			// mode renders the status message for the mode.
			if (uriPage != null)
			{
				ShowCachedDocumentationPage(docInfoMode, null);
			}
			else
			{
				// The control only subscribes while documentation is still being built, so that
				// OnDocumentationCreated can later replace the "creating" message; the handler
				// detaches itself on its first call.
				if (this._docInfoMode == DocumentationInfoMode.Creating || this._docInfoMode == DocumentationInfoMode.Recreating)
				{
					Common.LibraryDocumentationProvider.DocumentationCreated += OnDocumentationCreated;
				}
				ShowCachedDocumentationPage(this._docInfoMode, null);
			}
		}

		/// <summary>
		/// Renders a name header, prefixed by a localized folder title when bIsFolder is set,
		/// followed by the object's documentation text. A null or empty name throws.
		/// </summary>
		internal void Initialize(IDocumentationProperty docuProperty, string stObjectName, Boolean bIsFolder)
		{
			if (String.IsNullOrEmpty(stObjectName))
			{
				throw new ArgumentNullException("stObjectName");
			}

			LStringBuilder sbHtml = new LStringBuilder();
			sbHtml.AppendLine("<html>");

			sbHtml.AppendLine("<body>");

			sbHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");

			sbHtml.AppendLine("<p style='background-color:rgb(224,224,224)'>");
			if (bIsFolder)
			{
				sbHtml.AppendFormat("{0} <strong>{1}</strong>",
					((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FolderObjectTitle"), EncodeHtml(stObjectName));
			}
			else
			{
				sbHtml.AppendFormat("<strong>{0}</strong>", EncodeHtml(stObjectName));
			}
			sbHtml.AppendLine("</p>");

			sbHtml.AppendLine("<p>");
			// With a null docuProperty the paragraph stays empty; the text is HTML-encoded, so any
			// markup in it is shown literally.
			sbHtml.AppendLine(docuProperty != null ? EncodeHtml(docuProperty.Documentation) : string.Empty);
			sbHtml.AppendLine("</p>");

			sbHtml.AppendLine("</font>");
			sbHtml.AppendLine("</body>");
			sbHtml.AppendLine("</html>");

			// One temp file is made per control, the first time any Initialize overload runs; each
			// later call overwrites the same file.
			if (this._stTempFileName == null)
			{
				this._stTempFileName = Path.GetTempFileName();
			}
            AuthFile.WriteAllText(this._stTempFileName, sbHtml.ToString());
			// Loading the page fires Navigated, and OnWebBrowserNavigated then updates the Back
			// button from CanGoBack.
			this._webBrowser.Navigate(this._stTempFileName);
		}

		/// <summary>
		/// A signature takes precedence when both parts are set; with neither set the call throws.
		/// </summary>
		internal void Initialize(SignatureOrPropertyInfo signOrPropInfo)
		{
			if (signOrPropInfo == null)
			{
				throw new ArgumentNullException("signOrPropInfo");
			}

			if (signOrPropInfo.Signature != null)
			{
				this.Initialize(signOrPropInfo.Signature);
			}
			else if (signOrPropInfo.PropertyInfo != null)
			{
				this.Initialize(signOrPropInfo.PropertyInfo);
			}
			else
			{
				throw new ArgumentNullException("signOrVar");
			}
		}

		/// <summary>
		/// Builds a header of POU type, visibility and name, with EXTENDS, IMPLEMENTS and a return
		/// type where present, then the comment, and a table of members only when no return type
		/// was printed.
		/// </summary>
		private void Initialize(ISignature signature)
		{
			LStringBuilder sbHtml = new LStringBuilder();

			sbHtml.AppendLine("<html>");

			sbHtml.AppendLine("<head>");
			sbHtml.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
			sbHtml.AppendLine("</head>");

			sbHtml.AppendLine("<body>");

			sbHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");

			sbHtml.AppendLine("<p style='background-color:rgb(224,224,224)'>");
			sbHtml.AppendFormat("{0} {1} <strong>{2}</strong>", Common.GetPOUTypeString(signature), Common.GetVisibilityString(signature), EncodeHtml(signature.OrgName));
#pragma warning disable 0612,0618
			// The warnings about obsolete members are suppressed only for this cast; a signature
			// that isn't ISignature2 gets no EXTENDS or IMPLEMENTS part.
			ISignature2 s2 = signature as ISignature2;
#pragma warning restore 0612,0618
			if (s2 != null)
			{
				if (s2.BaseExpression != null)
				{
					sbHtml.AppendFormat(" EXTENDS <strong>{0}</strong>", EncodeHtml((s2.BaseExpression).ToString()));
				}
				if (s2.InterfaceExpressions != null)
				{
					// Interfaces [A, B] give " IMPLEMENTS <strong>A</strong>, <strong>B</strong>":
					// the keyword goes before the first entry and commas before the rest.
					for (Int32 i = 0; i < s2.InterfaceExpressions.Length; i++)
					{
						if (i == 0)
						{
							sbHtml.AppendFormat(" IMPLEMENTS <strong>{0}</strong>", EncodeHtml((s2.InterfaceExpressions[i]).ToString()));
						}
						else
						{
							sbHtml.AppendFormat(", <strong>{0}</strong>", EncodeHtml((s2.InterfaceExpressions[i]).ToString()));
						}
					}
				}
			}
			Boolean bReturnPrinted = false;
			// The first entry of All is taken as the return variable, e.g. a function returning
			// INT adds " : INT". Setting bReturnPrinted then suppresses the member table further
			// down.
			if (signature.GetFlag(SignatureFlag.ReturnVariable) && signature.All.Length > 0)
			{
				sbHtml.AppendFormat(" : {0}", EncodeHtml(((signature.All[0]).Type).ToString()));
				bReturnPrinted = true;
			}
			sbHtml.AppendLine("</p>");

			// The documentation comment wins over the normal comment; at most one of the two is
			// shown.
			if (signature.HasAttribute("''DOCU__COMMENT") ||
				signature.HasAttribute("''NORMAL__COMMENT"))
			{
				sbHtml.AppendLine("<p>");
				if (signature.HasAttribute("''DOCU__COMMENT"))
				{
					sbHtml.AppendLine(EncodeHtml(signature.GetAttributeValue("''DOCU__COMMENT")));
				}
				else if (signature.HasAttribute("''NORMAL__COMMENT"))
				{
					sbHtml.AppendLine(EncodeHtml(signature.GetAttributeValue("''NORMAL__COMMENT")));
				}
				sbHtml.AppendLine("</p>");
			}

			// Header row with six localized column titles; each member row below fills the same
			// six cells in the same order.
			if (!bReturnPrinted)
			{
				sbHtml.AppendLine("<p>");
				sbHtml.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");
				sbHtml.AppendLine("<tr>");
				sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnName + "</font></td>");
				sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnType + "</font></td>");
				sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnInheritedFrom + "</font></td>");
				sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnAddress + "</font></td>");
				sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnInitial + "</font></td>");
				sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnComment + "</font></td>");
				sbHtml.AppendLine("</tr>");

				IList<VariableInfo> inputs, outputs, @inouts, members;
				// Fills four lists from the signature; the table rows are built from members
				// alone.
				Common.GetAllVariables(signature, out inputs, out outputs, out @inouts, out members);
				foreach (VariableInfo member in members)
				{
					// Visibility is checked with every hiding flag except AlwaysHide set in the
					// mask.
					if (VisibilityUtil.IsHiddenVariable(signature, member.Variable, ~GUIHidingFlags.AlwaysHide))
					{
						continue;
					}

					// only global variables
					if (!member.Variable.GetFlag(VarFlag.Constant) &&
						!member.Variable.GetFlag(VarFlag.Retain) &&
						!member.Variable.GetFlag(VarFlag.NonRetain) &&
						!member.Variable.GetFlag(VarFlag.Persistent) &&
						!member.Variable.GetFlag(VarFlag.AT) &&
						signature.POUType != Operator.Program &&
						!signature.GetFlag(SignatureFlag.GlobalDef))
					{
						// A member is kept when it has any of the flags Constant, Retain,
						// NonRetain, Persistent or AT, or when the signature is a Program or a
						// global definition; a plain member of a function block with none of these
						// is skipped.
						continue;
					}

					sbHtml.AppendLine("<tr>");
					sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><b>" + EncodeHtml(member.Variable.OrgName) + "</b></font></td>");

					string stType = String.Empty;
					if (member.Variable.Type != null)
					{
						// Enumeration types are shown by their base type rather than by their own
						// name.
						if (member.Variable.Type is IEnumType2)
						{
							stType = ((IEnumType2)member.Variable.Type).BaseType.ToString();
						}
						else
						{
							stType = member.Variable.Type.ToString();
						}
					}
					sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + EncodeHtml(stType) + "</font></td>");

					// Each optional value (inherited from, address, initial value, comment)
					// becomes an empty cell when null, and every cell is HTML-encoded.
					string stInheritedFrom = member.InheritedFrom != null ? member.InheritedFrom : String.Empty;
					sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + EncodeHtml(stInheritedFrom) + "</font></td>");

					string stAddress = member.Variable.Address != null ? member.Variable.Address.ToString() : String.Empty;
					sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + EncodeHtml(stAddress) + "</font></td>");

					string stInitial = member.Variable.Initial != null ? member.Variable.Initial.ToString() : String.Empty;
					sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + EncodeHtml(stInitial) + "</font></td>");

					string stComment = member.Variable.Comment != null ? member.Variable.Comment.ToString() : String.Empty;
					sbHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + EncodeHtml(stComment) + "</font></td>");
					sbHtml.AppendLine("</tr>");
				}

				sbHtml.AppendLine("</table>");
				sbHtml.AppendLine("</p>");
			}

			sbHtml.AppendLine("</font>");
			sbHtml.AppendLine("</body>");
			sbHtml.AppendLine("</html>");

			if (this._stTempFileName == null)
			{
				this._stTempFileName = Path.GetTempFileName();
			}
            AuthFile.WriteAllText(this._stTempFileName, sbHtml.ToString());
			this._webBrowser.Navigate(this._stTempFileName);
		}

		/// <summary>
		/// Renders a "PROPERTY name: type (access)" header and the property's comment; there is no
		/// member table here.
		/// </summary>
		private void Initialize(PropertyInfo propertyInfo)
		{
			LStringBuilder sbHtml = new LStringBuilder();

			sbHtml.AppendLine("<html>");

			sbHtml.AppendLine("<head>");
			sbHtml.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
			sbHtml.AppendLine("</head>");

			sbHtml.AppendLine("<body>");

			sbHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");

			string stGetterVisibility = String.Empty;
			if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
			{
				// Trim drops the trailing space when the visibility string is empty, so a getter
				// with no visibility shows as "GET" rather than "GET ".
				stGetterVisibility = ("GET " + Common.GetVisibilityString(propertyInfo.GetterVisibility)).Trim();
			}
			string stSetterVisibility = String.Empty;
			if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
			{
				stSetterVisibility = ("SET " + Common.GetVisibilityString(propertyInfo.SetterVisibility)).Trim();
			}
			string stAccess;
			// Both accessors give "(GET …, SET …)", a single accessor gives just that one in
			// parentheses, and no accessor leaves the access part empty.
			if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET) && propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
			{
				stAccess = String.Format("({0}, {1})", stGetterVisibility, stSetterVisibility);
			}
			else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
			{
				stAccess = String.Format("({0})", stGetterVisibility);
			}
			else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
			{
				stAccess = String.Format("({0})", stSetterVisibility);
			}
			else
			{
				stAccess = String.Empty;
			}
			sbHtml.AppendLine("<p style='background-color:rgb(224,224,224)'>");
			// The type is passed as an object; EncodeHtml calls ToString on it and turns null into
			// an empty string.
			sbHtml.AppendFormat("PROPERTY <strong>{0}</strong>: {1} <em>{2}</em>", EncodeHtml(propertyInfo.Variable.OrgName), EncodeHtml(propertyInfo.Variable.Type), stAccess);
			sbHtml.AppendLine("</p>");

			if (propertyInfo.Variable.HasAttribute("''DOCU__COMMENT") ||
				propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT"))
			{
				sbHtml.AppendLine("<p>");
				if (propertyInfo.Variable.HasAttribute("''DOCU__COMMENT"))
				{
					sbHtml.AppendLine(EncodeHtml(propertyInfo.Variable.GetAttributeValue("''DOCU__COMMENT")));
				}
				else if (propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT"))
				{
					sbHtml.AppendLine(EncodeHtml(propertyInfo.Variable.GetAttributeValue("''NORMAL__COMMENT")));
				}
				sbHtml.AppendLine("</p>");
			}

			sbHtml.AppendLine("</font>");
			sbHtml.AppendLine("</body>");
			sbHtml.AppendLine("</html>");

			if (this._stTempFileName == null)
			{
				this._stTempFileName = Path.GetTempFileName();
			}
            AuthFile.WriteAllText(this._stTempFileName, sbHtml.ToString());
			this._webBrowser.Navigate(this._stTempFileName);
		}

		/// <summary>
		/// Null becomes an empty string; any other value is converted with ToString and then
		/// HTML-encoded, e.g. "a&lt;b" gives "a&amp;lt;b".
		/// </summary>
		private static string EncodeHtml(object value)
		{
			if (value == null)
			{
				return String.Empty;
			}
			return WebUtility.HtmlEncode(value.ToString());
		}

		#endregion

		#region ILibManEditorViewHasExtendedFunctions Members

		/// <summary>
		/// Asks the MSHTML document whether the command is currently enabled; returns false when no
		/// document is loaded, when the DOM is not an IHTMLDocument2, or for any other command
		/// GUID.
		/// </summary>
		public Boolean CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == DocumentationView.GUID_EDITCOPY)
			{
				mshtml.IHTMLDocument2 doc = this._webBrowser.Document != null ? this._webBrowser.Document.DomDocument as mshtml.IHTMLDocument2 : null;
				return (doc != null && doc.queryCommandEnabled("Copy"));
			}
			else if (commandGuid == DocumentationView.GUID_EDITSELECTALL)
			{
				mshtml.IHTMLDocument2 doc = this._webBrowser.Document != null ? this._webBrowser.Document.DomDocument as mshtml.IHTMLDocument2 : null;
				return (doc != null && doc.queryCommandEnabled("SelectAll"));
			}
			return false;
		}

		/// <summary>
		/// Runs the command on the loaded document; any other GUID is ignored.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == DocumentationView.GUID_EDITCOPY)
			{
				this._webBrowser.Document.ExecCommand("Copy", false, null);
			}
			else if (commandGuid == DocumentationView.GUID_EDITSELECTALL)
			{
				this._webBrowser.Document.ExecCommand("SelectAll", false, null);
			}
		}

		#endregion

		#region IGenericInterfaceExtensionProvider Members

		public void AttachToEvent(String stEvent, GenericEventDelegate callback)
		{
			// Event handling is passed on to the provider obtained in the constructor; there is no
			// handling of its own here.
			if (this._baseGenericInterfaceExtensionProvider != null)
			{
				this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public void DetachFromEvent(String stEvent, GenericEventDelegate callback)
		{
			if (this._baseGenericInterfaceExtensionProvider != null)
			{
				this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public void RaiseEvent(String stEvent, XmlDocument eventData)
		{
			if (this._baseGenericInterfaceExtensionProvider != null)
			{
				this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

        /// <summary>
        /// Only the two standard-command names are reported as callable through CallFunction; a
        /// null name throws.
        /// </summary>
        public Boolean IsFunctionAvailable(String stFunction)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            else if (stFunction == "CanExecuteStandardCommand" || stFunction == "ExecuteStandardCommand")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expects a root element holding a "commandGuid" child whose text parses as a GUID, or new
        /// Guid throws. It returns an "Output" element holding "true" or "false" for
        /// CanExecuteStandardCommand, and an empty one after ExecuteStandardCommand or for an
        /// unknown name.
        /// </summary>
        public XmlDocument CallFunction(String stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            else if (functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }

            XmlDocument result = new XmlDocument();
            result.AppendChild(result.CreateElement("Output"));
            switch (stFunction)
            {
                case "CanExecuteStandardCommand":
                    Guid guidCmd = new Guid(functionData.DocumentElement["commandGuid"].InnerText);
                    result.DocumentElement.InnerText = XmlConvert.ToString(this.CanExecuteStandardCommand(guidCmd));
                    break;
                case "ExecuteStandardCommand":
                    guidCmd = new Guid(functionData.DocumentElement["commandGuid"].InnerText);
                    this.ExecuteStandardCommand(guidCmd);
                    break;
            }
            return result;
        }

		#endregion

		#region DocumentationView Members

		/// <summary>
		/// Does nothing once the browser is disposed, since the creation event can arrive late. A
		/// known Uri in Normal mode is navigated to; otherwise the message for the mode is set as
		/// DocumentText. Normal mode without a Uri matches no case and gives an empty page.
		/// </summary>
		internal void ShowCachedDocumentationPage(DocumentationInfoMode docInfoMode, String stAlternativeMessage)
		{
			if (this._webBrowser.IsDisposed)
			{
				return;
			}
			else if (this._uriPage != null && docInfoMode == DocumentationInfoMode.Normal)
			{
				this._webBrowser.Url = this._uriPage;
				return;
			}

			if (stAlternativeMessage == null)
			{
				stAlternativeMessage = String.Empty;
			}

			LStringBuilder sbHtml = new LStringBuilder();

			sbHtml.AppendLine("<html>");

			sbHtml.AppendLine("<body>");
			sbHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");
			switch (docInfoMode)
			{
				case DocumentationInfoMode.Creating:
				case DocumentationInfoMode.Recreating:
					sbHtml.AppendLine("<p style='color:blue'><i>");
					sbHtml.AppendLine(Strings.LibraryDocumentationCreating);
					sbHtml.AppendLine("</i></p>");
					break;
				case DocumentationInfoMode.NoDocumentation:
					sbHtml.AppendLine("<p>");
					sbHtml.AppendLine(Strings.LibraryDocumentationMissing);
					sbHtml.AppendLine("</p>");
					break;
				case DocumentationInfoMode.UpdateImpossibleNewerLibrary:
					sbHtml.AppendLine("<p>");
					// The version stored by the constructor is formatted into the localized
					// message.
					sbHtml.AppendLine(String.Format(Strings.UpdateImpossibleNewerLibrary, this._versionExisting));
					sbHtml.AppendLine("</p>");
					break;
				case DocumentationInfoMode.CreationError:
					sbHtml.AppendLine("<p>");
					// The failure text comes from the event and is encoded before it is placed in
					// the page.
					sbHtml.AppendLine(String.Format(Strings.LibraryDocumentationCannotShow, EncodeHtml(stAlternativeMessage)));
					sbHtml.AppendLine("</p>");
					break;
			}
			sbHtml.AppendLine("</font>");
			sbHtml.AppendLine("</body>");

			sbHtml.AppendLine("</html>");
			this._webBrowser.DocumentText = sbHtml.ToString();
		}

        public void OnDocumentationCreated(Object sender, LibraryDocumentationEventArgs e)
		{
			// avoid double processing of event if Recrating documentation and 'active' and 'in repository' names are identical
	        ILibraryDocumentationProvider docProvider = Common.LibraryDocumentationProvider;
	        // Detaching comes first, so the handler runs at most once; statuses other than
	        // Successful and Failed leave the "creating" message on screen.
	        docProvider.DocumentationCreated -= this.OnDocumentationCreated;
                    
            switch (e.Status)
			{
				case DocumentationCreationStatus.Successful:
					Boolean bLibraryFound;
					Version versionFound;
					// The finished documentation is looked up again by display name and object
					// GUID; the result replaces _uriPage, which Normal mode then navigates to.
					this._uriPage = docProvider.TryGetLibraryDocumentation(this._stDisplayName, this._objectGuid, out bLibraryFound, out versionFound);
					// If the library is found but has no page, a "missing" note is shown.
					// Otherwise Normal mode is used, which shows an empty page when _uriPage is
					// still null.
					if (bLibraryFound && this._uriPage == null)
					{
						this.ShowCachedDocumentationPage(DocumentationInfoMode.NoDocumentation, null);
					}
					else
					{
						this.ShowCachedDocumentationPage(DocumentationInfoMode.Normal, null);
					}
					break;
				case DocumentationCreationStatus.Failed:
					this.ShowCachedDocumentationPage(DocumentationInfoMode.CreationError, e.Message);
					break;
			}
		}

		private void OnBackClick(Object sender, EventArgs e)
		{
			this._webBrowser.GoBack();
		}

		/// <summary>
		/// The Back button is visible only while the browser has history to go back to.
		/// </summary>
		private void OnWebBrowserNavigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			this._buttonBack.Visible = this._webBrowser.CanGoBack;
		}

		#endregion

		#region Disposing

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Layout and texts come from the resources. Dropping onto the browser, its context menu
		/// and its own shortcuts are turned off, and the Navigated and Click handlers keep the Back
		/// button in step with the browser's history.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DocumentationView));
			this._webBrowser = new WebBrowser();
			this._buttonBack = new Button();
			this.SuspendLayout();
			// 
			// _webBrowser
			// 
			this._webBrowser.AllowWebBrowserDrop = false;
			resources.ApplyResources(this._webBrowser, "_webBrowser");
			this._webBrowser.IsWebBrowserContextMenuEnabled = false;
			this._webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this._webBrowser.Name = "_webBrowser";
			this._webBrowser.WebBrowserShortcutsEnabled = false;
			this._webBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.OnWebBrowserNavigated);
			// 
			// _buttonBack
			// 
			resources.ApplyResources(this._buttonBack, "_buttonBack");
			this._buttonBack.Name = "_buttonBack";
			this._buttonBack.UseVisualStyleBackColor = true;
			this._buttonBack.Click += new EventHandler(this.OnBackClick);
			// 
			// DocumentationView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._buttonBack);
			this.Controls.Add(this._webBrowser);
			this.Name = "DocumentationView";
			this.ResumeLayout(false);
		}

		#endregion

		#region Data

		/// <summary>
		/// Path of the temp page shared by all Initialize overloads; null until the first one runs.
		/// </summary>
		private String _stTempFileName;
		/// <summary>
		/// Null when the environment offers no provider, which makes the event methods throw.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Set by the constructor or by OnDocumentationCreated once creation succeeds; read by
		/// ShowCachedDocumentationPage in Normal mode.
		/// </summary>
		private Uri _uriPage;
		private String _stDisplayName;
		private Guid _objectGuid;
		private DocumentationInfoMode _docInfoMode;
		private System.Version _versionExisting;

		private IContainer components;
		private WebBrowser _webBrowser;
		private Button _buttonBack;

		/// <summary>
		/// Command identifiers compared by CanExecuteStandardCommand and ExecuteStandardCommand.
		/// </summary>
		private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

		#endregion
	}
}
