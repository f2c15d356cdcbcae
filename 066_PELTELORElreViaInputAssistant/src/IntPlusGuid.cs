/*
 * A key of one project object: equal only when both project handle and object guid match, with a
 * hash that agrees.
 */
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>The key of an object of one project: project handle and object guid.</summary>
	public struct IntPlusGuid : IEquatable<IntPlusGuid>
	{
		public readonly int ProjectHandle;
		public readonly Guid ObjectGuid;

		public IntPlusGuid(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public bool Equals(IntPlusGuid other)
		{
			return ProjectHandle == other.ProjectHandle && ObjectGuid == other.ObjectGuid;
		}

		public override bool Equals(object obj)
		{
			return obj is IntPlusGuid && Equals((IntPlusGuid)obj);
		}

		public override int GetHashCode()
		{
			// Equal keys give equal hashes because both parts are combined with XOR.
			return ProjectHandle ^ ObjectGuid.GetHashCode();
		}
	}
}
