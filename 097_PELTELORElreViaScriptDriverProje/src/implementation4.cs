/*
 * Runs a project comparison through the project diff service and exposes the result to scripts.
 * The constructor maps ComparisonFlags onto diff options, asks the service for a diff tree of the
 * two projects' handles, and BuildTree walks that tree once, recording one ScriptComparedObject
 * per node. Records sit in a flat list behind enumeration, Count and the integer indexer, and in
 * per-side dictionaries keyed by script object for single-object lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
#pragma warning disable 649
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
#pragma warning restore 649

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	public sealed class ScriptComparisonResult : IScriptComparisonResult
	{
		public IExtendedObject<IScriptProject> left_project { get; }
		public IExtendedObject<IScriptProject> right_project { get; }

		readonly LDictionary<IScriptObject, ScriptComparedObject> _leftObjects = new LDictionary<IScriptObject, ScriptComparedObject>();
		readonly LDictionary<IScriptObject, ScriptComparedObject> _rightObjects  = new LDictionary<IScriptObject, ScriptComparedObject>();
		readonly LList<ScriptComparedObject> _allChanges = new LList<ScriptComparedObject>();

		internal ScriptComparisonResult(IExtendedObject<IScriptProject> leftProject, IExtendedObject<IScriptProject> rightProject, ComparisonFlags flags)
		{
			if (leftProject == null) throw new ArgumentNullException(nameof(leftProject));
			if (rightProject == null) throw new ArgumentNullException(nameof(rightProject));

			this.left_project = leftProject;
			this.right_project = rightProject;

			var service = APEnvironment.ProjectDiffServiceOrNull;
			if (service == null)
				throw new NotImplementedException(Resource1.ProjectDiffServiceNotPresent);

			var options = service.CreateDiffOptions();
			options.IgnoreWhitespace      = ((ComparisonFlags) flags).HasFlag(ComparisonFlags.IgnoreWhitespace);
			options.IgnoreComments        = ((ComparisonFlags) flags).HasFlag(ComparisonFlags.IgnoreComments);
			options.IgnoreProperties      = ((ComparisonFlags) flags).HasFlag(ComparisonFlags.IgnoreProperties);
			// Inverted: renames are collapsed unless the caller sets DoNotIgnoreRenames.
			options.CollapseRenames       = !((ComparisonFlags) flags).HasFlag(ComparisonFlags.DoNotIgnoreRenames);
			options.CompareHidden         = ((ComparisonFlags) flags).HasFlag(ComparisonFlags.ObjectTypesHiddenInStandardMode);
			options.CompareTransient      = ((ComparisonFlags) flags).HasFlag(ComparisonFlags.ObjectTypesFromNonPersistentLibraries);
			options.ShowProjectsAreEqualMessage = false;
			

			// BuildTree has to come after left_project and right_project are set, because it
			// builds script objects from them.
			var treeRoot = service.CreateDiffTree(leftProject.BaseObject.handle, rightProject.BaseObject.handle, options);
			BuildTree(treeRoot);
		}

		private void BuildTree(ProjectCompare.IProjectDiffTreeElement parent)
		{
			foreach (var node in parent.ChildNodes)
			{
				// Pre-order walk: a node's record is added before its children's, so parents
				// precede their descendants in the flat list.
				var newObject = new ScriptComparedObject { differences = ToTheirType(node.DiffState) };
				_allChanges.Add(newObject);

				// An empty guid leaves that side's property null and adds no dictionary entry for
				// it.
				if (node.LeftObjectGuid != Guid.Empty)
				{
					var left = new ScriptObject(left_project, node.LeftObjectGuid);
					newObject.left_object = left.Extender;
					_leftObjects.Add(left, newObject);
				}

				if (node.RightObjectGuid != Guid.Empty)
				{
					var right = new ScriptObject(right_project, node.RightObjectGuid);
					newObject.right_object = right.Extender;
					_rightObjects.Add(right, newObject);
				}

				BuildTree(node);
			}
		}

		/// <summary>
		/// Converts by numeric value, which holds only if both enums define matching members; the
		/// asserts check the names in order and run only in debug builds.
		/// </summary>
		private static ObjectDifferences ToTheirType(ProjectCompare.DiffState nodeDiffState)
		{
			Debug.Assert(ObjectDifferences.Changed.HasFlag(ObjectDifferences.ChangedDependencies));
			Debug.Assert(ObjectDifferences.Unchanged.HasFlag(ObjectDifferences.UnchangedDependencies));
			// Every incoming diff state is expected to carry UnchangedDependencies.
			Debug.Assert(nodeDiffState.HasFlag(ProjectCompare.DiffState.UnchangedDependencies));
			Debug.Assert(Enum.GetNames(typeof(ProjectCompare.DiffState)).SequenceEqual(Enum.GetNames(typeof(ObjectDifferences))));

			return (ObjectDifferences) nodeDiffState;
		}

		public IScriptComparedObject get_diff_state(IExtendedObject<IScriptObject> script_object)
		{
			if (script_object == null) throw new ArgumentNullException(nameof(script_object));
			ScriptComparedObject changes;
			// The left side is searched first; the right dictionary is used only when the object
			// is not found there.
			if (_leftObjects.TryGetValue(script_object.BaseObject, out changes))
				return changes;
			changes = _rightObjects[script_object.BaseObject];
			return changes;
		}

		public IScriptComparedObject this[IExtendedObject<IScriptObject> script_object] => get_diff_state(script_object);

		/// <summary>
		/// get changes for a specific change type
		/// </summary>
		/// <param name="state">the relevant change type flags, can be combined.
		/// NOTE: passing ObjectDifferences.Zero will return the objects without any differences</param>
		public IEnumerable<IScriptComparedObject> get_changed_objects(ObjectDifferences state = ObjectDifferences.All)
		{
			// Zero needs its own branch because with state 0 the bitwise test below is 0 for every
			// record. With state Changed, records flagged only ChangedDependencies also match,
			// since the asserts require Changed to include that flag.
			if (state == ObjectDifferences.Zero)
				return _allChanges.Where(c => c.differences == ObjectDifferences.Zero);
			// binary and is cast
			return _allChanges.Where(kvp => (kvp.differences & state) != 0);
		}

		public IEnumerable<IScriptComparedObject> this[ObjectDifferences state] => get_changed_objects(state);

		public IEnumerator<IScriptComparedObject> GetEnumerator() => _allChanges.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public int Count => _allChanges.Count; 

		/// <summary>
		/// Indexes the flat pre-order list, so index 0 is the first child of the tree root; the
		/// root itself is never recorded.
		/// </summary>
		public IScriptComparedObject this[int index] => _allChanges[index]; 
	}

	/// <summary>
	/// Filled by BuildTree; a side with no object leaves its property null.
	/// </summary>
	internal sealed class ScriptComparedObject : IScriptComparedObject
	{
		public IExtendedObject<IScriptObject> left_object { get; internal set; }
		public IExtendedObject<IScriptObject> right_object { get; internal set; }
		public ObjectDifferences differences { get; internal set; }
	}
}
