/*
 * Drives a runtime connection through a replaceable state object: each public operation delegates
 * to the current state, and state methods hand back the state that follows through an out
 * parameter, which replaces the stored one. Input, monitoring, invalidation and posted events all
 * pass through GetPaintData, which serializes requests with a busy flag and an event queue and
 * turns the runtime's command buffers into a PaintCommandStream. Error states reach the user
 * through the message storage and the ErrorStateSet event.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// This is the base class for all implmentations that communicate to an connected runtime
	/// </summary>
	public abstract class RuntimeConnectionBase
	{
		private Guid _appGuid;
		/// <summary>
		/// Holds events that arrive while a paint request is in progress or while earlier events
		/// are still waiting.
		/// </summary>
		private EventQueue _eventQueue = new EventQueue();
		private OnlineRenderer _onlineRenderer;
		private bool _bDuringGetPaintData = false;
		private RuntimeConnectionStateBase _currentState;
		private IOnlineVarRef _onlVarRefClientID = null;
		private int _iCurrentClientID = -1;



		abstract protected RuntimeConnectionStateBase CreateInitialState();

		public RuntimeConnectionBase(Guid gdAppl, OnlineRenderer rendCalling)
		{
			if (rendCalling == null)
			{
				throw new ArgumentNullException("rendCalling");
			}
			_appGuid = gdAppl;
			_onlineRenderer = rendCalling;
			// This is a virtual call during construction, so a derived CreateInitialState must not
			// rely on anything its own constructor body sets.
			_currentState = CreateInitialState();
		}
		public IOnlineVarRef VarRefClientID
		{
			get
			{
				return _onlVarRefClientID;
			}
			set
			{
				_onlVarRefClientID = value;
			}
		}

		public int CurrentClientID
		{
			get
			{
				return _iCurrentClientID;
			}
			set
			{
				_iCurrentClientID = value;
			}
		}


		public PaintCommandStream Monitoring()
		{
			EventDescription ed = EventDescription.Monitoring;
			return GetPaintData(ed, false);
		}

		public PaintCommandStream HandleInput(EventDescription ed)
		{
			if (ed == null)
			{
				throw new ArgumentNullException("ed");
			}
			return GetPaintData(ed, false);
		}

		public PaintCommandStream PostEvent(EventDescription ed)
		{
			if (ed == null)
			{
				throw new ArgumentNullException("ed");
			}
			return GetPaintData(ed, true);
		}

		public PaintCommandStream InvalidateVisualisation(string stStartVisu, OptionalRectangle optRect)
		{
			EventDescription ed = EventDescription.Invalidating;
			if (optRect != null && optRect.Valid)
			{
				// A valid optional rectangle limits the invalidation; otherwise the whole renderer
				// area is invalidated.
				ed.rOptInvalidRect = new VisuSimpleRect(optRect.Rectangle);
			}
			else
			{
				ed.rOptInvalidRect = new VisuSimpleRect(InvalidationSize);
			}
			if (stStartVisu != null)
			{
				ed.addData = new AdditionalEventData(InvalidationDataHelper.ForStartVisu(stStartVisu).ResultingData);
			}
			return GetPaintData(ed, false);
		}

		public RuntimeConnectionStateBase CurrentState
		{
			get
			{
				return _currentState;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("CurrentState");
				}
				_currentState = value;
			}
		}

		public Guid ApplicationGuid
		{
			get
			{
				return _appGuid;
			}
		}

		public void Connect(int nProjectHandle, Guid gdStartVisuObject)
		{
			// Each state decides whether to go on: the loop repeats with the returned follow-up
			// state until a Connect call returns false, so several states can be passed through in
			// one call.
			while (_currentState.Connect(nProjectHandle, gdStartVisuObject, out _currentState))
			{
			}
		}

		public string ErrorMessage
		{
			get
			{
				Debug.Assert(_currentState.ErrorMessage != null);
				return _currentState.ErrorMessage;
			}
		}

		/// <summary>
		/// Fired whenever the connection enters an error state.
		/// </summary>
		public event EventHandler ErrorStateSet;

		public void Disconnected()
		{
			// The departing state sees the disconnect, but the connection then resumes from a
			// fresh initial state whatever follow-up it returned.
			_currentState.Disconnected(out _currentState);
			_currentState = CreateInitialState();
		}

		private uint ExternClientId
		{
			get
			{
				return _currentState.ExternClientId;
			}
		}

		public bool Connected
		{
			get
			{
				return _currentState.Connected;
			}
		}

		public bool RunningConnection
		{
			get
			{
				return _currentState.RunningConnection;
			}
		}

		public RuntimeConnectionState ConnectionState
		{
			get
			{
				return _currentState.ConnectionState;
			}
		}

		private PaintCommandStream GetPaintData(EventDescription ed, bool bTryToPostOnly)
		{
			// A reentrant call, or one made while events are still queued, appends the event so
			// that order is kept.
			if (_bDuringGetPaintData || !_eventQueue.Empty)
			{
				_eventQueue.PushBack(ed, true);
			}
			if (!_bDuringGetPaintData)
			{
				try
				{
					_bDuringGetPaintData = true;
					// The event at the front of the queue is handled in place of ed.
					if (!(_eventQueue.Empty))
					{
						bool autocompl;
						_eventQueue.GetFront(out ed, out autocompl);
					}
					if (RunningConnection)
					{
						PaintCommandStream result = new PaintCommandStream();
						// Posting returns an empty stream at once, without waiting for paint
						// commands.
						if (bTryToPostOnly && _currentState.PostEventSupported)
						{
							_currentState.PostEvent(ed, out _currentState);
							return result;
						}
						while (true)
						{
							// Each round stamps the event with the client id of the state current
							// at that moment, since SendGetPaintData may switch states.
							ed.dwClientId = ExternClientId;
							IPaintCommandBuffer buffer = _currentState.SendGetPaintData(ed, out _currentState);
							if (buffer != null)
							{
								ICommandReaderUtility utility = (ICommandReaderUtility)ComponentManager.Singleton.CreateInstance(Guids.CommandReaderUtlitiy);
								utility.Initialize(buffer);
								// When several rounds return buffers, the stream from the last one
								// is the result.
								result = new PaintCommandStream(utility.ReadOnlineCommands());
							}
							if (_currentState.SendGetPaintDataFinished)
							{
								break;
							}
						}
						return result;
					}
				}
				finally
				{
					_bDuringGetPaintData = false;
				}
			}
			// Reached when a call was only queued or the connection is not running; the caller
			// then gets an empty stream.
			return new PaintCommandStream();
		}
		protected Size InvalidationSize
		{
			get
			{
				return _onlineRenderer.Size;
			}
		}
		protected string StartVisualizationName
		{
			get
			{
				return _onlineRenderer.StartVisu;
			}
		}
		internal void RaiseErrorStateSet(RuntimeConnectionErrorState errorState)
		{
			Debug.Assert(errorState != null);
			if (errorState.ShowError)
			{
				SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, errorState.ErrorMessage));
			}

			if (ErrorStateSet != null)
				ErrorStateSet(this, EventArgs.Empty);
		}

	}
}
