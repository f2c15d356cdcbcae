/*
 * Reads and writes delimited text-list files for the project's text lists. ImportExportFromFile
 * opens the files and collects every text list and text-list container of the primary project into
 * a map keyed by name, along with the union of their languages. It then reads the import file row
 * by row: rows with quoted fields are split with SplitIntelligent, rows broken across lines are
 * joined again, and each row is merged into the matching list, appended to it, or used to create a
 * new list. On import the collected objects are stored back with SetObject; in both export modes
 * the lists are dumped to the export file instead. ImportReplacementFile reads a separate
 * three-column format that renames or removes default texts in the global text list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Stateless helper: every member is static, and all working state lives in the locals of the
	/// two entry points.
	/// </summary>
	internal static class ImportExportDialogHelper
	{
		/// <summary>
		/// Column positions in a text-list row and header: list name, ID, default text, then one
		/// column per language from index 3 on. For enumeration lists the ID and default columns
		/// are swapped after splitting.
		/// </summary>
		public const int COLUMNINDEX_TEXTLISTNAME = 0;
		public const int COLUMNINDEX_ID = 1;
		public const int COLUMNINDEX_DEFAULT = 2;
		public const int COLUMNINDEX_LANGUAGES_START = 3;
		
		/// <summary>
		/// Column positions of the three-column replacement file read by ImportReplacementFile: old
		/// default text, new default text, command.
		/// </summary>
		public const int COLUMNINDEX_DEFAULT_OLD = 0;
		public const int COLUMNINDEX_DEFAULT_NEW = 1;
		public const int COLUMNINDEX_REPLACEMENT_COMMAND = 2;
		
		/// <summary>
		/// Commands are compared with ordinal, case-sensitive Equals, so only a third column equal
		/// to REPLACE is applied; any other value leaves the row without effect.
		/// </summary>
		public const string REPLACEMENT_COMMAND_REPLACE = "REPLACE";
		public const string REPLACEMENT_COMMAND_REPLACE_AND_REMOVE = "REPLACE_AND_REMOVE";
		
		/// <summary>
		/// Entry point for all four ImportExportTypes. nProjectHandle is used for messages and,
		/// with objectGuid, to find the source object whose parent receives newly created lists.
		/// </summary>
		internal static void ImportExportFromFile(string stImportFileName, string stExportFileName, ImportExportTypes type, int nProjectHandle, Guid objectGuid)
		{
			// Replacement Handling
			if (type == ImportExportTypes.ImportReplacementFile)
			{
				// Replacement files use their own format and never touch the import and export
				// state below.
				ImportReplacementFile(stImportFileName);
				return;
			}
			
			// Candidate numeric ID for global-list rows that come without an ID; it carries over
			// from row to row within one run.
			int nTextId = 0;
			Hashtable htGlobalTextListIds = null;	// IDs that already exist in the global text list
			
			Dictionary<string, IMetaObject> objects = new Dictionary<string, IMetaObject>();  // import target list
			AuthFileStream fsImportFile = null;	// stream to import file
			StreamReader srImportFile = null;		// text reader for the import file
			AuthFileStream fsExportFile = null;	// stream to export file
			StreamWriter srExportFile = null;		// text writer for the export file
			List<string> stExportLanguages = new List<string>();

			// Despite its name, this flag is true for both export modes. It selects read-only
			// object access, marks existing rows as changed, and makes the finally block dump to
			// the export file instead of storing objects.
			bool bOnlyDifferences = ((type == ImportExportTypes.Export) || (type == ImportExportTypes.ExportOnlyDifferences));
			// Every exit path, including the early returns inside the try block, reaches
			// progressCallback.Finish in the finally block.
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			string stLengthyOperation = String.Empty;
			string stProgressFile = String.Empty;
			long lProgressMax = 0;
			int count = 0;
			
			// Earlier messages of the text-list category are cleared, so only this run's warnings
			// and errors remain.
			APEnvironment.MessageStorage.ClearMessages(new TextListMessageCategory());
			
			progressCallback.Abortable = false;
			
			try
			{
				char[] sep = { '\t' };		// separators used to split the text
				string stText;			// line from te import file
				string[] stTextComponents;	// splitted line
				List<string> stLanguagesInImportFile;	// language ids that are included in the import file
				
				// The import file is opened for an import, or for ExportOnlyDifferences when a
				// name is given. A plain Export never reads a file, even if a name is passed.
				if (!bOnlyDifferences || (!string.IsNullOrEmpty(stImportFileName) && (type != ImportExportTypes.Export)))
				{
					try
					{
						FileInfo fiFileInfo = new FileInfo(stImportFileName);
						stLengthyOperation = Strings.ImportingTextList;
						stProgressFile = stImportFileName;
						lProgressMax = fiFileInfo.Length;
	            		// The file is read with Encoding.Default, while the export is written as
	            		// UTF-16 (Encoding.Unicode).
	            		fsImportFile = new AuthFileStream(stImportFileName,
						                                   FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						if (fsImportFile != null)
							srImportFile = new StreamReader(fsImportFile, Encoding.Default);
					}
					catch (Exception)
					{
						string stMessage = string.Format(Strings.ImportFileNotAvailable, stImportFileName);
						APEnvironment.MessageService.Error(stMessage, "ImportExportDialog_FromFile_Exception");
						// Returning here still runs the finally block, which stores nothing from
						// the still-empty object map and finishes the progress operation.
						return;
					}
				}
				
				if (bOnlyDifferences)
				{
					// Reading and overwriting the same file would destroy the input, so the two
					// names are compared case-insensitively before the export file is created.
					if ((srImportFile != null) && String.Equals(stImportFileName, stExportFileName, StringComparison.OrdinalIgnoreCase))
					{
						APEnvironment.MessageStorage.AddMessage(
							new TextListMessageCategory(),
							new TextListMessage(Strings.ExportFailedSameFile_Error,
						                    nProjectHandle, Guid.Empty, -1, Severity.Error));
						return;
					}
					try
					{
						stLengthyOperation = Strings.ExportingTextList;
						stProgressFile = stExportFileName;
						// The progress maximum becomes the size of an existing export file; for a
						// new file it keeps the import file's size, or 0.
						if (AuthFile.Exists(stExportFileName))
						{
							FileInfo fiFileInfo = new FileInfo(stExportFileName);
							lProgressMax = fiFileInfo.Length;
						}
						// FileMode.Create truncates an existing file, which is why the same-file
						// check must come first.
						fsExportFile = new AuthFileStream(stExportFileName, FileMode.Create);
						if (fsExportFile != null)
							srExportFile = new StreamWriter(fsExportFile, Encoding.Unicode);
					}
					catch (Exception)
					{
						if (srImportFile != null)
						{
							srImportFile.Close();
							fsImportFile.Close();
						}
						string stMessage = string.Format(Strings.ExportFileNotAvailable, stExportFileName);
						APEnvironment.MessageService.Error(stMessage, "ImportExportDialog_FromFile_Exception_Export");
						return;
					}
				}
				
				stLanguagesInImportFile = null;
				stText = String.Empty;
				stTextComponents = null;
				if (srImportFile != null)
				{
					stText = srImportFile.ReadLine();
					// What is the first column called? This is for compatibility with IEC 132-2. The language id's follow this compatibility pattern.
					if (string.IsNullOrEmpty(stText))
					{
						// An empty first line, or an empty file where ReadLine returns null,
						// aborts the run with a format error.
						APEnvironment.MessageStorage.AddMessage(
							new TextListMessageCategory(),
							new TextListMessage(Strings.ExportOnlyTextDifferencesFailedWrongFormat_Error,
						                    nProjectHandle, Guid.Empty, -1, Severity.Error));
						return;
					}
					
					stTextComponents = stText.Split(sep);
					// When tab splitting yields a single column, the character right after the
					// eight letters of TextList becomes the separator for the header and every
					// later row. For example, a header of TextList;Id;Default;en switches sep to
					// ';'.
					if (stTextComponents.Length < 2 && stText.StartsWith("TextList"))
					{
						char cSeparator = stText[8];
						sep[0] = cSeparator;
						stTextComponents = stText.Split(sep);
					}
					stLanguagesInImportFile = new List<string>();
					// Only columns from COLUMNINDEX_LANGUAGES_START on name languages, so a header
					// with three or fewer columns gives an empty list.
					for (int i = 0; i < stTextComponents.Length - COLUMNINDEX_LANGUAGES_START; i++)
					{
						if (!string.IsNullOrEmpty(stTextComponents[i + COLUMNINDEX_LANGUAGES_START]))
						{
							if (stLanguagesInImportFile.Contains(stTextComponents[i + COLUMNINDEX_LANGUAGES_START]))
							{
								APEnvironment.MessageStorage.AddMessage(
									new TextListMessageCategory(),
									new TextListMessage(Strings.SkippingDuplicateLanguageName,
								                    nProjectHandle, Guid.Empty, -1, Severity.Warning));
							}
							stLanguagesInImportFile.Add(stTextComponents[i + COLUMNINDEX_LANGUAGES_START]);
						}
						else
						{
							APEnvironment.MessageStorage.AddMessage(
									new TextListMessageCategory(),
									new TextListMessage(Strings.SkippingEmptyLanguageName,
								                    nProjectHandle, Guid.Empty, -1, Severity.Warning));
							// Ignore empty languages, since it hase no value
						}
					}
					// The header's column count is the width a complete row is expected to reach;
					// a row that splits into fewer columns may continue on the next line.
					count = stTextComponents.Length;
				}
				

				// Lists are gathered from the primary project, not from nProjectHandle.
				int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				
				foreach (IMetaObjectStub textListStub in Utilities.GetAllTextListStubs(nPrimaryProjectHandle))
				{
					IMetaObject textListObject = null;
					// Export only reads objects; import takes them for modification so that
					// SetObject can store them at the end.
					if (bOnlyDifferences)
						textListObject = APEnvironment.ObjectMgr.GetObjectToRead(textListStub.ProjectHandle, textListStub.ObjectGuid);
					else
						textListObject = APEnvironment.ObjectMgr.GetObjectToModify(textListStub.ProjectHandle, textListStub.ObjectGuid);
					
					if (textListObject != null)
					{
						// Keyed by list name, so a later list with the same name replaces the
						// earlier entry.
						objects[textListObject.Name] = textListObject;
						TextListObject textList = (TextListObject)textListObject.Object;
						// In export mode every existing row is flagged Changed before the file's
						// rows are merged in.
						if (bOnlyDifferences)
						{
							for(int i = 0; i < textList.Count; i++)
							{
								((TextListRow)textList.GetTextListRowAt(i)).Changed = true;
							}
						}
						// stExportLanguages becomes the union of all lists' languages, in
						// first-seen order.
						foreach (string stLanguage in textList.Languages)
						{
							if (!stExportLanguages.Contains(stLanguage))
								stExportLanguages.Add(stLanguage);
						}
					}
				}
				
				foreach (IMetaObjectStub textListObjectContainerStub in Utilities.GetAllTextListObjectContainerStubs(nPrimaryProjectHandle))
				{
					IMetaObject textListObjectContainerObject = null;
					if (!bOnlyDifferences)
					{
						textListObjectContainerObject = APEnvironment.ObjectMgr.GetObjectToModify(textListObjectContainerStub.ProjectHandle, textListObjectContainerStub.ObjectGuid);
					}
					else
					{
						textListObjectContainerObject = APEnvironment.ObjectMgr.GetObjectToRead(textListObjectContainerStub.ProjectHandle, textListObjectContainerStub.ObjectGuid);
					}
					if (textListObjectContainerObject != null)
					{
						ITextListObjectContainer textListObjectContainer = textListObjectContainerObject.Object as ITextListObjectContainer;
						if (textListObjectContainer != null)
						{
                            foreach (ITextListObjectImplementation textListObjectImplementation in textListObjectContainer.TextListObjectImplementations)
                            {
                                ITextListObject textListObject = textListObjectImplementation.TextListObject;
                                if (bOnlyDifferences)
                                {
                                    for (int i = 0; i < textListObject.Count; i++)
                                    {
                                        ((TextListRow)textListObject.GetTextListRowAt(i)).Changed = true;
                                    }
                                }
                                foreach (string stLanguage in textListObject.Languages)
                                {
                                    if (!stExportLanguages.Contains(stLanguage))
                                        stExportLanguages.Add(stLanguage);
                                }

                                // A container maps each contained list name to the container's own
                                // meta object; RetrieveTextListObject later picks the list by that
                                // name.
                                objects[textListObjectImplementation.TextListName] = textListObjectContainerObject;
                            }
						}
					}
				}
				
				
				if (stLanguagesInImportFile != null)
				{
					// Languages named in the import header but held by no list are appended after
					// the lists' own languages, so the export header and the added languages
					// include them.
					for (int i = 0; i < stTextComponents.Length - COLUMNINDEX_LANGUAGES_START; i++)
					{
						if (!string.IsNullOrEmpty(stTextComponents[i + COLUMNINDEX_LANGUAGES_START]) && !stExportLanguages.Contains(stTextComponents[i + COLUMNINDEX_LANGUAGES_START]))
							stExportLanguages.Add(stTextComponents[i + COLUMNINDEX_LANGUAGES_START]);
					}
				}

				if (!bOnlyDifferences)
				{
					// We have to add the languages to existing text list objects that should contain them
					foreach (KeyValuePair<string, IMetaObject> kvp in objects)
					{
						TextListObject textList = kvp.Value.RetrieveTextListObject(kvp.Key);
						if (textList != null)
							Utilities.AddNewLanguages(textList, stExportLanguages);
					}
				}	
					
				// Iterate through all comma seperated lines and create text list objects according to the information
				if (srImportFile != null)
				{
					// Progress is reported only on import, and it advances by each line's length.
					if (!bOnlyDifferences)
						progressCallback.NextTask(stLengthyOperation, (int)(lProgressMax / 2), String.Empty);
					// The header line was already consumed, so this reads the first data row. The
					// loop ends at end of file or at the first blank line.
					stText = srImportFile.ReadLine();
					bool bWrongImportDestination = false;
					IMetaObjectStub metaObjectStubSource = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					while (!String.IsNullOrEmpty(stText))
					{
						// After comma seperation the columns always have the following indices
						// 0 = TextListName, 1 = Text ID, 2 = Default Text, 3..n for the languages
						if (!bOnlyDifferences)
							progressCallback.TaskProgress(stProgressFile, stText.Length);

						stTextComponents = null;
						// if the strings contains " try advanced split
						if (stText.Contains("\""))
						{
							// SplitIntelligent keeps a separator inside a quoted field from
							// splitting that field.
							stTextComponents = SplitIntelligent(stText, sep[0]);
						}
						else
						{
							stTextComponents = stText.Split(sep);
						}
						// check for empty lines between the start and the end of a masked String
						bool eof = false;
						// A row that has fewer columns than the header and whose last column opens
						// a quote without closing it continues on the next line. Lines are joined
						// with the marker $R$N and split again until the quote balances, the width
						// is reached, or the stream ends.
						while (stTextComponents.Length < count && HasUnbalancedQuotationMarks(stTextComponents) && !eof)
						{
							string stAdd = srImportFile.ReadLine();
							eof = srImportFile.EndOfStream;
							stText += "$R$N" + stAdd;
							if (stText.Contains("\""))
							{
								stTextComponents = SplitIntelligent(stText, sep[0]);
							}
							else
							{
								stTextComponents = stText.Split(sep);
							}
						}
						// Determine the text list name
						string stTextListName = stTextComponents[COLUMNINDEX_TEXTLISTNAME];
						if (!objects.ContainsKey(stTextListName))
						{
							// A list name that does not exist yet can only be created next to the
							// source object. With no source object, or on export, the row is skipped.
							if (metaObjectStubSource == null || bOnlyDifferences)
							{
								stText = srImportFile.ReadLine();
								continue;
							}
							// The new list is added under the source object's parent in the
							// primary project and gets every collected language. It is then
							// registered in objects, so later rows with the same name reuse it.
							ITextListObject newTextList = new TextListObject();
							Guid guidNew = APEnvironment.ObjectMgr.AddObject(nPrimaryProjectHandle, metaObjectStubSource.ParentObjectGuid, Guid.NewGuid(), newTextList, stTextListName, -1);
							IMetaObject newTextListMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nPrimaryProjectHandle, guidNew);
							Utilities.AddNewLanguages((TextListObject)newTextListMetaObject.Object, stExportLanguages);
							objects.Add(stTextListName, newTextListMetaObject);
							
							APEnvironment.MessageStorage.AddMessage(
								new TextListMessageCategory(),
								new TextListMessage(Strings.NewTextListCreated + "'" + stTextListName + "'",
							                    nPrimaryProjectHandle, guidNew, -1, Severity.Information));
						}
						IMetaObject textListMetaObject = objects[stTextListName];
						TextListObject textListObject = textListMetaObject.RetrieveTextListObject(stTextListName);

						// Reported once per run: the first row whose list name differs from the
						// source object's name produces the message, and the flag suppresses
						// repeats.
						if ((metaObjectStubSource != null) && !metaObjectStubSource.Name.Equals(stTextListName) && !bWrongImportDestination)
						{
							APEnvironment.MessageStorage.AddMessage(
								new TextListMessageCategory(),
								new TextListMessage(Strings.ImportedToDifferentTextList + "'" + stTextListName + "'",
							                    nPrimaryProjectHandle, textListMetaObject.ObjectGuid, -1, Severity.Information));
							bWrongImportDestination = true;
						}
						
						bool bIsGlobalTextList = (textListObject is IGlobalTextListObject);
						bool bIsEnumerationIdentifier = (textListMetaObject.Object is ITextListEnumerationObject);

						// the ids for the enum defines have to be moved from stTextComponents[2] to stTextComponents[1]
						if (bIsEnumerationIdentifier)
						{
							ExtensionMethods.SwapElements(stTextComponents, COLUMNINDEX_ID, COLUMNINDEX_DEFAULT);
						}

						// We need to know the ID's that appear in the GlobalTextList so that
						// we can generate unique ID's
						if (bIsGlobalTextList && (htGlobalTextListIds == null))
						{
							// Built once, from the first global list met; later rows reuse the
							// same set.
							htGlobalTextListIds = new Hashtable();
							for (int i = 0; i < textListObject.Count; i++)
							{
								htGlobalTextListIds.Add(textListObject.GetTextListRowAt(i).ID, null);
							}
						}
						
						// Check for masked Strings
						UnmaskTextStrings(stTextComponents, textListObject, sep, COLUMNINDEX_ID);

						// The row is filled from columns that were unmasked from the ID column
						// onward; stID is the fallback ID for a global-list row that has none.
						TextListRow row = new TextListRow();
						string stID = "";
						// Determine the text id
						if (bIsGlobalTextList)
						{
							// Example: with existing IDs "0", "1" and "2" and nTextId at 0, the
							// decrement is skipped and the loop climbs to 3, giving "3".
							if (nTextId > 0)
								nTextId--;
							while (htGlobalTextListIds.ContainsKey("" + nTextId))
								nTextId++;
							stID = "" + nTextId;
						}
						else
						{
							stID = textListObject.GetUniqueIDString();
						}
						// The file's ID wins; only a global-list row with an empty ID gets the
						// generated one.
						row.ID = stTextComponents[COLUMNINDEX_ID];
						if (string.IsNullOrEmpty(row.ID))
						{
							if (textListObject is IGlobalTextListObject)
								row.ID = stID;
						}
						row.Default = stTextComponents[COLUMNINDEX_DEFAULT];

						Utilities.AddLanguageTexts(row, stTextComponents, stLanguagesInImportFile, textListObject.Languages, COLUMNINDEX_LANGUAGES_START);
						
						string stSearchText;
						int nSearchColumnIndex;
						// Global lists are matched by default text and all other lists by ID; see
						// GetSearchTextAndColumn.
						GetSearchTextAndColumn(stTextComponents, bIsGlobalTextList, out stSearchText, out nSearchColumnIndex);
						
						// Find the corresponding text
						int nIndex;
						// A blank search text never matches, so that row is treated as new. When a
						// match is found, the argument order of MergeTextListRows is swapped
						// between export and import; the last argument is true only for lists that
						// are neither global nor enumeration lists.
						if (!String.IsNullOrWhiteSpace(stSearchText) && textListObject.ContainsText(stSearchText, nSearchColumnIndex, out nIndex))
						{
							// The text existed -> replace it
							if (bOnlyDifferences)
								Utilities.MergeTextListRows((TextListRow)textListObject.GetTextListRowAt(nIndex), row, !(bIsGlobalTextList || bIsEnumerationIdentifier));
							else
								Utilities.MergeTextListRows(row, ((TextListRow)textListObject.GetTextListRowAt(nIndex)), !(bIsGlobalTextList || bIsEnumerationIdentifier));
						}
						else
						{
							// The text didn't exist -> insert this text
							if (!bIsGlobalTextList && !bIsEnumerationIdentifier)
							{
								// Ordinary lists get the row at position Count-1 when they are not
								// empty, otherwise at 0. Global and enumeration lists never
								// receive new rows here.
								int nCount = textListObject.Count;
								if (0<nCount)
								{
									textListObject.InsertRow(row, nCount-1);
								}
								else
								{
									textListObject.InsertRow(row, nCount);
								}
							}
							else if (!bOnlyDifferences && ExcelUtilities.IsMasked(stSearchText) || stSearchText.Contains(" "))
							{
								stSearchText = ExcelUtilities.UnMaskIfNecessary(stSearchText);
								if (textListObject.ContainsText(stSearchText, nSearchColumnIndex, out nIndex, 0, true))
								{
									Utilities.MergeTextListRows(row, ((TextListRow)textListObject.GetTextListRowAt(nIndex)), !(bIsGlobalTextList || bIsEnumerationIdentifier));
								}
							}
						}
						
						// Each pass through the loop body must read the next line, as the skip for
						// unknown list names also does; otherwise the loop would never end.
						stText = srImportFile.ReadLine();
					}
				}
			}
			finally
			{
				// Close StreamReader
				if (srImportFile != null)
				{
					// The finally block runs on every exit: it closes the import streams, then
					// either writes the export or stores the objects, and finally ends the
					// progress operation.
					srImportFile.Close();
				}
				// Close AuthFileStream
				if (fsImportFile != null)
				{
					fsImportFile.Close();
				}
				
				// In export mode with an open writer, every collected list is dumped. Otherwise,
				// which includes every import, each collected object is passed to SetObject.
				if (bOnlyDifferences && srExportFile != null)
				{
					// Export the text lists
					progressCallback.NextTask(stLengthyOperation, objects.Values.Count, String.Empty);
					string stResult = string.Empty;
					
					// The header always uses tabs, whatever separator the import file used.
					// Example: languages de and en give TextList\tId\tDefault\tde\ten followed by
					// CRLF; with no languages the line ends after Default.
					if (stExportLanguages.Count == 0)
					{
						stResult = "TextList\tId\tDefault\r\n";
					}
					else
					{
						stResult = "TextList\tId\tDefault\t";
					}
					srExportFile.Write(stResult);
					for (int i = 0; i < stExportLanguages.Count; i++)
					{
						string fr = stExportLanguages[i];
						// Empty language names are skipped except in the last position, which
						// always writes the line end.
						if (i == stExportLanguages.Count - 1)
							stResult = string.Format("{0}\r\n", fr);
						else if (fr.Equals(string.Empty))
							continue;
						else
							stResult = string.Format(string.Format("{0}\t", fr));
						
						srExportFile.Write(stResult);
					}
					
					foreach(KeyValuePair<string, IMetaObject> kvp in objects)
					{
						progressCallback.TaskProgress(stProgressFile, -1);
						TextListObject textList = kvp.Value.RetrieveTextListObject(kvp.Key);
						if (textList != null)
						{
						
							// An enumeration list is dumped through its compatible copy when that
							// copy is a TextListObject; otherwise it is dumped as it is.
							TextListEnumerationTextListObject tlo = textList as TextListEnumerationTextListObject;
							if (tlo != null)
							{
								TextListObject compatibleCopy = tlo.GenerateCompatibleCopy() as TextListObject;
								if (compatibleCopy != null)
									textList = compatibleCopy;
							}
							
							// Dump writes with tab separators. Its fourth argument is true only
							// for ExportOnlyDifferences.
							textList.Dump(srExportFile, stExportLanguages, true, type == ImportExportTypes.ExportOnlyDifferences, '\t', true);
						}
					}
					// The writer is flushed before the underlying stream, so buffered text reaches
					// the file before both are closed.
					srExportFile.Flush();
					fsExportFile.Flush();
					srExportFile.Close();
					fsExportFile.Close();
				}
				else
				{
					foreach (IMetaObject metaObject in objects.Values)
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);			
				}
				
				progressCallback.Finish();
			}
		}
		
		/// <summary>
		/// Global lists are searched by the file's default text in list column COLUMNINDEX_ID (1);
		/// all other lists by the file's ID in list column 0. The returned index is a column of the
		/// list, not of the file row.
		/// </summary>
		private static void GetSearchTextAndColumn(string[] stTextComponents, bool bGlobalTextList, out string stSearchText, out int nColumnIndex)
		{
			// Find the corresponding text
			if (bGlobalTextList)
			{
				stSearchText = stTextComponents[COLUMNINDEX_DEFAULT];
				nColumnIndex = COLUMNINDEX_ID;
			}
			else
			{
				stSearchText = stTextComponents[COLUMNINDEX_ID];
				nColumnIndex = 0;
			}
		}
		
		/// <summary>
		/// Returns true when the last component opens a quoted field (an odd number of leading
		/// quotes) without closing it (an even number of trailing quotes). Example: "abc gives
		/// true; "abc" and ""abc give false.
		/// </summary>
		private static bool HasUnbalancedQuotationMarks(string[] strings)
		{
			if( StartsWithIntelligent(strings[strings.Length - 1], "\"") && !EndsWithIntelligent(strings[strings.Length - 1], "\""))
				return true;

			return false;
		}
		
		/// <summary>
		/// Unmasks each component from nStartIndex on, then rebuilds the components token by token.
		/// C# evaluates the array index before the call, so each token is stored where it started
		/// while GetNextToken advances currentPosition. The loop ends only because that call moves
		/// the position forward.
		/// </summary>
		private static void UnmaskTextStrings(string[] stTextComponents, TextListObject textList, char[] sep, int nStartIndex)
		{
			Debug.Assert(stTextComponents != null);
			Debug.Assert(textList != null);
			Debug.Assert(sep != null);
			
			for (int i = nStartIndex; i < stTextComponents.Length; i++)
			{
				stTextComponents[i] = ExcelUtilities.UnMaskIfNecessary(stTextComponents[i]);
			}
			
			int currentPosition = nStartIndex;
			while(currentPosition < stTextComponents.Length)
			{
				stTextComponents[currentPosition] = textList.GetNextToken(stTextComponents, ref currentPosition, true, sep[0]);
			}
		}
		
		/// <summary>
		/// Applies a three-column replacement file (old text, new text, command) to the primary
		/// project's global text list. It returns silently on an empty file name, when
		/// GetNoPoolObjectsProjectSpecific returns true, or when the project has no global text
		/// list.
		/// </summary>
		private static void ImportReplacementFile(string stImportFileName)
		{
			if (string.IsNullOrEmpty(stImportFileName))
				return;
			
			if (Utilities.GetNoPoolObjectsProjectSpecific(0, false))
				return;
			
			AuthFileStream fsImportFile = null;	// stream to import file
			StreamReader srImportFile = null;		// text reader for the import file
			try
			{
				char[] sep = { '\t' };		// separators used to split the text
				string stText;			// line from te import file
				string[] stTextComponents;	// splitted line
				
				try
				{
            		fsImportFile = new AuthFileStream(stImportFileName,
					                                   FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					if (fsImportFile != null)
						srImportFile = new StreamReader(fsImportFile, Encoding.Default);
				}
				catch (Exception)
				{
					string stMessage = string.Format(Strings.ImportFileNotAvailable, stImportFileName);
					APEnvironment.MessageService.Error(stMessage, "ImportExport_ReplacementFile");
					return;
				}
				if (srImportFile == null)
					return;
					
				// An empty file makes ReadLine return null, which is treated as an empty header.
				stText = srImportFile.ReadLine() ?? String.Empty;
				stTextComponents = stText.Split(sep);
				// As with the text-list header, a single-column header starting with defaultalt or
				// defaultold (in any case) takes the character after those ten letters as its
				// separator. For example, DefaultOld;DefaultNew;Command switches sep to ';'.
				if (stTextComponents.Length < 2 && (stText.ToLowerInvariant().StartsWith("defaultalt") || stText.ToLowerInvariant().StartsWith("defaultold")))
				{
					char cSeparator = stText[10];
					sep[0] = cSeparator;
					stTextComponents = stText.Split(sep);
				}
				// Any header that does not have exactly three columns rejects the file.
				if (stTextComponents.Length != 3)
				{
					string stMessage = string.Format(Strings.ImportFileNotReplacementFile, stImportFileName);
					APEnvironment.MessageService.Error(stMessage, "ImportExport_ReplacementFile_Header");
					return;
				}
				
				int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				
				// Try to read the global text list
				IMetaObjectStub globalTextList = Utilities.GetGlobalTextList(nPrimaryProjectHandle);
				
				if (globalTextList != null)
				{
					IMetaObject globalTextListObject = null;
					try
					{
						// The list is taken for modification. The finally block stores it with
						// SetObject even when an exception ends reading early.
						globalTextListObject = APEnvironment.ObjectMgr.GetObjectToModify(globalTextList.ProjectHandle, globalTextList.ObjectGuid);
						if (globalTextListObject == null)
							return;
						GlobalTextListObject gtl = (GlobalTextListObject)globalTextListObject.Object;
						
						stText = srImportFile.ReadLine();
						
						// Reading stops at end of file or at the first blank line; rows that don't
						// have exactly three columns are skipped.
						while (!String.IsNullOrEmpty(stText))
						{
							stTextComponents = stText.Split(sep);
							if (stTextComponents.Length != 3)
							{
								stText = srImportFile.ReadLine();
								continue;
							}
							
							// All three columns are unmasked starting at 0, unlike text-list rows,
							// which start at the ID column.
							UnmaskTextStrings(stTextComponents, gtl, sep, 0);
							
							string stOldText = stTextComponents[COLUMNINDEX_DEFAULT_OLD];
							string stNewText = stTextComponents[COLUMNINDEX_DEFAULT_NEW];
							
							if (stTextComponents[COLUMNINDEX_REPLACEMENT_COMMAND].Equals(REPLACEMENT_COMMAND_REPLACE))
							{
								int nIndex = 0;
								if (gtl.ContainsText(stOldText, TextListObject.COLUMNINDEX_DEFAULT, out nIndex))
								{
									// Search if you can find the new text
									int nExistingIndex = 0;
									// If the new text already exists, the old row is removed
									// rather than leaving two rows with the same default text;
									// otherwise the old row is renamed in place. In both cases
									// visualizations are updated from the old text to the new.
									if (gtl.ContainsText(stNewText, TextListObject.COLUMNINDEX_DEFAULT, out nExistingIndex))
									{
										gtl.RemoveRow(nIndex);
									}
									else
									{
										// Simply replace the text
										gtl.GetTextListRowAt(nIndex).Default = stNewText;
									}
									
									Utilities.UpdateVisualizations(nPrimaryProjectHandle, (ITextListObject)globalTextListObject.Object, true, true, stOldText, stNewText);
								}
							}
							
							stText = srImportFile.ReadLine();
						}
					}
					finally
					{
						if (globalTextListObject != null)
						{
							APEnvironment.ObjectMgr.SetObject(globalTextListObject, true, null);
						}
					}
				}
			}
			finally
			{
				// Close StreamReader
				if (srImportFile != null)
				{
					srImportFile.Close();
				}
				// Close AuthFileStream
				if (fsImportFile != null)
				{
					fsImportFile.Close();
				}
			}
		}
		
		/// <summary>
		/// Splits on sep but keeps quoted fields together. A piece with an odd count of leading
		/// quotes opens a field; later pieces are appended to it until one ends with an odd count
		/// of trailing quotes. For the line A&lt;tab&gt;"x&lt;tab&gt;y"&lt;tab&gt;B the result is
		/// A, "x$Ty", B.
		/// </summary>
		private static string[] SplitIntelligent(string stText, char sep)
		{
			List<string> result = new List<string>();
			
			int index = 0;
			int lastPos = 0;
			
			bool bWasStringStart = false;
			
			// The loop runs only while a separator is found past position 0. A separator at the
			// very start of the line ends it at once, and the remaining text is handled as the
			// last piece.
			while((index = stText.IndexOf(sep, lastPos)) > 0)
			{
				string substring = stText.Substring(lastPos, index - lastPos);
				lastPos = index + 1;
				
				if( bWasStringStart )
				{
					if(substring.Length == 0)
						// wenn substring leer ist, geht das nach dem unmasken verloren ! -> als Maske einfügen
						result[result.Count-1] = result[result.Count - 1] + "$T";
					else
						result[result.Count-1] = result[result.Count - 1] + substring;
					
					if( EndsWithIntelligent(substring, "\"") )
						bWasStringStart = false;
				}
				else if(!StartsWithIntelligent(substring, "\""))
				{
					result.Add(substring);
				}
				else
				{
					bWasStringStart = true;
					if (EndsWithIntelligent(substring, "\""))
					{
						bWasStringStart = false;
						result.Add(substring);
					}
					else
						result.Add(substring + "$T");
				}
			}
			
			// Text after the last separator is appended to an open quoted field or added as its
			// own piece. Unlike string.Split, a line ending in a separator adds no empty last
			// piece.
			if( stText.Length > lastPos )
			{
				if( bWasStringStart )
					result[result.Count-1] = result[result.Count - 1] + stText.Substring(lastPos, stText.Length - lastPos );
				
				else
					result.Add(stText.Substring(lastPos, stText.Length -  lastPos));
			}
			
			return result.ToArray();
		}
		
		/// <summary>
		/// Counts consecutive leading occurrences of st, moving one character at a time, and
		/// returns true for an odd count, so a doubled quote is read as an escaped one. Example:
		/// "abc gives 1 and true; ""abc gives 2 and false.
		/// </summary>
		private static bool StartsWithIntelligent(string stText, string st)
		{
			// return true if st is later unmasked
			int count = 0;
			int index = 0;
			
			// The substring is taken before the length check. At index equal to the length it is
			// empty, so StartsWith fails and the loop stops.
			while (stText.Substring(index).StartsWith(st) && index < stText.Length)
			{
				index ++;
				count ++;
			}
			
			if (count % 2 != 0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Mirrors StartsWithIntelligent for trailing occurrences: abc" gives true and abc"" gives
		/// false. A lone quote counts as both an opening and a closing one.
		/// </summary>
		private static bool EndsWithIntelligent(string stText, string st)
		{
			// return true if st is later unmasked
			int count = 0;
			int index = 0;

			while (stText.Substring(0, stText.Length - index).EndsWith(st) && index < stText.Length)
			{
				index ++;
				count ++;
			}
			
			if (count % 2 != 0)
				return true;
			else
				return false;
		}
	}
		
	internal delegate void AssignmentDelegate(ITextListObject rmo, object value);
	
	/// <summary>
	/// Import and ImportReplacementFile change the project. Export and ExportOnlyDifferences both
	/// set the export flag in ImportExportFromFile, and of the two only ExportOnlyDifferences also
	/// reads an import file.
	/// </summary>
	public enum ImportExportTypes : uint
	{
		Import = 0,
		ImportReplacementFile,
		Export,
		ExportOnlyDifferences,
	};
	
	public enum TextListActionTypes : uint
	{
		AddTextListRowAction = 0,
		RemoveTextListRowAction,
		ChangeTestListRowAction,
		AddRemoveLanguageAction,
	}

	enum UpdateType
	{
		AddTextList,
		RemoveTextList,
		Rename
	}
}
