/*
 * Describes a location inside a project object, given by an ObjectId, a position and a length, and
 * compares by all three. Its text is built lazily on the first ToString call and then cached. It
 * uses "RETURN" when the breakpoint manager reports that position as the object's implicit return,
 * and otherwise the object's own position text.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.Breakpoints
{
    ////////////////////////////////////////////////////////////////////////////
    /// PositionData
    ///
    internal class PositionData
    {
        //==============================================
        private string _stPosition;
        //==============================================
        public PositionData(ObjectId oid, long nPosition, int nLength)
        {
            // The ObjectId must not be null, because Equals and GetHashCode dereference it.
            if (null == oid)
            {
                throw new ArgumentNullException("oid");
            }
            this.ObjectId = oid;
            this.Position = nPosition;
            this.Length = nLength;
        }
        //==============================================
        public ObjectId ObjectId
        {
            get;
            private set;
        }
        //==============================================
        public long Position
        {
            get;
            private set;
        }
        //==============================================
        public int Length
        {
            get;
            private set;
        }
        //==============================================
        public override bool Equals(object obj)
        {
            // Equality needs the same ObjectId, position and length; the same position with a
            // different length counts as another location.
            return (null != obj) &&
                (obj is PositionData) &&
                ((PositionData)obj).ObjectId.Equals(ObjectId) &&
                ((PositionData)obj).Position == Position &&
                ((PositionData)obj).Length == Length;
        }
        //==============================================
        public override int GetHashCode()
        {
            // Combines the hashes of all three parts by XOR, matching the fields compared in
            // Equals.
            return ObjectId.GetHashCode() ^ Position.GetHashCode() ^ Length.GetHashCode();
        }
        //==============================================
        public override string ToString()
        {
            if (null == _stPosition)
            {
                try
                {
                    long nPosition;
                    int nLength;
                    // When the position equals the object's implicit return position, the text
                    // becomes "RETURN"; the length returned by the manager is not compared.
                    if (APEnvironment.BPMgr.GetImplicitReturnPosition(ObjectId.ProjectHandle, ObjectId.ObjectGuid, out nPosition, out nLength) &&
                        Position == nPosition)
                    {
                        _stPosition = "RETURN";
                    }
                    else
                    {
                        Core.Objects.IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(ObjectId.ProjectHandle, ObjectId.ObjectGuid);
                        Debug.Assert(null != meta);
                        _stPosition = meta.Object.GetPositionText(Position);
                    }
                }
                catch
                {
                    // Any failure is cached as "???", so later calls return it without trying
                    // again.
                    _stPosition = "???";
                }
            }
            return _stPosition;
        }
    }
}
