/*
 * Shows live watch values next to the variable references in a text editor document, and monitors
 * only the lines the caller reports as visible. Refill releases every existing watch and rebuilds
 * four lookup tables from the language model's variable references: by end offset, by online
 * reference, by variable reference and by line. New watches start suspended. SetMonitoringLines
 * then resumes or suspends them as lines enter or leave the visible set, and GetWatchBox finds a
 * box by the end offset of a reference span. Value changes, prepared-value changes, writes and
 * forces raise Changed with the affected line, while flags hold back events during refill and
 * release.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Must be disposed explicitly, because the constructor subscribes to online manager events and
	/// only Dispose(true) removes those subscriptions.
	/// </summary>
	public class InlineMonitoring : IDisposable
	{
		/// <summary>
		/// A single delegate instance is kept so that exactly this instance can later be removed
		/// from each watch's Changed event.
		/// </summary>
		private OnlineVarRefEventHandler _handler = null;
		/// <summary>
		/// The state from the last Refill, compared against the next call to skip redundant
		/// rebuilds.
		/// </summary>
		private OnlineState _onlineState;

		/// <summary>
		/// True while more than 30000 watches are being released with progress shown; GetWatchBox
		/// returns null and value-change events are ignored meanwhile.
		/// </summary>
		private bool _bDuringVacuuming = false;
		private bool _bDuringRefill = false;
		/// <summary>
		/// Guards SetMonitoringLines against re-entry; a nested call returns without changing
		/// anything.
		/// </summary>
		private bool _bDuringSetMonitoringLines = false;
		private bool _bDisposed = false;

		/// <summary>
		/// When true and a localization manager exists, Refill takes each end offset from the
		/// localized position instead of the source length.
		/// </summary>
		internal bool LocalizationActive { get; set; }

		/// <summary>
		/// Hashtable with key: offset of end of variable reference - value: associated WatchBox
		/// </summary>
		private Hashtable _offsetToWatchBox = new Hashtable();
		/// <summary>
		/// Hashtable with key: OnlineVarRef - value: associated WatchBox
		/// </summary>
		private Hashtable _onlineVarRefToWatchBox = new Hashtable();
		/// <summary>
		/// Hashtable with key: VarRef (prepared values) - value: associated WatchBox
		/// </summary>
		private Hashtable _varRefToWatchBox = new Hashtable();
		/// <summary>
		/// Hashtable with key: line number - value: list of associated WatchBoxes
		/// </summary>
		private Hashtable _lineToWatchBoxList = new Hashtable();
		/// <summary>
		/// Lines with monitoring currently enabled. Hashtable with key: line number - value: not used
		/// </summary>
		private Hashtable _visibleLines = new Hashtable();

		/// <summary>
		/// A scratch table reused by SetMonitoringLines to hold the requested line set as keys.
		/// </summary>
		private Hashtable _newVisibleLines = new Hashtable();

		public InlineMonitoring()
		{
			_handler = new OnlineVarRefEventHandler(OnOnlineVarRefChanged);
			APEnvironment.OnlineMgr.OnChangingPreparedValues += new OnChangingPreparedValuesEventHandler(OnChangingPreparedValues);
			APEnvironment.OnlineMgr.OnWritingVariables += new OnWritingVariablesEventHandler(OnWritingVariables);
			APEnvironment.OnlineMgr.OnForcingVariables += new OnForcingVariablesEventHandler(OnForcingVariables);
		}

		/// <summary>
		/// Skips the rebuild when the application and instance path are unchanged, unless
		/// bRefillAlways is set. Otherwise it releases all old watches and builds new ones. Every
		/// exception is swallowed, and the finally block leaves all watches suspended with an empty
		/// visible set, so the caller must call SetMonitoringLines again.
		/// </summary>
		public void Refill(Guid objectguid, OnlineState onlineState, ITextDocument textDocument, bool bRefillAlways)
		{
			if (   onlineState.OnlineApplication == _onlineState.OnlineApplication
				&& onlineState.InstancePath == _onlineState.InstancePath
				&& !bRefillAlways)
			{
				return;
			}

			IProgressCallback progress = null;
			IProgressCallback progressVacuuming = null;
			try
			{
				_bDuringRefill = true;
				_onlineState = onlineState;

				string sProgress;
				int i = 0;

				// release old watches
				if (_offsetToWatchBox.Count > 30000)
				{
					_bDuringVacuuming = true;
					progressVacuuming = APEnvironment.Engine.StartLengthyOperation();
					progressVacuuming.Abortable = false;
					progressVacuuming.NextTask(Strings.LengthyOpReleasingVarRefs, _offsetToWatchBox.Count, Strings.LengthyOpUnit);
				}

				foreach (DictionaryEntry entry in _offsetToWatchBox)
				{
					WatchBox watchBox = (WatchBox)entry.Value;
					// Unsubscribing before Release keeps a late Changed from a released watch from
					// reaching OnOnlineVarRefChanged.
					watchBox.OnlineVarRef.Changed -= _handler;
					try
					{
						watchBox.OnlineVarRef.Release();
					}
					catch (ObjectDisposedException ex)
					{
						Debug.WriteLine("!!! Refilling monitoring in IEC Text Editor:" + ex.Message);
					}
					watchBox.Release();

					if (progressVacuuming != null)
					{
						// The post-increment passes the old value to the text and the new one to
						// the absolute progress: for the first watch the text shows 0 and the
						// position is 1.
						sProgress = String.Format(Strings.LengthyOpVarRef, i++, _offsetToWatchBox.Count);
						if (progressVacuuming is IProgressCallback2)
							((IProgressCallback2)progressVacuuming).TaskProgressAbsolute(sProgress, i);
						else
							progressVacuuming.TaskProgress(sProgress);
					}
				}
				_bDuringVacuuming = false;
				if (progressVacuuming != null)
				{
					progressVacuuming.Finish();
					progressVacuuming = null;
				}

				// The tables are cleared only after the loop, because a Hashtable cannot be
				// modified while it is being enumerated.
				_offsetToWatchBox.Clear();
				_onlineVarRefToWatchBox.Clear();
				_varRefToWatchBox.Clear();
				_lineToWatchBoxList.Clear();
				_visibleLines.Clear();

				// find and create new varrefs and watches

				if (   _onlineState.OnlineApplication != Guid.Empty
					&& _onlineState.InstancePath != null
					&& OptionsHelper.EnableInlineMonitoring)
				{
					if (textDocument == null)
						throw new ArgumentNullException("textDocument");

					DisplayMode displayMode;
					// Any display option other than initial value or IEC type falls back to
					// CurrentValue.
					switch (OnlineOptionsHelper.DisplayMode)
					{
						case OnlineOptionsHelper.InlineMonitoringDisplayMode.DISPLAY_INITIALVALUE:
							displayMode = DisplayMode.InitialValue;
							break;
						case OnlineOptionsHelper.InlineMonitoringDisplayMode.DISPLAY_IECTYPE:
							displayMode = DisplayMode.IecType;
							break;
						default:
							displayMode = DisplayMode.CurrentValue;
							break;
					}

					IOnlineApplication12 application = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication12;
					// With flow control active, flow variable references are fetched instead of
					// the plain ones.
					bool bFlowControlEnabled = application != null && application.FlowControlEnabled;

					IVarRef[] varRefs = null;
					if (bFlowControlEnabled)
						varRefs = APEnvironment.LanguageModelMgr.GetAllFlowVarReferences(objectguid, _onlineState.OnlineApplication, _onlineState.InstancePath, null);
					else if (_onlineState.OnlineApplication != Guid.Empty)
						varRefs = APEnvironment.LanguageModelMgr.GetAllVarReferences(objectguid, _onlineState.OnlineApplication, _onlineState.InstancePath, null);
					else
						varRefs = APEnvironment.LanguageModelMgr.GetAllVarReferences(objectguid, _onlineState.InstancePath, null);

					if (varRefs != null)
					{
						if (varRefs.Length > 30000)
						{
							// StartLengthyOperation may return null here, so every later use of
							// progress checks for null.
							progress = APEnvironment.Engine.StartLengthyOperation();
							if (progress != null)
							{
								progress.NextTask(Strings.LengthyOpCreatingVarRefs, varRefs.Length, Strings.LengthyOpUnit);
								progress.Abortable = false;
							}
						}

						i = 0;
						foreach (IVarRef varRef in varRefs)
						{
							if (progress != null)
							{
								sProgress = String.Format(Strings.LengthyOpVarRef, i++, varRefs.Length);
								if (progress is IProgressCallback2)
									((IProgressCallback2)progress).TaskProgressAbsolute(sProgress, i);
								else
									progress.TaskProgress(sProgress);
							}

							// References without a resolved type are treated as TypeClass.Any and
							// take the no-argument path of the next test.
							TypeClass vrTypeClass = TypeClass.Any;
							if (varRef.WatchExpression.Type != null)
								vrTypeClass = varRef.WatchExpression.Type.Class;
							// References with arguments are skipped unless they are typed as a
							// function or carry function address info.
							if (    !varRef.GetFlag(VarRefFlag.VarRefFlag_HasArguments)
								|| (vrTypeClass == TypeClass.Function)
								|| (varRef.AddressInfo is IFunctionAddressInfo))
							{
								// A failure on one reference drops only that reference; the loop
								// continues with the next.
								try
								{
									// if the variable reference is not visible do not create the watch
									int nLine = textDocument.FindLineById(varRef.Position.Position);
									if (nLine < 0) continue;

									// For example, a line starting at offset 120 with
									// PositionOffset 4 and Length 6 gives start 124 and end 130.
									int nOffsetStart = textDocument.GetLineStartOffset(nLine) + varRef.Position.PositionOffset;
									int nOffsetEnd = -1;

									// find lines covered by variable reference
									int nLineEnd = textDocument.FindLineByOffset(nOffsetStart + varRef.Position.Length);
									// For a reference spanning several lines, the box is attached
									// to the line that holds its end.
									if (nLine != nLineEnd) nLine = nLineEnd;

									if (APEnvironment.LocalizationManagerOrNull != null && LocalizationActive)
									{
										short localizedPositionStartOffset = 0;
										int localizedPositionLength = 0;
										if (APEnvironment.LocalizationManagerOrNull.TryGetLocalizedPosition(objectguid, varRef.Position.Position, varRef.Position.PositionOffset, out localizedPositionStartOffset, out localizedPositionLength))
										{
											// The localized end is measured from the start of the
											// end line. If no localized position is found,
											// nOffsetEnd stays -1.
											nOffsetEnd = localizedPositionLength + localizedPositionStartOffset + textDocument.GetLineStartOffset(nLine);
										}
									}
									else
									{
										nOffsetEnd = nOffsetStart + varRef.Position.Length;
									}

									// Constants get no watch, although their offsets were computed
									// above.
									if (varRef.GetFlag(VarRefFlag.VarRefFlag_IsConstant))
										continue;

									// no monitoring for:
									// - method call in function block
									// - property call in function block, but support of extended property addressinfo (added to ST runtime in V3.5 SP2)
									// - member variables in interface
									//	 (no checking for watch warnings (E)3004, because they are checked indirectly in OnApplicationChanged)
									// - function call in function block, but support of addressinfo with RunsInInstanceContext (added to ST runtime V3.5 SP6)
									// -- other cases (like function block call or access to local variabls) will get watch warnings in OnApplicationChanged for invalid instance path

									if (varRef.GetFlag(VarRefFlag.VarRefFlag_IsInterfaceMethodCall))
									{
										if (varRef.GetFlag(VarRefFlag.VarRefFlag_IsPropertyCall))
										{
											if (    !(varRef.AddressInfo is IPropertyAddressInfoExtended)
												&& (   varRef.WatchExpression.Type == null
													|| varRef.WatchExpression.Type.Class == TypeClass.Struct))
											{
												continue;
											}
										}
										else if (!varRef.GetFlag(VarRefFlag.VarRefFlag_IsDirectCall))
										{
											continue;
										}
									}

									// if there is already a watch with the same variable name and position
									// (this can happen for active break points in the "internal" interface of
									// global variables lists, because they are fed with 2 var ref ids (break points
									// and normal var ref))
									if (_offsetToWatchBox.ContainsKey(nOffsetEnd)) continue;

									IOnlineVarRef onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
									WatchBox watchBox = new WatchBox(nLine, varRef, onlineVarRef, displayMode, bFlowControlEnabled);
									watchBox.ZoomFactor = OptionsEditorView.GetZoomFactor(objectguid);
									_offsetToWatchBox[nOffsetEnd] = watchBox;
									_onlineVarRefToWatchBox[onlineVarRef] = watchBox;
									_varRefToWatchBox[varRef] = watchBox;

									// Watches start suspended; only SetMonitoringLines resumes
									// them once their line becomes visible.
									onlineVarRef.SuspendMonitoring();
									onlineVarRef.Changed += _handler;

									// add to lines hash
									ArrayList watchBoxList = (ArrayList)_lineToWatchBoxList[nLine];
									if (watchBoxList == null)
									{
										watchBoxList = new ArrayList();
										_lineToWatchBoxList[nLine] = watchBoxList;
									}
									watchBoxList.Add(watchBox);
								}
								catch
								{
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				// After a normal rebuild the visible set is already empty, so this suspends only
				// the old watches left over when an exception struck before the tables were
				// cleared.
				ResetVisibleMonitoringLines();

				if (progress != null)
					progress.Finish();
				if (progressVacuuming != null)
					progressVacuuming.Finish();

				_bDuringRefill = false;
			}
		}

		/// <summary>
		/// Suspends the watches on every currently visible line and empties the visible set.
		/// </summary>
		private void ResetVisibleMonitoringLines()
		{
			foreach (int nLine in _visibleLines.Keys)
			{
				ArrayList watchBoxList = (ArrayList)_lineToWatchBoxList[nLine];
				if (watchBoxList != null)
				{
					foreach (WatchBox watchBox in watchBoxList)
					{
						watchBox.OnlineVarRef.SuspendMonitoring();
					}
				}
			}

			_visibleLines.Clear();
		}

		public void SetMonitoringLines(ICollection lines)
		{
			if (lines == null)
				throw new ArgumentNullException("lines");

			if (_bDuringSetMonitoringLines)
				return;

			try
			{
				_bDuringSetMonitoringLines = true;

				_newVisibleLines.Clear();
				// Each element must unbox to int; duplicates collapse into one key.
				foreach (int nLine in lines)
				{
					_newVisibleLines[nLine] = null;
				}

				foreach (int nLine in _visibleLines.Keys)
				{
					if (!_newVisibleLines.ContainsKey(nLine))
					{
						ArrayList watchBoxList = (ArrayList)_lineToWatchBoxList[nLine];
						if (watchBoxList != null)
						{
							foreach (WatchBox watchBox in watchBoxList)
							{
								watchBox.OnlineVarRef.SuspendMonitoring();
							}
						}
					}
				}
				foreach (int nLine in _newVisibleLines.Keys)
				{
					if (!_visibleLines.ContainsKey(nLine))
					{
						ArrayList watchBoxList = (ArrayList)_lineToWatchBoxList[nLine];
						if (watchBoxList != null)
						{
							foreach (WatchBox watchBox in watchBoxList)
							{
								watchBox.OnlineVarRef.ResumeMonitoring();
							}
						}
					}
				}
				_visibleLines.Clear();
				foreach (int nLine in _newVisibleLines.Keys)
				{
					_visibleLines[nLine] = null;
				}
			}
			finally
			{
				_bDuringSetMonitoringLines = false;
			}
		}

		/// <summary>
		/// Rebuilds the key Refill stored, which is line start plus offset plus length. A line at
		/// 120 with offset 4 and length 6 finds the box at 130. Returns null while releasing, for a
		/// missing or released box, or on any exception.
		/// </summary>
		public WatchBox GetWatchBox(ITextDocument textDocument, int nLine, int nLineOffset, int nLength)
		{
			if (textDocument == null)
				throw new ArgumentNullException("textDocument");

			if (_bDuringVacuuming)
				return null;

			try
			{
				int nOffset = textDocument.GetLineStartOffset(nLine) + nLineOffset;
				WatchBox watchBox = (WatchBox)_offsetToWatchBox[nOffset + nLength];
				if (watchBox != null && !watchBox.IsReleased())
					return watchBox;
			}
			catch
			{
			}
			return null;
		}

		#region Event InlineChanged

		protected virtual void OnChanged(InlineMonitoringEventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		public event InlineMonitoringEventHandler Changed;

		#endregion


		/// <summary>
		/// Value updates raise Changed with false, while prepared-value, write and force
		/// notifications pass true.
		/// </summary>
		private void OnOnlineVarRefChanged(IOnlineVarRef varRef)
		{
			if (_bDuringRefill || _bDuringVacuuming)
			{
				// not now
			}
			else
			{
				// A watch not found in the table, for example one from before the last rebuild,
				// raises nothing.
				WatchBox watchBox = (WatchBox)_onlineVarRefToWatchBox[varRef];
				if (watchBox != null)
					OnChanged(new InlineMonitoringEventArgs(watchBox.Line, false));
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose(false) does nothing, so the finalizer neither releases watches nor unsubscribes.
		/// </summary>
		~InlineMonitoring()
		{
			Dispose(false);
		}

		/// <summary>
		/// Unlike value changes, only the refill flag holds this event back, not the release flag.
		/// </summary>
		void OnChangingPreparedValues(object sender, IVarRef varRef)
		{
			if (_bDuringRefill)
			{
				// not now
			}
			else
			{
				WatchBox watchBox = (WatchBox)_varRefToWatchBox[varRef];
				if (watchBox != null)
					OnChanged(new InlineMonitoringEventArgs(watchBox.Line, true));
			}
		}

		void OnForcingVariables(object sender, OnlineEventArgs e)
		{
			UpdateAllWatchBoxes();
		}

		void OnWritingVariables(object sender, OnlineEventArgs e)
		{
			UpdateAllWatchBoxes();
		}

		private void UpdateAllWatchBoxes()
		{
			// recalculate positions of watches because we possibly have set new preparedvalues
			Hashtable lines = new Hashtable();
			foreach (WatchBox watchBox in _varRefToWatchBox.Values)
				lines[watchBox.Line] = null;
			
			foreach (int nLine in lines.Keys)
				OnChanged(new InlineMonitoringEventArgs(nLine, true));
		}

		/// <summary>
		/// Releases every watch, then unsubscribes. Above 30000 watches, an abort returns before
		/// unsubscribing and before _bDisposed is set, so a later call walks all boxes again.
		/// </summary>
		private void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				if (!_bDisposed)
				{
					IProgressCallback progress = null;
					int i = 0;
					string sProgress = string.Empty;
					if (_offsetToWatchBox.Count > 30000)
					{
						_bDuringVacuuming = true;
						progress = APEnvironment.Engine.StartLengthyOperation();
						progress.Abortable = true;
						progress.NextTask(Strings.LengthyOpReleasingVarRefs, _offsetToWatchBox.Count, Strings.LengthyOpUnit);
					}
					foreach (DictionaryEntry entry in _offsetToWatchBox)
					{
						WatchBox watchBox = (WatchBox)entry.Value;
						watchBox.OnlineVarRef.Changed -= _handler;
						try
						{
							watchBox.OnlineVarRef.Release();
						}
						catch (ObjectDisposedException ex)
						{
							Debug.WriteLine("!!! Disposing monitoring in IEC Text Editor:" + ex.Message);
						}
						watchBox.Release();
						
						if (progress != null)
						{
							sProgress = String.Format(Strings.LengthyOpVarRef, i++, _offsetToWatchBox.Count);
							if (progress is IProgressCallback2)
								((IProgressCallback2)progress).TaskProgressAbsolute(sProgress, i);
							else
								progress.TaskProgress(sProgress);

							if (progress.Aborting)
							{
								progress.Finish();
								_bDuringVacuuming = false;
								return;
							}
						}
					}
					_bDuringVacuuming = false;
					if (progress != null)
					{
						progress.Finish();
						progress = null;
					}

					// Removing a freshly created delegate works because delegate equality compares
					// the target and the method, not the instance.
					APEnvironment.OnlineMgr.OnChangingPreparedValues -= new OnChangingPreparedValuesEventHandler(OnChangingPreparedValues);
					APEnvironment.OnlineMgr.OnWritingVariables -= new OnWritingVariablesEventHandler(OnWritingVariables);
					APEnvironment.OnlineMgr.OnForcingVariables -= new OnForcingVariablesEventHandler(OnForcingVariables);

					_bDisposed = true;
				}
			}
		}
	}
}
