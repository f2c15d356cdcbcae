/*
 * Archivable wrapper that carries one trace node through the clipboard. The node is serialized
 * under the name "TraceNode" and deep-duplicated. The clipboard format is always the constant
 * keyword.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace {
	#region Using Directives
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem.Trace.TableModel;

	#endregion Using Directives

	[TypeGuid("{AEB431E6-69BA-408E-9E67-ABBCFB7CFD4A}")]
	[StorageVersion("3.5.2.0")]
	public class TraceClipboardData : GenericObject2, IArchivable {
		internal const string KEYWORD = "TraceVariable";

		[DefaultSerialization("TraceNode")]
		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ITraceNode _traceNode;

		public TraceClipboardData() {}

		/// <summary>
		/// Stores the node reference as given, without copying or checking it for null.
		/// </summary>
		internal TraceClipboardData(ITraceNode traceNode) {
			_traceNode = traceNode;
		}

		internal ITraceNode TraceNode {
			get {
				return _traceNode;
			}
		}

		internal string Format {
			get {
				return TraceClipboardData.KEYWORD;
			}
		}
	}
}
