// Stand-in for the platform's trend recording manager plug-in: the object below an application that
// holds its trend recordings (110's objects), saved with the project, and its factory.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    [TypeGuid("{bc3e0a86-ff36-484e-8687-ab3144f25797}")]
    [StorageVersion("3.5.0.0")]
    public class TrendRecordingManagerObject : GenericObject2, IObject, ITrendRecordingManagerObject
    {
        readonly IdGenerator _idGen = new IdGenerator();

        /// <summary>
        /// The description of the trend recordings below the manager that the controller gets: for
        /// each its name, its packet, its store interval and number of variables; empty without one.
        /// </summary>
        public string GetTrendRecordingDescription()
        {
            if (MetaObject == null)
                return string.Empty;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            var recordings = MetaObject.SubObjectGuids.Select(g => objectMgr.GetObjectToRead(MetaObject.ProjectHandle, g))
                .Where(mo => mo.Object is ITrendRecordingObject2).ToList();
            if (recordings.Count == 0)
                return string.Empty;
            return new XElement("TrendRecordings", recordings.Select(mo =>
            {
                var trend = (ITrendRecordingObject2)mo.Object;
                return new XElement("TrendRecording", new XAttribute("Name", mo.Name),
                    new XAttribute("Packet", trend.Packet == null ? string.Empty : trend.Packet.PacketName),
                    new XAttribute("StoreEveryNMilliseconds", trend.StoreEveryNMilliseconds),
                    new XAttribute("MaxNumberOfVariables", trend.MaxNumberOfVariables));
            })).ToString();
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool CheckName(string stName)
        {
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IApplicationObject;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(ITrendRecordingObject).IsAssignableFrom(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return AcceptsParentObject(parentObject) ? 0 : -1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        class IdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
        }
    }

    /// <summary>Creates the trend recording manager of an application; it takes no batch arguments.</summary>
    [TypeGuid("{0ddbf49b-6329-4192-b8fc-232524b695f7}")]
    public class TrendRecordingManagerObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(TrendRecordingManagerObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return new Type[0]; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return "Trend Recording Manager"; }
        }

        public string Description
        {
            get { return "Holds the trend recordings of an application."; }
        }

        public string ObjectBaseName
        {
            get { return "TrendRecordingManager"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public IObject Create()
        {
            return new TrendRecordingManagerObject();
        }

        public IObject Create(params string[] stBatchArguments)
        {
            return Create();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
        }

        public bool AcceptsParentObject(IObject objPar)
        {
            return objPar is IApplicationObject;
        }
    }
}
