using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// The project compare as the platform's service (by the type guid its users name): the diff
	/// tree of two open projects, compared as the diff view compares them (its root holds the
	/// objects at the top of both projects).
	/// </summary>
	[TypeGuid("{99F75C51-AB43-4AB1-8CC4-4A49E98878FE}")]
	public class ProjectDiffService : IProjectDiffService
	{
		public IProjectDiffOptions CreateDiffOptions()
		{
			return new ProjectDiffOptions();
		}

		public IProjectDiffTreeElement CreateDiffTree(int nLeftProjectHandle, int nRightProjectHandle, IProjectDiffOptions options)
		{
			var root = new ProjectDiffNode(null, Guid.Empty, null, Guid.Empty, null, DiffState.Equal);
			root.Children.AddRange(new ProjectComparer(nLeftProjectHandle, nRightProjectHandle, options.IgnoreWhitespace, options.IgnoreProperties).Compare());
			return root;
		}

		private class ProjectDiffOptions : IProjectDiffOptions
		{
			public bool IgnoreWhitespace { get; set; }

			public bool IgnoreComments { get; set; }

			public bool IgnoreProperties { get; set; }

			public bool CollapseRenames { get; set; }

			public bool CompareHidden { get; set; }

			public bool CompareTransient { get; set; }

			public bool ShowProjectsAreEqualMessage { get; set; }
		}
	}
}
