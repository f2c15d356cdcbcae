namespace PELTELOR.ElreVia.InputAssistant
{
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using System.Diagnostics;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Utilities;
	
	/// <summary>
	/// Liefert Eigenschaften einer einzelnen Signature.
	/// </summary>
	class SignatureInputAssistantItem : InputAssistantItemBase, ISignatureInputAssistantItem
	{
		private AcceptSignatureEventHandler _callbackSignature;
		private ISignature _signature;
		private ISignature _signTopLevel;
		private string _stType;
		private static Icon s_gvlIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(SignatureInputAssistantItem), "PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico");
		private Icon _icon;
		private bool _bSelectable;
		private string _stHtmlDocumentation;

		/// <summary>
		/// Erzeugt ein neues <c>SignatureInputAssistantItem</c>.
		/// Falls es sich um eine Signatur einer Global-Klasse (GVLs) handelt,
		/// wird die Icon als GVL (mit den 3 Symbolen ("Klasse","Variable","Konstante") gesetzt.
		/// </summary>
		/// <param name="assistantScope">Ein <c>InputAssistantScope</c>.</param>
		/// <param name="iapcc">Der zu der Signatur passende <c>IAPreCompileContext</c>.</param>
		/// <param name="signature">Signatur des neue Items.</param>
		///<param name="signTopLevel">
		/// Signatur eines POUs, das <paramref name="signature"/> enthält.
		/// Falls <paramref name="signature"/> nicht enthalten ist, wird <paramref name="signature"/> übergeben.</param>
		/// <param name="stName">Einfacher Name des neuen Items.</param>
		/// <param name="stQualifiedName">Qualifizierter Name des neuen Items.</param>
		/// <param name="bSelectable">Gibt das neue Item selektierbar ist.</param>
		public SignatureInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signature, ISignature signTopLevel, string stName, string stQualifiedName, bool bSelectable) 
			: base(iapcc, stName, stQualifiedName, false)
		{
			// The base class accepts a null context, but this item needs one, since Origin and
			// GetFlag dereference it.
			if (iapcc == null)
			{
				throw new ArgumentNullException("pcc");
			}
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			_signature = signature;
			_signTopLevel = signTopLevel;
			// Computed once at construction; later changes to the signature do not update Type.
			_stType = Common.GetPOUTypeString(signature);
			_bSelectable = bSelectable;
			AssignIcon(signature, assistantScope);
		}

		/// <summary>
		/// Erzeugt ein neues <c>SignatureInputAssistantItem</c>.
		/// Falls es sich um eine Signatur einer Global-Klasse (GVLs) handelt,
		/// wird die Icon als GVL (mit den 3 Symbolen ("Klasse","Variable","Konstante") gesetzt.
		/// </summary>
		/// <param name="assistantScope">Ein <c>InputAssistantScope</c>.</param>
		/// <param name="iapcc">Der zu der Signatur passende <c>IAPreCompileContext</c>.</param>
		/// <param name="signature">Signatur des neue Items.</param>
		/// <param name="signTopLevel">
		/// Signatur eines POUs, das <paramref name="signature"/> enthält.
		/// Falls <paramref name="signature"/> nicht enthalten ist, wird <paramref name="signature"/> übergeben.</param>
		/// <param name="stName">Einfacher Name des neuen Items.</param>
		/// <param name="stQualifiedName">Qualifizierter Name des neuen Items.</param>
		/// <param name="bSelectable">Gibt das neue Item selektierbar ist.</param>
		/// <param name="bDynamic"><c>true</c> wenn AddIntelliSenseItems dynamische Elemente einfügt, ansonsten <c>false</c>.</param>
		///<param name="callbackSignature">Callback um Visibility herauszufinden.</param>
		public SignatureInputAssistantItem(InputAssistantScope assistantScope, IAPreCompileContext iapcc, ISignature signature, ISignature signTopLevel, string stName, string stQualifiedName, bool bSelectable, bool bDynamic, AcceptSignatureEventHandler callbackSignature) : base(iapcc, stName, stQualifiedName, bDynamic)
		{
			if (iapcc == null)
			{
				throw new ArgumentNullException("pcc");
			}
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			_signature = signature;
			_signTopLevel = signTopLevel;
			_stType = Common.GetPOUTypeString(signature);
			_bSelectable = bSelectable;
			_callbackSignature = callbackSignature;
			AssignIcon(signature, assistantScope);
		}

		/// <summary>
		/// Bestimmt  die Default-Icon für ein Signatur-Item.
		/// Falls es sich um eine Signatur einer Global-Klasse (GVLs) handelt,
		/// wird die spezielle GVLIcon, ansonsten die übergebene <paramref name="assistantScope"/>-ICon genommen.
		/// </summary>
		/// <param name="signature">Die zu betrachtende Signatur.</param>
		/// <param name="assistantScope">Die übergebene InputAssistantScope.</param>
		private void AssignIcon(ISignature signature, InputAssistantScope assistantScope)
		{
			// GVL signatures get the shared GVL icon regardless of scope; all others take the
			// scope's icon.
			if(Common.UseGVLIcon(signature))
			{
				_icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico");
			}
			else
			{
				_icon = assistantScope.GetIcon(signature);
			}
		}
		#region IInputAssistantItem2 Members

		/// <summary>
		/// Liefert/setzt die Selektierbarkeit des Items.
		/// </summary>
		public override bool Selectable
		{
			get { return _bSelectable; }
			set { _bSelectable = value; }
		}

		#endregion

		#region IInputAssistantItem Members

		/// <summary>
		/// Liefert den Kommentar des Items.
		/// </summary>
		public override string Comment
		{
            get
            {
                ISignature2 sig2 = _signature as ISignature2;
                if (sig2 == null)
                {
                    return string.Empty;
                }
                if (sig2.HasAttribute("''NORMAL__COMMENT"))
                {
                    return sig2.GetAttributeValue("''NORMAL__COMMENT");
                }
                else
                {
                    return string.Empty;
                }
            }
		}

        internal void SetHtmlDocumentation(string stHtmlDocumentation)
        {
            _stHtmlDocumentation = stHtmlDocumentation;
        }

		/// <summary>
		/// Liefert die HTML-Dokumentation des Items.
		/// </summary>
		public override string HtmlDocumentation
		{
			get 
			{
                // An explicitly set documentation overrides the generated HTML; an empty string
                // counts as not set.
                if (!string.IsNullOrEmpty(_stHtmlDocumentation))
                {
                    return _stHtmlDocumentation;
                }

                ISignature2 sign = _signature as ISignature2;
                if (sign == null)
                {
                    return string.Empty;
                }
				// A scanner is created only to turn the POU type into its keyword text.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, false, false, false, false);
				Debug.Assert(scanner != null);

				string stKeyWord = scanner.GetOperatorText(sign.POUType, true);

				LStringBuilder builder = new LStringBuilder();

				builder.AppendLine("<html>");
				builder.AppendLine("<body>");
				builder.AppendLine("<font face='Tahoma, Arial' size='-1'>");
				
				// Signatur
				builder.AppendLine(stKeyWord + " " + sign.OrgName);

				// Vererbung
				if (sign.BaseExpression != null)
				{
					// Appended to the signature line without a line break, so EXTENDS and
					// IMPLEMENTS stay on the same line as the name.
					builder.Append(" EXTENDS ");
					builder.Append(sign.BaseExpression.ToString());
				}
				if (sign.InterfaceExpressions != null && sign.InterfaceExpressions.Length > 0)
				{
					builder.Append(" IMPLEMENTS ");

					bool bFirst = true;
					foreach (IExpression iface in sign.InterfaceExpressions)
					{
						if (bFirst)
						{
							bFirst = false;
						}
						else
						{
							builder.Append(", ");
						}
						builder.Append(iface.ToString());
					}
				}
				builder.AppendLine();

				// UDO-Kommentar
				if (sign.HasAttribute("''DOCU__COMMENT"))
				{
					builder.AppendLine("<p>" + sign.GetAttributeValue("''DOCU__COMMENT"));
				}
				else if (sign.HasAttribute("''NORMAL__COMMENT"))
				{
					builder.AppendLine("<p>" + sign.GetAttributeValue("''NORMAL__COMMENT"));
				}

				LList<VariableInfo> varsParams, varsLocals, vars, varsAll;
				Common.GetAllVariables(sign, out varsParams, out varsLocals, out vars, out varsAll);

				builder.AppendLine("&nbsp;<p>");
				builder.AppendLine("<table border='1'>");

				foreach (VariableInfo info in varsAll)
				{
                    // Variables rejected by the visibility check are left out of the table
                    // entirely.
                    if (info.Variable != null && Common.Check(sign as ISignature6, info.Variable, null))
					{
						// Locals are listed only for enumerations and for signatures flagged It;
						// otherwise only parameters, globals and statics appear.
						if (   info.Variable.GetFlag(VarFlag.GlobalVar) 
							|| info.Variable.GetFlag(VarFlag.InOut) 
							|| info.Variable.GetFlag(VarFlag.Input) 
							|| info.Variable.GetFlag(VarFlag.Output) 
							|| info.Variable.GetFlag(VarFlag.Stat)
                            || sign.POUType == Operator.Enumeration
							|| sign.GetFlag(SignatureFlag.It))
						{
							builder.AppendLine("<tr>");

							builder.AppendLine("<td>");
							string stName = info.Variable.OrgName;
							if (!string.IsNullOrEmpty(info.InheritedFrom))
							{
								stName = stName + " (" + info.InheritedFrom + ")";
							}
							builder.AppendLine("<font size='-1'>" + stName + "</font>");
							builder.AppendLine("</td>");

							builder.AppendLine("<td>");
							builder.AppendLine("<font size='-1'>" + Common.GetTypeString(info.Variable) + "</font>");
							builder.AppendLine("</td>");

							// Order matters: a variable with several flags is labeled by the first
							// match, global before in/out before input.
							string stVarBlock = "";
							if (info.Variable.GetFlag(VarFlag.GlobalVar))
							{
								stVarBlock = "VAR_GLOBAL";
							}
							else if (info.Variable.GetFlag(VarFlag.InOut))
							{
								stVarBlock = "VAR_IN_OUT";
							}
							else if (info.Variable.GetFlag(VarFlag.Input))
							{
								stVarBlock = "VAR_INPUT";
							}
							else if (info.Variable.GetFlag(VarFlag.Output))
							{
								stVarBlock = "VAR_OUTPUT";
							}
							else if (info.Variable.GetFlag(VarFlag.Stat))
							{
								stVarBlock = "VAR_STAT";
							}
							else
							{
								stVarBlock = "VAR";
							}

							builder.AppendLine("<td>");
							builder.AppendLine("<font size='-1'>" + stVarBlock + "</font>");
							builder.AppendLine("</td>");

							builder.AppendLine("<td>");
							if (info.Variable.Comment != null)
							{
								builder.AppendLine("<font size='-1'>" + info.Variable.Comment + "</font>");
							}
							builder.AppendLine("</td>");

							builder.AppendLine("</tr>");
						}
					}
				}
				
				builder.AppendLine("</table>");

				builder.AppendLine("</font>");
				builder.AppendLine("</body>");
				builder.AppendLine("</html>");

				return builder.ToString();
			}
		}

		/// <summary>
		/// Liefert die auf den SignatureType basierende Type des Items.
		/// </summary>
		public override string Type
		{
			get { return _stType; }
		}

		/// <summary>
		/// Liefert die dem Item zugewiesene Icon.
		/// </summary>
		public override Icon Icon
		{
			get 
			{
				return _icon;
			}
		}

		internal void SetIcon(Icon icon)
		{
			_icon = icon;
		}

		#endregion

		#region ISignatureInputAssistantItem Members

		/// <summary>
		/// Die Signatur des SignatureInputAssistantItem.
		/// </summary>
		public ISignature Signature
		{
			get 
            { 
                return _signature;
            }
		}

		/// <summary>
		/// Ursprung des Items.
		/// </summary>
		public override string Origin
		{
			get
			{
				if (!string.IsNullOrEmpty(_stOrigin))
				{
					return _stOrigin;
				}

				// ist mit _iapcc ungleich 0 gesichert

				return _iapcc.LibraryPath;
			}
			set { _stOrigin = value; }
		}

		#endregion




		/// <summary>
		/// Fügt die Intelligent CodeSense-Vorschläge zu Hashtabelle <paramref name="items"/> hinzu.
		/// </summary>
		/// <param name="stAccessPath">Der Zugriffspfad.</param>
		/// <param name="items">Die Hashtabelle in die die Intelligent CodeSense-Vorschläge gefügt werden.</param>
		public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			if (stAccessPath == null)
			{
				return;
			}

			string[] stAccessParts;
            // Path parts are compared to the name case-insensitively via ToUpper; e.g. "prg.a.b"
            // with name "PRG" leaves "a.b" for the children.
            stAccessParts = stAccessPath.Split(new char[] { '.' });

			string stPath = stAccessPath;
			// A program adds itself at the top level and still passes the whole path to its
			// children, so its members can be suggested unqualified.
			if (_signature.POUType == Operator.Program)
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					if (!items.ContainsKey(Name))
					{
						items[Name] = this;
					}
				}
				else if (stAccessParts[0].ToUpper() == Name.ToUpper())
				{
					if (stAccessParts.Length > 1)
					{
						stPath = stAccessPath.Remove(0, stAccessParts[0].Length + 1);
					}
					else
					{
						// Path equal to the program name alone leaves an empty remainder, which
						// children treat as top level.
						stPath = stAccessPath.Remove(0, stAccessParts[0].Length);
					}
				}
			}
			else
			{
				if (stAccessPath == string.Empty || stAccessPath == ".")
				{
					if (!items.ContainsKey(Name))
					{
						items[Name] = this;
					}
					else
					{
                        if (!string.IsNullOrEmpty(Namespace))
                        {
                            // A name clash is resolved by also entering the item as
                            // "Namespace.Name", unless the existing entry already has that same
                            // qualified name.
                            string qualifierName = Namespace + "." + Name;
                            string stTest = String.Empty;
                            IInputAssistantItem4 item4 = items[Name] as IInputAssistantItem4;
                            if (item4 != null)
                            {
                                stTest = item4.Namespace + "." + item4.Name;
                            }
                            if (!items.ContainsKey(qualifierName) && qualifierName != stTest)
                            {
                                items[qualifierName] = this;
                            }
                        }
					}
					// Non-program items only add themselves at the top level; their children are
					// not offered there.
					return;
				}
				else
				{
					if (stAccessParts[0].ToUpper() != Name.ToUpper())
					{
						return;
					}
					// A bare name with no dot still lists children, as if "." had been given.
					stPath = ".";
					if (stAccessParts.Length > 1)
					{
						stPath = stAccessPath.Remove(0, stAccessParts[0].Length + 1);
					}
				}
			}

			foreach(IInputAssistantItem item in GetItems())
			{
                IInputAssistantItem2 item2 = item as IInputAssistantItem2;
                if (item2 != null)
                {
                    item2.AddIntelliSenseItems(stPath, items);
                }
			}
		}

		/// <summary>
		/// FillChildren nicht behandelt, ein Blatt.
		/// </summary>
		public override void FillChildren() 
		{
		}

		/// <summary>
		/// Ermittelt den gesetzt-sein des \see ItemFlags.
		/// </summary>
		/// <param name="itemFlag">Die Art des Flags.</param>
		/// <returns>
		/// <c>true</c> falls <paramref name="itemFlag"/> gesetzt ist, ansonsten <c>false</c>.</returns>
		public override bool GetFlag(ItemFlags itemFlag) 
		{
			if (itemFlag == ItemFlags.HasQualifiedName)
			{
				// Throws if the context is null, which the constructors rule out.
				if (_iapcc.QualifiedOnly)
				{
					return true;
				}
			}
			if (itemFlag == ItemFlags.IsGVL)
			{
				// A containing program is what marks this item as a GVL member, and its name
				// becomes the prefix.
				if (_signTopLevel != null && _signTopLevel.POUType == Operator.Program)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Liefert den natürlichen GVL-Prefix-Namen, falls vorhanden, andernfalls <c>null</c>.
		/// </summary>
		public override string GVLPrefix
		{
			get 
			{
				if (GetFlag(ItemFlags.IsGVL))
				{
					return _signTopLevel.OrgName;
				}
				return null;
			}
		}
	}
}
