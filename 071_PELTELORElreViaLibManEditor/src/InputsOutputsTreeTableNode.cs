/*
 * Presents one variable as a read-only, childless row in a tree table with six columns: name with
 * an icon, type, inherited-from, address, initial value and comment. A static constructor loads
 * six icons once from the engine's resource manager and turns them into bitmaps shared by every
 * row. GetValue maps a column index to cell data and turns null values into empty strings. Every
 * editing and child-navigation member either refuses or does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class InputsOutputsTreeTableNode : ITreeTableNode
	{
		// -------------------- Constructors -----------------------------
		static InputsOutputsTreeTableNode()
		{
			// Runs once, before the type is first used, so the icon lookups happen a single time
			// rather than once per row.
			System.Drawing.Icon iconVarGlobals =
				((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode),
				"PELTELOR.ElreVia.LibManEditor.Resources.VarGlobalSmall.ico");
			System.Drawing.Icon iconVarInOut
				= ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode),
				"PELTELOR.ElreVia.LibManEditor.Resources.VarInOutSmall.ico");
			System.Drawing.Icon iconVarInput =
			    ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode),
				"PELTELOR.ElreVia.LibManEditor.Resources.VarInputSmall.ico");
			System.Drawing.Icon iconVarOutput =
			    ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode),
				"PELTELOR.ElreVia.LibManEditor.Resources.VarOutputSmall.ico");
			System.Drawing.Icon iconVar =
				((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode),
				"PELTELOR.ElreVia.LibManEditor.Resources.VarSmall.ico");
			System.Drawing.Icon iconVarStat =
				((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsTreeTableNode),
				"PELTELOR.ElreVia.LibManEditor.Resources.VarStatSmall.ico");

			// Each icon handle becomes a Bitmap stored in a readonly static field, so all rows
			// reuse the same six images.
			s_imageVarGlobal = Bitmap.FromHicon(iconVarGlobals.Handle);
			s_imageVarInOut = Bitmap.FromHicon(iconVarInOut.Handle);
			s_imageVarInput = Bitmap.FromHicon(iconVarInput.Handle);
			s_imageVarOutput = Bitmap.FromHicon(iconVarOutput.Handle);
			s_imageVar = Bitmap.FromHicon(iconVar.Handle);
			s_imageVarStat = Bitmap.FromHicon(iconVarStat.Handle);
		}
		public InputsOutputsTreeTableNode(VariableInfo variableInfo)
		{
			// Rejecting null here means GetValue can read _variableInfo without checking it again.
			if (variableInfo == null)
			{
				throw new ArgumentNullException("variableInfo");
			}
			_variableInfo = variableInfo;
		}

		// -------------------- Publics ------------------------
		public VariableInfo VariableInfo { get { return _variableInfo; } }

		// -------------------- ITreeTableNode Members -------------------
		public bool HasChildren { get { return false; } }
		public int ChildCount { get { return 0; } }
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
				{
					// The first matching flag wins, so the order of these checks sets priority.
					// For example, a variable flagged both VAR_GLOBAL and VAR_INPUT shows the
					// global icon, and one with none of the five flags gets the plain variable
					// icon.
					System.Drawing.Image image = null;
					if (_variableInfo.Variable.GetFlag(VarFlag.VAR_GLOBAL))
					{
						image = s_imageVarGlobal;
					}
					else if (_variableInfo.Variable.GetFlag(VarFlag.VAR_IN_OUT))
					{
						image = s_imageVarInOut;
					}
					else if (_variableInfo.Variable.GetFlag(VarFlag.VAR_INPUT))
					{
						image = s_imageVarInput;
					}
					else if (_variableInfo.Variable.GetFlag(VarFlag.VAR_OUTPUT))
					{
						image = s_imageVarOutput;
					}
					else if (_variableInfo.Variable.GetFlag(VarFlag.VAR_STAT))
					{
						image = s_imageVarStat;
					}
					else
					{
						image = s_imageVar;
					}

					return new IconLabelTreeTableViewCellData(image, _variableInfo.Variable.OrgName);
				}
				case COLIDX_TYPE:
				{
                    if (_variableInfo.Variable.Type != null)
                    {
                        // For an enum type, the column shows the enum's base type rather than the
                        // enum itself. A null type gives an empty cell.
                        if (_variableInfo.Variable.Type is IEnumType2)
                        {
                            return ((IEnumType2) _variableInfo.Variable.Type).BaseType.ToString();
                        }
                        return _variableInfo.Variable.Type.ToString();
                    }
                    return string.Empty;
				}
				case COLIDX_INHERITEDFROM:
				{
					// Null texts become empty strings, so every column except the name returns a
					// string.
					if (_variableInfo.InheritedFrom == null)
					{
						return string.Empty;
					}
					return _variableInfo.InheritedFrom;
				}
				case COLIDX_ADDRESS:
				{
					if (_variableInfo.Variable.Address == null)
					{
						return string.Empty;
					}
					return _variableInfo.Variable.Address.ToString();
				}
				case COLIDX_INITIAL:
				{
					if (_variableInfo.Variable.Initial == null)
					{
						return string.Empty;
					}
					return _variableInfo.Variable.Initial.ToString();
				}
				case COLIDX_COMMENT:
				{
					if (_variableInfo.Variable.Comment == null)
					{
						return string.Empty;
					}
					return _variableInfo.Variable.Comment;
				}
			}

			// Any index outside 0 to 5 matches no case and ends here, including a negative one.
			throw new System.ArgumentOutOfRangeException("nColumnIndex");
		}
		public void SetValue(int nColumnIndex, object value)
		{
			// This always throws. IsEditable returns false for every column, so a view that checks
			// it first should never reach this.
			throw new System.InvalidOperationException("This node is read-only.");
		}
		/// <summary>
		/// The node has no children, so GetIndex reports -1 for any node, SwapChildren ignores its
		/// arguments and GetChild throws for every index.
		/// </summary>
		public int GetIndex(ITreeTableNode node) { return -1; }
		public void SwapChildren(int nIndex1, int nIndex2) { }
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.ArgumentOutOfRangeException("nIndex");
		}
		public bool IsEditable(int nColumnIndex) { return false; }
		/// <summary>
		/// A null parent makes each row stand at the top level of the table.
		/// </summary>
		public ITreeTableNode Parent { get { return null; } }

		// -------------------- Statics ------------------------
		private const int COLIDX_NAME = 0;
		/// <summary>
		/// GetValue switches on these indices. Adding a column needs both a new constant and a
		/// matching case, or the new index throws.
		/// </summary>
		private const int COLIDX_TYPE = 1;
		private const int COLIDX_INHERITEDFROM = 2;
		private const int COLIDX_ADDRESS = 3;
		private const int COLIDX_INITIAL = 4;
		private const int COLIDX_COMMENT = 5;

		/// <summary>
		/// These are assigned only in the static constructor and read by GetValue when it picks the
		/// name icon.
		/// </summary>
		private static readonly System.Drawing.Image s_imageVarGlobal;
		private static readonly System.Drawing.Image s_imageVarInOut;
		private static readonly System.Drawing.Image s_imageVarInput;
		private static readonly System.Drawing.Image s_imageVarOutput;
		private static readonly System.Drawing.Image s_imageVar;
		private static readonly System.Drawing.Image s_imageVarStat;

		// -------------------- Members ------------------------
		private VariableInfo _variableInfo;
	}
}
