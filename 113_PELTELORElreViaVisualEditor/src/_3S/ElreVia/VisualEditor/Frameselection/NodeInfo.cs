/*
 * Holds an immutable reference to a selected object as a project handle, object GUID and
 * namespace, plus assignment info that may be null. FilterControlBase creates these from navigator
 * or find nodes.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	internal class NodeInfo
	{
		internal NodeInfo (int projectHandle, Guid objectGuid, string stNamespace, 
						   FrameParameterAssignmentInfo optAssignInfo)
		{
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
			_namespace = stNamespace;
			_optAssignInfo = optAssignInfo;
		}

		/// <summary>
		/// Takes the handle and GUID from the stub; navigator selections use the other constructor
		/// and pass null assignment info.
		/// </summary>
		internal NodeInfo (IMetaObjectStub mos, string stNamespace, FrameParameterAssignmentInfo optAssignInfo)
			: this (mos.ProjectHandle, mos.ObjectGuid, stNamespace, optAssignInfo)
		{
			Debug.Assert (mos != null, "mos != null");
		}

		internal int ProjectHandle {
			get { return _projectHandle; }
		}

		internal Guid ObjectGuid {
			get { return _objectGuid; }
		}

		internal string Namespace {
			get { return _namespace;}
		}

		/// <summary>
		/// Null when the source node carries no assignment, which is always the case for navigator
		/// selections.
		/// </summary>
		internal FrameParameterAssignmentInfo AssignInfo {
			get { return _optAssignInfo; }
		}

		#region Implementation

		private readonly int _projectHandle;
		private readonly System.Guid _objectGuid;
		private readonly string _namespace;
		private readonly FrameParameterAssignmentInfo _optAssignInfo;
		#endregion
	}
}
