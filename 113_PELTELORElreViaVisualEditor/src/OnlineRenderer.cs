/*
 * OnlineRenderer connects the visual editor control to a running visualization through a runtime
 * connection. Key, mouse and custom events are packed into EventDescription values and sent to the
 * connection, which returns a paint command stream. Each stream is applied in two passes. The
 * first pass draws onto the ScreenRenderer's back buffer, or onto its static background while the
 * current Data renders to the background. The second pass collects invalidate commands and applies
 * them to the editor. Invalidate drives the repaint and monitoring cycle, while a polling timer
 * keeps the editor repainting until Paint sees that registration has ended. ScreenRenderer owns
 * the two bitmaps and their Graphics objects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core;
using System.IO;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Holds one runtime connection, one ScreenRenderer and one polling timer, all created in the
	/// constructor.
	/// </summary>
	public class OnlineRenderer : BaseRenderer, IOnlineEditorRenderer2
	{
		private RuntimeConnectionBase m_Conn = null;
		private VisualEditor m_VisualEd = null;
		/// <summary>
		/// Last stream returned by the connection; each assignment is followed by
		/// ExecutePaintCommands and then EditorInvalidateRectangles, which both iterate it.
		/// </summary>
		private PaintCommandStream m_pcs = null;
		private ScreenRenderer m_Renderer = null;
		/// <summary>
		/// Pending area to repaint. While it is Valid, the next Invalidate asks the connection to
		/// repaint it and then marks it invalid. Login, SetInvalidateRect and both size-change
		/// handlers set it.
		/// </summary>
		private OptionalRectangle _optRect = new OptionalRectangle();
		/// <summary>
		/// PostEnterEditControl casts this to TextBox, so only a TextBox may be assigned through
		/// InputControl.
		/// </summary>
		private Control m_OpenInputControl = null;
		private bool _bDisposed = false;
		private InvalidationHelper _invalidations = new InvalidationHelper();
		/// <summary>
		/// True only while EditorInvalidateRectangles runs, and reset in a finally block even if a
		/// command throws.
		/// </summary>
		private bool _bDuringInvalidateEditor = false;
		/// <summary>
		/// Paint compares Environment.TickCount against this to show the waiting message after 2000
		/// ms.
		/// </summary>
		private long _ulStartTime = 0;
		private Timer _tmRegisterPolling = null;
		/// <summary>
		/// Set by HasScrolled; the next Invalidate without a pending rectangle resends the size
		/// instead of monitoring.
		/// </summary>
		private bool _bHasScrolled = false;
		/// <summary>
		/// Returned by VisuState instead of the base state while rendering to the background.
		/// </summary>
		private VisuState _backgroundVisuState = new VisuState();
		public event EventHandler VisualizationError;
        private Guid _guidApplication = Guid.Empty;
        /// <summary>
        /// Cleared by the first Invalidate that runs with a pending rectangle and a running
        /// connection.
        /// </summary>
        private bool _bFirstInvalidation = true;
        private PreventKeyDownRepeatHelper _keyDownHelper = new PreventKeyDownRepeatHelper();

		public OnlineRenderer(Guid appGuid, VisualEditor ed)
		{
			m_VisualEd = ed;
			Debug.Assert(ed != null);
            _guidApplication = appGuid;

			// Assigns m_Conn; the other members use it without a null check.
			CreateRuntimeConnection(ed.ProjectHandle, appGuid);
			Debug.Assert(m_Conn != null);

			// If the canvas has a zero or negative dimension, ScreenRenderer creates no bitmaps
			// and its later Resize calls do nothing.
			m_Renderer = new ScreenRenderer( m_VisualEd.CanvasSize );
			_ulStartTime = Environment.TickCount;

			// Every 300 ms the editor control is invalidated so Paint keeps running while
			// registration is pending.
			_tmRegisterPolling = new System.Windows.Forms.Timer();
			_tmRegisterPolling.Interval = 300;
			_tmRegisterPolling.Tick += new EventHandler(OnRegisterClientTick);
			_tmRegisterPolling.Start();

			_invalidations.Reset();
		}

		~OnlineRenderer()
		{
			Dispose(false);
		}

		/// <summary>
		/// Uses the integrated-visualization connection when the project uses it or TargetVisuLight
		/// reports itself active. Otherwise it uses the on-target connection. Either connection
		/// receives this renderer.
		/// </summary>
		private void CreateRuntimeConnection(int iProjectHandle, Guid gdApp)
		{
			//Wenn die TargetVisu Lite konfiguriert ist, dann wird ignoriert ob der Editor konfiguriert ist
			bool bTargetVisuLite = false;
			ITargetVisuLight targetVisuLight = Utilities.TargetVisuLight;
			// With no TargetVisuLight component, only the project's integrated-visualization
			// setting decides.
			if (targetVisuLight != null)
			{
				targetVisuLight.Initialize(iProjectHandle, gdApp);
				bTargetVisuLite = targetVisuLight.IsTargetVisuLight();
			}

			if (Utilities.UsesIntegratedVisualization(iProjectHandle, gdApp) || bTargetVisuLite)
			{
				m_Conn = new IntegratedVisu.IntegratedVisuRuntimeConnection(gdApp, this);
			}
			else
			{
				m_Conn = new VisuOnTargetRuntimeConnection(gdApp, this);
			}
			// Connection errors are re-raised as VisualizationError.
			m_Conn.ErrorStateSet += new EventHandler(OnConnectionErrorSet);
		}

		private void OnRegisterClientTick(object sender, EventArgs e)
		{
			m_VisualEd.Invalidate();
		}

		/// <summary>
		/// After the first call the field is null, so repeated calls from Paint do nothing.
		/// </summary>
		private void KillRegisterPollingTimer()
		{
			if (_tmRegisterPolling != null)
			{
				_tmRegisterPolling.Stop();
				_tmRegisterPolling.Tick -= new EventHandler(OnRegisterClientTick);
				_tmRegisterPolling = null;
			}
		}

		/// <summary>
		/// With a pending rectangle and a running connection, the rectangle is repainted. With no
		/// pending rectangle, monitoring values are polled, or the size is resent after a scroll. A
		/// pending rectangle without a running connection stays pending and nothing happens.
		/// </summary>
		public void Invalidate()
		{
			if (_optRect.Valid && m_Conn.RunningConnection)
			{
                string strStartVisu = null;

                if (_bFirstInvalidation)
                {
					//Resize target visu
					Size size = m_VisualEd.CanvasSize;
					if (OptionHelper.BestFit)
						size = m_VisualEd.Size;

					// Bytes 0–3 stay zero. Bytes 4–5 and 6–7 take the low two bytes of width−1 and
					// height−1 in BitConverter order. For example, 800×600 gives 799 = 0x031F → 1F
					// 03 and 599 = 0x0257 → 57 02.
					byte[] data = new byte[8];
					byte[] bCanvasWidth = BitConverter.GetBytes(size.Width - 1);
					data[4] = bCanvasWidth[0];
					data[5] = bCanvasWidth[1];
					byte[] bCanvasHeight = BitConverter.GetBytes(size.Height - 1);
					data[6] = bCanvasHeight[0];
					data[7] = bCanvasHeight[1];

					//Trick damit events nach oben weitergeleitet werden und nicht das Päckchen in der Application landet.
					if( OptionHelper.BestFit )
                        PostEvent((int)EventTags.SetClientSize, 1, 0, Rectangle.Empty, data);
					else
                        PostEvent((int)EventTags.SetClientSize, 0, 0, Rectangle.Empty, data);

                    // Sent in the same first pass, after the size event.
                    PostEvent((int)EventTags.Invalidate, 0, 0, Rectangle.Empty, InvalidationDataHelper.ForSetClientVersion().ResultingData);

					// The start visualization path goes to the connection only on this first pass;
					// later calls pass null.
					strStartVisu = StartVisu;
                    _bFirstInvalidation = false;

                    m_VisualEd.SetFirstInvalidation();
				}

				// After this, _optRect is marked invalid, so the next call monitors unless
				// something sets a new rectangle.
				m_pcs = m_Conn.InvalidateVisualisation(strStartVisu, _optRect);

				_optRect.Invalidate();

				// Drawing must finish before invalidations are collected. Control.Update then
				// repaints the invalidated areas synchronously.
				ExecutePaintCommands();
				EditorInvalidateRectangles();

				m_VisualEd.Update();
			}
			else
			{
				if (!_optRect.Valid)
				{
					// OnSizeChanged sets _optRect, so the following Invalidate takes the repaint
					// branch.
					if (_bHasScrolled)
					{
						OnSizeChanged();
						_bHasScrolled = false;
						return;
					}
					m_pcs = m_Conn.Monitoring();
					ExecutePaintCommands();
					EditorInvalidateRectangles();
					m_VisualEd.Update();
				}
			}
		}

		/// <summary>
		/// Detaches the control from the editor and clears the field before posting, so a second
		/// call sends nothing. The text is encoded with Encoding.Default and followed by one zero
		/// byte; for example, "ab" in a single-byte code page becomes 61 62 00.
		/// </summary>
		private void PostEnterEditControl()
		{
			//Close control before event handling
			m_VisualEd.SetInputControl(null, false);


			if (m_OpenInputControl != null)
			{
				TextBox inputControl = (TextBox)m_OpenInputControl;
				m_OpenInputControl = null;
				int iByteCount = System.Text.Encoding.Default.GetByteCount(inputControl.Text) + 1;
				byte[] btData = new byte[iByteCount];
				System.Text.Encoding.Default.GetBytes(inputControl.Text, 0, inputControl.Text.Length, btData,0);
				btData[iByteCount-1] = 0;
				PostEvent((int)EventTags.EditboxReturn, 1, 0, Rectangle.Empty, btData);
			}
		}

		#region IOnlineEditorRenderer

		/// <summary>
		/// Char events go to the connection unchanged. Any other tag counts as key down only when
		/// it is KeyDown, otherwise key up, with param1 as the key and param2 as the modifiers.
		/// </summary>
		public void HandleKey(EventDescription ed)
		{
			if (ed.dwTag == (uint)EventTags.Char)
			{
				HandleKeyChar(ed);
				return;
			}
			HandleKey(ed.dwTag == (uint)EventTags.KeyDown, (Keys)ed.dwParam1, (Keys)ed.dwParam2);
		}

		private void HandleKey(bool bDown, Keys key, Keys modifiers)
		{
			if (m_Conn.RunningConnection)
			{
				// Keys that map to 0 are dropped, as are key-downs the helper rejects. Key-ups are
				// reported to the helper before being sent.
				uint dwPhysKey = OnlineKeyMapping.MapKey(key);
				if (dwPhysKey == 0)
				{
					return;
				}
				if (bDown && !_keyDownHelper.IsValidKeyDown(key))
				{
					return;
				}
				if (!bDown)
				{
					_keyDownHelper.NotifyKeyUp(key);
				}

				EventDescription ed = new EventDescription();
				ed.dwTag = bDown ? (uint)EventTags.KeyDown : (uint)EventTags.KeyUp;
				ed.dwParam1 = dwPhysKey;
				ed.dwParam2 = OnlineKeyMapping.MapModifieres(modifiers);
				ExecuteEvent(ed);
			}
		}

		/// <summary>
		/// Handle a non-registered key for editing inputfield
		/// </summary>
		/// <param name="ed"></param>
		public void HandleKeyChar(EventDescription ed)
		{
			if (m_Conn.RunningConnection)
			{
				ExecuteEvent(ed);
			}
		}

		public void HandleMouse(MessageType mtType, int x, int y)
		{
			if (m_Conn.RunningConnection)
			{
				EventDescription ed = new EventDescription();
				// Packs x into the high 16 bits and y into the low 16 bits, each truncated to
				// ushort. For example, x=10, y=20 gives 0x000A0014, and x=−1 becomes 0xFFFF.
				ed.dwParam1 = (((uint)((ushort)x)) << 16) | ((ushort)y);
				switch (mtType)
				{
					case MessageType.MouseDown:
						ed.dwTag = (uint)EventTags.MouseDown;
						break;
					case MessageType.MouseUp:
						// Commits any open edit box first, so its EditboxReturn event reaches the
						// connection before this mouse-up.
						PostEnterEditControl();
						ed.dwTag = (uint)EventTags.MouseUp;
						break;
					case MessageType.MouseMove:
						ed.dwTag = (uint)EventTags.MouseMove;
						break;
				}
				// Other message types leave dwTag unassigned; ExecuteEvent skips events whose tag
				// is 0.
				ExecuteEvent(ed);
			}
		}

		#endregion

		/// <summary>
		/// Sends the event synchronously through HandleInput and applies the returned commands.
		/// </summary>
		private void ExecuteEvent(EventDescription ed)
		{
			if (ed.dwTag == 0)
			{
				return;
			}
			m_pcs = m_Conn.HandleInput(ed);
			ExecutePaintCommands();
			EditorInvalidateRectangles();
		}

		#region IVisualEditorRenderer implementation

		public bool Online
		{
			get
			{
				return m_Conn.Connected;
			}
		}

		/// <summary>
		/// Marks the whole Size area as pending, so the first Invalidate after connecting repaints
		/// everything. RenewBuffers then copies the static background into the back buffer.
		/// </summary>
		public void Login()
		{
			_invalidations.Reset();
			_optRect.Rectangle = new Rectangle(new Point(), this.Size);

			m_Conn.Connect(m_VisualEd.ProjectHandle, m_VisualEd.ObjectGuid);

			m_Renderer.RenewBuffers();
		}

		public void LoggedOut()
		{
			m_Conn.Disconnected();
			if (this.Data is VisualElem.INotifyOnLogout)
			{
				((VisualElem.INotifyOnLogout)this.Data).Logout();
			}
		}

		public Guid ApplicationGuid
		{
			get
			{
				return _guidApplication;
			}
			set
			{
			}
		}

		/// <summary>
		/// Canvas size, or the editor control's own size in best-fit mode; Invalidate and
		/// OnSizeChanged compute the same value inline.
		/// </summary>
		public Size Size
		{
			get
			{
				Size size = m_VisualEd.CanvasSize;
				if (OptionHelper.BestFit)
					size = m_VisualEd.Size;
				return size;
			}
		}

		/// <summary>
		/// Each parameter must lie in 0..4294967295, otherwise ArgumentOutOfRangeException is
		/// thrown, even with no running connection. With bTryToPostOnly the connection's PostEvent
		/// is used, otherwise HandleInput.
		/// </summary>
		public void PostEvent(int iTag, long uiParam1, long uiParam2, Rectangle rOptInvalidRect, byte[] btOptData, bool bTryToPostOnly)
		{
			if (uiParam1 < 0 || uiParam1 > UInt32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("uiParam1");
			}
			if (uiParam2 < 0 || uiParam2 > UInt32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("uiParam2");
			}
			uint uiParam1AsUInt = unchecked((uint)uiParam1);
			uint uiParam2AsUInt = unchecked((uint)uiParam2);
			
			if (m_Conn.RunningConnection)
			{
				EventDescription ed = new EventDescription();
				ed.dwTag = (uint)iTag;
				ed.dwParam1 = uiParam1AsUInt;
				ed.dwParam2 = uiParam2AsUInt;
				if (rOptInvalidRect != Rectangle.Empty)
				{
					// Only the rectangle's size is carried; its location is dropped.
					ed.rOptInvalidRect = new VisuSimpleRect(rOptInvalidRect.Size);
				}
				ed.addData = new AdditionalEventData(btOptData);

				// Checked after range validation, so a zero tag with out-of-range parameters still
				// throws.
				if (ed.dwTag == 0)
				{
					return;
				}
				m_pcs = bTryToPostOnly? m_Conn.PostEvent(ed) : m_Conn.HandleInput(ed);
				ExecutePaintCommands();
				EditorInvalidateRectangles();
			}
        }

        public void PostEvent(int iTag, long uiParam1, long uiParam2, Rectangle rOptInvalidRect, byte[] btOptData)
        {
            PostEvent(iTag, uiParam1, uiParam2, rOptInvalidRect, btOptData, false);
        }

		public void HasScrolled()
		{
			_bHasScrolled = true;
		}

		/// <summary>
		/// Packs four values as two bytes each in BitConverter order: left, top, right and bottom.
		/// For example, X=10, Y=20, W=800, H=600 gives 10, 20, 810 and 620.
		/// </summary>
		public void OnDisplaySizeChanged(Rectangle displayRect)
		{
			byte[] data = new byte[8];
			System.Int32 dataInt32;
			byte[] dataByteArray;

			dataInt32 = displayRect.X;
			dataByteArray = BitConverter.GetBytes(dataInt32);
			data[0] = dataByteArray[0];
			data[1] = dataByteArray[1];

			dataInt32 = displayRect.Y;
			dataByteArray = BitConverter.GetBytes(dataInt32);
			data[2] = dataByteArray[0];
			data[3] = dataByteArray[1];

			dataInt32 = displayRect.X + displayRect.Width;
			dataByteArray = BitConverter.GetBytes(dataInt32);
			data[4] = dataByteArray[0];
			data[5] = dataByteArray[1];

			dataInt32 = displayRect.Y + displayRect.Height;
			dataByteArray = BitConverter.GetBytes(dataInt32);
			data[6] = dataByteArray[0];
			data[7] = dataByteArray[1];

			// Param2 is 1 here, versus 0 in OnSizeChanged and in the first Invalidate; param1 is 1
			// in best-fit mode.
			if (OptionHelper.BestFit)
				PostEvent((int)EventTags.SetClientSize, 1, 1, Rectangle.Empty, data, true);
			else
				PostEvent((int)EventTags.SetClientSize, 0, 1, Rectangle.Empty, data, true);

			//Invalidate renderer rectangle
			_optRect.Rectangle = m_VisualEd.TransformedRectangle;
		}

		/// <summary>
		/// Unlike the first Invalidate, width and height are sent as they are, not minus one. For
		/// example, 800×600 gives 20 03 and 58 02.
		/// </summary>
		public void OnSizeChanged()
		{
			Size size = m_VisualEd.CanvasSize;
			if (OptionHelper.BestFit)
				size = m_VisualEd.Size;

			byte[] data = new byte[8];
			byte[] bCanvasWidth = BitConverter.GetBytes(size.Width);
			data[4] = bCanvasWidth[0];
			data[5] = bCanvasWidth[1];
			byte[] bCanvasHeight = BitConverter.GetBytes(size.Height);
			data[6] = bCanvasHeight[0];
			data[7] = bCanvasHeight[1];

			//Invalidate the complete screen so the colored targetframes get replaced
			if (OptionHelper.BestFit)
				PostEvent((int)EventTags.SetClientSize, 1, 0, Rectangle.Empty, data, true);
			else
				PostEvent((int)EventTags.SetClientSize, 0, 0, Rectangle.Empty, data, true);

			// The buffers take the same size; their old top-left content is kept.
			m_Renderer.Resize(size);

			//Invalidate renderer rectangle
			_optRect.Rectangle = m_VisualEd.TransformedRectangle;
		}

		/// <summary>
		/// While Data renders to the background, a separate state object is returned, so the base
		/// state is left alone.
		/// </summary>
		public override IVisuState VisuState
		{
			get
			{
				if (!RenderToBackground)
				{
					return base.VisuState;
				}
				return _backgroundVisuState;
			}
		}

		#endregion

		/// <summary>
		/// Draws the back buffer only once registered. While registering it shows a waiting text,
		/// and in the Error state an error text.
		/// </summary>
		public override void Paint(System.Drawing.Graphics g)
		{
			switch (m_Conn.ConnectionState)
			{
				case RuntimeConnectionState.RegisteredInVisualization:
					m_Renderer.DrawToScreen(g);
					break;
				case RuntimeConnectionState.RegisteringInVisualization:
					//If time elapsed, show info that visu registering takes a long time
					if (Environment.TickCount - _ulStartTime > 2000)
					{
						g.DrawString(
							SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "WaitingForVisuRegistration"),
							new Font("Arial", 12f),
							new SolidBrush(Color.Black),
							new Rectangle(
								10, 10,
								m_VisualEd.Size.Width - 20,
								m_VisualEd.Size.Height - 20));
					}
					break;
				case RuntimeConnectionState.Offline:
					Debug.Assert(false, "Invalid Call to OnlineRenderer, this state should not occur");
					break;
				case RuntimeConnectionState.Error:
					g.DrawString(
							SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ErrorDuringVisualization"),
							new Font("Arial", 12f),
							new SolidBrush(Color.Black),
							10f,
							10f);
					break;
			}
			// Any state other than registering stops polling, including Error and Offline.
			if (m_Conn.ConnectionState != RuntimeConnectionState.RegisteringInVisualization)
			{
				KillRegisterPollingTimer();
			}
		}

		public override void UnClipRect(Rectangle rect)
		{
			Debug.Assert(false, "TODO");
		}

		public override void ClearToBackground(Rectangle rect)
		{
			ClearToBackground(rect, true);
		}

		/// <summary>
		/// Unions rect into the back buffer's clip, then optionally fills it from the static
		/// background; AddInvalidRect instead excludes its rectangle from the clip.
		/// </summary>
		public void ClearToBackground(Rectangle rect, bool bDoClear)
		{
			m_Renderer.Backbuffer.SetClip(rect, CombineMode.Union);
			if (bDoClear)
			{
				m_Renderer.ClearBackbufferToBackground(rect);
			}
		}

		/// <summary>
		/// Records the rectangle for the editor and removes it from the drawable clip, so later
		/// drawing in this cycle leaves it untouched.
		/// </summary>
		public override void AddInvalidRect(Rectangle rect)
		{
			_invalidations.AddInvalidRectangle(rect);
			m_Renderer.Backbuffer.SetClip(rect, CombineMode.Exclude);
		}

		public Control InputControl
		{
			set
			{
				m_VisualEd.SetInputControl(value, true);
				m_OpenInputControl = value;
			}
			get
			{
				return m_OpenInputControl;
			}
		}

		public override void ClipRect(Rectangle rect)
		{
			Debug.Assert(false, "TODO");
		}

		public void SetInvalidateRect(System.Drawing.Rectangle r)
		{
			_optRect.Rectangle = r;
		}

		public bool DuringInvalidate
		{
			get
			{
				return _bDuringInvalidateEditor;
			}
		}

		/// <summary>
		/// Resolves the visualization path of the edited object within its parent. Any exception,
		/// including a failed cast of the created component, yields an empty string.
		/// </summary>
		public string StartVisu
		{
			get
			{
				try
				{
					IMetaObject obj = m_VisualEd.GetObjectToRead();
					Debug.Assert(obj != null);
					IVisualObjectSearchAlgorithms2 searchAlgorithms = (IVisualObjectSearchAlgorithms2)ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms);
					return searchAlgorithms.GetVisualizationPathWithContext(obj.ProjectHandle, obj.ObjectGuid, obj.ProjectHandle, obj.ParentObjectGuid);
				}
				catch
				{
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// Second pass over the same stream. Only commands implementing IVisualInvalidateCommand
		/// act here, and the collected invalidations are then applied to the editor control.
		/// </summary>
		private void EditorInvalidateRectangles()
		{
			if (_bDisposed)
			{
				return;
			}
			try
			{
				_bDuringInvalidateEditor = true;
				foreach (IVisualPaintCommand pc in m_pcs)
				{
					IVisualInvalidateCommand invCmd = pc as IVisualInvalidateCommand;
					if (invCmd != null)
					{
						invCmd.ExecuteInvalidate(this);
					}
				}
				_invalidations.DoEditorInvalidation(m_VisualEd);
			}
			finally
			{
				_bDuringInvalidateEditor = false;
			}
		}

		/// <summary>
		/// Null or empty streams are skipped, probing emptiness with a fresh enumerator. Otherwise
		/// the back buffer's clip is reset to empty, so nothing there is drawable until
		/// ClearToBackground unions a rectangle in.
		/// </summary>
		private void ExecutePaintCommands()
		{
			if (_bDisposed)
			{
				return;
			}
			if (m_pcs != null && m_pcs.GetEnumerator().MoveNext())
			{
				Graphics gBack = m_Renderer.Backbuffer;
				Graphics gStatic = m_Renderer.StaticBackground;

				ClearClipRegion(gBack);

				if (s_bDebug)
				{
					LogStartPaintCycle();
				}

				foreach (IVisualPaintCommand pc in m_pcs)
				{
					// Evaluated per command, so each command's target follows Data's render
					// location at that step.
					Graphics g = RenderToBackground ? gStatic : gBack;
					pc.Execute(g, this);

					if (s_bDebug)
					{
						LogPaintCommand(pc);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when s_bDebug is true; the buffer is created on first use with a capacity of
		/// 100000.
		/// </summary>
		private void LogStartPaintCycle()
		{
			if (_sbDebugLogPaintCommands == null)
			{
				_sbDebugLogPaintCommands = new System.Text.StringBuilder(100000);
			}

			_sbDebugLogPaintCommands.AppendLine();
			_sbDebugLogPaintCommands.AppendLine(string.Format("-------------------Painting at {0}---------------------------", DateTime.Now.ToLongTimeString()));
		}

		/// <summary>
		/// Once the text exceeds 95000 characters, it is appended to a log file and the buffer is
		/// emptied.
		/// </summary>
		private void LogPaintCommand(IVisualPaintCommand pc)
		{
			_sbDebugLogPaintCommands.AppendLine(pc.ToString());
			if (_sbDebugLogPaintCommands.Length > 95000)
			{
				StreamWriter sw = null;
				try
				{
					sw = new StreamWriter(@"D:\visualedpcs.txt", true);
					sw.Write(_sbDebugLogPaintCommands.ToString());
					_sbDebugLogPaintCommands.Remove(0, _sbDebugLogPaintCommands.Length);
				}
				finally
				{
					if (sw != null)
					{
						sw.Close();
					}
				}
			}
		}

		static bool s_bDebug = false;
		System.Text.StringBuilder _sbDebugLogPaintCommands = null;

		/// <summary>
		/// True only when Data is non-null and its render location is Background.
		/// </summary>
		private bool RenderToBackground
		{
			get
			{
				if (this.Data == null)
				{
					return false;
				}
				if (this.Data.RenderLocation == VisualElem.RenderLocation.Background)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// An empty Region with CombineMode.Replace makes the whole surface non-drawable.
		/// </summary>
		private void ClearClipRegion(Graphics g1)
		{
			using (Region isEmpty = new Region())
			{
				isEmpty.MakeEmpty();
				g1.SetClip(isEmpty, CombineMode.Replace);
			}
		}

		public Control Control
		{
			get
			{
				return m_VisualEd;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the ScreenRenderer and stops the timer only on explicit Dispose. In every case
		/// it sets _bDisposed, which makes both command passes return at once.
		/// </summary>
		private void Dispose(bool bDisposing)
		{
			if (!_bDisposed)
			{
				if (bDisposing)
				{
					if (m_Renderer != null)
					{
						m_Renderer.Dispose();
					}
					if (_tmRegisterPolling != null)
					{
						_tmRegisterPolling.Stop();
					}
				}
				_bDisposed = true;
			}
		}

		#endregion

		private void OnConnectionErrorSet(object sender, EventArgs e)
		{
			if (VisualizationError != null)
			{
				VisualizationError(this, e);
			}
		}
	}

	/// <summary>
	/// Double buffer made of a static background image and a back buffer of equal size, both 32bpp
	/// premultiplied ARGB, each with a Graphics kept for its lifetime.
	/// </summary>
	public class ScreenRenderer : System.IDisposable
	{
		System.Drawing.Image m_StaticBackground = null;
		System.Drawing.Image m_Backbuffer = null;
		System.Drawing.Graphics m_BackBufferGrfx = null;
		System.Drawing.Graphics m_BackgroundGrfx = null;
		private bool _bDisposed = false;
            
		/// <summary>
		/// With a zero or negative dimension no bitmaps are created, both Graphics accessors return
		/// null, and Resize does nothing.
		/// </summary>
		public ScreenRenderer(System.Drawing.Size sz)
		{
			if (sz.Width > 0 && sz.Height > 0)
			{
				m_StaticBackground = new Bitmap(sz.Width, sz.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                m_BackgroundGrfx = Graphics.FromImage(m_StaticBackground);
                m_BackgroundGrfx.Clear(Color.White);


                m_Backbuffer = new Bitmap(sz.Width, sz.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                m_BackBufferGrfx = Graphics.FromImage(m_Backbuffer);
            }
		}

		~ScreenRenderer()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool bDisposing)
		{
			if (!_bDisposed)
			{
				if (bDisposing)
				{
					if (m_BackgroundGrfx != null)
						m_BackgroundGrfx.Dispose();
					if (m_StaticBackground != null)
						m_StaticBackground.Dispose();
					
					if (m_BackBufferGrfx != null)
						m_BackBufferGrfx.Dispose();
					if (m_Backbuffer != null)
						m_Backbuffer.Dispose();
				}
				_bDisposed = true;
			}
		}

		public System.Drawing.Graphics StaticBackground
		{
			get
			{
				Debug.Assert(m_StaticBackground != null);
				return m_BackgroundGrfx;
			}
		}

		public System.Drawing.Graphics Backbuffer
		{
			get
			{
				Debug.Assert(m_Backbuffer != null);
				return m_BackBufferGrfx;
			}
		}

		/// <summary>
		/// Copies the same rectangle pixel for pixel from the static background, limited by the
		/// back buffer's current clip.
		/// </summary>
		public void ClearBackbufferToBackground(System.Drawing.Rectangle rect)
		{
			Debug.Assert(m_StaticBackground != null);
			Backbuffer.DrawImage(m_StaticBackground, rect, rect, GraphicsUnit.Pixel);
		}

		public void DrawToScreen(System.Drawing.Graphics gScreen)
		{
			Debug.Assert(m_Backbuffer != null);
			gScreen.DrawImageUnscaled(m_Backbuffer, 0, 0);
		}

		public void DrawToScreen(Graphics gScreen, Region reg)
		{
			Debug.Assert(m_Backbuffer != null);
			gScreen.DrawImageUnscaled(m_Backbuffer, 0, 0);
		}

		/// <summary>
		/// New bitmaps are cleared to white and the old images are drawn at the top-left corner.
		/// Shrinking crops the right and bottom edges, and growing leaves white margins. Clip
		/// regions set on the old Graphics are not carried over.
		/// </summary>
		public void Resize(Size newSize)
		{
			if (_bDisposed)
			{
				Debug.WriteLine("ScreenRenderer.Resize called while object was disposed. Ignored!");
				return;
			}
			if (newSize.Width > 0 && newSize.Height > 0 && m_StaticBackground != null)
			{

				if (m_StaticBackground.Size.Width != newSize.Width ||
					m_StaticBackground.Size.Height != newSize.Height)
				{
					//Resize Background
                    Image imgBackgroundOld = m_StaticBackground;
                    Graphics gBackgroundOld = m_BackgroundGrfx;
                    m_StaticBackground = new Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    m_BackgroundGrfx = Graphics.FromImage(m_StaticBackground);
                    m_BackgroundGrfx.Clear(Color.White);
					m_BackgroundGrfx.DrawImageUnscaled(imgBackgroundOld, 0, 0);
                    imgBackgroundOld.Dispose();
                    gBackgroundOld.Dispose();

					//Resize Backbuffer
					Image imgBackbufferOld = m_Backbuffer;
                    Graphics gBackBufferOld = m_BackBufferGrfx;
                    m_Backbuffer = new Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    m_BackBufferGrfx = Graphics.FromImage(m_Backbuffer);
                    m_BackBufferGrfx.Clear(Color.White);
					m_BackBufferGrfx.DrawImageUnscaled(imgBackbufferOld, 0, 0);
					imgBackbufferOld.Dispose();
					gBackBufferOld.Dispose();
				}
			}
		}

		/// <summary>
		/// Copies the whole static background onto the back buffer, limited by the back buffer's
		/// current clip.
		/// </summary>
		internal void RenewBuffers()
		{
			Backbuffer.DrawImageUnscaled(m_StaticBackground, 0, 0);
		}
	}
}
