/*
 * Describes one call stack frame by the code location of a POU and the location of its instance,
 * plus a stack pointer and optional location details. Two entries are equal when both locations
 * match by area and offset, and the stack pointer and location details play no part. The hash is
 * built from the same areas and offsets, so it agrees with that equality.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
        public class CallStackEntry : ICallStackEntry2
        {
                private IDataLocation _dlPOU;
                private IDataLocation _dlInstance;
                private IDataLocationInformation _dlLocationInfo;
                private ulong _ulStackPointer;

                public CallStackEntry(DataLocation dlPOU, DataLocation dlInstance, ulong ulStackPointer, IDataLocationInformation dlInfo)
                {
                        _dlPOU = dlPOU;
                        _dlInstance = dlInstance;
                        _ulStackPointer = ulStackPointer;
                        _dlLocationInfo = dlInfo;
                }
                /// <summary>
                /// Leaves the location details null; they can be filled in later through the
                /// internal setter of LocationInformation.
                /// </summary>
                internal CallStackEntry(DataLocation dlPOU, DataLocation dlInstance, ulong ulStackPointer)
                        : this(dlPOU, dlInstance, ulStackPointer, null)
                {

                }

                public IDataLocation LocationPOU
                {
                        get { return _dlPOU; }
                }

                public IDataLocation LocationInstance
                {
                        get { return _dlInstance; }
                }

                public IDataLocationInformation LocationInformation
                {
                        get { return _dlLocationInfo; }
                        // Internal so that code outside the assembly can only read the details
                        // after they are attached.
                        internal set { _dlLocationInfo = value; }
                }

                public ulong StackPointer
                {
                        get { return _ulStackPointer; }
                }
                public override bool Equals(object obj)
                {
                        // The exact type check means an instance of a derived type is never equal
                        // to a plain CallStackEntry, even with the same locations.
                        if (obj == null || this.GetType() != obj.GetType())
                                return false;

                        CallStackEntry other = (CallStackEntry)obj;

                        // DataLocation does not override GetHashCode, so GetHashCode below hashes
                        // the areas and offsets that IsEqual compares.
                        return _dlPOU.IsEqual(other._dlPOU) && _dlInstance.IsEqual(other._dlInstance);
                }

                public override int GetHashCode()
                {
                        // The instance area is shifted up 16 bits so that swapped POU and instance
                        // values do not cancel out. POU (area 1, offset 0) with instance (area 0,
                        // offset 0) gives 1, while the swapped pair gives 0x10000.
                        return _dlPOU.Area ^ _dlPOU.Offset ^ (_dlInstance.Area << 16) ^ _dlInstance.Offset;
                }
        }
}
