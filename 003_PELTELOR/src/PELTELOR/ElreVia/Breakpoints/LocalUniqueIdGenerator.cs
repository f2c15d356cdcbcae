/*
 * Each IUniqueIdGenerator member here forwards unchanged to the same-named method of
 * DefaultUniqueIdGenerator, so ids are issued, marked, stored and restored just as the base
 * generator does.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		public LocalUniqueIdGenerator()
			: base()
		{ }

		#region IUniqueIdGenerator Members

		/// <summary>
		/// These members are explicit, so they are reached only through an IUniqueIdGenerator
		/// reference.
		/// </summary>
		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}


		#endregion
	}
}
