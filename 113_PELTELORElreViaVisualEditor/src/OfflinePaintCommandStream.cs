/*
 * Stores an array of paint commands as a persisted object and acts as one composite command.
 * Execute runs every command in array order. The bounding rectangle, Scale and Offset reach only
 * the commands that are also offline-positionable. A private filter picks those out again on each
 * call.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{

	/// <summary>
	/// Wraps a <see cref="IOfflinePaintCommandStream"/> into a <see cref="IGenericObject"/>.
	/// </summary>
	[TypeGuid("{B0CD9AB3-DC28-4A8A-852B-38666E5E9D7F}")]
	[StorageVersion("3.3.0.0")]
	public class OfflinePaintCommandStream: GenericObject2, IOfflinePaintCommandStream
	{
		/// <summary>
		/// Empty constructor. 
		/// </summary>
		public OfflinePaintCommandStream(): this(new IVisualPaintCommand[0])
		{
		}
	
		[DefaultDuplication(DuplicationMethod.MemberClone)]
		[DefaultSerialization("OfflinePaintCommandStreamCommands"),StorageVersion("3.3.0.0")]
		private IVisualPaintCommand[] m_Commands = new IVisualPaintCommand[0];


		public OfflinePaintCommandStream(IVisualPaintCommand[] commands)
		{
			// Keeps the array by reference without copying it, so later changes made by the caller
			// show through; SetCommands does the same.
			m_Commands = commands;
		}
		#region IOfflinePaintCommandStream Members

		/// <summary>
		/// Returns the combined surrounding rectangle of all the contained commands. 
		/// </summary>
		public Rectangle SurroundingRectangle
		{
			get
			{
				// Empty doubles as "nothing seen yet": the first rectangle is taken as it is and
				// later ones are unioned, e.g. (0,0,10,10) with (5,5,10,10) gives (0,0,15,15);
				// with no positionable commands the result stays Empty.
				Rectangle s = Rectangle.Empty;
				foreach(IOfflinePositionablePaintCommand offCmd in OfflinePositionableCommands)
				{
					if (s == Rectangle.Empty)
					{
						s = offCmd.SurroundingRectangle;
					}
					else
					{
						s = Rectangle.Union(s, offCmd.SurroundingRectangle);
					}
				}
				return s;
			}
		}
		#endregion

		#region IOfflinePositionablePaintCommand Members

		public void Scale(Point ptRef, double x, double y)
		{
			// Commands that are not positionable are not scaled and keep their geometry.
			foreach(IOfflinePositionablePaintCommand offCmd in OfflinePositionableCommands)
			{
				offCmd.Scale(ptRef, x, y);
			}
		}


		public void Offset(int x, int y)
		{
			foreach(IOfflinePositionablePaintCommand offCmd in OfflinePositionableCommands)
			{
				offCmd.Offset(x, y);
			}
		}

		#endregion

		#region IOfflinePaintCommandStream Members

		/// <summary>
		/// Returns all containing commands.
		/// </summary>
		public IVisualPaintCommand[] AllCommands
		{
			get
			{
				// Returns a shallow copy: callers can reorder or replace entries without touching
				// this stream, but the command objects themselves are shared.
				return (IVisualPaintCommand[])m_Commands.Clone();
			}
		}
		#endregion

		#region Private Members
		private IOfflinePositionablePaintCommand[] OfflinePositionableCommands
		{
			get
			{
				// Builds a new filtered array on every access, so each member that uses it makes
				// one pass over all commands.
				ArrayList offlinePaintCommand = new ArrayList();
				for(int i = 0; i < m_Commands.Length; i++)
				{
					IOfflinePositionablePaintCommand offPaint = m_Commands[i] as IOfflinePositionablePaintCommand;
					if (offPaint != null)
					{
						offlinePaintCommand.Add(offPaint);
					}
				}
				IOfflinePositionablePaintCommand[] ret = new IOfflinePositionablePaintCommand[offlinePaintCommand.Count];
				offlinePaintCommand.CopyTo(ret, 0);
				return ret;
			}
		}

		#endregion

		#region IVisualPaintCommand Members

		/// <summary>
		/// Pass down the execution to all conatained commands.
		/// </summary>
		public void Execute(System.Drawing.Graphics g, IVisualEditorRenderer rend)
		{
			Debug.Assert(m_Commands != null);
			// Runs every command, positionable or not, in stored order.
			foreach(IVisualPaintCommand vpc in m_Commands)
			{
				vpc.Execute(g, rend);
			}
		}

		#endregion

		#region IAssignableOfflinePaintCommandStream Members

		/// <summary>
		/// Assigns an array of <see cref="IVisualPaintCommand"/> to this command stream.
		/// </summary>
		/// <param name="commands"></param>
		public void SetCommands(IVisualPaintCommand[] commands)
		{
			m_Commands = commands;
		}

		#endregion
	}
}
