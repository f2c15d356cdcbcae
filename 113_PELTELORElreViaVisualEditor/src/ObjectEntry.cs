/*
 * Pairs a project handle with an object GUID as a value-like key. Equality and hashing use both
 * fields. A negative handle together with an empty GUID marks the invalid entry.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class ObjectEntry
    {
        private const Int32 InvalidHandle = -1;

        private Int32 _projectHandle;
        private Guid _gdObject;

        public ObjectEntry(Int32 nHandle, Guid gdObject)
        {
            _projectHandle = nHandle;
            _gdObject = gdObject;
        }

        public Int32 ProjectHandle
        {
            get { return _projectHandle; }
        }


        public Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ObjectEntry))
                return false;
            ObjectEntry entry = (ObjectEntry)obj;
            return _projectHandle == entry._projectHandle && _gdObject == entry._gdObject;
        }

        public override int GetHashCode()
        {
            // Combines the two hashes with XOR, so entries that are equal under Equals hash alike.
            return _projectHandle.GetHashCode() ^ _gdObject.GetHashCode();
        }

        public static ObjectEntry InvalidEntry
        {
            get
            {
                // Returns a new instance on each call, so test with Invalid or Equals rather than
                // by reference.
                return new ObjectEntry(InvalidHandle, Guid.Empty);
            }
        }

		public bool Invalid
		{
			get
			{
				return _projectHandle < 0 && _gdObject == Guid.Empty;
			}
		}
    }
}
