using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManagement;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The visualizations that a frame element shows. The names are stored with the element; the
	/// frame's reference array (and, for a tab control, its tab array) is kept at one entry per name.
	/// </summary>
	[TypeGuid("{0C9C0B8B-63B2-4C47-9A4E-55E6B7A3F0D1}")]
	[StorageVersion("3.3.0.0")]
	public class VisualFrameInfo : GenericObject2, IVisualFrameInfo5
	{
		[DefaultSerialization("ContainedVisualizations"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string[] _containedVisualizations = new string[0];

		/// <summary>
		/// Raised with the counter node of the reference array after the array was resized.
		/// </summary>
		public event Action<IBasicTypeNode> FrameReferenceChanged;

		/// <summary>
		/// The frame's reference array and the element that holds it (set when the element attaches).
		/// </summary>
		public KeyValuePair<DynamicArrayNode, GenericVisualElem> FrameElementInfo { get; set; }

		/// <summary>
		/// The tab array of a tab control and the element that holds it.
		/// </summary>
		public KeyValuePair<DynamicArrayNode, GenericVisualElem> FrameElementInfoTab { get; set; }

		public string[] ContainedVisualizations
		{
			get { return _containedVisualizations; }
			set { SetContainedVisualizations(value, -1, Guid.Empty); }
		}

		public IEnumerable<IVisualFrameReference> ReferencedVisualizations
		{
			get
			{
				foreach (string stName in _containedVisualizations)
					yield return new FrameReference(stName);
			}
		}

		public void UpdateReferenceNames(string[] stNames)
		{
			OnlySetContainedVisualizations(stNames);
		}

		public void OnlySetContainedVisualizations(string[] containedVisualizations)
		{
			_containedVisualizations = containedVisualizations ?? new string[0];
		}

		public void SetContainedVisualizations(string[] references, int projectHandle, Guid appGuid)
		{
			OnlySetContainedVisualizations(references);
			IBasicTypeNode tnCounter = Resize(FrameElementInfo.Key);
			Resize(FrameElementInfoTab.Key);
			if (FrameReferenceChanged != null)
				FrameReferenceChanged(tnCounter);
		}

		public void SetReferencedVisualizations(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid)
		{
			List<string> names = new List<string>();
			if (references != null)
				foreach (IVisualFrameReference reference in references)
					names.Add(reference.ReferencedVisualization);
			SetContainedVisualizations(names.ToArray(), projectHandle, appGuid);
		}

		private IBasicTypeNode Resize(DynamicArrayNode array)
		{
			if (array == null)
				return null;
			while (array.ChildCount > _containedVisualizations.Length)
				array.RemoveChild(array.ChildCount - 1);
			while (array.ChildCount < _containedVisualizations.Length)
				array.AddChild();
			return array.CounterNode;
		}

		private sealed class FrameReference : IVisualFrameReference
		{
			private readonly string _stName;

			internal FrameReference(string stName)
			{
				_stName = stName;
			}

			public string ReferencedVisualization
			{
				get { return _stName; }
			}
		}
	}
}
