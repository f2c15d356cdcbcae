/*
 * Keeps an in-memory map from wildcard ID to a device identification string, and loads it from or
 * saves it to the XML file named by CurrentFile. CurrentFile must be set before
 * LoadWildcardOptions or SaveWildcardOptions is called. The file holds a Wildcards root with one
 * Wildcard element per entry, each carrying ID and Selection attributes. GetWildcardTypeDevice and
 * SetWildcardTypeDevice convert between the stored strings and IDeviceIdentification through DGH.
 * Saving into a folder that does not exist first prompts the user for a new file.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
	public static class DevGenWildcardOptions
	{
		private static Dictionary<string, string> s_WildOpts = new Dictionary<string, string>();
		private static string s_stFile;

		public static void LoadWildcardOptions()
		{
			// The map is cleared before the existence check, so a missing file leaves it empty
			// rather than keeping entries from an earlier file.
			s_WildOpts.Clear();

			if (!File.Exists(s_stFile))
			{
				return;
			}
			using (XmlReader reader = XmlReader.Create(s_stFile))
			{
				string stSelection = string.Empty;
				string stWildcard = string.Empty;
				while (reader.Read())
				{
					if (reader.IsStartElement("Wildcard"))
					{
						stWildcard = reader.GetAttribute("ID");
						stSelection = reader.GetAttribute("Selection");
						// If two elements share an ID, the later one overwrites the earlier one; a
						// missing Selection attribute is stored as null.
						s_WildOpts[stWildcard] = stSelection;
					}
				}
			}
		}

		public static void SaveWildcardOptions()
		{
			XmlWriterSettings configSet = new XmlWriterSettings();
			configSet.Indent = true;
			configSet.CloseOutput = true;

			// Takes the folder part by cutting the path at its last backslash, for example
			// "C:\\a\\b.xml" gives "C:\\a".
			string stPath = s_stFile.Remove(s_stFile.LastIndexOf("\\"));
			if (!System.IO.Directory.Exists(stPath))
			{
				SystemInstances.Engine.MessageService.Prompt(
					Strings.DevGen_Dlg_SpecifyFile,
                    PromptChoice.OK,
					PromptResult.OK);
				
				SaveFileDialog fileDlg = new SaveFileDialog();
				fileDlg.InitialDirectory = DevGenOptions.LastSelectedWildcardOptionsFile;
				fileDlg.Filter = "xml files (*.xml)|*.xml";
				fileDlg.FilterIndex = 0;
				fileDlg.RestoreDirectory = true;

				if (fileDlg.ShowDialog() == DialogResult.OK)
				{
					// The chosen file is stored in the project options and also becomes
					// CurrentFile, so the write below and later saves use it.
					DevGenOptions.LastSelectedWildcardOptionsFile = fileDlg.FileName;
					s_stFile = fileDlg.FileName;
				}
				else
				{
					// If the dialog is cancelled, nothing is written and CurrentFile keeps its old
					// value.
					return;
				}
			}

			using (XmlWriter writer = XmlWriter.Create(s_stFile, configSet))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("Wildcards");
				foreach (string stWildcard in s_WildOpts.Keys)
				{
					writer.WriteStartElement("Wildcard");
					writer.WriteAttributeString("ID", stWildcard);
					writer.WriteAttributeString("Selection", s_WildOpts[stWildcard]);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		public static IDeviceIdentification GetWildcardTypeDevice(string stWildType)
		{
			string stWild;
			if (s_WildOpts.ContainsKey(stWildType))
			{
				stWild = s_WildOpts[stWildType];
			}
			else
			{
				return null;
			}
			// An entry can be null when the loaded file had a Wildcard element without a Selection
			// attribute.
			if (stWild == null)
			{
				return null;
			}
			return DGH.ParseDevIdString(stWild);
		}

		public static void SetWildcardTypeDevice(string stWildType, IDeviceIdentification devId)
		{
			string stDevId = DGH.BuildDevIdString(devId);
			s_WildOpts[stWildType] = stDevId;
		}

		public static string CurrentFile
		{
			get
			{
				return s_stFile;
			}
			set
			{
				s_stFile = value;
			}
		}
	}
}
