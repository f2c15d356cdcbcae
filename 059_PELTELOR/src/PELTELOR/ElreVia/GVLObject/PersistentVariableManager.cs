/*
 * Keeps a stored list of persistent variable descriptions for each persistent global variable list
 * object, and reconciles that list with the object's current declarations. A single instance,
 * created by the static constructor, subscribes to project, object-manager and language-model
 * events. Switching the primary project loads the table from a project auxiliary entry, saving the
 * project writes it back, and structure changes drop entries for objects that no longer exist.
 * Before compile and on clean-all, UpdatePersistentVarlist matches stored entries against declared
 * variables by name, type CRC and size: matches are kept, vanished variables become Dummy__
 * entries and new variables are appended. After location, compiled sizes and gaps between variable
 * offsets are written into the object's persistent entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    
    /// <summary>
    /// Event-driven owner of the persistent variable table; other code reaches the instance through
    /// Singleton, and the constructor is internal.
    /// </summary>
    public class PersistentVariableManager
    {
        /// <summary>
        /// Single shared instance, created once in the static constructor and returned by
        /// Singleton.
        /// </summary>
        static PersistentVariableManager s_singleton;
        /// <summary>
        /// Table serialized to and from the project auxiliary entry; ReadAuxiliaryEntry replaces
        /// this field with the loaded instance, so a reference kept elsewhere can go stale.
        /// </summary>
        PersistentVariableTable _persvartable;

		static PersistentVariableManager()
		{
            // Creating the instance here runs the event subscriptions of the instance constructor
            // once, when the type is first used.
            s_singleton = new PersistentVariableManager();			
		}

		/// <summary>
		/// Handle of the project whose structure Changed event is subscribed, or -1 when none;
		/// OnProjectClosing compares against it to unsubscribe only for that project.
		/// </summary>
		int _savedHandle = -1;
		internal PersistentVariableManager()
		{
            // The table must exist before the attach calls, because AttachToEngine can call
            // OnPrimaryProjectSwitched at once, and that handler reads PersistentVariables.
            _persvartable = new PersistentVariableTable();
			AttachToObjectMgr();
			AttachToLMM();			
			AttachToEngine();
		}

		internal static PersistentVariableManager Singleton { get { return s_singleton; } }

        /// <summary>
        /// Dictionary from object GUID to that object's stored list; it is null while there is no
        /// primary project, so callers test it before use.
        /// </summary>
        public LDictionary<Guid, LList<PersVariable>> PersistentVariables 
        {
            get 
            {
                return _persvartable.PersistentVariables;
            }
        }

        /// <summary>
        /// Returns the dictionary's own list for the GUID, so editing it edits the stored data;
        /// with a null dictionary or no entry, a new empty list is returned and not stored.
        /// </summary>
        internal LList<PersVariable> GetPersistentVariablesByGuid(Guid guid)
        {
            if (PersistentVariables == null)
            {
                return new LList<PersVariable>();
            }
            if (PersistentVariables.ContainsKey(guid))
            {
                return PersistentVariables[guid];
            }
            else
            {
                return new LList<PersVariable>();
            }
        }

		/// <summary>
		/// Saving the project persists the table and closing it drops the structure subscription;
		/// the modification handler has no body.
		/// </summary>
		private void AttachToObjectMgr()
		{
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ProjectSaving += OnProjectSaving;
			APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
		}

		private void AttachToLMM()
		{
			// Before compile reconciles the list, after location records compiled sizes and gaps,
			// and clear-all may clean lists.
			APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
            APEnvironment.LanguageModelMgr.AfterLocation += OnAfterLocation;
            APEnvironment.LanguageModelMgr.BeforeClearAll += OnClearAll;
		}
		
		private void AttachToEngine()
		{
            // If a project is already primary when the singleton is created, the handler runs
            // directly with no old project, so the stored table loads without waiting for a
            // switch.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;						
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                OnPrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
            }
		}
				
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
            try
            {
				// Clearing the previous project's entries first means that, when the new project
				// has no stored entry, the old table object stays with an empty dictionary.
				if (PersistentVariables != null)
				{
					PersistentVariables.Clear();
				}
				if (newProject == null)
				{
					// A null dictionary marks the state with no primary project; every other
					// handler tests for null before using it.
					_persvartable.PersistentVariables = null;
				}
				else
				{
					// Subscribes to structure changes of the new project and remembers its handle,
					// so OnProjectClosing can unsubscribe for the same project.
					APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle).Changed += ProjectStructure_Changed;
					_savedHandle = newProject.Handle;
					ReadAuxiliaryEntry(newProject); // für das neue primaryProjekt
					// The loaded table can come with a null dictionary, or the one set to null
					// earlier can remain; a fresh dictionary makes sure later lookups find one.
					if (_persvartable.PersistentVariables == null)
					{
						_persvartable.PersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Removes stored lists for object GUIDs that no longer exist in the primary project, so
		/// deleted objects do not keep entries that would be saved.
		/// </summary>
		void ProjectStructure_Changed(object sender, PSChangedEventArgs e)
		{
			try
			{
				if (PersistentVariables != null)
				{
					int h = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					// GUIDs are gathered first and removed afterwards, so the dictionary is not
					// changed while its keys are being enumerated.
					LList<Guid> lstToDelete = new LList<Guid>();
					foreach (Guid guid in PersistentVariables.Keys)
					{
						if (APEnvironment.ObjectMgr.ExistsObject(h, guid) == false)
						{
							lstToDelete.Add(guid);
						}
					}
					foreach (Guid guid in lstToDelete)
					{
						PersistentVariables.Remove(guid);
					}
				}
			}
			catch
			{
			}
		}

		void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			try
			{
				// Only the project subscribed in OnPrimaryProjectSwitched is unsubscribed; closing
				// any other project leaves the subscription in place.
				if (e.ProjectHandle == _savedHandle)
				{
					APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle).Changed -= ProjectStructure_Changed;
					_savedHandle = -1;
				}
			}
			catch
			{
			}			
		}

		void OnProjectSaving(object sender, ProjectSavingEventArgs e)
		{
			try
			{
				// With no primary project the dictionary is null and nothing is written.
				if (PersistentVariables != null)
				{
					WriteAuxiliaryEntry();
				}
			}
			catch
			{
			}			
		}
        
		/// <summary>
		/// Binary archive reader over the given stream, used by ReadAuxiliaryEntry to load the
		/// serialized table.
		/// </summary>
		static internal IArchiveReader CreateArchiveReader(System.IO.Stream stream)
		{
			IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
			reader.Initialize(stream);
			return reader;
		}

		/// <summary>
		/// Binary archive writer over the stream with Encoding.Default, used by
		/// WriteAuxiliaryEntry.
		/// </summary>
		static internal IArchiveWriter CreateArchiveWriter(System.IO.Stream stream)
		{
			IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
			writer.Initialize(stream, Encoding.Default);
			return writer;
		}

		/// <summary>
		/// Serializes the whole table, with every object's list, into a memory stream and stores it
		/// under the key PersistentVarLists for the primary project, whatever project triggered the
		/// save.
		/// </summary>
		internal void WriteAuxiliaryEntry()
		{
			Utilities.ChunkedMemoryStream auxFileEntryStream = null;
			auxFileEntryStream = new Utilities.ChunkedMemoryStream();
			IArchiveWriter archWriter = CreateArchiveWriter(auxFileEntryStream);
            archWriter.Save(_persvartable);
			auxFileEntryStream.Flush();
			// The stream is rewound after writing so the object manager reads the entry from its
			// start.
			auxFileEntryStream.Position = 0;
			APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, "PersistentVarLists", auxFileEntryStream);
		}

		/// <summary>
		/// Loads the table stored under PersistentVarLists in the given project. If the entry is
		/// absent or loading throws, the current table stays. If the load yields something other
		/// than a table, the field becomes null and is replaced by an empty table below.
		/// </summary>
		internal void ReadAuxiliaryEntry(IProject project)
		{
			try
			{
                if (APEnvironment.Engine.Projects.PrimaryProject != null
                    && APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "PersistentVarLists"))
				{
					Utilities.ChunkedMemoryStream auxFileEntryStream = null;
					IArchiveReader archReader = null;
					auxFileEntryStream = new Utilities.ChunkedMemoryStream();
					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, "PersistentVarLists",
						auxFileEntryStream);
					// Rewinds the stream filled by GetAuxiliaryFileEntry so the reader starts at
					// its beginning.
					auxFileEntryStream.Position = 0;
					archReader = CreateArchiveReader(auxFileEntryStream);
                    _persvartable = archReader.Load() as PersistentVariableTable;

					// The same stream, rewound again, is written back under the same key for the
					// same project.
					auxFileEntryStream.Flush();
					auxFileEntryStream.Position = 0;
					APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(project.Handle, "PersistentVarLists", auxFileEntryStream);
				}
			}
			catch (Exception)
			{
			}
            // Guarantees a non-null table after every call, for example when the cast of the
            // loaded object gave null.
            if (_persvartable == null)
            {
                _persvartable = new PersistentVariableTable();
            }
		}
        /// <summary>
        /// Looks up a localized resource string from Strings. Arguments, when given, are inserted
        /// with String.Format; otherwise the text is returned unformatted, so braces in it stay as
        /// they are.
        /// </summary>
        internal static  string I18N(string st, params object [] args)
        {
            if (args == null || args.Length == 0)
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
            }
            else
            {
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st), args);
            }

        }

        /// <summary>
        /// Reconciles the stored list for moPers with the variables now declared in vpo, and stores
        /// the result in PersistentVariables when it differs. bListChanged tells whether the stored
        /// list was replaced. bBreakCompile is set only when type changes are checked and the user
        /// declines them. Pointer warnings and declined changes are appended to messages.
        /// Exceptions are caught and ignored, leaving the out values as set so far.
        /// </summary>
        internal void UpdatePersistentVarlist(VarPersistentObject vpo, IMetaObject moPers, IPreCompileContext4 precom, out bool bListChanged, out bool bBreakCompile, bool bCheckTypeChanges, LList<MMessage> messages)
        {
            LList<Tuple < IVariable, string>> lstOpenServerUnsupportedVars = new LList<Tuple<IVariable,string>>();
            bBreakCompile = false;
            bListChanged = false;
            bool bIsAtLeast3_4_8_0 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 8, 0);
            bool bIsAtLeast3_5_0_0 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool bIsAtLeast3_5_1_0 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);

            bool bIsAtLeast3_4_5_20 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 20);
            bool bIsAtLeast3_4_5_70 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
            bool bIsAtLeast3_5_4_0 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            bool bIsAtLeast3_5_7_0 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);

            bool bGreatr_350_4_Or_345 = (bIsAtLeast3_4_5_20 && !bIsAtLeast3_4_8_0) || bIsAtLeast3_5_1_0;
            bool bGreatr_354_7_Or_345 = (bIsAtLeast3_4_5_70 && !bIsAtLeast3_5_0_0) || bIsAtLeast3_5_4_0;
            try
            {
                // Creates a dictionary when none exists, so the result can be stored at the end.
                if (PersistentVariables == null)
                {
                    _persvartable.PersistentVariables = new LDictionary<Guid, LList<PersVariable>>();
                }

                string declaration = vpo.GetDeclarationSnippet();
                // Parses the declaration text into a signature named after the object; its All
                // array gives the declared variables in declaration order.
                ISignature sigGVL = VarPersistentObject.ParseSignature(moPers.Name, declaration);
                LList<PersVariable> lstIPVTemp = new LList<PersVariable>();
                LList<PersVariable> lstIPVGVL = new LList<PersVariable>();
                // This is the stored list itself when present; lstIPVTemp starts as a copy of it,
                // so the result can be compared with the stored list at the end.
                LList<PersVariable> lstIPVFile = GetPersistentVariablesByGuid(moPers.ObjectGuid);
                
                lstIPVTemp.Clear();
                lstIPVTemp.AddRange(lstIPVFile.ToArray());
                // Anpassen der Variablengroessen
                List<int> lstSizes = new List<int>();

                List<IVariable> linearVars = new List<IVariable>();
                List<ISignature> linearSigns = new List<ISignature>();

                // Builds parallel lists for the size calculation: each entry of linearSigns is the
                // same GVL signature, paired with the variable at the same index. For example, a
                // GVL declaring A and B gives signs [sig, sig], vars [A, B] and order attribute
                // values 0 and 1.
                for (int i = 0; i < ((ISignature)sigGVL).All.Length; i++)
                {
                    if (bGreatr_354_7_Or_345 &&  (((ISignature)sigGVL).All[i] as IVariable2) != null)
                    {
                        (((ISignature)sigGVL).All[i] as IVariable2).AddAttribute("order_in_persistent_editor", i.ToString());
                    }
                    linearSigns.Add(sigGVL);
                    linearVars.Add(((ISignature)sigGVL).All[i]);
                }
                
                // The code below reads lstSizes[i] as the size of linearVars[i], so the two lists
                // are used as parallel.
                precom.CalculateVariableSizes(linearSigns, linearVars, ref lstSizes);
                // The same dictionary is passed to every BuildCRC call of this run.
                LDictionary<string, uint> _HashTable = new LDictionary<string, uint>();
                // There is no stored list yet but declared variables exist, so the new list is
                // built directly from the declarations, each with its calculated size and type
                // CRC. When both are empty, the else branch runs with empty lists.
                if (lstIPVTemp.Count == 0 && ((ISignature)sigGVL).All.Length != 0)
                {
                    lstIPVTemp.Clear();
                    for (int i=0; i<linearSigns.Count; i++)
                    {
                        IVariable var = linearVars[i];
                        int varSize = lstSizes[i];
                        uint uCRCOld = 0;
                        int nSizeOld = 0;
                        nSizeOld = lstSizes[i];
                        bool bIsLenOrAdrDependent = false;
                        // A failed CRC calculation stores 0 as the type CRC.
                        if (!CRCCalculation.BuildCRC(var, var.Type, precom, out uCRCOld, ref bIsLenOrAdrDependent, _HashTable))
                        {
                            uCRCOld = 0;
                        }
                        PersVariable pvNew = new PersVariable();
                        CopyVar(var, out pvNew);
                        pvNew.TypeSize = varSize;
                        pvNew.TypeCRC = uCRCOld;

                        lstIPVTemp.Add(pvNew); // Dies muss sein, fehlt im alten Editor
                    }
                }
                else
                {
                    // Walks the stored entries in stored order and matches each against the
                    // declared variables still unmatched. For example, stored [A, B] and declared
                    // [B, C] give [Dummy__A, B, C] when A has a non-zero size: A is not found and
                    // becomes a dummy, B matches and keeps its place, and C is appended.
                    int i;
                    lstIPVGVL.Clear();
                    lstIPVGVL.AddRange(lstIPVTemp.ToArray());
                    lstIPVTemp.Clear();


                    // CRCs are computed once per declared variable so they stay parallel to
                    // linearVars and lstSizes; the return value of BuildCRC is not checked here,
                    // so the out value is used as is.
                    LList<UInt32> linearCrcs = new LList<UInt32>();
                    for (i = 0; i < linearVars.Count; i++) 
                    {
                        IVariable varTmp = linearVars[i];
                        uint uCRCOld = 0;
                        bool bPointerFound = false;
                        CRCCalculation.BuildCRC(varTmp, varTmp.Type, precom, out uCRCOld, ref bPointerFound, _HashTable);
                        linearCrcs.Add(uCRCOld);
                        // When type changes are checked, a pointer found by BuildCRC is warned
                        // about. A variable that is itself a pointer gets one message; a variable
                        // whose data type contains a pointer gets another, naming that type.
                        if (bPointerFound && bCheckTypeChanges)
                        {
                            if (varTmp.Type.Class == TypeClass.Pointer)
                            {
                                messages.Add(new MMessage(moPers, I18N("PointerInList"), varTmp, Core.Messages.Severity.Warning));
                            }
                            else
                            {
                                messages.Add(new MMessage(moPers, string.Format(I18N("PointerInDataType"), varTmp.Type.ToString()), varTmp, Core.Messages.Severity.Warning));
                            }
                        }
                   }
                    // Working copies of the three parallel lists. A matched variable is removed
                    // from all three at the same index, so what remains after the loop are the
                    // declared variables with no stored entry.
                    List<int> tmpSizes = new List<int>();
                    List<IVariable> tmpVars = new List<IVariable>();
                    List<UInt32> tmpCrcs = new List<UInt32>();
                    tmpSizes.AddRange(lstSizes);
                    tmpVars.AddRange(linearVars);
                    tmpCrcs.AddRange(linearCrcs);
                    List<string> lstChanged = new List<string>();
                    List<string> lstChangedCrit = new List<string>();
                    foreach (PersVariable ipv in lstIPVGVL)
                    {
                        bool bVarFound = false;
                        for (i = 0; i < tmpVars.Count; i++) 
                        {
                            IVariable varCheck = tmpVars[i];
                            UInt32 uiCRC = tmpCrcs[i];
                            // A stored entry with size -1 and the same name and CRC takes the
                            // calculated size, unless that size is also -1.
                            if (ipv.Name == varCheck.OrgName && ipv.TypeCRC == uiCRC && ipv.TypeSize==-1)
                            {
                                if (tmpSizes[i]!= -1)
                                {
                                    ipv.TypeSize = tmpSizes[i];
                                }
                            }
                            // problem, the type changes and field become dummy and cant be found with the crc and name
                            if (ipv.Name == varCheck.OrgName && ipv.TypeCRC == uiCRC)
                            {
                                // With the same name and CRC, the stored type text and comment
                                // follow the declaration, even when the size differs.
                                if (ipv.Type != varCheck.Type.ToString())
                                {
                                    ipv.Type = varCheck.Type.ToString();
                                }
                                ipv.Comment = varCheck.Comment;

                            }
                            // A dummy entry with unknown size is listed as a critical change each
                            // time it is compared with a remaining declared variable.
                            if (ipv.TypeSize == -1 && ipv.Name.StartsWith("Dummy__"))
                            {
                                string stChanged = String.Format("{0}", ipv.Type);
                                lstChangedCrit.Add(stChanged);
                            }
                            // Same name but a different size or CRC: an entry with unknown size
                            // (-1) is critical; any other entry becomes a normal type change,
                            // listed with the old type, plus the new type when the type text
                            // differs.
                            if (ipv.Name == varCheck.OrgName)
                            {
                                if (ipv.TypeSize != tmpSizes[i] || ipv.TypeCRC != uiCRC)
                                {
                                    if (ipv.TypeSize == -1)
                                    {
                                        string stChanged = String.Format("{0}", ipv.Type);
                                        lstChangedCrit.Add(stChanged);
                                    }
                                    else 
                                    {
                                        string stChanged=String.Empty;

                                        if (ipv.Type == varCheck.Type.ToString())
                                        {
                                            stChanged = string.Format(I18N("VarPersTypeChangedListTemplate2", varCheck.OrgName, ipv.Type));
                                        }
                                        else
                                        {
                                            stChanged = string.Format(I18N("VarPersTypeChangedListTemplate", varCheck.OrgName, ipv.Type, varCheck.Type));
                                        }
                                        lstChanged.Add(stChanged);
                                        // Kept with the declared variable so each change can be
                                        // reported at that variable's source position if the user
                                        // declines.
                                        lstOpenServerUnsupportedVars.Add(new Tuple<IVariable,string>(varCheck,stChanged));
                                    }
                                }

                            }

                            // Full match on name, size and CRC: the entry is kept and refreshed
                            // from the declaration (initial value, attributes with their values,
                            // address). It is then removed from the working lists, so it cannot
                            // match a second stored entry.
                            if (ipv.Name == varCheck.OrgName && ipv.TypeSize == tmpSizes[i] && ipv.TypeCRC == uiCRC)
                            {
                                bVarFound = true;														// Match zwischen Var und PV an der Stelle i

                                if (varCheck.Initial != null)
                                {
                                    ipv.Initial = varCheck.Initial.ToString();
                                }
                                else
                                {
                                    ipv.Initial = String.Empty;
                                }

                                ipv.Attributes = varCheck.Attributes;
                                
                                if (varCheck.Attributes.Length != 0)
                                {
                                    ipv.AttributesValue.Clear();
                                    foreach (string attr in varCheck.Attributes)
                                    {
                                        ipv.AttributesValue.Add(varCheck.GetAttributeValue(attr));
                                    } 
                                }
                                else
                                {
                                    ipv.AttributesValue.Clear();
                                }
                                if (varCheck.Address != null)
                                {
                                    ipv.Address = varCheck.Address.ToString();
                                }
                                else
                                {
                                    ipv.Address = String.Empty;
                                }

                                if (ipv.Name.StartsWith("Dummy__"))
                                {
                                    // Dieser Fall ist jetzt nicht mehr möglich
                                    System.Diagnostics.Debug.Assert(false);
                                }
                                else
                                {
                                    lstIPVTemp.Add(ipv);											// Variable nicht löschen aber auch noch nicht einfügen
                                }
                                // Removing at i from all three lists keeps them parallel; the
                                // break leaves the scan, since the lists just shrank.
                                tmpVars.RemoveAt(i);
                                tmpSizes.RemoveAt(i);
                                tmpCrcs.RemoveAt(i);
                                break;
                            }
                        }
                        // No declared variable matches this stored entry, so it is kept as a dummy
                        // holding the old entry's data under a new name.
                        if (!bVarFound)
                        {
                            string stDummyName=string.Empty;
                            PersVariable pvNew = new PersVariable();
                            // An entry that is already a dummy keeps its name, without a collision
                            // check.
                            if (ipv.Name.StartsWith("Dummy__"))
                            {
                                pvNew.Name = ipv.Name;
                                stDummyName = ipv.Name;
                            }
                            else
                            {
                                // Finds a dummy name not used by an entry already in the result.
                                // With the newer scheme, a second removed A gives Dummy__A__0,
                                // then Dummy__A__1; otherwise the suffix goes onto the clashing
                                // name, as in Dummy__A_0. The loop repeats until a full pass finds
                                // no clash.
                                stDummyName = "Dummy__" + ipv.Name;
                                int k = 0;
                                bool ba;
                                do
                                {
                                    ba = false;
                                    foreach (PersVariable pvTmp in lstIPVTemp)
                                    {
                                        if (pvTmp.Name == stDummyName)
                                        {
                                            if (bGreatr_350_4_Or_345)
                                            {
                                                stDummyName = "Dummy__" + ipv.Name + "__" + k.ToString();
                                            }
                                            else
                                            {
                                                stDummyName = pvTmp.Name + "_" + k.ToString();
                                            }
                                            k++; ba = true;
                                        }
                                    }
                                } while (ba);
                                bVarFound = true;
                            }
                            // CopyVar2 copies all stored data, including size and CRC, under the
                            // dummy name.
                            CopyVar2(ipv, stDummyName, out pvNew);					// Variable ist nicht mehr vorhanden
                            if (!bIsAtLeast3_5_7_0 || pvNew.TypeSize != 0)
                            {
                                lstIPVTemp.Add(pvNew);										// hier werden nicht mehr exitente Variablen zu Dummies		
                            }																//umbennenen. der Text wird aus Dummy__ Name TypeName zusammengesetzt
                        }
                    }

                    for (i = 0; i < tmpVars.Count; i++)									// alle noch nicht gefundenen Variablen werden als Anhang eingefügt
                    {
                        IVariable varCheck = tmpVars[i];
                        int nSize = tmpSizes[i];
                        PersVariable pvNew = new PersVariable();
                        // New entries take the calculated size and CRC from the working lists at
                        // the same index.
                        CopyVar(varCheck, out pvNew);
                        lstIPVTemp.Add(pvNew);
                        pvNew.TypeSize = nSize;
                        pvNew.TypeCRC = tmpCrcs[i];
                    }
                    // Loops backwards so RemoveAt does not shift entries not yet visited; which
                    // entries have DummyVar set is decided by PersVariable.
                    for (i = lstIPVTemp.Count - 1; i >= 0; i--)
                    {
                        if (lstIPVTemp[i].DummyVar)
                        {
                            lstIPVTemp.RemoveAt(i);						// Dummy Variablen die nicht benutzt werden löschen (Debug)
                        }
                    }
                    // Critical changes are not carried over. The user is informed, the object's
                    // list and its persistent entries are cleared, the object is saved, and the
                    // method returns without storing a new list or setting bListChanged.
                    if (lstChangedCrit.Count > 0)
                    {
                        StringBuilder stb = new StringBuilder();
                        stb.AppendLine(I18N("VarPersTypeChangedListHeaderFatal"));
                        int iLine = 0;
                        foreach(string st in lstChangedCrit)
                        {
                            stb.AppendLine(st);
                            // The list stops after 31 lines (iLine goes 0 to 30) and "..." is added
                            // when more than 30 entries exist.
                            if(iLine==30)
                            {
                                break;
                            }
                            iLine++;
                        }
                        if (lstChangedCrit.Count > 30)
                        {
                            stb.AppendLine("...");
                        }
                        APEnvironment.MessageService.Information(stb.ToString(), "VarPersTypeChangedListHeaderFatal");
                        // complete list is cleared
                        IMetaObject moTmp = APEnvironment.ObjectMgr.GetObjectToModify(moPers.ProjectHandle, moPers.ObjectGuid);
                        IPersistentGVLObject2 obj = moTmp.Object as IPersistentGVLObject2;
                        obj.CleanList();
                        if (obj is VarPersistentObject)
                        {
                            (obj as VarPersistentObject).MyPersistents.Clear();
                        }
                        APEnvironment.ObjectMgr.SetObject(moTmp, true, this);
                        bBreakCompile = false; // do not break, the next build will be ok
                        return;
                    }
                    else if (lstChanged.Count > 0 && bCheckTypeChanges)
                    {
                        // Normal type changes are only asked about when bCheckTypeChanges is set;
                        // otherwise the reconciled list is stored without a prompt.
                        StringBuilder stb = new StringBuilder();
                        stb.AppendLine(I18N("VarPersTypeChangedListHeader"));
                        int iLine = 0;
                        foreach (string st in lstChanged)
                        {
                            stb.AppendLine(st);
                            if (iLine == 30)
                            {
                                break;
                            }
                            iLine++;
                        }
                        if (lstChanged.Count > 30)
                        {
                            stb.AppendLine("...");
                        }
                        stb.AppendLine(I18N("VarPersTypeChangedListQuery"));
                        // The prompt defaults to No. Declining adds an error plus one information
                        // message per changed variable at its position, sets bBreakCompile and
                        // returns without storing the list. Answering Yes continues and stores the
                        // reconciled list.
                        if (APEnvironment.MessageService.Prompt(stb.ToString(), Core.PromptChoice.YesNo, Core.PromptResult.No, "VarPersTypeChangedListHeader") == Core.PromptResult.No)
                        {
                            messages.Add(new MMessage(moPers, I18N("VarPersTypeChangedListErrorMessage"), null, Core.Messages.Severity.Error));
                            foreach (var tup in lstOpenServerUnsupportedVars)
                            {
                                messages.Add(new MMessage(moPers, tup.Item2, tup.Item1, Core.Messages.Severity.Information));
                            }
                            bBreakCompile = true;
                            return;
                        }
                    }
                }
                // A different count is a change by itself; equal counts are compared field by
                // field, position by position.
                if (lstIPVTemp.Count == lstIPVFile.Count)
                {
                    bListChanged = CompareIntVarLists(lstIPVTemp, lstIPVFile);			// vergleicht die aktuelle Liste mit den PV und der der Datei der alten PV
                }
                else
                {
                    bListChanged = true;
                }
                if (bListChanged)
                {
                    // Replaces the stored list for this object; it reaches the project file on the
                    // next ProjectSaving.
                    PersistentVariables[moPers.ObjectGuid] = lstIPVTemp;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For clean-all, reconciles each persistent GVL object of the primary project without
        /// type-change checks. If any object then reports a changed list, the user is asked once
        /// whether those lists should be cleared.
        /// </summary>
        void OnClearAll(object sender, EventArgs e)
        {
            try
            { 
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return;
                }
                // An OEM setting can turn this off; it applies only when the value exists and is
                // true.
                if (APEnvironment.Engine.OEMCustomization.HasValue("PersistentVariables", "NoClearAtCleanAll")
                    && APEnvironment.Engine.OEMCustomization.GetBoolValue("PersistentVariables", "NoClearAtCleanAll"))
                {
                    return;
                }
                int hProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                LList<Guid> lstGVLToClear = new LList<Guid>();
                foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(hProj))
                {
                    IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(hProj, guid);
                    if (typeof(IPersistentGVLObject3).IsAssignableFrom(mo.ObjectType))
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(hProj, guid);
                        IPersistentGVLObject3 obj = metaObject.Object as IPersistentGVLObject3;
                        bool bListChanged = false;
                        bool bBreak = false;
                        bool bCheck = false;
                        LList<MMessage> msg = new LList<MMessage>();
                        Guid parentPou = metaObject.ParentObjectGuid;
                        // The precompile context is taken for the object's parent; the messages
                        // and out flags of the update are discarded here.
                        IPreCompileContext4 ctxt = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentPou) as IPreCompileContext4;
                        PersistentVariableManager.Singleton.UpdatePersistentVarlist(metaObject.Object as VarPersistentObject, metaObject, ctxt, out bListChanged, out bBreak, bCheck, msg);
                        // Whether the list counts as changed is decided by the object itself,
                        // after the update.
                        if (obj.CheckIfListIsChanged())
                        {
                            lstGVLToClear.Add(guid);
                        }
                    }
                }
                if (lstGVLToClear.Count == 0)
                {
                    return;
                }
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAllPrompt");
                // The default answer is Yes; each listed object is fetched for modification,
                // cleaned and saved.
                if (APEnvironment.MessageService.Prompt(message, Core.PromptChoice.YesNo, Core.PromptResult.Yes, "CleanAllPrompt") == Core.PromptResult.Yes)
                {
                    foreach(Guid guid in lstGVLToClear)
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(hProj, guid);
                        (mo.Object as IPersistentGVLObject3).CleanList();
                        APEnvironment.ObjectMgr.SetObject(mo, true, this);
                    }
                }

            }
            catch
            {
            }			
        }
        /// <summary>
        /// After location, writes each persistent entry's compiled size and its gap to the previous
        /// variable, using the offsets from the compiled GVL signature, when the GVL is extended
        /// persistent.
        /// </summary>
        void OnAfterLocation(object sender, CompileEventArgs e)
        {
            try
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return;
                }
                int hProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(hProj, e.ApplicationGuid);
                if (!typeof(IApplicationObject).IsAssignableFrom(moApp.ObjectType))
                {
                    return;
                }
                VarPersistentObject persObj = null;
                // The loop stops at the first child whose type is a persistent GVL; later ones are
                // not looked at.
                foreach (Guid guid in moApp.SubObjectGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(hProj, guid);
                    if (typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType))
                    {
                        persObj = APEnvironment.ObjectMgr.GetObjectToRead(hProj, guid).Object as VarPersistentObject;
                        break;
                    }
                }
                if (persObj==null || !persObj.ExtendedPersistent())
                {
                    return;
                }

                ICompileContext comCtxt = APEnvironment.LanguageModelMgr.GetCompileContext(moApp.ObjectGuid);
                if (comCtxt==null)
                {
                    return;
                }
                ISignature sig = comCtxt.GetSignature(persObj.MetaObject.ObjectGuid);
                if (sig == null)
                {
                    return;
                }
                IVariable varOld = null;
                IScope iscope = comCtxt.CreateGlobalIScope();
                // Variables are visited in signature order. varOld is the previous variable
                // whether or not it matched an entry, so gaps are measured against the immediate
                // predecessor.
                foreach (IVariable var in sig.All)  // Variablen der GVL durchgehen
                {
                    PersVariable pvcorr = null;
                    foreach (PersVariable pv in persObj.MyPersistents) // dazu die ipv durchgehen
                    {                        
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) 
                            && var.HasAttribute("map_to") && string.Equals(pv.Name, var.GetAttributeValue("map_to")))
                        {
                            pvcorr = pv;
                            break;
                        }
                        else if (string.Equals(pv.Name, var.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            pvcorr=pv;
                            break;
                        }
                    }
                    int varSize = var.CompiledType.Size(iscope);
                    if (pvcorr!=null)
                    {
                        pvcorr.CompiledTypeSize = varSize;
                    }
                    // The gap is set only when the previous variable's end differs from this
                    // offset. For example, a previous variable at offset 0 with size 2 and this
                    // one at offset 4 give GapBefore 2, while adjacent variables leave GapBefore
                    // unchanged.
                    if (pvcorr != null && varOld != null)
                    {
                        int size = varOld.CompiledType.Size(iscope);
                        if (varOld.DataLocation.Offset + size != var.DataLocation.Offset)
                        {
                            pvcorr.GapBefore = var.DataLocation.Offset - (varOld.DataLocation.Offset + size);
                        }
                    }


                    varOld = var;
                }
            }
            catch
            {
            }
        }
		/// <summary>
		/// Before a compile, reconciles the application's extended persistent GVL and hands the
		/// object on to the language model.
		/// </summary>
		void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			try
			{
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return;
                }
                if (e.ApplicationGuid == Guid.Empty)
                {
                    return;
                }
                int hProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(hProj, e.ApplicationGuid);
                if (!typeof(IApplicationObject).IsAssignableFrom(moApp.ObjectType))
                {
                    return;
                }
                VarPersistentObject persObj = null;
                IMetaObject mover=null;
                foreach (Guid guid in moApp.SubObjectGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(hProj, guid);
                    if (typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType))
                    {
                        IMetaObject mr = APEnvironment.ObjectMgr.GetObjectToRead(hProj, guid);
                        persObj = mr.Object as VarPersistentObject;
                        mover = mr;
                        break;
                    }
                }

                if (persObj == null || !persObj.ExtendedPersistent())
                {
                    return;
                }
                IPreCompileContext4 precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(moApp.ObjectGuid) as IPreCompileContext4;
                if (precom == null)
                {
                    return;
                }

                bool bLCI;
                bool bCBF = false;
                // Only a BeforeCompileEventArgs enables type-change checks and the user prompt,
                // and only then are the collected messages passed on.
                bool bCheckChanges = e is BeforeCompileEventArgs;
                LList<MMessage> llmsg = new LList<MMessage>();
                UpdatePersistentVarlist(persObj, mover, precom, out bLCI, out bCBF, bCheckChanges , llmsg);
                // UpdatePersistentVarlist may have replaced the object through SetObject, so the
                // current version is read again before it is passed on.
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mover.ProjectHandle, mover.ObjectGuid); // re-read object
                persObj = mo.Object as VarPersistentObject;
                mover = mo;
                if (e is BeforeCompileEventArgs)
                {
                    foreach (MMessage mit in llmsg)
                    {
                        (e as BeforeCompileEventArgs).AddMessage(mit);
                    }
                }
                
                // DoInternalList is switched on just around the PutLanguageModel call.
                persObj.DoInternalList = true;
                APEnvironment.LanguageModelMgr.PutLanguageModel(persObj, false);
                persObj.DoInternalList = false;
             
           }
			catch
			{
			}			
		}

        /// <summary>
        /// Message tied to the persistent GVL object. When a variable is given, its source position
        /// and original name length mark the range; otherwise position, offset and length are 0.
        /// </summary>
        internal class MMessage : Core.Messages.IMessage
        {
            IMetaObject _mopers;
            IVariable _var;
            string _stMessage=String.Empty;
            Core.Messages.Severity _severity = Core.Messages.Severity.Information;
            internal MMessage(IMetaObject mopers, string stMessage, IVariable var, Core.Messages.Severity sev)
            {
                _mopers = mopers;
                _stMessage = stMessage;
                _var = var;
                _severity = sev;
            }
            #region IMessage Members

            public int ProjectHandle
            {
                get { return _mopers.ProjectHandle; }
            }

            public Guid ObjectGuid
            {
                get { return _mopers.ObjectGuid; }
            }

            public long Position
            {
                get 
                {
                    if (_var == null)
                    {
                        return 0;
                    }

                    return _var.SourcePosition.Position; }
            }

            public short PositionOffset
            {
                get
                {
                    if (_var == null)
                    {
                        return 0;
                    }
                    return _var.SourcePosition.PositionOffset; }
            }

            public short Length
            {
                get 
                {
                    if (_var == null) { 
                        return 0;
                    }
                
                    return (short)_var.OrgName.Length;}
            }

            public string Text
            {
                get { return _stMessage; }
            }

            public Core.Messages.Severity Severity
            {
                get { return _severity; }
            }
            #endregion
        }

        /// <summary>
        /// Subscribed in AttachToObjectMgr, but has no body, so object modifications have no effect
        /// here.
        /// </summary>
        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
        }

        /// <summary>
        /// Kopieren der Variablen, damit im neuen Datenbereich keine Referenzen zu alten modifizierbaren Variablen bestehen.
        /// </summary>
        /// <param name="persVarOld"> Persistent Variable aus Intern Variablen Signatur</param>
        /// <param name="persVarNew"> Persistent Variable für Variablensignatur</param>
        public static void CopyVar(IVariable persVarOld, out PersVariable persVarNew)
        {
            // Converts each field to text; Convert.ToString of a null object gives an empty
            // string, so a variable without initial value or address gets empty strings. TypeSize
            // and TypeCRC are not set here; the callers fill them afterwards.
            persVarNew = new PersVariable();
            persVarNew.SourcePosition= Convert.ToString(persVarOld.SourcePosition.Position);
            persVarNew.SourcePositionOffset = persVarOld.SourcePosition.PositionOffset;
            persVarNew.Attributes = persVarOld.Attributes;
            foreach (string st in persVarOld.Attributes)
            {
                persVarNew.AttributesValue.Add(persVarOld.GetAttributeValue(st));
            }
            persVarNew.Initial = Convert.ToString(persVarOld.Initial);
            persVarNew.Name = Convert.ToString(persVarOld.OrgName);
            persVarNew.Type = Convert.ToString(persVarOld.Type);
            persVarNew.Address =Convert.ToString(persVarOld.Address);
            persVarNew.Comment = persVarOld.Comment;
            persVarNew.TypeUserdef = Convert.ToString(persVarOld.Type.Class);
        }

        /// <summary>
        /// Copies a stored entry field by field under a new name, including size, CRC, compiled
        /// size and gap, so a dummy keeps the old layout data.
        /// </summary>
        public static void CopyVar2(PersVariable persVarOld, string stPersVarNewName, out PersVariable persVarNew)
        {
            persVarNew = new PersVariable();
            persVarNew.SourcePosition = persVarOld.SourcePosition;
            persVarNew.SourcePositionOffset = persVarOld.SourcePositionOffset;
            persVarNew.Attributes =persVarOld.Attributes;
            // Attribute values are added one by one to the new entry's own list.
            foreach (string st in persVarOld.AttributesValue)
            {
                persVarNew.AttributesValue.Add(st);
            }
            persVarNew.Initial = persVarOld.Initial;
            persVarNew.Name = stPersVarNewName;
            persVarNew.Type = persVarOld.Type;
            persVarNew.Address = persVarOld.Address;
            persVarNew.Comment = persVarOld.Comment;
            persVarNew.TypeUserdef = persVarOld.TypeUserdef;
            persVarNew.TypeSize = persVarOld.TypeSize;
            persVarNew.TypeCRC = persVarOld.TypeCRC;
            persVarNew.CompiledTypeSize = persVarOld.CompiledTypeSize;
            persVarNew.GapBefore = persVarOld.GapBefore;

        }
         
        /// <summary>
        /// Vergleicht zwei Listen mit PersVariable und testet die einzelne Parameter auf Änderungen.
        /// </summary>
        /// <param name="varsOrderInternallyTmp"> aktuelle Liste mit PersVariablen in "_varsOrderInternallyTmp"</param>
        /// <param name="_varsOrderInternally"> Liste mit PersVariablen aus der Datei "_varsOrderInternally"</param>
        /// <returns>true wenn Unterschiede</returns>
		bool CompareIntVarLists(LList<PersVariable> varsOrderInternallyTmp, LList<PersVariable> _varsOrderInternally)
		{
			// Compares position by position, so the same entries in another order count as
			// changed. TypeSize, TypeCRC, CompiledTypeSize and GapBefore are not compared.
			bool bIntVarListChanged = false;
			if (varsOrderInternallyTmp.Count != _varsOrderInternally.Count)
			{
                return true;
			}
			for (int i = 0; i <= varsOrderInternallyTmp.Count - 1; i++)
			{
				if (varsOrderInternallyTmp[i].Name == _varsOrderInternally[i].Name
					&& varsOrderInternallyTmp[i].Type == _varsOrderInternally[i].Type
					&& varsOrderInternallyTmp[i].Initial == _varsOrderInternally[i].Initial
					&& varsOrderInternallyTmp[i].Address == _varsOrderInternally[i].Address
					&& varsOrderInternallyTmp[i].SourcePosition == _varsOrderInternally[i].SourcePosition
					&& varsOrderInternallyTmp[i].SourcePositionOffset == _varsOrderInternally[i].SourcePositionOffset
					&& varsOrderInternallyTmp[i].Comment == _varsOrderInternally[i].Comment
					)
				{
					
					// Attribute names, then their values, are compared element by element. A break
					// inside these inner loops ends only that loop, but the flag stays set, so the
					// result is true.
					if (varsOrderInternallyTmp[i].Attributes.Length == _varsOrderInternally[i].Attributes.Length)
					{
						for (int j = 0; j < varsOrderInternallyTmp[i].Attributes.Length; j++)
						{
							if (varsOrderInternallyTmp[i].Attributes[j] != _varsOrderInternally[i].Attributes[j])
							{
								bIntVarListChanged = true;
								break;
							}
						}
					}
					else
					{
						bIntVarListChanged = true;
						break;
					}
					if (varsOrderInternallyTmp[i].AttributesValue.Count == _varsOrderInternally[i].AttributesValue.Count)
					{
						for (int j = 0; j < varsOrderInternallyTmp[i].AttributesValue.Count; j++)
						{
							if (varsOrderInternallyTmp[i].AttributesValue[j] != _varsOrderInternally[i].AttributesValue[j])
							{
								bIntVarListChanged = true;
								break;
							}
						}
					}
					else
					{
						bIntVarListChanged = true;
						break;
					}
				}
				else
				{
					bIntVarListChanged = true;
					break;
				}
			}
			return bIntVarListChanged;
		}
	}
}
