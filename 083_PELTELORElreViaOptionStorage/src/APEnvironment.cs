using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.OptionStorage
{
	/// <summary>
	/// Static access point to the engine, option editors and XML archive reader and writer. All
	/// members resolve their dependencies through one lazily created bag on first use.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Returns the engine interface.
		/// </summary>
		public static IEngine3 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}

		/// <summary>
		/// Creates the interface instances of the <see cref="Core.Options.IOptionEditor"/> components.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Core.Options.IOptionEditor> CreateOptionEditors()
		{
			return s_bag.Value.OptionEditorsProvider.Create();
		}

		/// <summary>
		/// Creates a new XML archive reader instance.
		/// </summary>
		public static Core.Objects.IArchiveReader CreateXmlArchiveReader()
		{
			return s_bag.Value.XmlArchiveReaderProvider.Create();
		}

		/// <summary>
		/// Creates a new XML archive writer instance.
		/// </summary>
		public static Core.Objects.IArchiveWriter CreateXmlArchiveWriter()
		{
			return s_bag.Value.XmlArchiveWriterProvider.Create();
		}

		/// <summary>
		/// The bag injects its dependencies in its constructor, so nothing is resolved until a
		/// member is first read.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
}
