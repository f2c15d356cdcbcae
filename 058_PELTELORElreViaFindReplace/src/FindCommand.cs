/*
 * Runs the find commands. It checks the batch arguments and maps the optional first argument to a
 * search filter. It then closes every open replace view, keeping its search text and floating
 * rectangle, and opens a find view that receives those settings and becomes the active view.
 * Subclasses supply only the batch name, default arguments, enabled state, texts and icon.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.FindReplace;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
	public abstract class FindCommand : IStandardCommand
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

			ISearchFilter filter = null;

			// Only "Project" selects the project filter. "ActiveEditor", any unknown value, and a
			// missing or empty argument all select the active-editor filter.
			if (arguments.Length == 0 || string.IsNullOrEmpty(arguments[0]))
			{
				filter = Common.Filter_ActiveEditor;
			}
			else
			{
				switch (arguments[0])
				{
					case "ActiveEditor":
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

			IView[] views = frame.GetViews(ReplaceViewFactory.TypeGuid);
			Debug.Assert(views != null);
			string stFindWhat = null;
			Rectangle floatingRectangle = Rectangle.Empty;
	
			// Each replace view's state is read before CloseView. The search text comes only from
			// a view that is not auto-hidden in a frame supporting IFrame9. The rectangle is read
			// only when the frame supports IFrame11. With several views the last one read wins;
			// with none, the text stays null and the rectangle stays empty.
			foreach(IView view in views)
			{
				//preserve search text
				if (view is ReplaceView && frame is IFrame9  && ((IFrame9)frame).GetVisibility(view) != ViewVisibility.AutoHide)
				{
					ReplaceView replaceView = (ReplaceView)view;
					stFindWhat = replaceView.FindWhat;
				}
				//preserve floating properties
				if (view is ReplaceView && frame is IFrame11)
				{
					floatingRectangle = ((IFrame11)frame).GetFloatingRectangle(view, true);
				}

				frame.CloseView(view);
			}

			FindView findView = frame.OpenView(FindViewFactory.TypeGuid, null) as FindView;
			Debug.Assert(findView != null);
			// Text, filter and rectangle are handed over in one call before the view is made
			// active.
			findView.UpdateSettings(stFindWhat, filter, floatingRectangle);
			frame.ActiveView = findView;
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
