/*
 * Reads attributes of a language-model signature to describe one visual element: its name, shape
 * type, validity, category, sort flag, visibility, subtypes, allowed complex inputs, input events
 * and icons. Most properties are computed on first access and cached in fields, so later calls
 * only return the stored arrays. ReadIcons sizes its icon arrays from SubTypes, which resolves the
 * member type named by the "SubElementMember" attribute and collects its variables. Validity
 * checking walks variables and nested user-defined types recursively through
 * CheckForVisuBlobInitProblemsUserdef and CheckForVisuBlobInitProblems. SubElementTypeInfo stores
 * the subtype list as two index-aligned arrays.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Kapselt die Signatur eines VisualElements. hier rein kommen alle zugriffe, die sich auf Attribute der signatur beziehen. 
	/// mischt man beides zusammen, kommt nur verwirrung auf (sowohl visual als auch signature member).
	/// </summary>
	internal class VisualElementSignatureWrapper
    {
		#region Fields
		/// <summary>
		/// The constructor rejects null, so every member dereferences this signature without
		/// further checks.
		/// </summary>
		private ISignature _signElement; // To be set by VisualElementSignatureWrapper(ISignature signElement);

		/// <summary>
		/// Set once SubTypes has run, so a null result is cached as well and is not recomputed on
		/// each access.
		/// </summary>
		private bool _subTypesDerived = false;

		private SubElementTypeInfo _subTypes;
		/// <summary>
		/// Filled together with _largeIcons by ReadIcons or IconsFallback; null only means the
		/// icons have not been read yet.
		/// </summary>
		private Icon[] _smallIcons;
		private Icon[] _largeIcons;
		/// <summary>
		/// Stays null when no input variable declares complex inputs, so that case is evaluated
		/// again on every call.
		/// </summary>
		private VisualElementInputInformation[] _allowedInputs;
		/// <summary>
		/// Set even when nothing is found (to an empty array), so the method lookup runs at most
		/// once.
		/// </summary>
		private AvailableInputEvent[] _allowedInputEvents;
		#endregion

		#region Constructors
		public VisualElementSignatureWrapper(ISignature signElement)
		{
			if (null == signElement)
				throw new ArgumentNullException("signElement");
			_signElement = signElement;
		}
#endregion

		#region Properties
		/// <summary>
		/// Prefers the "Name" attribute and otherwise uses the signature's own name.
		/// </summary>
		public string ElementName
		{
			get
			{
				if (this._signElement.HasAttribute("Name"))
					return this._signElement.GetAttributeValue("Name");
				return this._signElement.Name;
			}
		}

		/// <summary>
		/// Maps the "ElementType" attribute to a shape, comparing case-insensitively; a missing or
		/// unknown value yields Rectangle, e.g. "pietype" gives Pie while "Circle" gives Rectangle.
		/// </summary>
		public VisualElementType Type
		{
			get
			{
				if (!_signElement.HasAttribute("ElementType"))
					return VisualElementType.Rectangle;

				string s = _signElement.GetAttributeValue("ElementType");
				if (0 == String.Compare(s, "RectangleType", StringComparison.OrdinalIgnoreCase))
					return VisualElementType.Rectangle;
				if (0 == String.Compare(s, "FrameType", StringComparison.OrdinalIgnoreCase))
					return VisualElementType.Frame;
				if (0 == String.Compare(s, "PolygonType", StringComparison.OrdinalIgnoreCase))
					return VisualElementType.Polygon;
                if (0 == String.Compare(s, "PieType", StringComparison.OrdinalIgnoreCase))
                    return VisualElementType.Pie;
				return VisualElementType.Rectangle;
			}
		}

		public string TypeName { get { return _signElement.OrgName; } }


		/// <summary>
		/// The element is valid only with the "VisualElement" attribute, the IVisualElement
		/// interface and no blob-init problems; &amp;&amp; short-circuits, so the variable scan
		/// runs only when the first two hold.
		/// </summary>
		public bool Valid
		{
			get
			{
				return (_signElement.HasAttribute("VisualElement") &&
					Utilities.HasInterface(_signElement, "IVisualElement") &&
					NoSignatureCheckProblems()
					);
			}
		}

		/// <summary>
		/// Builds a diagnostic text: a header, an invalid marker when needed, the signature with
		/// its library path, then each base signature on its own line.
		/// </summary>
		internal string Dump()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(String.Format("--- Info for Element '{0}' ---", ElementName));
			if (!Valid)
				sb.AppendLine(" !! Invalid");

			sb.AppendLine(String.Format(" Signature: {0} ({1})", _signElement.OrgName, _signElement.LibraryPath));
			if (_signElement is ISignature2)
			{
				ISignature2 sig2 = (ISignature2)_signElement;
				// Each base level is indented one space more than the previous one, starting at
				// two: the first base gets 2 spaces, its base 3.
				int indent = 2;

				// Climbs the inheritance chain until the language model manager returns null for
				// the base.
				while ((sig2 = ((ILanguageModelManager4)APEnvironment.LanguageModelMgr).GetBaseSignature(sig2)) != null)
				{
					for (int i = 0; i < indent; ++i)
						sb.Append(' ');
					sb.AppendLine(String.Format(": Signature: {0} ({1})", ((ISignature)sig2).OrgName, ((ISignature)sig2).LibraryPath));
					++indent;
				}
			}
			else
				sb.AppendLine(" !! Cannot find out about base signatures due to missing AP interface implementations");

			return sb.ToString();
		}



		/// <summary>
		/// Tests,wether there are known problems with this Visual Element. 
		/// If so, we should not register it, but only claim it invalid
		/// </summary>
		/// <returns></returns>
		private bool NoSignatureCheckProblems()
		{
			// Without ISignature2 the variables cannot be listed, so the element counts as free of
			// problems.
			if (!(_signElement is ISignature2))
				return true;

			//do not instantiate visu element templates complex with sfc, or te, or ...
			foreach (IVariable v in ((ILanguageModelManager4)APEnvironment.LanguageModelMgr).GetAllVariables((ISignature2)_signElement))
			{
				// Only user-defined-typed variables marked "VisuBlobInit" are checked: the value
				// must be a non-empty integer ("3" passes, "" or "abc" fails), and then the type
				// itself is examined recursively.
				if (v.Type.Class == TypeClass.UserdefType && v.HasAttribute("VisuBlobInit"))
				{
					string s = v.GetAttributeValue("VisuBlobInit");

					if (String.IsNullOrEmpty(s))
						return false;
					try
					{
						// The parse only tests the format; the number itself is discarded.
						int.Parse(s);
					}
					catch
					{
						return false;
					}

					if (!this.CheckForVisuBlobInitProblemsUserdef((IUserdefType2)v.Type))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// An unresolved type passes; dynamic arrays and IVISUALISATION fail; otherwise each member
		/// variable is checked by CheckForVisuBlobInitProblems, which calls back here for nested
		/// user-defined types.
		/// </summary>
		private bool CheckForVisuBlobInitProblemsUserdef(IUserdefType2 iUserdefType)
		{
			ISignature2 userDefdSignature = Utilities.FindSignatureGlobally(iUserdefType.NameExpression.ToString()) as ISignature2;

			if (userDefdSignature == null)
				return true;

			if (userDefdSignature.HasAttribute("DynamicArray"))
				return false;

			if (userDefdSignature.Name == "IVISUALISATION")
				return false;

			foreach (IVariable v in ((ILanguageModelManager4)APEnvironment.LanguageModelMgr).GetAllVariables(userDefdSignature))
			{
				if (!this.CheckForVisuBlobInitProblems(v.Type, v))
					return false;
			}
			return true;
		}


		/// <summary>
		/// Test additionaly for problematic variable attributes and some types
		/// </summary>
		/// <param name="type"></param>
		/// <param name="var"></param>
		/// <returns>false if problematic attribute found, true otherwise</returns>
		private bool CheckForVisuBlobInitProblems(IType type, IVariable var)
		{
			// A member of void pointer, pointer or reference type rejects the whole enclosing
			// type.
			if (type.Class == TypeClass.VoidPtr)
				return false;

			if ((type.Class == TypeClass.Pointer) || (type.Class == TypeClass.Reference))
				return false;

			// Nested user-defined types are checked depth-first; one failing member makes every
			// enclosing level fail.
			if ((type.Class == TypeClass.UserdefType) && !this.CheckForVisuBlobInitProblemsUserdef((IUserdefType2)type))
				return false;

			// Any of these variable attributes rejects the type, whatever the variable's own type
			// is.
			if (var.HasAttribute("AllocateText") || var.HasAttribute("TypeAssignSource") ||
				var.HasAttribute("TypeAssignDest") ||
				var.HasAttribute("SizeAssignSource") ||
				var.HasAttribute("TypeAssignDest") || var.HasAttribute("AddressAssign"))
				return false;

			return true;
		}


		/// <summary>
		/// Null when the attribute is absent; an empty attribute value is returned as it is.
		/// </summary>
		public string Category
		{
			get
			{
				if (this._signElement.HasAttribute("Category"))
					return this._signElement.GetAttributeValue("Category");
				else return null;
			}
		}

		public string Description
		{
			get
			{
				if (this._signElement.HasAttribute("Description"))
					return this._signElement.GetAttributeValue("Description");
				else return null;
			}
		}



		/// <summary>
		/// gets the sort flag constant (used in TE editor objects repository)
		/// </summary>
		internal int SortFlag
		{
			// Defaults to 0; an empty or non-numeric value reports an error naming the element and
			// still returns 0, e.g. "5" yields 5 while "x" yields 0 plus a message.
			get
			{
				int flag = 0;

				if (this._signElement.HasAttribute("SortFlag"))
				{
					string strFlag = this._signElement.GetAttributeValue("SortFlag");

					string strErrKey = null;

					if (String.IsNullOrEmpty(strFlag))
						strErrKey = "EmptySortFlag_Message";
					else
					{
						try
						{
							flag = int.Parse(strFlag);
						}
						catch (FormatException)
						{
							strErrKey = "NonnumericSortFlag_Message";
						}
					}
					if (null != strErrKey)
					{
						// The message format is looked up by its key in the string resources and
						// filled with the element name.
						string strError = String.Format(APEnvironment.Engine.ResourceManager.GetString (typeof(Strings), strErrKey),
							this.ElementName);
						APEnvironment.MessageService.Error(strError, "VisualElemRepository_Sortflag_Error");
					}

				}
				return flag;
			}
		}

		internal string VisualElementUpdateAttributeValue
		{
			get
			{
				if (this._signElement.HasAttribute("VisualElementUpdatesNecessaryChanges"))
					return this._signElement.GetAttributeValue("VisualElementUpdatesNecessaryChanges");
				else return null;
			}
		}


		internal string VisualElemDelegateGuid
		{
			get
			{
				if (this._signElement.HasAttribute("VisualElemDelegate"))
					return this._signElement.GetAttributeValue("VisualElemDelegate");

				else return null;
			}
		}

		internal bool ElementVisible
		{
			get
			{
				// Visible unless a "Visible" attribute holds something other than "True" in any
				// casing, so "false" or "0" hide the element.
				return !_signElement.HasAttribute("Visible") || _signElement.GetAttributeValue("Visible").Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
			}
		}


		/// <summary>
		/// gets the name of the variable which represents the member, that is subjected to sub element types
		/// </summary>
		public string SubTypeMember
		{
			get
			{
				// Returns the attribute value only when it names an existing variable of the
				// signature, otherwise null.
				if (!this._signElement.HasAttribute("SubElementMember"))
					return null;

				//return null in case of unknown variables (error message displayed by LM)
				string subMember = _signElement.GetAttributeValue("SubElementMember");
				if (this._signElement[subMember] == null)
					return null;

				return subMember;
			}
		}

		/// <summary>
		/// the sub types signature names available.
		/// </summary>
		public SubElementTypeInfo SubTypes
		{
			get
			{
				// Any outcome, including null from a missing attribute, an unknown member or an
				// unresolvable member type, is cached through _subTypesDerived.
				if (this._subTypesDerived)
					return this._subTypes;

				// if not specified, get NULL
				if (!_signElement.HasAttribute("SubElementMember"))
				{
					_subTypes = null;
					this._subTypesDerived = true;
					return this._subTypes;
				}

				// determine type signature
				string strElementMember = _signElement.GetAttributeValue("SubElementMember");
				IVariable varMember = _signElement[strElementMember];
				if (null == varMember)
				{
					_subTypes = null;
					this._subTypesDerived = true;
					return this._subTypes;
				}
				// The member variable's type name is resolved globally; that signature's variables
				// become the subtypes.
				ISignature sigMember = Utilities.FindSignatureGlobally(varMember.Type.ToString());
				if (null == sigMember)
				{
					_subTypes = null;
					this._subTypesDerived = true;
					return this._subTypes;
				}

				List<KeyValuePair<string, LocalizedEntity<string>>> lstName2Localization = new List<KeyValuePair<string, LocalizedEntity<string>>>();
				List<string> lstAttrs = new List<string>();
				// Display texts are looked up in the library that declares the member type, not in
				// the element's own library.
				TextLocalizationHelper helper = new TextLocalizationHelper(sigMember.LibraryPath);

				foreach (IVariable variable in sigMember.All)
				{
					// Unlike ElementVisible this comparison is case-sensitive, so only an exact
					// "True" keeps a variable that carries the attribute.
					if (variable.HasAttribute("Visible") && variable.GetAttributeValue("Visible") != "True")
						continue;

					LocalizedEntity<string> localizedEntity = null;
					string strDisplayTextID = null;
					if (variable.HasAttribute("DisplayTextId"))
					{
						strDisplayTextID = variable.GetAttributeValue("DisplayTextId");
						string strDefLanguId;
						// Collects the texts of all languages for the id together with the default
						// language id.
						localizedEntity = new LocalizedEntity<string>(helper.GetAllLanguageTexts(strDisplayTextID, out strDefLanguId), strDefLanguId);
					}
					// A null id is added as well, keeping lstAttrs index-aligned with
					// lstName2Localization, which the count assertion in SubElementTypeInfo
					// requires.
					lstAttrs.Add(strDisplayTextID);

					lstName2Localization.Add(new KeyValuePair<string, LocalizedEntity<string>>(variable.Name, localizedEntity));
				}
				_subTypes = new SubElementTypeInfo(sigMember.LibraryPath, lstName2Localization, lstAttrs);

				_subTypesDerived = true;
				return this._subTypes;

			}
		}

		/// <summary>
		/// Returns information about which input signatures of visual elements the Variable 
		/// named "Input" also is declared in the forms of the given visual elements.
		/// </summary>
		/// <returns></returns>
		public VisualElementInputInformation[] AllowedInputs
		{
			get
			{
				if (_allowedInputs != null)
					return _allowedInputs;

				IVariable complexInputVariable = GetInputVariableIf();

				// Without an input variable or its "ComplexInputs" attribute an empty array is
				// returned and not cached.
				if (complexInputVariable == null
					|| (!complexInputVariable.HasAttribute("ComplexInputs"))
					|| (complexInputVariable.GetAttributeValue("ComplexInputs") == null))
					return new VisualElementInputInformation[0];

				// Names may be separated by comma, semicolon, slash or bar; blank parts are
				// dropped, e.g. "A, ;B" yields A and B.
				string[] allowedSignatureNames = complexInputVariable.GetAttributeValue("ComplexInputs").Split(new char[] { ',', ';', '/', '|' });
				ArrayList list = new ArrayList(allowedSignatureNames.Length);

				for (int i = 0; i < allowedSignatureNames.Length; ++i)
				{
					string checkIfEmpty = allowedSignatureNames[i].Trim();
					if (checkIfEmpty.Length > 0)
						list.Add(checkIfEmpty);
				}

				allowedSignatureNames = new string[list.Count];
				list.CopyTo(allowedSignatureNames);
				// Reuse the ArrayList
				list.Clear();

				VisualElementInputSignatureWrapper[] wrappers = ComplexInputSignatureColletor.GetAvailableInputs();

				// Wrappers are matched case-insensitively against each name and kept only when
				// valid and in a direct dependency of this element's library; the result follows
				// wrapper order, and a name listed twice adds its match twice.
				foreach (VisualElementInputSignatureWrapper wrapper in wrappers)
				{
					foreach (string signatureName in allowedSignatureNames)
					{
						if (String.Compare(signatureName, wrapper.Name, StringComparison.OrdinalIgnoreCase) != 0)
							continue;
						if (!wrapper.Valid)
							continue;
						if (!IsDependantLibrary(wrapper.Library, _signElement.LibraryPath))
							continue;

						ISignature inputSignature = wrapper.Signature;
						// Each entry also carries the libraries the input's own library depends
						// on.
						string[] libs = LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(wrapper.Library);
						Debug.Assert(libs != null);
						VisualElementInputInformation vei = new VisualElementInputInformation(inputSignature, wrapper.Library, libs);
						list.Add(vei);
					}
				}
				_allowedInputs = new VisualElementInputInformation[list.Count];
				list.CopyTo(_allowedInputs);

				return _allowedInputs;
			}
		}

		/// <summary>
		/// Large icon assigned to a visual element type for use in gallery views in the AP. Null when not present.
		/// </summary>
		public Icon[] LargeIcons
		{
			get
			{
				// ReadIcons assigns both arrays on every path, so one read serves both properties.
				if (_largeIcons == null)
					ReadIcons();
				return _largeIcons;
			}
		}

		/// <summary>
		/// Small icon assigned to a visual element type for use in list views in the AP. Null when not present.
		/// </summary>
		public Icon[] SmallIcons
		{
			get
			{
				// Reads the icons on first access, like LargeIcons.
				if (_smallIcons == null)
					ReadIcons();
				return _smallIcons;
			}
		}

		/// <summary>
		/// Returns the number of new guids that should be allocated by LM when generating instances of this visual element type.
		/// </summary>
		public int NumberOfLmGuids
		{
			get
			{
				// Negative values are clamped to 0, and unparsable input is swallowed: "-2" yields
				// 0, "4" yields 4, "abc" yields 0.
				try
				{
					if (_signElement.HasAttribute("NumberOfLmGuids"))
						return Math.Max(0, int.Parse(_signElement.GetAttributeValue("NumberOfLmGuids")));
				}
				catch
				{ // ignore, return 0
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the first variable marked "Input", in the order Utilities.GetAllVariables yields
		/// them, or null.
		/// </summary>
		private IVariable GetInputVariableIf()
		{
			foreach (IVariable var in Utilities.GetAllVariables(_signElement))
				if (var.HasAttribute("Input"))
					return var;
			return null;
		}

		public AvailableInputEvent[] AvailableInputEvents
		{
			get
			{
				if (_allowedInputEvents != null)
					return _allowedInputEvents;

				IVariable inputVar = GetInputVariableIf();
				if (inputVar == null)
				{
					_allowedInputEvents = new AvailableInputEvent[0];
					return _allowedInputEvents;
				}

				List<string> allowedEvents = null;
				// Without "AllowedInputEvents" the filter stays null and every event passes;
				// otherwise the names are trimmed and upper-cased so the match ignores case.
				if (inputVar.HasAttribute("AllowedInputEvents"))
				{
					allowedEvents = new List<string>();
					foreach (string strName in inputVar.GetAttributeValue("AllowedInputEvents").Split(new char[] { ',', ';', '/', '|' }))
						allowedEvents.Add(strName.Trim().ToUpperInvariant());
				}

				// Events come from the methods of the global "VisuFbInputBase2" signature; when it
				// is not found, an empty result is cached.
				ISignature2 inputFbSignature = Utilities.FindSignatureGlobally("VisuFbInputBase2") as ISignature2;
				if (inputFbSignature == null)
				{
					_allowedInputEvents = new AvailableInputEvent[0];
					return _allowedInputEvents;
				}

				List<AvailableInputEvent> events = new List<AvailableInputEvent>();
				ISignature2[] methods = ((ILanguageModelManager4)APEnvironment.LanguageModelMgr).GetAllMethods(inputFbSignature);
				TextLocalizationHelper helper = new TextLocalizationHelper(inputFbSignature.LibraryPath );

				foreach (ISignature2 method in methods)
				{
					if (!method.HasAttribute("InputEvent"))
						continue;
					string inputEventName = method.GetAttributeValue("InputEvent");
					string methodName = ((ISignature)method).Name;

					// An empty "InputEvent" value falls back to the method name as the event name.
					if (inputEventName == null || inputEventName.Length == 0)
						inputEventName = methodName;

					string strCategory = null;
					if (method.HasAttribute("Category"))
						strCategory = method.GetAttributeValue("Category");
					LocalizedEntity<string> localizedCategories = null;
					// Categories are localized only when the method declares a non-empty one.
					if (!String.IsNullOrEmpty(strCategory))
						localizedCategories = Utilities.GetLocalizableCategories(helper, strCategory);

					string strDescriptionTextId = null;

					if (method.HasAttribute("DescriptionTextId"))
						strDescriptionTextId = method.GetAttributeValue("DescriptionTextId");

					LocalizedEntity<string> localizedDescription = null;
					if (!String.IsNullOrEmpty(strDescriptionTextId))
					{
						string strDefaultLang;
						localizedDescription = new LocalizedEntity<string>(helper.GetAllLanguageTexts(strDescriptionTextId, out strDefaultLang), strDefaultLang);
					}

					// With "Click; KeyDown" only methods whose event name upper-cases to CLICK or
					// KEYDOWN are kept.
					if (allowedEvents == null || allowedEvents.Contains(inputEventName.ToUpperInvariant()))
						events.Add(new AvailableInputEvent(inputEventName, methodName, localizedCategories, localizedDescription, strCategory, strDescriptionTextId, inputFbSignature.LibraryPath));
				}

				_allowedInputEvents = events.ToArray();
				return _allowedInputEvents;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Loads icons from the image named by "ImageId" in the element's library project. It fills
		/// in missing sizes by stretching and aligns the icon count with the subtypes; when no
		/// project handle is available, the default icons are used.
		/// </summary>
		private void ReadIcons()
		{
			int proj;
			if (!Utilities.ProjectHandleIfOpened(_signElement.LibraryPath, out proj))
			{
				IconsFallback();
				return;
			}
			string imageId = string.Empty;
			if (_signElement.HasAttribute("ImageId"))
				imageId = _signElement.GetAttributeValue("ImageId");
			Icon[] elementIcons;
			bool large;
			Color transparent;
			string elementName;
			// ReadSquareElementIconsFromRectangle reports whether the set is large, the
			// transparent colour, the element name and an optional separate small set; the null
			// initializer of smallIcons is overwritten by the out argument.
			Icon[] smallIcons = null, icons = ImageHelper.ReadSquareElementIconsFromRectangle(
				proj,
				_signElement.ObjectGuid,
				imageId,
				out large,
				out transparent,
				out elementName,
				out smallIcons);
			// A null result means the image could not be read as icons; an error is reported and
			// defaults are used.
			if (icons == null)
			{
				APEnvironment.MessageService.Error(string.Format(
					VisualElemRepository.Strings.NotCorrectObjectImage, elementName),
					"VisualElemRepository_NotCorrectObjectImage");
				IconsFallback();
				return;
			}
			// A single null icon means the referenced image does not exist.
			if (icons.Length == 1 && icons[0] == null)
			{
				APEnvironment.MessageService.Error(string.Format(
					VisualElemRepository.Strings.NotExistingObjectImage, elementName),
					"VisualElemRepository_NotExistingObjectImage");
				IconsFallback();
				return;
			}
			// A single icon is repeated for every subtype, so three subtypes get three references
			// to the same icon.
			if (icons.Length == 1) // is single icon only (SubType does not support own icons)
			{
				if (SubTypes == null)
					elementIcons = icons;
				else
				{
					elementIcons = new Icon[SubTypes.Count];
					for (int i = 0; i < elementIcons.Length; i++)
						elementIcons[i] = icons[0];
				}
			}
			else if (SubTypes == null || SubTypes.Count == 0)
			{
				// Several icons but no subtypes: only the first icon is kept.
				elementIcons = new Icon[] { icons[0] };
			}
			else if (icons.Length == SubTypes.Count)
				elementIcons = icons;
			else
			{
				// Counts differ: extra icons are dropped and gaps filled with defaults, e.g. 2
				// icons for 4 subtypes give icons 0 and 1, then two fallbacks.
				elementIcons = new Icon[SubTypes.Count];
				Array.Copy(icons, elementIcons, Math.Min(icons.Length, elementIcons.Length));
				for (int i = Math.Min(icons.Length, elementIcons.Length); i < elementIcons.Length; i++)
					elementIcons[i] = GetFallbackIcon(large);
			}

			/* The default small icon (non-null) is used in the preview of the element type
			 * the large icon is used in the gallery view. Both need to be generated from the other
			 * in case one is missing. */
			if (large)
			{
				_largeIcons = elementIcons;
				// Small icons are first stretched to 16 pixels from the large set, before any
				// separately read set replaces them.
				_smallIcons = new Icon[_largeIcons.Length];
				for (int i = 0; i < _largeIcons.Length; i++)
					_smallIcons[i] = ImageHelper.StretchIcon(_largeIcons[i], 16, transparent);
				// When a second set came back, it replaces the small icons that were derived
				// from the large ones.
				if (smallIcons != null)
					_smallIcons = smallIcons;
			}
			else
			{
				_smallIcons = elementIcons;
				// A small-only image gets its large set by stretching each small icon to 32
				// pixels.
				_largeIcons = new Icon[_smallIcons.Length];
				for (int i = 0; i < _largeIcons.Length; i++)
					_largeIcons[i] = ImageHelper.StretchIcon(_smallIcons[i], 32, transparent);
			}
		}

		private Icon GetFallbackIcon(bool large)
		{
			return large ? Common.Icons.VisualElemLarge : Common.Icons.VisualElemSmall;
		}
		/// <summary>
		/// One default icon per subtype, or a single one when there are no subtypes; calling
		/// SubTypes here computes and caches them if needed.
		/// </summary>
		private void IconsFallback()
		{
			if (SubTypes == null)
			{
				_smallIcons = new Icon[] { GetFallbackIcon(false) };
				_largeIcons = new Icon[] { GetFallbackIcon(true) };
				return;
			}
			_smallIcons = new Icon[SubTypes.Count];
			_largeIcons = new Icon[SubTypes.Count];
			for (int i = 0; i < SubTypes.Count; i++)
			{
				_smallIcons[i] = GetFallbackIcon(false);
				_largeIcons[i] = GetFallbackIcon(true);
			}
		}
		#endregion

		/// <summary>
		/// Null arguments throw. With an empty root path and an open primary project, the candidate
		/// must be among that project's referenced libraries; otherwise both names must resolve
		/// (else ArgumentException) and the candidate must appear, ignoring case, among the root
		/// library's direct dependencies.
		/// </summary>
		private bool IsDependantLibrary(string stLibToTest, string stRootLib)
		{
			if (stLibToTest == null)
				throw new ArgumentNullException("stLibToTest");

			if (stRootLib == null)
				throw new ArgumentNullException("stRootLib");

			if (stRootLib == string.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				foreach (string loadedLib in ((ILibraryLoader3)APEnvironment.LibraryLoader).GetReferencedLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, null, null))
				{
					if (loadedLib.Equals(stLibToTest, StringComparison.OrdinalIgnoreCase))
						return true;
				}
			}
			else
			{
				IManagedLibrary rootLib = Utilities.FindLibraryByDisplayName(stRootLib);
				IManagedLibrary dependantLibrary = Utilities.FindLibraryByDisplayName(stLibToTest);
				if (rootLib == null || dependantLibrary == null)
					throw new ArgumentException("invalid library", "stLibToTest, stRootLib");

				// Only direct dependencies are compared; a library reached through another
				// dependency does not count.
				foreach (string strDependency in rootLib.Dependencies)
				{
					string strName = LibraryCollector.LibraryDisplayNameFromDependency(strDependency);
					if (null != strName && 0 == string.Compare(strName, stLibToTest, StringComparison.OrdinalIgnoreCase))
						return true;
				}
			}
			return false;
		}

	}

	/// <summary>
	/// Holds one subtype list as two arrays in which index i refers to the same subtype; the
	/// properties hand out these arrays themselves, not copies.
	/// </summary>
	internal class SubElementTypeInfo
	{
		private string _libraryPath;
		private string[] _displayTextAttributes; //attribution _signature.Name > attribute DisplayTextID
		private KeyValuePair<string, LocalizedEntity<string>>[] _subTypesWithLocalization; //directly from _signature to LocalizedEntity

		public SubElementTypeInfo(string libraryPath, List<KeyValuePair<string, LocalizedEntity<string>>> lstName2Localization, IEnumerable<string> lstAttributes)
		{
			Debug.Assert(libraryPath != null, "libraryPath != null");
			Debug.Assert(lstName2Localization != null, "lstName2Localization != null");
			Debug.Assert(lstAttributes != null, "lstAttributes != null");
			// Equal lengths keep both arrays index-aligned, which Count and callers indexing
			// either array depend on.
			Debug.Assert(lstName2Localization.Count == Fun.Count(lstAttributes), "lstName2Localization.Count == Fun.Count(lstAttributes)");

			_libraryPath = libraryPath;
			_subTypesWithLocalization = lstName2Localization.ToArray();
			_displayTextAttributes = Fun.ToArr(lstAttributes);
		}

		/// <summary>
		/// the number of subtypes
		/// </summary>
		internal int Count
		{
			// Taken from the display-text array, which matches the other array's length by the
			// constructor's assertion.
			get { return _displayTextAttributes.Length; }
		}

		/// <summary>
		/// Path to the library that provides the sub types.
		/// </summary>
		internal string LibraryPath
		{
			get { return _libraryPath; }
		}

		/// <summary>
		/// the names of the instances added to the toolbox
		/// </summary>
		internal string[] DisplayTextAttributes
		{
			// Entries are null for subtypes that had no DisplayTextId attribute.
			get { return _displayTextAttributes; }
		}

		internal KeyValuePair<string, LocalizedEntity<string>>[] TypeNames2Localization
		{
			get { return _subTypesWithLocalization; }
		}
	}
}
