/*
 * Runs the replace commands, mirroring FindCommand. It checks the batch arguments, maps the
 * optional first argument to a search filter, and closes every open find view, keeping its search
 * text, floating rectangle and, on request, its filter. It then opens a replace view that receives
 * those settings and becomes the active view. Subclasses supply the batch name, default arguments,
 * enabled state, texts and icon.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using System.Diagnostics;
using PELTELOR.ElreVia.FindReplace;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	public abstract class ReplaceCommand: IStandardCommand
	{
		#region ICommand implementation

		public abstract string[] CreateBatchArguments();
		
		public bool IsVisible(bool bContextMenu)
		{
			// Shown everywhere except in context menus.
			return !bContextMenu;
		}	

		/// <summary>See <see cref="ICommand.ToolTipText">ICommand.ToolTipText</see> property.</summary>
		public abstract string ToolTipText
		{
			get;
		}	
		
		/// <summary>See <see cref="ICommand.LargeIcon">ICommand.LargeIcon</see> property.</summary>
		public Icon LargeIcon
		{
			// The same icon serves both sizes.
			get { return SmallIcon; }
		}

		///<summary>See <see cref="ICommand.Description">ICommand.Description</see> property.</summary>
		public abstract string Description
		{
			get;
		}

		/// <summary>See <see cref="ICommand.Name">ICommand.Name</see> property.</summary>
		public abstract string Name
		{
			get;
		}
	
		/// <summary>See <see cref="ICommand.Enabled">ICommand.Enabled</see> property.</summary>
		public abstract bool Enabled
		{
			get;
		}

		/// <summary>See <see cref="ICommand.ExecuteBatch">ICommand.ExecuteBatch</see> method.</summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Zero or one argument is accepted; two or more throw with a limit of 1.
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);

			IFrame frame = APEnvironment.Engine.Frame;
			// With no frame there is nowhere to open a view, so a batch run without a frame throws
			// BatchInteractiveException.
			if (frame == null)
				throw new BatchInteractiveException(BatchCommand);

			// Set only by "FindToReplace". It tells the loop below to take the filter from the
			// find view instead of the one chosen here.
			bool bInitFilter = false;
			ISearchFilter filter = null;
			if (arguments.Length == 0 || string.IsNullOrEmpty(arguments[0]))
			{
				filter = Common.Filter_ActiveEditor;
			}
			else
			{
				// Only "Project" selects the project filter. "ActiveEditor", "FindToReplace", any
				// unknown value, and a missing or empty argument all start with the active-editor
				// filter.
				switch (arguments[0])
				{
					case "ActiveEditor":
						filter = Common.Filter_ActiveEditor;
						break;

					case "FindToReplace":
						bInitFilter = true;
						filter = Common.Filter_ActiveEditor;
						break;

					case "Project":
						filter = Common.Filter_Project;
						break;

					default:
						filter = Common.Filter_ActiveEditor;
						break;
				}
			}

			IView[] views = frame.GetViews(FindViewFactory.TypeGuid);
			Debug.Assert(views != null);
			string stFindWhat = null;
			Rectangle floatingRectangle = Rectangle.Empty;

			// Each find view's state is read before CloseView. The text, and for FindToReplace the
			// filter, come only from a view that is not auto-hidden in an IFrame9 frame. The
			// rectangle needs IFrame11. With several views the last one wins; with none,
			// FindToReplace keeps the active-editor filter.
			foreach(IView view in views)
			{
				//preserve search text and filter
				if (view is FindView && frame is IFrame9  && ((IFrame9)frame).GetVisibility(view) != ViewVisibility.AutoHide)
				{
					FindView findView = (FindView)view;
					stFindWhat = findView.FindWhat;
					if (bInitFilter)
						filter = findView.Filter;
				}
				//preserve floating properties
				if (view is FindView && frame is IFrame11)
				{
					floatingRectangle = ((IFrame11)frame).GetFloatingRectangle(view, true);
				}
				frame.CloseView(view);
			}

			ReplaceView replaceView = frame.OpenView(ReplaceViewFactory.TypeGuid, null) as ReplaceView;
			Debug.Assert(replaceView != null);
			// The same handoff as in FindCommand, in the opposite direction.
			replaceView.UpdateSettings(stFindWhat, filter, floatingRectangle);
			frame.ActiveView = replaceView;
		}

		/// <summary>See <see cref="IStandardCommand.AddedToUI">IStandardCommand.AddedToUI</see> method.</summary>
		public void AddedToUI()
		{ }
	
		/// <summary>See <see cref="IStandardCommand.SmallIcon">IStandardCommand.SmallIcon</see> property.</summary>
		public abstract System.Drawing.Icon SmallIcon
		{ get; }


		/// <summary>See <see cref="IStandardCommand.RemovedFromUI">IStandardCommand.RemovedFromUI</see> method.</summary>
		public void RemovedFromUI()
		{ }

		/// <summary>See <see cref="IStandardCommand.Category">IStandardCommand.Category</see> property.</summary>
		public Guid Category
		{
			get { return FindReplaceCommandCategory.TypeGuid; }
		}


		/// <summary>See <see cref="IStandardCommand.BatchCommand">IStandardCommand.BatchCommand</see> property.</summary>
		public abstract string[] BatchCommand
		{
			get;
		}

		#endregion
	}
}
