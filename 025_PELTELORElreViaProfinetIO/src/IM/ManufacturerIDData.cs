/*
 * Supplies the manufacturer table, preferring a copy downloaded in the background and falling back
 * to the table embedded in the resources. Init starts the download, but never while one is already
 * running. Until the download finishes, or if it fails, GetManIDTable parses the embedded copy
 * again on every call.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Net;
using PELTELOR.ElreVia.Core;
using System.Xml.Schema;
using System.ComponentModel;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>
    /// Loads and holds Man_ID_Table.xml data.
    /// </summary>
    internal class ManufacturerIDData
    {
        private BackgroundWorker backgroundWorker;
        private Man_ID_Table onlineManID;
        /// <summary>
        /// Set while the worker runs, so repeated Init calls start no second download. It is
        /// cleared on completion, so after a failed download a later Init call tries again.
        /// </summary>
        private bool loading = false;


        /// <summary>
        /// Load online file async
        /// </summary>
        internal void Init()
        {
            // Once an online table is held, no further download is started.
            if (this.onlineManID == null && !loading)
            {
                loading = true;
                backgroundWorker = new BackgroundWorker();
                backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
                backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Resets the loading flag
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.loading = false;
        }
        
        /// <summary>
        /// Imports Online file
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any failure, such as no network or bad XML, is swallowed. This leaves onlineManID
            // null, so callers keep using the embedded table.
            try
            {
                this.onlineManID = this.LoadOnline();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get ManIDTable from online source or local file
        /// </summary>
        internal Man_ID_Table GetManIDTable()
        {
            if (this.onlineManID != null)
            {
                return this.onlineManID;
            }
            else
            {
                return this.Load();
            }
        }

        /// <summary>
        /// Loads Man_ID_Table.xml from embedded resource.
        /// </summary>
        internal Man_ID_Table Load()
        {
            try
            {
                // Parses the resource string. When the root element does not match Man_ID_Table,
                // CanDeserialize is false and the method returns null without a message.
                // Exceptions are reported through the message service and also yield null.
                StringReader sr = new StringReader(IMRes.Man_ID_Table);
                System.Xml.XmlReader cr = System.Xml.XmlReader.Create(sr);
                XmlSerializer serializer = new XmlSerializer(typeof(Man_ID_Table));
                if (serializer.CanDeserialize(cr))
                {
                    Man_ID_Table tables = (Man_ID_Table)serializer.Deserialize(cr);
                    return tables;
                }
            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "Exception");
            }
            return null;
        }


        /// <summary>
        /// Load Man_ID_Table.xml data online
        /// </summary>
        internal Man_ID_Table LoadOnline()
        {
            // Network and HTTP errors throw here and are left to the caller. The response and
            // reader are disposed even when deserialization throws. Null is returned when the root
            // element does not match.
            string uri = IMRes.manIDTableURL;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            using (WebResponse response = request.GetResponse())
            {
                using (XmlReader rdr = XmlReader.Create(response.GetResponseStream()))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Man_ID_Table));
                    if (serializer.CanDeserialize(rdr))
                    {
                        Man_ID_Table manIDTable = (Man_ID_Table)serializer.Deserialize(rdr);
                       return manIDTable;
                    }
                }
            }
            return null;
        }


    }

}
