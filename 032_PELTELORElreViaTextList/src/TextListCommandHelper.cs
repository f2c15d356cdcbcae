using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Text; 
using System.Resources; 
using ResourceManager = System.Resources.ResourceManager;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Helper class for TextListCommands.
	/// </summary>
	internal abstract class TextListCommandHelper
	{

        /// <summary>
        /// ensures that the visual editor edits a visu and not a visu set, properties or visu user management
        /// </summary>
        /// <returns>Returns a bool, that declares if editor is for a visu and not a visu set, properties or visu user management</returns>
        public static bool IsVisualEditorCommandVisible(bool bContextMenu)
        {
            // Either editor interface is enough for the visual editor commands to be visible.
            IVisualEditor _visualEditor = APEnvironment.Engine.Frame.ActiveView as IVisualEditor;
            ICompoundVisualEditor _compoundEditor = APEnvironment.Engine.Frame.ActiveView as ICompoundVisualEditor;
            if (_visualEditor != null || _compoundEditor != null)
            {
                return true;
            }
            return false;
        }

        //# CR 17010 Follow-up
        //Used to decide whether commands related to open Textlist editors shall be visible
        public static bool TextListEditorActive
        {
            get
            {
                return CurrentTextListEditor != null;
            }
        }

        //# CR 17010 Follow-up
        //The Elrevia implementation had one problem - Commands would only become visible/enabled if a TextList was opened and focused
        //This modified property does two things:
        //  1. If a switchable editor is alive, checks if it manages a TextList and returns that if yes
        //  2. As a last resort: checks if the visible View is the casted Textlist and then returns the TxtList
        public static TextListEditor CurrentTextListEditor
        {
            get
            {
                // A switchable editor can host a text list without being the active view itself,
                // so it is checked first.
                ISwitchableTextListEnumerationEditor switcher = APEnvironment.Engine.Frame.ActiveView as ISwitchableTextListEnumerationEditor;
                if (switcher != null)
                {
                    // Returns null when the switchable editor holds something other than a
                    // TextListEditor, without falling back to the active view.
                    return switcher.Editor as TextListEditor;
                }
                return APEnvironment.Engine.Frame.ActiveView as TextListEditor;
            }
        }

		/// <summary>
		/// Builds a title line, one bullet per message up to iMaxExplicitMessages, then
		/// "&lt;...&gt;" if any were left out. For example, 5 messages with a limit of 3 give 3
		/// bullets followed by "&lt;...&gt;".
		/// </summary>
		public static string BuildMessageBoxText(ArrayList alMessages, string stTitle, int iMaxExplicitMessages)
		{
			if (alMessages == null)
				throw new ArgumentNullException("alMessages");
			
			// The list must be non-empty and its first item must be a string; later items are
			// appended as they are.
			if ( alMessages.Count == 0 || !(alMessages[0] is string))
				throw new ArgumentException("alMessages");

			if (stTitle == null)
				throw new ArgumentNullException("stTitle");
            
			StringBuilder sbMsg = new StringBuilder();
            // The title is used as a format string, so braces in it must be balanced or
            // AppendFormat throws.
            sbMsg.AppendFormat(stTitle);
            sbMsg.Append(Environment.NewLine);
            sbMsg.Append(Environment.NewLine);

			for (int ii=0; ii<Math.Min(alMessages.Count, iMaxExplicitMessages); ii++)
			{
				sbMsg.Append("\x2022 ");
				sbMsg.Append(alMessages[ii]);
				sbMsg.Append(Environment.NewLine);
			}
			if (alMessages.Count > iMaxExplicitMessages)
			{
				sbMsg.Append("<...>");
				sbMsg.Append(Environment.NewLine);
			}
			sbMsg.Append(Environment.NewLine);

			return sbMsg.ToString();
		}

        /// <summary>
        /// Check the TextIDs in a visualization.
        /// </summary>
        /// <param name="textList">The TextList for validation.</param>
        /// <param name="metaObject">The text list object whose application is checked.</param>
        public static void CheckTextIdsInVisualizations(ITextListObject textList, IMetaObject metaObject)
        {
            // Scans every object in the project. It compares visualisation user group names and
            // element texts with the default text of the matching text list row, then writes the
            // mismatches to a file or reports success.
            ResourceManager rm = new ResourceManager(typeof(Strings));
            
            /* check all visu objects (visu manager, visualization) and property lists */
            
            Guid[] asObjects = APEnvironment.ObjectMgr.GetAllObjects(metaObject.ProjectHandle);
            ArrayList alProblems = new ArrayList();

            const string TEXT_MEMBER = "m_StaticTexts.pstText";
            const string TEXTID_MEMBER = "_pstTextId";
            const string TOOLTIP_MEMBER = "m_StaticTexts.pstToolTip";
            const string TOOLTIPID_MEMBER = "_pstTooltipId";

            string stOutputTextFormat = rm.GetString("TextListInvalidTextIdsText");
            string stOutputTooltipFormat = rm.GetString("TextListInvalidTextIdsTooltip");
            string visuUserMgmtText = rm.GetString("TextListInvalidVisuUserMgmtGroupNames");

            // The text list's parent is taken as the application; only visualisations under it are
            // checked.
            Guid applicationGuid = metaObject.ParentObjectGuid;
            foreach (Guid guidObject in asObjects)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, guidObject);

                // visu management
                if (typeof(IVisualManagerObject).IsAssignableFrom(stub.ObjectType))
                {
                    IMetaObject metaObjVisuMgmt = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, stub.ObjectGuid);
                    IVisualManagerObject5 visuMgmt = metaObjVisuMgmt.Object as IVisualManagerObject5;
                    if (visuMgmt != null && visuMgmt.VisuUserMgmt != null)
                    {
                        IVisuMgmtCollection groups = visuMgmt.VisuUserMgmt.GetGroups();
                        foreach (IVisuGroup group in groups)
                        {
                            int textListIndex;
                            string harcodedText = group.GroupNameIndex;
                            // Group names whose ID is missing from the list are not reported; only
                            // names that differ from the list's default text are.
                            if (textList.ContainsText(harcodedText, 0, out textListIndex))
                            {
                                string stText = textList.GetTextListRowAt(textListIndex).Default;
                                if (false == stText.Equals(group.Name))
                                {
                                    string errorMessage = string.Format(visuUserMgmtText, harcodedText, group.Name);
                                    alProblems.Add(errorMessage);
                                }                           
                            }
                        }
                    }
                }
                
                // check only the visu if the visu is in the current application - so a visu-container-object as 
                // visu set 
                if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
                {
                    // With an empty application GUID, visualisations from every application are
                    // checked.
                    if (applicationGuid != Guid.Empty && stub.ParentObjectGuid != applicationGuid)
                        continue;
                    
                    // Any error while reading a visualisation is added to the report and the scan
                    // continues with the next object.
                    try
                    {
                        IMetaObject metaObjVisu = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, guidObject);
                        if (metaObjVisu != null)
                        {
                            try
                            {
                               IVisualElemList2 visuList = (IVisualElemList2) ((IVisualObject)metaObjVisu.Object).VisualElemList;

                               IFlatVisualElementList flatLst = APEnvironment.CreateFlatVisualElementWrapper();
                               flatLst.Initialize(visuList);

                               // Each element is checked for its text and its tooltip, then for
                               // any additional localisable text paths. Additional texts use the
                               // text message format.
                               foreach (IVisualElem visuElem in flatLst)
                               {
                                   CheckTextIdInVisualElem(textList, visuElem, TEXT_MEMBER, TEXTID_MEMBER, stOutputTextFormat, metaObjVisu.Name, alProblems);
                                   CheckTextIdInVisualElem(textList, visuElem, TOOLTIP_MEMBER, TOOLTIPID_MEMBER, stOutputTooltipFormat, metaObjVisu.Name, alProblems);
                                   //# 2008-08-11 CR 13072 additional localizable texts
                                   IVisualElem13 visuWithAdditionalLocTexts = visuElem as IVisualElem13;
                                   if(visuWithAdditionalLocTexts != null)
                                   {
                                       ICollection<ILocalizableTextPaths> localizableTexts = visuWithAdditionalLocTexts.AdditionalLocalizableTexts;
                                       if(localizableTexts != null)
                                       {
                                            foreach(ILocalizableTextPaths locText in localizableTexts)
                                            {
                                               CheckTextIdInVisualElem(textList, visuElem, locText.TextPath, locText.TextIDPath, 
                                                                       stOutputTextFormat, metaObjVisu.Name, alProblems);
                                            }
                                       }
                                   }
                               }
                            }
                            catch (Exception ex)
                            {
                               alProblems.Add(ex.Message);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        alProblems.Add(ex.Message);
                    }
                }
            }

            // The report is written only if the user picks a file; cancelling discards the
            // problems.
            if (alProblems.Count > 0)
            {
                SaveFileDialog saveFileDlg = new SaveFileDialog();
                saveFileDlg.Filter = "Textdateien (*.txt)|*.txt";
                if (saveFileDlg.ShowDialog() == DialogResult.OK)
                {
                    if( false == saveFileDlg.FileName.Equals(""))
                    {
                        AuthFileStream fileStreamText = new AuthFileStream(saveFileDlg.FileName, FileMode.Create, FileAccess.Write);
                        // Encoding.Default is the system ANSI code page, so characters outside it
                        // are lost in the report.
                        StreamWriter sw = new StreamWriter(fileStreamText, Encoding.Default);
                        foreach (string item in alProblems)
                            sw.WriteLine(item);
                        sw.Flush();

                        fileStreamText.Flush();
                        sw.Close();
                        fileStreamText.Close();
                    }
                }
            }
            else
            {
                string stMsg = Strings.CheckTextIdOK;
                APEnvironment.MessageService.Information(stMsg, "TextList_CheckTextIds_Failed");
            }
        }

        /// <summary>
        /// Check the text and textId in a visualization element.
        /// </summary>
        /// <param name="textList">The TextList for validation.</param>
        /// <param name="elem">The visualization element to check.</param>
        /// <param name="alProblems">The list to store the problems found.</param>
        /// <param name="stTextMember">The name of the text value.</param>
        /// <param name="stTextIdMember">The name of the textID value.</param>
        /// <param name="stOutputFormat">The formated string for the output.</param>
        /// <param name="stObjectName">The parent object name.</param>
        private static void CheckTextIdInVisualElem(ITextListObject textList, IVisualElem elem, string stTextMember, string stTextIdMember, string stOutputFormat, string stObjectName, ArrayList alProblems)
        {
            // Only elements that have the text member are compared. An element without the ID
            // member is skipped, but its sub-elements are still checked.
            IVisualElemMember elMember = elem.GetVisualElemMember(stTextMember);
            if (elMember != null)
            {
                IVisualElemMember elIDMember = elem.GetVisualElemMember(stTextIdMember);
                string stTextID = string.Empty;
                // The member values are cast directly to string, so a non-string value throws
                // InvalidCastException; the caller records it as a problem.
                string stText = (string)elMember.Value;
                if (elIDMember != null)
                {
                    stTextID = (string)elIDMember.Value;
                    int textListIndex;

                    // check
                    if (textList.ContainsText(stTextID, 0, out textListIndex) && false == textList.GetTextListRowAt(textListIndex).Default.Equals(stText))
                    {
                        // write into the list
                        string stErrorMessage = string.Format(stOutputFormat, stTextID, stText, stObjectName, elem.InstanceName);
                        alProblems.Add(stErrorMessage);
                    }
                }
            }

            // check subblock
            if (elem is IVisualElem8)
            {
                // Recurses into sub-elements with the same member paths, so nested elements are
                // reported under the same object name.
                IVisualElemList lstSubItems = ((IVisualElem8)elem).GetSubElements();
                if (lstSubItems != null && lstSubItems.Count > 0)
                {
                    foreach (IVisualElem subElem in lstSubItems)
                    {
                        // check subblock
                        CheckTextIdInVisualElem(textList, subElem, stTextMember, stTextIdMember, stOutputFormat, stObjectName, alProblems);
                    }
                }
            }
        }

	}
}
