using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// utility methods to deal with compiler versions
	/// </summary>
	public static class CompilerVersions
	{
		/// <summary>
		/// checks if last compiled version is &lt; V3.4 
		/// </summary>
		public static bool LT_V34
		{
			get
			{
				return !CompilerVersionManager.CompilerVersionGreaterEq(3, 4, 0, 0);
			}
		}

		#region private

		private static ICompilerVersionManager6 CompilerVersionManager
		{
			get
			{
				// Looked up on every access, and cast to the newer interface, which throws if the
				// registered instance doesn't implement it.
				return (ICompilerVersionManager6)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(ICompilerVersionManager).FullName);
			}
		}

		#endregion
	}
}
