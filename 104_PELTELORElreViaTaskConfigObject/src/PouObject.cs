using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// A call of a program unit by a task. Its id is unique within the task and is the position
    /// of the call in the code the task configuration generates.
    /// </summary>
    [TypeGuid("{5B237F75-7667-44D0-B169-A50D9EA67E58}")]
    [StorageVersion("3.3.0.0")]
    public class PouObject : GenericObject2, IPouObject
    {
        [DefaultSerialization("Name"), StorageVersion("3.3.0.0")]
        private string _stName = string.Empty;

        [DefaultSerialization("Comment"), StorageVersion("3.3.0.0")]
        private string _stComment = string.Empty;

        [DefaultSerialization("Id"), StorageVersion("3.3.0.0")]
        private long _lId;

        public PouObject()
        {
        }

        public PouObject(string stName, long lId)
        {
            _stName = stName;
            _lId = lId;
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public string Comment
        {
            get { return _stComment; }
            set { _stComment = value; }
        }

        public long Id
        {
            get { return _lId; }
        }
    }
}
