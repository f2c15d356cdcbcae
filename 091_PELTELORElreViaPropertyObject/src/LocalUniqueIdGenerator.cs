/*
 * Exposes DefaultUniqueIdGenerator through explicit IUniqueIdGenerator members, each forwarding
 * straight to the matching base method, so callers holding the interface get the base behaviour
 * unchanged.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyObject {
	internal class LocalUniqueIdGenerator: DefaultUniqueIdGenerator, IUniqueIdGenerator {

		public LocalUniqueIdGenerator () {
		}
		
		void IUniqueIdGenerator.Reset() {
			base.Reset();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed) {
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId) {
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(long nId) {
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(string st) {
			base.RestoreFromString(st);
		}

		string IUniqueIdGenerator.StoreToString() {
			return base.StoreToString();
		}
	}
}
