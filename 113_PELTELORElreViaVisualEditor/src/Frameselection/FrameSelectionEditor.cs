/*
 * Lets the user build an ordered list of visualizations to show in a frame. The left side lists
 * available visualizations through an AvailableVisusControl, which calls back into this form as
 * IVisuSelectionHost to get a navigator filtered by FilterCallback. The right side is a
 * TreeTableView bound to a SelectedVisusModel, and the toolbar inserts, deletes or moves blocks of
 * consecutive selected rows. After each such change the first row is re-highlighted, and button
 * states are recomputed when a selection changes. The caller reads the result from
 * SelectedVisualizations, and the splitter ratio and name-selection flag are saved and restored
 * through IDialogStateExtension.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public partial class FrameSelectionEditor : Form, IDialogStateExtension, IVisuSelectionHost
	{
		/// <summary>
		/// Stub of the visualization being edited; its ProjectHandle, ObjectGuid and
		/// ParentObjectGuid drive the navigator, the recursion check and the precompile context.
		/// Only the parameterized constructor sets it, so the host members need that constructor.
		/// </summary>
		private readonly IMetaObjectStub _visualization;
		private readonly RecursionCache _recursionCache;
		/// <summary>
		/// Search algorithms shared by the recursion cache and the selection model, created once
		/// per dialog when the fields are initialized.
		/// </summary>
		private readonly IVisualObjectSearchAlgorithms3 _searchAlgos = (IVisualObjectSearchAlgorithms3)ComponentManager.Singleton.CreateInstance( Guids.CachingVisualObjectSearchAlgorithms );
		/// <summary>
		/// Model behind the right-hand tree; the children of its Sentinel are the chosen
		/// visualizations in display order.
		/// </summary>
		private readonly SelectedVisusModel _selectionModel;

		public FrameSelectionEditor()
		{
			InitializeComponent();
			toolStrip1.Renderer = new ProfessionalToolStripRenderer();
		}

		/// <summary>
		/// Throws ArgumentNullException for a null list before any object lookups. _visualization
		/// is set first because the recursion cache, the model and the host callbacks reached
		/// through SetContext all read from it.
		/// </summary>
		public FrameSelectionEditor(int projectHandle, Guid objectGuid, IEnumerable<IVisualFrameReference> currentlyReferenced)
			: this()
		{
			if (currentlyReferenced == null)
			{
				throw new ArgumentNullException("currentlyReferenced");
			}

			_visualization = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			_recursionCache = new RecursionCache(projectHandle, objectGuid, _searchAlgos);

			_selectionModel = new SelectedVisusModel(_visualization.ProjectHandle, _visualization.ParentObjectGuid, currentlyReferenced, _searchAlgos);
			
			_ttvSelection.Model = _selectionModel;
			_available.SetContext(this);
		}



		/// <summary>
		/// Visualizations in the primary project use the precompile context of their parent object.
		/// Visualizations in other projects use the library context whose LibraryPath equals that
		/// project's Id, or null if none matches.
		/// </summary>
		private IPreCompileContext DerivePrecompileContext()
		{
			Debug.Assert(SystemInstances.Engine.Projects.PrimaryProject != null, "SystemInstances.Engine.Projects.PrimaryProject != null");
			if (_visualization.ProjectHandle == SystemInstances.Engine.Projects.PrimaryProject.Handle)
			{
				return SystemInstances.LanguageModelMgr.GetPrecompileContext(_visualization.ParentObjectGuid);
			}

			IProject pro = SystemInstances.Engine.Projects.GetProjectByHandle(_visualization.ProjectHandle);
			Debug.Assert(pro != null, "pro != null");
			foreach (IPreCompileContext current in SystemInstances.LanguageModelMgr.LibraryContexts)
			{
				if (pro.Id == current.LibraryPath)
				{
					return current;
				}
			}
			return null;
		}





		/// <summary>
		/// Maps each row, in display order, to a frame reference. Rows carrying parameter info
		/// return their stored reference, rows with an initial assignment build one from their path
		/// plus the node, and all other rows build one from the path alone. The parameter-info
		/// check comes first.
		/// </summary>
		public IEnumerable<IVisualFrameReference> SelectedVisualizations
		{
			get { return Fun.ToArr(Fun.Map<FrameSelVisuNodeBase, IVisualFrameReference>(node =>
				{
					var paramInfoNode = node as FrameSelVisuNodeMetaObjectStubWithParamterInfo;
					var initialAssignNode = node as FrameSelVisuNodeMetaObjectStubWithInitialAssign;
					if (paramInfoNode != null)
					{
						return paramInfoNode.FrameReference;
					}
					if(initialAssignNode != null)
					{
						return Utilities.GetFrameReferenceObject(node.Path, initialAssignNode);
					}
					return Utilities.GetFrameReferenceObject(node.Path);
				}, SelectedVisualizationNodes
			)); }
		}

		/// <summary>
		/// Walks the Sentinel's children lazily; the cast throws if a child is not a
		/// FrameSelVisuNodeBase.
		/// </summary>
		private IEnumerable<FrameSelVisuNodeBase> SelectedVisualizationNodes
		{
			get 
			{
				for (int i = 0; i < _selectionModel.Sentinel.ChildCount; i++)
				{
					yield return (FrameSelVisuNodeBase)_selectionModel.Sentinel.GetChild(i); 
				}
			}
		}

		/// <summary>
		/// Returns true to show a navigator node. Nodes that are not IVisuNavigatorVisuNode always
		/// pass. In target-visu-light mode a visualization is also hidden if it has IEC interface
		/// variables, is a target or temp target visualization, or has an empty or different
		/// application guid. Any visualization that passes is then put through the cached recursion
		/// check.
		/// </summary>
		private bool FilterCallback(IVisuNavigator navigator, IVisuNavigatorNode node)
		{
			Debug.Assert(_recursionCache != null, "_recursionCache != null");
			Debug.Assert(node != null, "node != null");

			var visuNode = node as IVisuNavigatorVisuNode;


			// The target-visu-light helper is re-initialized with the edited visualization on each
			// call, before IsTargetVisuLight is asked.
			ITargetVisuLight tvl = Utilities.TargetVisuLight;
			if (tvl != null)
				tvl.Initialize(_visualization.ProjectHandle, _visualization.ObjectGuid);
			if (visuNode != null && tvl != null && tvl.IsTargetVisuLight())
			{
				IVisualInterfaceService visService = Common.CreateInstance<IVisualInterfaceService>(Guids.VisualInterfaceVariablesService);
				IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(visuNode.ProjectHandle, visuNode.ObjectGuid);
				Debug.Assert(metaObject.Object is IVisualObject, "metaObject.Object is IVisualObject");

				IVisualObject visualObject = (IVisualObject)metaObject.Object;

				IVisualProperty3 prop = metaObject.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty3;
				bool isTVL = false;
				if (prop != null)
				{
					isTVL = prop.UsageType == VisualUsageType.TargetVisualization ||
						prop.UsageType == VisualUsageType.TempTargetVisualization;
				}


				visService.Initialize(visualObject);
				IVisualInterfaceVariable[] interfaceVariables = visService.GetVariables(GetVariablesRequest.IecVarsOnly);
				if (interfaceVariables.Length > 0)
				{
					return false;
				}
				if (isTVL)
				{
					return false;
				}
				IMetaObjectStub visualizationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(visuNode.ProjectHandle, visuNode.ObjectGuid);
				Guid applicationTarget = Utilities.GetApplicationGuid(visualizationStub);
				Guid myApplicationTarget = Utilities.GetApplicationGuid(_visualization);
				// An empty application guid is rejected even when the edited visualization's own
				// guid is also empty.
				if (applicationTarget == Guid.Empty || applicationTarget != myApplicationTarget)
				{
					return false;
				}
			}

			return !(visuNode != null && _recursionCache.WouldCauseRecursion(visuNode));
		}

		/// <summary>
		/// Highlights the first row and sets button states, then asks the engine to move focus to
		/// the filter control of the available side on the primary thread.
		/// </summary>
		private void FrameSelectionEditor_Load(object sender, EventArgs e)
		{
			HighlightFirstSelectedVisu();
			UpdateControlStates();
			SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(delegate
			                                                              	{
			                                                              		_available.ActiveFilterControl.FilterControl.Focus();
			                                                              	}), null, true);
		}

		/// <summary>
		/// Insert is enabled when anything is selected on the left, and delete when any row is
		/// selected on the right. Each move button is enabled when at least one contiguous block
		/// can move that way. OK is disabled while any row is a FrameSelVisuNodeNotAvailable.
		/// </summary>
		private void UpdateControlStates()
		{
			_insertSelection.Enabled = !Fun.IsEmpty(SelectedAvailableVisuNodes);

			_deleteSelection.Enabled = !Fun.IsEmpty(SelectedSelectionNodes);


			bool canMoveDown = false;
			bool canMoveUp = false;

			// Example: 5 rows with rows 0, 1 and 3 selected give blocks [0,1] and [3]. The first
			// block cannot move up but the second can, so both buttons end up enabled.
			foreach (SelectedVisusBlock block in SelectedSelectionBlocks)
			{
				if (block.CanMoveDown)
				{
					canMoveDown = true;
				}
				if (block.CanMoveUp)
				{
					canMoveUp = true;
				}
			}

			_moveDown.Enabled = canMoveDown;
			_moveUp.Enabled = canMoveUp;

			_ok.Enabled = SelectionContainsOnlyValidVisus();
		}

		private bool SelectionContainsOnlyValidVisus()
		{
			foreach (var current in SelectedVisualizationNodes)
			{
				FrameSelVisuNodeNotAvailable notAvailable = current as FrameSelVisuNodeNotAvailable;
				if (notAvailable != null)
				{
					return false;
				}
				
			}

			return true;
		}

		/// <summary>
		/// Sets HighLight to true only for row 0 and to false for every other stub row, leaving
		/// rows of other types untouched. It is called after each insert, delete and move, so the
		/// highlight always follows whichever row is first.
		/// </summary>
		private void HighlightFirstSelectedVisu()
		{
			try
			{
				_ttvSelection.BeginUpdate();
				for (int i = 0; i < _selectionModel.Sentinel.ChildCount; i++)
				{
					var stub = _selectionModel.Sentinel.GetChild(i) as FrameSelVisuNodeMetaObjectStub;
					if (stub != null)
					{
						stub.HighLight = i == 0; 	
					}
				}
			}
			finally
			{
				_ttvSelection.EndUpdate();
			}
		}



		/// <summary>
		/// Appends at the end, because the insert index is the current count of view nodes.
		/// </summary>
		private void AddNodeToSelection(FrameSelVisuNodeMetaObjectStub node)
		{
			Debug.Assert(node != null, "node != null");
			try
			{
				_ttvSelection.BeginUpdate();
				_selectionModel.InsertNode(node, _ttvSelection.Nodes.Count);
				HighlightFirstSelectedVisu();
			}
			finally
			{
				_ttvSelection.EndUpdate();
			}
		}

		/// <summary>
		/// The node type is chosen by whether the available entry carries initial-assignment info.
		/// </summary>
		private void AddNodeToSelection(NodeInfo nodeInfo)
		{

			if (nodeInfo.AssignInfo != null)
			{
				AddNodeToSelection(new FrameSelVisuNodeMetaObjectStubWithInitialAssign(
					nodeInfo.ProjectHandle, nodeInfo.ObjectGuid, nodeInfo.Namespace, nodeInfo.AssignInfo, _selectionModel));
			}
			else
			{
				AddNodeToSelection(new FrameSelVisuNodeMetaObjectStub(
					nodeInfo.ProjectHandle, nodeInfo.ObjectGuid, nodeInfo.Namespace, _selectionModel));
			}
			
		}

		/// <summary>
		/// Appends the selected available entries in their enumeration order; each
		/// AddNodeToSelection nests its own BeginUpdate/EndUpdate inside this one.
		/// </summary>
		private void _insertSelection_Click(object sender, EventArgs e)
		{
			try
			{
				_ttvSelection.BeginUpdate();

				foreach (var current in SelectedAvailableVisuNodes)
				{
					AddNodeToSelection(current);
				}
			}
			finally
			{
				_ttvSelection.EndUpdate();
			}
		}

		private void _deleteSelection_Click(object sender, EventArgs e)
		{
			// delete from bottom to top, so that indices stay unchanged
		

			List<int> indices = new List<int>(SelectedSelectionIndices);
			// Sorting then reversing gives descending order: selecting rows 1, 3 and 2 yields
			// [3,2,1], so removing row 3 first leaves rows 1 and 2 at their indices.
			indices.Sort();
			indices.Reverse();

			try
			{
				_ttvSelection.BeginUpdate();

				foreach (var current in indices)
				{
					_selectionModel.RemoveNodeAt(current);
				}
				

				HighlightFirstSelectedVisu();

				UpdateControlStates();
			}
			finally
			{
				_ttvSelection.EndUpdate();
			}
		}

		/// <summary>
		/// Blocks are computed once, in ascending order, before any move. Blocks are separated by
		/// at least one unselected row, so each block can shift by one without running into the
		/// next.
		/// </summary>
		private void _moveUp_Click(object sender, EventArgs e)
		{
			try
			{
				_ttvSelection.BeginUpdate();
				foreach (var current in SelectedSelectionBlocks)
				{
					current.MoveUp();
				}

				HighlightFirstSelectedVisu();
			}
			finally
			{
				_ttvSelection.EndUpdate();
			}
		}

		/// <summary>
		/// Because CanMoveDown is evaluated lazily per block, a block at the last row stays put
		/// while an earlier block may still move down into the gap above it.
		/// </summary>
		private void _moveDown_Click(object sender, EventArgs e)
		{
			try
			{
				_ttvSelection.BeginUpdate();
				foreach (var current in SelectedSelectionBlocks)
				{
					current.MoveDown();
				}

				HighlightFirstSelectedVisu();
			}
			finally
			{
				_ttvSelection.EndUpdate();
			}
		}

		private IEnumerable<NodeInfo> SelectedAvailableVisuNodes
		{
			get
			{
				return _available.ActiveFilterControl.SelectedNodes;
			}
		}

		private IEnumerable<FrameSelVisuNodeBase>SelectedSelectionNodes
		{
			get
			{
				foreach (TreeTableViewNode node in _ttvSelection.SelectedNodes)
				{
					yield return (FrameSelVisuNodeBase)_ttvSelection.GetModelNode(node);
				}
			}
		}

		/// <summary>
		/// Sorts the selected rows by view index and splits them into runs of consecutive indices;
		/// a new block starts when an index exceeds the previous one by more than 1. Example:
		/// selected indices 4, 1 and 2 sort to 1, 2, 4 and give blocks [1,2] and [4]. A new list is
		/// built on each access.
		/// </summary>
		private IEnumerable<SelectedVisusBlock> SelectedSelectionBlocks
		{
			get
			{
			
				List<SelectedVisusBlock> blocks = new List<SelectedVisusBlock>();
				FrameSelVisuNodeBase lastNode = null;

				List<FrameSelVisuNodeBase> list = new List<FrameSelVisuNodeBase>(SelectedSelectionNodes);
				list.Sort(delegate(FrameSelVisuNodeBase left, FrameSelVisuNodeBase right)
										{
											return _ttvSelection.GetViewNode(left).Index - _ttvSelection.GetViewNode(right).Index;
										});
				
				foreach(FrameSelVisuNodeBase node in list)
				{
					if (lastNode == null || _ttvSelection.GetViewNode(node).Index > _ttvSelection.GetViewNode(lastNode).Index + 1)
					{
						blocks.Add(new SelectedVisusBlock(_ttvSelection));
					}

					lastNode = node;
					blocks[blocks.Count-1].AddNode(node);
				}

				return blocks;
			}
		}

		/// <summary>
		/// Yields view indices in the order the TreeTableView reports its selected nodes, which is
		/// not necessarily sorted.
		/// </summary>
		private IEnumerable<int> SelectedSelectionIndices
		{
			get
			{
				foreach (TreeTableViewNode node in _ttvSelection.SelectedNodes)
				{
					yield return node.Index;
				}
			}
		}

		/// <summary>
		/// Wraps the anonymous focus call that is passed to InvokeInPrimaryThread.
		/// </summary>
		private delegate void VoidDelegate();


		/// <summary>
		/// Shared by the selection-change events of both sides, as wired in the designer.
		/// </summary>
		private void _ttv_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}



		

		/// <summary>
		/// Removes the focused row by its view index; nothing happens when no row has focus.
		/// </summary>
		private void _ttvSelection_DoubleClick(object sender, EventArgs e)
		{
			if (_ttvSelection.FocusedNode != null)
			{
				_selectionModel.RemoveNodeAt(_ttvSelection.FocusedNode.Index);
			}
		}

		/// <summary>
		/// Adds the focused entry of the available side, if there is one.
		/// </summary>
		private void _leftSide_DoubleClick(object sender, EventArgs e)
		{
			NodeInfo info = _available.ActiveFilterControl.FocusedNodeInfo;
			if (info != null)
			{
				AddNodeToSelection(info);
			}
		}

		#region IDialogStateExtension Members

		/// <summary>
		/// Stores the splitter position as a fraction of the width in the invariant culture, for
		/// example a distance of 300 on a width of 1000 gives "0.3". The flag is stored through
		/// bool.ToString, which bool.TryParse reads back.
		/// </summary>
		public Dictionary<string, string> GetAdditionalSettings()
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			result["SplitterRatio"] =
				((float)_splitContainer.SplitterDistance / (float)_splitContainer.Width).ToString(System.Globalization.CultureInfo.InvariantCulture);

			result["VisuSelectionByVisuName"] = _available.SelectByVisuName.ToString();

			return result;
		}

		public void SetAdditionalSettings(Dictionary<string, string> settings)
		{
			string splitterRatioString;
			float splitterRatio;
			if (settings.TryGetValue("SplitterRatio", out splitterRatioString) &&
				float.TryParse(splitterRatioString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out splitterRatio))
			{
				// Clamps the ratio to the range 0.1 to 0.9 and scales it by the current width, for
				// example a stored 0.95 on a width of 800 gives 720. A missing or unparsable key
				// leaves the current value unchanged.
				_splitContainer.SplitterDistance = (int)(Math.Min(0.9, Math.Max(0.1, splitterRatio)) * _splitContainer.Width);
			}
			string visuSelectionByVisuName;
			bool selectByVisuName;
			if (settings.TryGetValue("VisuSelectionByVisuName", out visuSelectionByVisuName) &&
				bool.TryParse(visuSelectionByVisuName, out selectByVisuName))
			{
				_available.SelectByVisuName = selectByVisuName;
			}

		}

		#endregion

		#region IVisuSelectionHost Members

		/// <summary>
		/// Each navigator shows the edited visualization's context and sends every node through
		/// FilterCallback. Its persisted state is keyed by the parent object guid.
		/// </summary>
		public IVisuNavigator CreateNavigator()
		{
			IVisuNavigator navigator = (IVisuNavigator)ComponentManager.Singleton.CreateInstance(Guids.VisuNavigatorControl);
			navigator.SetContent(_visualization.ProjectHandle, _visualization.ObjectGuid, FilterCallback);
			navigator.PersistenceGuid = _visualization.ParentObjectGuid;
			return navigator;
		}

		public int ProjectHandle
		{
			get { return _visualization.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _visualization.ObjectGuid; }
		}

		/// <summary>
		/// Recomputed on every access rather than stored.
		/// </summary>
		public IPreCompileContext Precom
		{
			get { return DerivePrecompileContext(); }
		}
		#endregion

		#region RecursionCache

		/// <summary>
		/// Answers whether offering a visualization would let frames lead back to the edited one.
		/// Results are memoized by project handle and then object guid, and nothing ever clears
		/// them while the dialog is open.
		/// </summary>
		private class RecursionCache
		{
			private readonly Dictionary<int, Dictionary<Guid, bool>> _cache = new Dictionary<int, Dictionary<Guid, bool>>();
			private readonly Guid _visuObjectGuid;
			private readonly int _projectHandle;
			private readonly IVisualObjectSearchAlgorithms3 _searchAlgos;
			/// <summary>
			/// Frames name their contained visualizations, so matches are also made by this name as
			/// well as by guid.
			/// </summary>
			private readonly string _visuName;

			internal RecursionCache(int projectHandle, Guid visuObjectGuid, IVisualObjectSearchAlgorithms3 searchAlgos)
			{
				Debug.Assert(searchAlgos != null, "searchAlgos != null");
				_projectHandle = projectHandle;
				_visuObjectGuid = visuObjectGuid;
				_searchAlgos = searchAlgos;
				_visuName = SystemInstances.ObjectMgr.GetMetaObjectStub(_projectHandle, _visuObjectGuid).Name;

			}



			/// <summary>
			/// Collects the candidate itself and every visualization reachable through its frames.
			/// The result is true if any of them, in the edited visualization's project, has the
			/// edited guid or the edited name (compared case-insensitively). Because the candidate
			/// itself is included, the edited visualization is always reported as recursive.
			/// Example: when editing "Main", a candidate "Panel" in the same project whose frame
			/// contains "main" yields true.
			/// </summary>
			internal bool WouldCauseRecursion(IVisuNavigatorVisuNode node)
			{
				
				bool value;
				if (TryGet(node.ProjectHandle, node.ObjectGuid, out value))
				{
					return value;
				}

				
				foreach (var stub in GetReferencedVisus(node.ProjectHandle, node.ObjectGuid))
				{
					if ((stub.ProjectHandle == _projectHandle && stub.ObjectGuid == _visuObjectGuid) ||
						(stub.ProjectHandle == _projectHandle && stub.Name.Equals(_visuName, StringComparison.OrdinalIgnoreCase)))
					{
						AddToReferences(node.ProjectHandle, node.ObjectGuid, true);
						
						return true;
					}
				}
				
				AddToReferences(node.ProjectHandle, node.ObjectGuid, false);
				return false;
			}

			/// <summary>
			/// Reports false both when the project or the guid is not cached; in that case value is
			/// false.
			/// </summary>
			private bool TryGet(int projectHandle, Guid objectGuid, out bool value)
			{
				value = false;

				Dictionary<Guid, Boolean> list;

				if (!_cache.TryGetValue(projectHandle, out list))
				{
					return false;
				}
				
				return list.TryGetValue(objectGuid, out value);
			}


			private IEnumerable<IMetaObjectStub> GetReferencedVisus(int projectHandle, Guid objectGuid)
			{
				List<IMetaObjectStub> list = new List<IMetaObjectStub>();

				GetReferencedVisusRecursion(projectHandle, objectGuid, list, 0);

				return list;
			}

			/// <summary>
			/// Depth-first walk that adds each visited stub and then descends into every
			/// visualization named by a frame element. A visualization reached by several paths is
			/// added each time. Descending more than 1000 levels throws InvalidOperationException,
			/// which bounds the walk when frames refer to each other in a loop.
			/// </summary>
			private void GetReferencedVisusRecursion(int projectHandle, Guid objectGuid, List<IMetaObjectStub> result, int depth)
			{
				Debug.Assert(result != null, "result != null");
				Debug.Assert(depth <= 1000, "depth <= 1000");
				if (depth > 1000)
				{
					throw new InvalidOperationException("Recursion checker for framereferences");
				}

				depth++;

				IMetaObjectStub visualizationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

				result.Add(visualizationStub);

				// get the metaobject
				IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
				Debug.Assert(metaObject.Object is IVisualObject, "metaObject.Object is IVisualObject");

				IVisualObject visualObject = (IVisualObject) metaObject.Object;

				foreach (IVisualElem elem in Utilities.GetElementListFlatIfPossible(visualObject))
				{
					
					if (elem.IsFrame)
					{
						IVisualFrameInfo fi = elem.FrameInformation;

						if(fi ==  null)
						{
							Debug.Assert(fi != null, "fi != null");
						}

						foreach (var visuName in fi.ContainedVisualizations)
						{
							var referenced = FindReferencedVisu(visuName, visualizationStub);
							if (referenced != null)
							{
								GetReferencedVisusRecursion(referenced.ProjectHandle, referenced.ObjectGuid, result, depth);
							}
						}
					}

				}

			}

			/// <summary>
			/// Resolves a name the way a frame would, scoped to the referencing visualization's
			/// project and parent container. It returns null when nothing is found, which ends the
			/// descent on that branch.
			/// </summary>
			private IMetaObjectStub FindReferencedVisu(string visuName, IMetaObjectStub mosContextVisu)
			{
				Debug.Assert(visuName != null, "visuName != null");
				Debug.Assert(mosContextVisu != null, "mosContextVisu != null");
				Debug.Assert(typeof(IVisualObject).IsAssignableFrom(mosContextVisu.ObjectType), "typeof(IVisualObject).IsAssignableFrom(mosContextVisu.ObjectType)");

				Guid container = mosContextVisu.ParentObjectGuid;

				int projectHandle = 0;
				Guid objectGuid = Guid.Empty;
				if (_searchAlgos.FindVisualization(visuName, mosContextVisu.ProjectHandle, container, ref projectHandle,
					ref objectGuid))
				{
					return SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				}
				else
				{
					return null;
				}
			}


			/// <summary>
			/// Creates the per-project dictionary on first use; a repeated guid overwrites its
			/// earlier value.
			/// </summary>
			private void AddToReferences(int projectHandle, Guid guid, bool value)
			{
				Dictionary<Guid, Boolean> list;

				if (!_cache.TryGetValue(projectHandle, out list))
				{
					list = new Dictionary<Guid, Boolean>();
					_cache.Add(projectHandle, list);
				}
				list[guid] = value;
			}
		}

		#endregion

		#region SelectedVisusBlock

		/// <summary>
		/// One run of consecutive selected rows that moves as a unit. Each node is taken out and
		/// reinserted one step away, with its view selection cleared before removal and set again
		/// after insertion, so the block stays selected.
		/// </summary>
		private class SelectedVisusBlock : IEnumerable<FrameSelVisuNodeBase>
		{
			private TreeTableView _ttvSelection;
			private SelectedVisusModel _model;

			/// <summary>
			/// The move flags are computed on first query and cached, so they reflect the indices
			/// as they were at that moment.
			/// </summary>
			private bool _canMoveDetermined;
			private bool _canMoveDown;
			private bool _canMoveUp;

			private List<FrameSelVisuNodeBase> _nodes = new List<FrameSelVisuNodeBase>();


			internal SelectedVisusBlock(TreeTableView ttvSelection)
			{
				Debug.Assert(ttvSelection != null, "ttvSelection != null");
				Debug.Assert(ttvSelection.Model is SelectedVisusModel, "ttvSelection.Model is SelectedVisusModel");

				_ttvSelection = ttvSelection;
				_model = (SelectedVisusModel) ttvSelection.Model;

			}

			/// <summary>
			/// Nodes must be added in ascending, gap-free index order; debug builds assert this.
			/// </summary>
			internal void AddNode(FrameSelVisuNodeBase node)
			{
				Debug.Assert(node != null, "node != null");
				if (_nodes.Count > 0)
				{
					Debug.Assert(NodeIndex(node) == NodeIndex(LastNode)+1, "NodeIndex(node) == NodeIndex(LastNode) + 1");
				}
				_nodes.Add(node);
			}

			internal bool CanMoveDown
			{
				get 
				{ 
					DetermineMoveDirections();
					return _canMoveDown; 
				}
			}

			internal bool CanMoveUp
			{
				get 
				{ 
					DetermineMoveDirections();
					return _canMoveUp; 
				}
			}

			/// <summary>
			/// Goes top to bottom so that each node takes the free slot above it. Example: block
			/// [3,4] becomes [2,3], and the former row 2 ends up at index 4.
			/// </summary>
			internal void MoveUp()
			{
				if (CanMoveUp)
				{
					foreach (FrameSelVisuNodeBase node in _nodes)
					{
						int index = NodeIndex(node);
						Debug.Assert(index > 0, "index > 0");
						SetSelection(node, false);
						_model.RemoveNodeAt(index);
						_model.InsertNode(node, index - 1);
						SetSelection(node, true);
					}
				}
			}

			/// <summary>
			/// Goes bottom to top on a reversed copy so that each node takes the free slot below
			/// it. Example: with 6 rows, block [3,4] moves 4 to 5 first and then 3 to 4.
			/// </summary>
			internal void MoveDown()
			{
				if (CanMoveDown)
				{
					List<FrameSelVisuNodeBase> temp = new List<FrameSelVisuNodeBase>(_nodes);
					temp.Reverse();
					foreach (FrameSelVisuNodeBase node in temp)
					{
						int index = NodeIndex(node);
						Debug.Assert(index < _ttvSelection.Nodes.Count - 1, "index < _ttvSelection.Nodes.Count - 1");
						SetSelection(node, false);
						_model.RemoveNodeAt(index);
						_model.InsertNode(node, index + 1);
						SetSelection(node, true);
					}
				}
			}

			private void SetSelection(FrameSelVisuNodeBase node, bool select)
			{
				Debug.Assert(node != null, "node != null");

				TreeTableViewNode viewNode = _ttvSelection.GetViewNode(node);

				Debug.Assert(viewNode != null, "viewNode != null");

				viewNode.Selected = select;
			}

			/// <summary>
			/// An empty block leaves both flags false but still marks them as determined.
			/// </summary>
			private void DetermineMoveDirections()
			{
				if (_canMoveDetermined)
				{
					return;
				}
				// take first and last node
				if(_nodes.Count > 0)
				{
					_canMoveUp = NodeIndex(FirstNode) > 0;
					_canMoveDown = NodeIndex(LastNode) < _ttvSelection.Nodes.Count - 1;
				}
				_canMoveDetermined = true;
			}

			private int NodeIndex(FrameSelVisuNodeBase node)
			{
				Debug.Assert(node != null, "node != null");
				TreeTableViewNode viewNode = _ttvSelection.GetViewNode(node);
				Debug.Assert(viewNode != null, "viewNode != null");
				return viewNode.Index;
			}

			private FrameSelVisuNodeBase FirstNode
			{
				get
				{
					Debug.Assert(_nodes.Count > 0, "_nodes.Count > 0");
				
					return _nodes[0];
				}
			}

			private FrameSelVisuNodeBase LastNode
			{
				get
				{
					Debug.Assert(_nodes.Count > 0, "_nodes.Count > 0");

					return _nodes[_nodes.Count-1];
				}
			}

			/// <summary>
			/// Nodes are enumerated in the order they were added, which is ascending view index.
			/// </summary>
			IEnumerator<FrameSelVisuNodeBase> IEnumerable<FrameSelVisuNodeBase>.GetEnumerator()
			{
				return _nodes.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return _nodes.GetEnumerator();
			}
		}

		#endregion
	}
}
