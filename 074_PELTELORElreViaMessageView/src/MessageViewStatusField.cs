using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Status field for shows compile error and warning counters.
	/// </summary>
	[TypeGuid("{667B60A8-A00F-4DD7-AF54-AF3B7582E3CF}")]
	public class MessageViewStatusField : PELTELOR.ElreVia.Core.Views.IOwnerDrawnStatusField, PELTELOR.ElreVia.Core.Views.IStatusField, PELTELOR.ElreVia.Core.Views.IHasToolTip
	{
		/// <summary>
		/// Factory id that the nested double-click command passes to OpenView.
		/// </summary>
		private static readonly System.Guid GUID_MESSAGEVIEWFACTORY = new System.Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");

		/// <summary>
		/// Loaded once when the type is first used and shared by every instance. Draw assumes each
		/// icon is 16 pixels square.
		/// </summary>
		private static readonly System.Drawing.Icon s_errorIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MessageViewStatusField), "PELTELOR.ElreVia.MessageView.Resources.Error.ico");
		private static readonly System.Drawing.Icon s_warningIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MessageViewStatusField), "PELTELOR.ElreVia.MessageView.Resources.Warning.ico");
		private static readonly System.Drawing.Icon s_okIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MessageViewStatusField), "PELTELOR.ElreVia.MessageView.Resources.OK.ico");

		/// <summary>
		/// Reserved at four places in the width sums, three of them taken by the 16-pixel icons, so
		/// it must stay equal to the icon size.
		/// </summary>
		private const int GAP = 16;

		/// <summary>
		/// -1 never matches a real count, so NeedsRedraw reports a change until the first Draw has
		/// stored real values.
		/// </summary>
		private int _currentNumberOfErrors = -1;
		private int _currentNumberOfWarnings = -1;
		private PELTELOR.ElreVia.Core.Messages.Severity _currentPrecompileSeverity;
		/// <summary>
		/// -1 means not measured yet. Width reports 120 until the first Draw sets this, and it is
		/// never recomputed after that.
		/// </summary>
		private int _width = -1;

		#region IOwnerDrawnStatusField Members

		/// <summary>
		/// Draws the status field.
		/// </summary>
		/// <param name="g">Graphics object.</param>
		/// <param name="rect">Rectangle in which the object has to be drawn.</param>
		public void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle rect)
		{
			// Stores the drawn values, so NeedsRedraw compares against what is actually on screen.
			GetCounters(out _currentNumberOfErrors, out _currentNumberOfWarnings, out _currentPrecompileSeverity);

			using (System.Drawing.Font boldFont = new System.Drawing.Font(System.Drawing.SystemFonts.DialogFont,
				System.Drawing.FontStyle.Bold))
			{
				string lastBuild = Strings.LastBuild;
				int lastBuildWidth = System.Windows.Forms.TextRenderer.MeasureText(lastBuild, System.Drawing.SystemFonts.DialogFont).Width;
				string precompile = Strings.Precompile;
				int precompileWidth = System.Windows.Forms.TextRenderer.MeasureText(precompile, System.Drawing.SystemFonts.DialogFont).Width;

				// ensure that the field is wide enough
				if (_width < 0)
				{
					// Each count slot is sized once from five bold X characters, so the field
					// width stays fixed while the counts change.
					int xWidth = System.Windows.Forms.TextRenderer.MeasureText("XXXXX", boldFont).Width;
					// With both labels 60 px wide and xWidth 40, the width is
					// 60+16+40+16+40+16+60+16 = 264.
					_width
						= lastBuildWidth + GAP + xWidth + GAP + xWidth + GAP + precompileWidth + GAP;
				}

				// compute the texts
				string errorsText = string.Format("{0}", _currentNumberOfErrors);
				// Counts above zero are bold. The same font choice is repeated in DrawText so that
				// the measured and drawn widths agree.
				int errorsTextWidth = System.Windows.Forms.TextRenderer.MeasureText(
					errorsText, (_currentNumberOfErrors > 0 ? boldFont : System.Drawing.SystemFonts.DialogFont)).Width;
				string warningsText = string.Format("{0}", _currentNumberOfWarnings);
				int warningsTextWidth = System.Windows.Forms.TextRenderer.MeasureText(
					warningsText, (_currentNumberOfWarnings > 0 ? boldFont : System.Drawing.SystemFonts.DialogFont)).Width;

				// The GAP terms stand for the error icon, the warning icon, the spacing before the
				// precompile label and the result icon, in that order.
				int fullTextWidth = lastBuildWidth + GAP
					+ errorsTextWidth + GAP + warningsTextWidth + GAP + precompileWidth + GAP;
				// Centres the content horizontally. With a 300 px rectangle and 264 px of content,
				// drawing starts 18 px in.
				int startX = rect.Left + ((rect.Width - fullTextWidth) / 2);
				// Centres a 16-pixel row vertically. Text and icons share the same top y.
				int y = rect.Top + ((rect.Height - 16) / 2);

				// draw the "LastBuild" text
				System.Windows.Forms.TextRenderer.DrawText(g, lastBuild, System.Drawing.SystemFonts.DialogFont,
					new System.Drawing.Point(startX, y), System.Drawing.SystemColors.ControlText);
				startX += lastBuildWidth;

				// draw the error icon
				g.DrawIcon(s_errorIcon, startX, y);
				// Steps past the 16-pixel icon, which is the first GAP slot in fullTextWidth.
				startX += 16;

				// draw the error count
				System.Windows.Forms.TextRenderer.DrawText(g, errorsText, (_currentNumberOfErrors > 0 ? boldFont : System.Drawing.SystemFonts.DialogFont)
					, new System.Drawing.Point(startX, y), System.Drawing.SystemColors.ControlText);
				startX += errorsTextWidth;

				// draw the warning icon
				g.DrawIcon(s_warningIcon, startX, y);
				startX += 16;

				// draw the warning count
				System.Windows.Forms.TextRenderer.DrawText(g, warningsText, (_currentNumberOfWarnings > 0 ? boldFont : System.Drawing.SystemFonts.DialogFont)
					, new System.Drawing.Point(startX, y), System.Drawing.SystemColors.ControlText);
				startX += warningsTextWidth;
				// This is the only spacing that is not an icon. It separates the build counts from
				// the precompile label.
				startX += GAP;

				// draw the "Precompile" text
				System.Windows.Forms.TextRenderer.DrawText(g, precompile, System.Drawing.SystemFonts.DialogFont,
					new System.Drawing.Point(startX, y), System.Drawing.SystemColors.ControlText);
				startX += precompileWidth;

				// draw the precompile result (ok, error or warning icon)
				switch (_currentPrecompileSeverity)
				{
					case Core.Messages.Severity.Error:
					case Core.Messages.Severity.Fatal:
						g.DrawIcon(s_errorIcon, startX, y);
						break;
					case Core.Messages.Severity.Warning:
						g.DrawIcon(s_warningIcon, startX, y);
						break;
					default:
						g.DrawIcon(s_okIcon, startX, y);
						break;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the status field has to be redrawn.
		/// </summary>
		public bool NeedsRedraw
		{
			get
			{
				int newErrors, newWarnings;
				Core.Messages.Severity newPrecompileSeverity;
				GetCounters(out newErrors, out newWarnings, out newPrecompileSeverity);
				// Each read queries the message storage again through GetCounters.
				return _currentNumberOfErrors != newErrors
					|| _currentNumberOfWarnings != newWarnings
					|| _currentPrecompileSeverity != newPrecompileSeverity;
			}
		}

		#endregion

		#region IStatusField Members

		/// <summary>
		/// Gets the foreground color of the status bar field as it should appear in the frame's status bar.
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get
			{
				// Draw does not read ForeColor or BackColor. It always draws text in ControlText.
				return System.Drawing.SystemColors.Control;
			}
		}

		/// <summary>
		/// Gets the background/rendering color of the status bar field as it should appear in the frame's status bar.
		/// Some kind of tiny images do not support transparency, they will however look best when rendered
		/// on this color.
		/// </summary>
		public System.Drawing.Color BackColor
		{
			get
			{
				return System.Drawing.SystemColors.ControlText;
			}
		}

		/// <summary>
		/// Gets the width of the status bar field as it should appear in the frame's status bar.
		/// </summary>
		public int Width
		{
			get
			{
				// 120 is only used before the first Draw has measured the texts.
				return (_width < 0 ? 120 : _width);
			}
		}

		/// <summary>
		/// Gets a value whether this status bar field is visible at all. If false, this status bar
		/// field will not appear in the frame's status bar.
		/// </summary>
		public bool Visible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the command for double click for this status bar field or null if status bar field
		/// should not react on double clicks at all.
		/// </summary>
		public PELTELOR.ElreVia.Core.Commands.ICommand DoubleClickCommand
		{
			get
			{
				// A new command object is returned on every read.
				return new DoubleClickCommandImpl();
			}
		}

		/// <summary>
		/// Errors count Error and Fatal, warnings count only Warning, and other severities are
		/// ignored. The precompile result is the smallest non-zero Severity value among precompile
		/// messages, or 0 when there are none.
		/// </summary>
		private static void GetCounters(out int errors, out int warnings, out PELTELOR.ElreVia.Core.Messages.Severity precompileSeverity)
		{
			errors = 0;
			warnings = 0;
			// 0 doubles as "no precompile message seen yet", which the loop below relies on.
			precompileSeverity = 0;
			PELTELOR.ElreVia.Core.Messages.IMessage[] messages = APEnvironment.MessageStorage.GetMessages(APEnvironment.CompilerMessageCategory);
			if (messages != null)
			{
				foreach (PELTELOR.ElreVia.Core.Messages.IMessage msg in messages)
				{
					switch (msg.Severity)
					{
						case Core.Messages.Severity.Error:
						case Core.Messages.Severity.Fatal:
							++errors;
							break;
						case Core.Messages.Severity.Warning:
							++warnings;
							break;
					}
				}
			}
			messages = APEnvironment.MessageStorage.GetMessages(APEnvironment.PreCompileMessageCategory);
			if (messages != null)
			{
				foreach (PELTELOR.ElreVia.Core.Messages.IMessage msg in messages)
				{
					// Compared as unsigned values, so the numerically smallest Severity wins. The
					// tooltip uses the same rule to choose its message.
					if (precompileSeverity == 0)
						precompileSeverity = msg.Severity;
					else
						precompileSeverity = (PELTELOR.ElreVia.Core.Messages.Severity)Math.Min((uint)msg.Severity, (uint)precompileSeverity);
				}
			}
		}

		#endregion

		#region IHasToolTip Members

		/// <summary>
		/// Gets the tool tip text of the status field.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				// Layout: the hint, a blank line, the precompile heading, then one line for the
				// chosen message or "OK".
				LStringBuilder result = new LStringBuilder();
				result.AppendLine(Strings.DoubleClickToActivateMessagesView);
				result.AppendLine();

				result.AppendLine(Strings.Precompile);
				IMessage preCompileMessage = null;
				IMessage[] messages = APEnvironment.MessageStorage.GetMessages(APEnvironment.PreCompileMessageCategory);
				if (messages != null)
				{
					foreach (IMessage msg in messages)
					{
						// Only a strictly smaller Severity replaces the held message, so among
						// equal severities the first one is kept.
						if (preCompileMessage == null)
						{
							preCompileMessage = msg;
						}
						else if (msg.Severity < preCompileMessage.Severity)
						{
							preCompileMessage = msg;
						}
					}
				}
				if (preCompileMessage != null)
				{
					MessageItem message = new MessageItem(preCompileMessage);

					// Cells 0, 3 and 4 are taken as the description and the two position parts.
					// These indices must follow MessageItem's column order.
					string description = (string)((IconLabelTreeTableViewCellData)message.GetValue(MessageItem.COLUMNINDEX_DESCRIPTION)).Label;
					string position1 = (string)message.GetValue(MessageItem.COLUMNINDEX_OBJECT);
					string position2 = (string)message.GetValue(MessageItem.COLUMNINDEX_POSITION);

					// A 200-character description is shown as its first 128 characters followed by
					// "...".
					if (description.Length > 128)
						description = description.Substring(0, 128) + "...";

					string line;
					// The position is appended in parentheses only when both parts are non-empty.
					if (position1 != string.Empty && position2 != string.Empty)
						line = string.Format("{0} ({1}, {2})", description, position1, position2);
					else
						line = description;

					result.AppendLine(line);
				}
				else
				{
					// This text is a literal and is not localised through Strings.
					result.AppendLine("OK");
				}

				return result.ToString();
			}
		}

		#endregion

		/// <summary>
		/// Class implementing a command.
		/// </summary>
		[TypeGuid("{C68C34E5-E785-4A83-8C66-2D1EBC96B6E9}")]
		public class DoubleClickCommandImpl : PELTELOR.ElreVia.Core.Commands.IStandardCommand, PELTELOR.ElreVia.Core.Commands.ICommand, PELTELOR.ElreVia.Core.Commands.IHasConditionalVisibility
		{
			private static readonly System.Guid GUID_VIEWCOMMANDCATEGORY
				= new System.Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

			#region IExtensibleObject Members

			/// <summary>
			/// Creates the batch arguments that are needed to reproduce the command in a batch file.
			/// </summary>
			/// <returns>
			/// Array of strings for the arguments to the batch command,
			/// which is empty for this command.
			/// </returns>
			public string[] CreateBatchArguments()
			{
				// The command takes no arguments, so it has nothing to record.
				return new string[0];
			}

			/// <summary>
			/// Will be called after the extensible object has been added to the UI.
			/// For example toolbar commands are called after the toolbar has been
			/// created.
			/// </summary>
			public void AddedToUI()
			{
			}

			/// <summary>
			/// Will be called before the extensible object will be removed from the UI.
			/// </summary>
			public void RemovedFromUI()
			{
			}

			#endregion

			#region ICommand Members

			/// <summary>
			/// Gets the unique category of the command to group the commands in the user interface.
			/// </summary>
			/// <value>Unique GUID for the command.</value>
			public Guid Category
			{
				get
				{
					return GUID_VIEWCOMMANDCATEGORY;
				}
			}

			/// <summary>
			/// Gets the name of the command.
			/// </summary>
			/// <value>Name of the command.</value>
			public string Name
			{
				get
				{
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowMessageView");
				}
			}

			/// <summary>
			/// Gets the standard description of the command.
			/// </summary>
			/// <value>Description of the command.</value>
			public string Description
			{
				get
				{
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the tool tip text of the command.
			/// </summary>
			/// <value>Tool tip text of the command.</value>
			public string ToolTipText
			{
				get
				{
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the small icon of the command.
			/// </summary>
			/// <value>Command's icon.</value>
			public System.Drawing.Icon SmallIcon
			{
				get
				{
					return null;
				}
			}


			/// <summary>
			/// Gets the large icon of the command.
			/// </summary>
			/// <value>Command's large icon.</value>
			public System.Drawing.Icon LargeIcon
			{
				get
				{
					return null;
				}
			}

			/// <summary>
			/// Gets a value whether this command is currently enabled.
			/// </summary>
			/// <value>Whether the command is enabled.</value>
			public bool Enabled
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Gets a value whether this command is currently visible.
			/// </summary>
			/// <param name="bContextMenu">True to return whether the command is visible in the context menu.</param>
			/// <returns>Whether the command is visible.</returns>
			public bool IsVisible(bool bContextMenu)
			{
				// Visible everywhere except in context menus.
				return !bContextMenu;
			}

			#endregion

			#region IBatchCommand Members

			/// <summary>
			/// Gets the command string for batch execution of this command.
			/// </summary>
			/// <value>Command string for batch execution.</value>
			public string[] BatchCommand
			{
				get
				{
					return new string[0];
				}
			}

			/// <summary>
			/// Executes this command with the given arguments.
			/// </summary>
			/// <param name="arguments">Array of arguments passed to this batch command.
			/// The amount of arguments must match the arguments needed for this command.
			/// Overwrite this method in your implementation.</param>
			/// <exception cref="ArgumentNullException">if <paramref name="arguments"/> is null.</exception>
			/// <exception cref="BatchTooManyArgumentsException">if wrong number of arguments is passed.</exception>
			/// <exception cref="BatchInteractiveException">if the command requires user interaction.</exception>
			public void ExecuteBatch(string[] arguments)
			{
				// Arguments are checked before the frame, so a wrong call fails the same way with
				// or without a UI.
				if (arguments == null)
					throw new ArgumentNullException("arguments");

				if (arguments.Length != 0)
				{
					throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(
						this.BatchCommand, arguments.Length, 0);
				}

				// Without a frame no view can be shown, so this is reported as needing
				// interaction.
				if (APEnvironment.Engine.Frame == null)
					throw new PELTELOR.ElreVia.Core.Commands.BatchInteractiveException(this.BatchCommand);

				PELTELOR.ElreVia.Core.Views.IView v;
				// IFrame9 frames get the three-argument OpenView. Other frames fall back to the
				// two-argument form.
				if (APEnvironment.Engine.Frame is PELTELOR.ElreVia.Core.Views.IFrame9)
				{
					v = ((PELTELOR.ElreVia.Core.Views.IFrame9)APEnvironment.Engine.Frame).OpenView(GUID_MESSAGEVIEWFACTORY, null, true);
				}
				else
				{
					// Frame could be non ElreVia frame in batch mode
					v = APEnvironment.Engine.Frame.OpenView(GUID_MESSAGEVIEWFACTORY, null);
				}
				// When OpenView returns null, nothing is activated and no category is selected.
				if (v != null)
					APEnvironment.Engine.Frame.ActiveView = v;
				// Selects the compiler category, the same one whose counts the status field shows.
				if (v is PELTELOR.ElreVia.MessageView.MessageView)
					((PELTELOR.ElreVia.MessageView.MessageView)v).SelectCategory(APEnvironment.CompilerMessageCategory);
			}

			#endregion

			#region IConditionalVisibility Members

			/// <summary>
			/// Gets a value indicating whether the command is hidden.
			/// </summary>
			public bool Hidden
			{
				get
				{
					// Always reported as hidden. The command is reached through
					// DoubleClickCommand.
					return true;
				}
			}
			#endregion
		}
	}

}
