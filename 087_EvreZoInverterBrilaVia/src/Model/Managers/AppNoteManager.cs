/*
 * Reads the application-note catalogue once, during construction, from an XML file in the
 * AppManuals folder under the given root, and turns each entry into an IAppNote held in
 * ApplicationNotes. Each note's path is the root plus the note's own folder, and whether its file
 * exists is checked at load time. Any failure leaves the list empty or only partly filled.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using Seldelio.Common.SerializationExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class AppNoteManager : IAppNoteManager
    {
        public List<IAppNote> ApplicationNotes
        {
            get
            {
                return appNotes;
            }
        }
        List<IAppNote> appNotes = new List<IAppNote>();
        string LocalProjectAppManualFolder;
        string RootFolder;

        public AppNoteManager(string rootFolder)
        {
            // Trailing backslashes are trimmed and exactly one is added back, so "D:\Work\\" and
            // "D:\Work" both give "D:\Work\".
            RootFolder = rootFolder.TrimEnd('\\') + @"\";
            LocalProjectAppManualFolder = String.Format(@"{0}AppManuals\", RootFolder);
            PopulateApplicationsNotes();
        }

        private void PopulateApplicationsNotes()
        {
            try
            {
                XElement xmlTree = XElement.Load(LocalProjectAppManualFolder + @"\ApplicationNoteInformation.xml");
                ApplicationNoteInformation appNoteInfo = xmlTree.Deserialize<ApplicationNoteInformation>();

                foreach (ApplicationNote note in appNoteInfo.Items)
                {
                    IAppNote appNote = new AppNote(note.Name, note.FileName, note.Description, RootFolder + note.Folder + "\\", note.Topic);
                    // This is a snapshot taken at load time; nothing here updates it if the file
                    // appears or goes later.
                    appNote.IsFilePresent = File.Exists(appNote.FullFileName);
                    appNotes.Add(appNote);
                }
            }
            catch
            {
                //ignore as we may not have any NOTES in the customers project location.
            }
        }
    }
}
