using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.IECTextEditor;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Abstract only to group static helpers; it is never instantiated here.
	/// </summary>
	abstract class InputAssistantUtilities
	{
		/// <summary>
		/// Replaces a textboxand a button control with a single line IEC text editor and takes care of all the changes that are required to reuse a text box in the framework.
		/// </summary>
		/// <param name="controlToReplaceWithTextEd">Text box control to be replaced with a text editor. The tag value must be null.</param>
		/// <param name="btnToAttachInputAssistant">Existing button control to attach the input assistant behavior to. This parameter can be null.</param>
		/// <param name="categories">Categories of the input assistant behind the button. Must not be empty.</param>
		/// <param name="intelliSenseCallback">IntelliSense callback for the text editor.</param>
		public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditor(Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant, IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSenseCallback)
		{
			if (controlToReplaceWithTextEd == null)
			{
				throw new ArgumentNullException("controlToReplaceWithTextEd");
			}
			if (intelliSenseCallback == null)
			{
				throw new ArgumentNullException("intelliSenseCallback");
			}
			if (controlToReplaceWithTextEd.Tag != null)
			{
				throw new ArgumentException("The tag of a control to be used with ReplaceControlsWithSingleLineIecTextEditor must be null", "controlToReplaceWithTextEd");
			}

			ISingleLineIECTextEditor textEditor = APEnvironment.CreateSingleLineIECTextEditor();
			textEditor.InputAssistantCategories = categories;

			// Copies position, text and appearance so the editor takes the place of the old
			// control.
			textEditor.Bounds = controlToReplaceWithTextEd.Bounds;
			textEditor.Text = controlToReplaceWithTextEd.Text;
			textEditor.Font = controlToReplaceWithTextEd.Font;
			textEditor.ForeColor = controlToReplaceWithTextEd.ForeColor;
			textEditor.BackColor = controlToReplaceWithTextEd.BackColor;
			textEditor.SetIntelliSenseItemsCallback(intelliSenseCallback);

			if (btnToAttachInputAssistant != null)
			{
				btnToAttachInputAssistant.FlatStyle = FlatStyle.Standard;
				btnToAttachInputAssistant.Text = "...";
				btnToAttachInputAssistant.Click += new EventHandler(OnButtonClick);
				// The shared OnButtonClick finds the editor through this tag.
				btnToAttachInputAssistant.Tag = textEditor;
			}

			// The replaced control must have a parent, or this throws. The editor is added before
			// the old control is removed.
			controlToReplaceWithTextEd.Parent.Controls.Add(textEditor.Control);
			controlToReplaceWithTextEd.Parent.Controls.Remove(controlToReplaceWithTextEd);

			return textEditor;
		}



		/// <summary>
		/// Runs the standard categories of the IEC field editor as sources for intellisense.
		/// </summary>
		public static void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject)
		{
			icons = null;
			texts = null;
			descriptions = null;
			bIncludeKeywordsIfAppropriate = false;

			// A null, empty or whitespace path gathers the top-level names of all expression
			// categories. Any other path lists the members below it.
			if (stAccessPath == null || stAccessPath.Trim().Length == 0)
			{
				LDictionary<string, IInputAssistantItem> itemsToReturn = new LDictionary<string, IInputAssistantItem>();

				foreach (IInputAssistantCategory cat in CommonInputAssistantCategories.ExpressionCategories)
				{
					IInputAssistantItem[] items = cat.GetItems(false, nProjectHandle, gdObject);
					if (items != null)
					{
						foreach (IInputAssistantItem item in items)
						{
							if (item.Selectable)
							{
								// The key is the part before the first dot. For example, "Lib.Fb"
								// becomes "Lib", so items sharing a prefix collapse and the last
								// one wins, along with its icon.
								int nIndex = item.QualifiedName.IndexOf('.');
								string stItemText = nIndex >= 0 ? item.QualifiedName.Substring(0, nIndex) : item.QualifiedName;
								itemsToReturn[stItemText] = item;
							}
						}
					}
				}

				// All three arrays have one entry per distinct name. Descriptions are always
				// empty.
				int nCount = itemsToReturn.Count;
				int nCurrent = 0;

				icons = new Icon[nCount];
				texts = new string[nCount];
				descriptions = new string[nCount];

				foreach (KeyValuePair<string, IInputAssistantItem> pair in itemsToReturn)
				{
					string stText = pair.Key;
					IInputAssistantItem ii = pair.Value;
					icons[nCurrent] = ii.Icon;
					texts[nCurrent] = stText;
					descriptions[nCurrent] = string.Empty;
					nCurrent++;
				}
			}
			else
			{
				bool bDoSort;

				// A null result leaves all outputs null. Icons are always null for member lists.
				IIdentifierInfo[] idInfoArray = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty).FindSubelements(gdObject, stAccessPath, FindSubelementsFlags.Dereference | FindSubelementsFlags.IncludeConstants | FindSubelementsFlags.IncludeLocales | FindSubelementsFlags.IncludeOutputs, out bDoSort);
				if (idInfoArray != null)
				{
					icons = new Icon[idInfoArray.Length];
					texts = new string[idInfoArray.Length];
					descriptions = new string[idInfoArray.Length];

					for (int n = 0; n < idInfoArray.Length; n++)
					{
						icons[n] = null;
						texts[n] = idInfoArray[n].Name;
						descriptions[n] = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Enables or disables an IEC text editor including the correct recoloring.
		/// </summary>
		public static void EnableIecTextEditor(bool bEnable, ISingleLineIECTextEditor editor)
		{
			if (editor == null)
			{
				throw new ArgumentNullException("editor");
			}
			editor.Control.Enabled = bEnable;
			// Disabled editors get the control background colour and lose their selection.
			if (bEnable)
			{
				editor.BackColor = SystemColors.Window;
			}
			else
			{
				editor.BackColor = SystemColors.Control;
				editor.Select(0, 0);
			}
		}

		/// <summary>
		/// Handles the click of the button with the "..." text on it.
		/// </summary>
		private static void OnButtonClick(object sender, EventArgs e)
		{
			ISingleLineIECTextEditor iECTextEditor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			if (iECTextEditor == null)
			{
				return;
			}

			// Without a primary project nothing happens, not even the focus change.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return;
			}

			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			Debug.Assert(service != null);

			// Unlike the table cell editor, this uses the primary project and Guid.Empty rather
			// than a specific object.
			string stText = service.Invoke(CommonInputAssistantCategories.ExpressionCategories, null, null, null, null, null, APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, (Control)sender);
			if (stText != null)
			{
				// With no selection, the text is appended and the caret moves to the end. For
				// example, "a+" plus "b" gives "a+b" with the caret at 3.
				if (iECTextEditor.SelectionLength == 0)
				{
					iECTextEditor.Text = iECTextEditor.Text + stText;
					iECTextEditor.Select(iECTextEditor.Text.Length, 0);
				}
				else
				{
					// With a selection, the inserted text replaces it. For example, "x:=1" with
					// position 3, length 1 and "y" gives "x:=y".
					iECTextEditor.Text = iECTextEditor.Text.Substring(0, iECTextEditor.SelectionStart) + stText + iECTextEditor.Text.Substring(iECTextEditor.SelectionStart + iECTextEditor.SelectionLength);
					iECTextEditor.Select(iECTextEditor.SelectionStart, stText.Length);
				}
			}
			iECTextEditor.Control.Focus();
		}
	}
}
