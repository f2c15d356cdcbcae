/*
 * Copies a parsed GSDML device description into a SQLite database as rows keyed by one gsdmlID.
 * ImportGSDML first inserts the root gsdml row and reads its rowid, then walks the device access
 * points with their configured submodules, the submodule list and the module list with its
 * configured and usable submodules. It finishes with a second pass over the access points for
 * their usable modules. Each insert helper builds its parameterised command on first use, keeps it
 * in a field and reuses it on later calls, so an instance is tied to the one connection it was
 * given.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Windows.Forms;
using System;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
	/// <summary>
	/// Holds the caller's connection and the cached insert commands, one per target table; it does
	/// not open, close or dispose the connection itself.
	/// </summary>
	internal class ImportDAO : IDisposable
	{
		/// <summary>
		/// Every command built by the insert helpers is created on this connection, so it must be
		/// open before ImportGSDML runs.
		/// </summary>
		internal SQLiteConnection con;

		/* PREPARED COMMANDS */
		private SQLiteCommand insertModuleSubmodule = null;
		/// <summary>
		/// Each cached command stays null until its helper first runs, then is built once and
		/// reused with fresh parameter values on every later call.
		/// </summary>
		private SQLiteCommand insertDAPSubmodule = null;
		private SQLiteCommand insertUsableModule = null;
		private SQLiteCommand insertUsableSubmodule = null;
		private SQLiteCommand insertSubmodule = null;
		private SQLiteCommand insertModule = null;
		private SQLiteCommand insertDap = null;
		private SQLiteCommand insertGsdml = null;
		private SQLiteCommand insertParameter = null;
		private SQLiteCommand insertParameterRef = null;
		private SQLiteCommand insertValueItem = null;
		private SQLiteCommand insertValueItemAssignment = null;

		internal ImportDAO(SQLiteConnection con)
		{
			this.con = con;
		}

		/// <summary>
		/// Disposes the cached commands it checks and sets them back to null, so a later insert
		/// call would build a new command; the connection is left open for its owner.
		/// </summary>
		public void Dispose()
		{
			if (insertModuleSubmodule != null)
			{
				insertModuleSubmodule.Dispose();
				insertModuleSubmodule = null;
			}
			if (insertDAPSubmodule != null)
			{
				insertDAPSubmodule.Dispose();
				insertDAPSubmodule = null;
			}
			if (insertUsableModule != null)
			{
				insertUsableModule.Dispose();
				insertUsableModule = null;
			}
			if (insertUsableSubmodule != null)
			{
				insertUsableSubmodule.Dispose();
				insertUsableSubmodule = null;
			}
			if (insertSubmodule != null)
			{
				insertSubmodule.Dispose();
				insertSubmodule = null;
			}
			if (insertModule != null)
			{
				insertModule.Dispose();
				insertModule = null;
			}
			if (insertDap != null)
			{
				insertDap.Dispose();
				insertDap = null;
			}
			if (insertGsdml != null)
			{
				insertGsdml.Dispose();
				insertGsdml = null;
			}
		}


		/// <summary>
		/// Returns the rowid of the new gsdml row; every other row written during the import
		/// carries that same id, so the root insert must come first.
		/// </summary>
		internal int ImportGSDML(string filename, DateTime fileDate, ISO15745Profile gsd)
		{
			/* Insert root GSD */
			ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
			// VendorID and DeviceID are turned into 16-bit values here and stored in the gsdml row
			// alongside the file name and date.
			ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);

			// The id comes from the connection's last inserted rowid, read right after this
			// insert, before any child row can change it.
			GsdmlEntry gsdml = InsertGsdml(vendorID, deviceID, filename, fileDate);
			int gsdmlID = gsdml.gsdmlID;

			/* DAP */
			foreach (DeviceAccessPointItemT dap in gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList)
			{
				// The access point's ident number is converted once and stored in the dap row next
				// to its ID.
				uint dapIdentNr = Primitives.ReadIdentNr(dap.ModuleIdentNumber);
				string dapVersion = GsdmlDeviceDescriptionConverter.CreateVersionString(dap.ModuleInfo);
				// The dap row is written before its configured submodules so they can be stored
				// under the same dapID.
				InsertDAP(gsdmlID, dap.ID, dapIdentNr, dapVersion);
				/* dap config */
				List<GsdSubmodule> config = RecordDataFactory.GetDAPConfig(dap);
				// Only configured entries that have a submoduleItem are stored; the others are
				// passed over and leave no submodule or dap_submodule row.
				foreach (GsdSubmodule submodule in config)
				{
					string submoduleID = string.Empty;
					if (submodule.submoduleItem != null)
					{
						submoduleID = submodule.submoduleItem.ID;
						// This writes a submodule row and then the dap_submodule link holding the
						// subslot, so a submodule used by several access points or modules is
						// inserted into submodule once per use.
						InsertDAP_Submodule(gsdmlID, dap.ID, submoduleID, submodule.identNr, submodule.subslotNumber);
					}
				}
			} //end dap

			/* SubmodulList */
			if (gsd.ProfileBody.ApplicationProcess.SubmoduleList != null)
			{
				// The list may be absent, in which case this step writes nothing.
				foreach (var submodule in gsd.ProfileBody.ApplicationProcess.SubmoduleList)
				{
					SubmoduleItemT submoduleItem = submodule as SubmoduleItemT;
					// Entries that are not SubmoduleItemT are skipped.
					if (submoduleItem != null)
					{
						// The ident number stored is the one RecordDataFactory derives for this
						// item, not one read directly here.
						GsdSubmodule submoduleEx = RecordDataFactory.GetSubmodule(submoduleItem, 0);
						InsertSubmodule(gsdmlID, submoduleItem.ID, submoduleEx.identNr);
					}
				}
			}

			/* ModuleList */
			if (gsd.ProfileBody.ApplicationProcess.ModuleList != null)
			{
				// Modules are inserted in list order; for each, its own row comes first, then its
				// configured submodules, then its usable submodules.
				foreach (ModuleItemT module in gsd.ProfileBody.ApplicationProcess.ModuleList)
				{
					/* insert module */
					uint moduleIdentNr = Primitives.ReadIdentNr(module.ModuleIdentNumber);
					// The module row precedes the module_submodule and module_useableSubmodule
					// rows that refer to its moduleID.
					InsertModule(gsdmlID, module.ID, moduleIdentNr);

					/* module config */
					List<GsdSubmodule> config = RecordDataFactory.GetModuleConfig(module);
					// As with access points, configured entries without a submoduleItem are left
					// out.
					foreach (GsdSubmodule submodule in config)
					{
						string submoduleID = string.Empty;
						if (submodule.submoduleItem != null)
						{
							submoduleID = submodule.submoduleItem.ID;
							// Adds a submodule row and a module_submodule link carrying the
							// subslot from the module's configuration.
							InsertModule_Submodule(gsdmlID, module.ID, submoduleID, submodule.identNr, submodule.subslotNumber);
						}
					}

					/* UseableSubmodules */
					if (module.UseableSubmodules != null)
					{
						// The allowed, used and fixed subslot texts are stored as given, without
						// parsing or validating them.
						foreach (UseableSubmodulesTSubmoduleItemRef submodule in module.UseableSubmodules)
						{
							InsertUsableSubmodule(gsdmlID, module.ID, submodule.SubmoduleItemTarget,
								submodule.AllowedInSubslots, submodule.UsedInSubslots, submodule.FixedInSubslots);
						}
					}

				} //end module
			}

			/* finish useable dap modules */
			foreach (DeviceAccessPointItemT dap in gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList)
			{
				// This second pass runs only after every module has been inserted, and access
				// points without UseableModules add nothing.
				if (dap.UseableModules != null)
				{
					foreach (UseableModulesTModuleItemRef module in dap.UseableModules)
					{
						// Slot texts are passed through unchanged into the AllowedInSubslots,
						// UsedInSubslots and FixedInSubslots columns.
						InsertUsableModule(gsdmlID, dap.ID, module.ModuleItemTarget,
							module.AllowedInSlots, module.UsedInSlots, module.FixedInSlots);
					}
				}
			}
			// The caller gets the same id that was written into every row above.
			return gsdmlID;
		}

		/// <summary>
		/// Writes the submodule row first and then the link row tying it to a module and subslot;
		/// both carry the gsdmlID.
		/// </summary>
		private void InsertModule_Submodule(int gsdmlID, string moduleID, string submoduleID, uint submoduleIdentNr, ushort subslot)
		{
			InsertSubmodule(gsdmlID, submoduleID, submoduleIdentNr);

			if (insertModuleSubmodule == null)
			{
				insertModuleSubmodule = new SQLiteCommand(con);
				// Values are bound by name, so the order in which parameters are added does not
				// have to match the column list.
				insertModuleSubmodule.CommandText = "insert into module_submodule (gsdmlID, moduleID, submoduleID, subslot) values (:gsdmlID, :moduleID, :submoduleID, :subslot)";
				insertModuleSubmodule.Prepare();
				insertModuleSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertModuleSubmodule.Parameters.Add("moduleID", System.Data.DbType.String);
				insertModuleSubmodule.Parameters.Add("submoduleID", System.Data.DbType.String);
				insertModuleSubmodule.Parameters.Add("subslot", System.Data.DbType.UInt16);
			}
			insertModuleSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			insertModuleSubmodule.Parameters["moduleID"].Value = moduleID;
			insertModuleSubmodule.Parameters["submoduleID"].Value = submoduleID;
			insertModuleSubmodule.Parameters["subslot"].Value = subslot;
			insertModuleSubmodule.ExecuteNonQuery();
		}

		/// <summary>
		/// Writes the submodule row first and then the link row tying it to an access point and
		/// subslot.
		/// </summary>
		private void InsertDAP_Submodule(int gsdmlID, string dapID, string submoduleID, uint submoduleIdentNr, ushort subslot)
		{
			InsertSubmodule(gsdmlID, submoduleID, submoduleIdentNr);

			if (insertDAPSubmodule == null)
			{
				insertDAPSubmodule = new SQLiteCommand(con);
				insertDAPSubmodule.CommandText = "insert into dap_submodule (gsdmlID, dapID, submoduleID, subslot) values (:gsdmlID, :dapID, :submoduleID, :subslot)";
				insertDAPSubmodule.Prepare();
				insertDAPSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertDAPSubmodule.Parameters.Add("dapID", System.Data.DbType.String);
				insertDAPSubmodule.Parameters.Add("submoduleID", System.Data.DbType.String);
				insertDAPSubmodule.Parameters.Add("subslot", System.Data.DbType.UInt16);
			}
			insertDAPSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			insertDAPSubmodule.Parameters["dapID"].Value = dapID;
			insertDAPSubmodule.Parameters["submoduleID"].Value = submoduleID;
			insertDAPSubmodule.Parameters["subslot"].Value = subslot;
			insertDAPSubmodule.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores one usable-module entry of an access point; the three slot strings may be null if
		/// the description leaves them out.
		/// </summary>
		private void InsertUsableModule(int gsdmlID, string dapID, string moduleID, string allowedSubslots, string usedSubslots, string fixedSubslots)
		{
			if (insertUsableModule == null)
			{
				insertUsableModule = new SQLiteCommand(con);
				insertUsableModule.CommandText = "insert into dap_useableModule (gsdmlID, dapID, moduleID, AllowedInSubslots, UsedInSubslots, FixedInSubslots)   " +
											" values (:gsdmlID, :dapID, :moduleID, :AllowedInSubslots, :UsedInSubslots, :FixedInSubslots)";
				insertUsableModule.Prepare();
				insertUsableModule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertUsableModule.Parameters.Add("dapID", System.Data.DbType.String);
				insertUsableModule.Parameters.Add("moduleID", System.Data.DbType.String);
				insertUsableModule.Parameters.Add("AllowedInSubslots", System.Data.DbType.String);
				insertUsableModule.Parameters.Add("UsedInSubslots", System.Data.DbType.String);
				insertUsableModule.Parameters.Add("FixedInSubslots", System.Data.DbType.String);
			}
			insertUsableModule.Parameters["gsdmlID"].Value = gsdmlID;
			insertUsableModule.Parameters["dapID"].Value = dapID;
			insertUsableModule.Parameters["moduleID"].Value = moduleID;
			insertUsableModule.Parameters["AllowedInSubslots"].Value = allowedSubslots;
			insertUsableModule.Parameters["UsedInSubslots"].Value = usedSubslots;
			insertUsableModule.Parameters["FixedInSubslots"].Value = fixedSubslots;
			insertUsableModule.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores one usable-submodule entry of a module with its three subslot strings exactly as
		/// read.
		/// </summary>
		private void InsertUsableSubmodule(int gsdmlID, string moduleID, string submoduleID, string allowedSubslots, string usedSubslots, string fixedSubslots)
		{
			if (insertUsableSubmodule == null)
			{
				insertUsableSubmodule = new SQLiteCommand(con);
				insertUsableSubmodule.CommandText = "insert into module_useableSubmodule (gsdmlID, moduleID, submoduleID, AllowedInSubslots, UsedInSubslots, FixedInSubslots)   " +
											" values (:gsdmlID, :moduleID, :submoduleID, :AllowedInSubslots, :UsedInSubslots, :FixedInSubslots)";
				insertUsableSubmodule.Prepare();
				insertUsableSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertUsableSubmodule.Parameters.Add("moduleID", System.Data.DbType.String);
				insertUsableSubmodule.Parameters.Add("submoduleID", System.Data.DbType.String);
				insertUsableSubmodule.Parameters.Add("AllowedInSubslots", System.Data.DbType.String);
				insertUsableSubmodule.Parameters.Add("UsedInSubslots", System.Data.DbType.String);
				insertUsableSubmodule.Parameters.Add("FixedInSubslots", System.Data.DbType.String);
			}
			insertUsableSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			insertUsableSubmodule.Parameters["moduleID"].Value = moduleID;
			insertUsableSubmodule.Parameters["submoduleID"].Value = submoduleID;
			insertUsableSubmodule.Parameters["AllowedInSubslots"].Value = allowedSubslots;
			insertUsableSubmodule.Parameters["UsedInSubslots"].Value = usedSubslots;
			insertUsableSubmodule.Parameters["FixedInSubslots"].Value = fixedSubslots;
			insertUsableSubmodule.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts one submodule row; it is reached directly from the submodule list and indirectly
		/// from both link helpers.
		/// </summary>
		private void InsertSubmodule(int gsdmlID, string submoduleID, uint submoduleIdentNr)
		{
			if (insertSubmodule == null)
			{
				insertSubmodule = new SQLiteCommand(con);
				insertSubmodule.CommandText = "insert into submodule (gsdmlID, submoduleID, submoduleIdentNr) values (:gsdmlID, :submoduleID, :submoduleIdentNr)";
				insertSubmodule.Prepare();
				insertSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertSubmodule.Parameters.Add("submoduleID", System.Data.DbType.String);
				insertSubmodule.Parameters.Add("submoduleIdentNr", System.Data.DbType.UInt32);
			}
			insertSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			insertSubmodule.Parameters["submoduleID"].Value = submoduleID;
			insertSubmodule.Parameters["submoduleIdentNr"].Value = submoduleIdentNr;
			insertSubmodule.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores one parameter record of a submodule by index, with its transfer sequence and
		/// length as 16-bit values.
		/// </summary>
		private void InsertParameter(int gsdmlID, string submoduleID, ushort index, ushort transferSequence, ushort length)
		{
			if (insertParameter == null)
			{
				insertParameter = new SQLiteCommand(con);
				insertParameter.CommandText = "insert into parameter (gsdmlID, submoduleID, paramIndex, transferSequence, length) values (:gsdmlID, :submoduleID, :paramIndex, :transferSequence, :length)";
				insertParameter.Prepare();
				insertParameter.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertParameter.Parameters.Add("submoduleID", System.Data.DbType.String);
				insertParameter.Parameters.Add("paramIndex", System.Data.DbType.UInt16);
				insertParameter.Parameters.Add("transferSequence", System.Data.DbType.UInt16);
				insertParameter.Parameters.Add("length", System.Data.DbType.UInt16);
			}
			insertParameter.Parameters["gsdmlID"].Value = gsdmlID;
			insertParameter.Parameters["submoduleID"].Value = submoduleID;
			insertParameter.Parameters["paramIndex"].Value = index;
			insertParameter.Parameters["transferSequence"].Value = transferSequence;
			insertParameter.Parameters["length"].Value = length;
			insertParameter.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores one parameter reference with its byte and bit position and length, plus default
		/// value, allowed values and an optional value item id as text.
		/// </summary>
		private void InsertParameterRef(int gsdmlID, string submoduleID, ushort index, ushort refNr, ushort byteOffset, ushort bitOffset, ushort bitLength, string defaultValue, string allowedValues, string valueItemID)
		{
			if (insertParameterRef == null)
			{
				insertParameterRef = new SQLiteCommand(con);
				// Column order in the text differs from the order parameters are added, which is
				// harmless because values are matched by name.
				insertParameterRef.CommandText = "insert into parameterRef (gsdmlID, submoduleID, paramIndex, refNr, bitOffset, byteOffset, bitLength, defaultValue, allowedValues, valueItemID) values (:gsdmlID, :submoduleID, :paramIndex, :refNr, :bitOffset, :byteOffset, :bitLength, :defaultValue, :allowedValues, :valueItemID)";
				insertParameterRef.Prepare();
				insertParameterRef.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertParameterRef.Parameters.Add("submoduleID", System.Data.DbType.String);
				insertParameterRef.Parameters.Add("paramIndex", System.Data.DbType.UInt16);
				insertParameterRef.Parameters.Add("refNr", System.Data.DbType.UInt16);
				insertParameterRef.Parameters.Add("byteOffset", System.Data.DbType.UInt16);
				insertParameterRef.Parameters.Add("bitOffset", System.Data.DbType.UInt16);
				insertParameterRef.Parameters.Add("bitLength", System.Data.DbType.UInt16);
				insertParameterRef.Parameters.Add("defaultValue", System.Data.DbType.String);
				insertParameterRef.Parameters.Add("allowedValues", System.Data.DbType.String);
				insertParameterRef.Parameters.Add("valueItemID", System.Data.DbType.String);
			}
			insertParameterRef.Parameters["gsdmlID"].Value = gsdmlID;
			insertParameterRef.Parameters["submoduleID"].Value = submoduleID;
			insertParameterRef.Parameters["paramIndex"].Value = index;
			insertParameterRef.Parameters["refNr"].Value = refNr;
			insertParameterRef.Parameters["byteOffset"].Value = byteOffset;
			insertParameterRef.Parameters["bitOffset"].Value = bitOffset;
			insertParameterRef.Parameters["bitLength"].Value = bitLength;
			insertParameterRef.Parameters["defaultValue"].Value = defaultValue;
			insertParameterRef.Parameters["allowedValues"].Value = allowedValues;
			insertParameterRef.Parameters["valueItemID"].Value = valueItemID;
			insertParameterRef.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores a value item id together with its help text id.
		/// </summary>
		private void InsertValueItem(int gsdmlID, string valueItemID, string helpTextID)
		{
			if (insertValueItem == null)
			{
				insertValueItem = new SQLiteCommand(con);
				insertValueItem.CommandText = "insert into valueItem (gsdmlID, valueItemID, helpTextID) values (:gsdmlID, :valueItemID, :helpTextID)";
				insertValueItem.Prepare();
				insertValueItem.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertValueItem.Parameters.Add("valueItemID", System.Data.DbType.String);
				insertValueItem.Parameters.Add("helpTextID", System.Data.DbType.String);
			}
			insertValueItem.Parameters["gsdmlID"].Value = gsdmlID;
			insertValueItem.Parameters["valueItemID"].Value = valueItemID;
			insertValueItem.Parameters["helpTextID"].Value = helpTextID;
			insertValueItem.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores one assignment of a value item; content is an object bound as a numeric value, so
		/// its type comes from the caller.
		/// </summary>
		private void InsertValueItemAssignment(int gsdmlID, string valueItemID, object content, string textID)
		{
			if (insertValueItemAssignment == null)
			{
				insertValueItemAssignment = new SQLiteCommand(con);
				insertValueItemAssignment.CommandText = "insert into valueItemAssignment (gsdmlID, valueItemID, content, textID) values (:gsdmlID, :valueItemID, :content, :textID)";
				insertValueItemAssignment.Prepare();
				insertValueItemAssignment.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertValueItemAssignment.Parameters.Add("valueItemID", System.Data.DbType.String);
				insertValueItemAssignment.Parameters.Add("content", System.Data.DbType.VarNumeric);
				insertValueItemAssignment.Parameters.Add("textID", System.Data.DbType.String);
			}
			insertValueItemAssignment.Parameters["gsdmlID"].Value = gsdmlID;
			insertValueItemAssignment.Parameters["valueItemID"].Value = valueItemID;
			insertValueItemAssignment.Parameters["content"].Value = content;
			insertValueItemAssignment.Parameters["textID"].Value = textID;
			insertValueItemAssignment.ExecuteNonQuery();
		}

		/// <summary>
		/// The command here is a local variable, so a new one is built and prepared on each call
		/// instead of being cached in a field.
		/// </summary>
		private void InsertExternalText(int gsdmlID, string lang, string textID, string text)
		{
			SQLiteCommand insertExternalText = null;
			if (insertExternalText == null)
			{
				insertExternalText = new SQLiteCommand(con);
				insertExternalText.CommandText = "insert into externalText (gsdmlID, lang, textID, text) values (:gsdmlID, :lang, :textID, :text)";
				insertExternalText.Prepare();
				insertExternalText.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertExternalText.Parameters.Add("lang", System.Data.DbType.String);
				insertExternalText.Parameters.Add("textID", System.Data.DbType.String);
				insertExternalText.Parameters.Add("text", System.Data.DbType.String);
			}
			insertExternalText.Parameters["gsdmlID"].Value = gsdmlID;
			insertExternalText.Parameters["lang"].Value = lang;
			insertExternalText.Parameters["textID"].Value = textID;
			insertExternalText.Parameters["text"].Value = text;
			insertExternalText.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts one module row with its ID and ident number.
		/// </summary>
		private void InsertModule(int gsdmlID, string moduleID, uint moduleIdentNr)
		{
			if (insertModule == null)
			{
				insertModule = new SQLiteCommand(con);
				insertModule.CommandText = "insert into module (gsdmlID, moduleID, moduleIdentNr) values (:gsdmlID, :moduleID, :moduleIdentNr)";
				insertModule.Prepare();
				insertModule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertModule.Parameters.Add("moduleID", System.Data.DbType.String);
				insertModule.Parameters.Add("moduleIdentNr", System.Data.DbType.UInt32);
			}
			insertModule.Parameters["gsdmlID"].Value = gsdmlID;
			insertModule.Parameters["moduleID"].Value = moduleID;
			insertModule.Parameters["moduleIdentNr"].Value = moduleIdentNr;
			insertModule.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts one access point row; only the ID and ident number are written to the dap table.
		/// </summary>
		private void InsertDAP(int gsdmlID, string dapID, uint moduleIdentNr, string dapVersion)
		{
			if (insertDap == null)
			{
				insertDap = new SQLiteCommand(con);
				insertDap.CommandText = "insert into dap (gsdmlID, dapID, moduleIdentNr) values (:gsdmlID, :dapID, :moduleIdentNr)";
				insertDap.Prepare();
				insertDap.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				insertDap.Parameters.Add("dapID", System.Data.DbType.String);
				insertDap.Parameters.Add("moduleIdentNr", System.Data.DbType.UInt32);
			}
			insertDap.Parameters["gsdmlID"].Value = gsdmlID;
			insertDap.Parameters["dapID"].Value = dapID;
			insertDap.Parameters["moduleIdentNr"].Value = moduleIdentNr;
			insertDap.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts the root row and returns an entry built from the input values plus the new
		/// rowid.
		/// </summary>
		private GsdmlEntry InsertGsdml(ushort vendorID, ushort deviceID, string filename, DateTime fileDate)
		{
			if (insertGsdml == null)
			{
				insertGsdml = new SQLiteCommand(con);
				insertGsdml.CommandText = "insert into gsdml (vendorID, deviceID, filename, fileDate) values (:vendorID, :deviceID, :filename, :fileDate)";
				insertGsdml.Prepare();
				insertGsdml.Parameters.Add("vendorID", System.Data.DbType.UInt16);
				insertGsdml.Parameters.Add("deviceID", System.Data.DbType.UInt16);
				insertGsdml.Parameters.Add("filename", System.Data.DbType.String);
				insertGsdml.Parameters.Add("fileDate", System.Data.DbType.DateTime);
			}
			insertGsdml.Parameters["vendorID"].Value = vendorID;
			insertGsdml.Parameters["deviceID"].Value = deviceID;
			insertGsdml.Parameters["filename"].Value = filename;
			insertGsdml.Parameters["fileDate"].Value = fileDate;
			insertGsdml.ExecuteNonQuery();

			// The rowid is a 64-bit value narrowed to int here; for example, if the largest
			// existing rowid is 41, the new row normally gets 42, and every child row of this
			// import uses 42.
			return new GsdmlEntry { gsdmlID = (int)con.LastInsertRowId, deviceID = deviceID, vendorID = vendorID, filename = filename };
		}
	}
}
