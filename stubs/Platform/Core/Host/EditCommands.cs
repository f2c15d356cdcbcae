// Stand-in for the platform's standard edit commands (the Edit menu): undo, redo, cut, copy, paste,
// delete and select all, by their batch words "edit undo", ... "edit selectall". Each is handed to
// the active view (an editor or a navigator) where its CanExecuteStandardCommand allows it; undo and
// redo else to the primary project's undo manager of the object manager. In a batch, full names of
// objects ("Device/Plc Logic/App") after the words select those objects in the open navigator that
// shows them first, as a user selects them before the command ("" selects none: the top of the view).
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{5C0E6B1A-3D7F-4A92-8E64-2B9F0C1D7A35}")]
    public class EditCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "Edit"; }
        }
    }

    public abstract class StandardEditCommand : IStandardCommand
    {
        readonly string _stName;
        readonly string[] _batchCommand;
        readonly bool _bUndoable;

        protected StandardEditCommand(string stName, string stWord, bool bUndoable)
        {
            _stName = stName;
            _batchCommand = new[] { "edit", stWord };
            _bUndoable = bUndoable;
        }

        Guid CommandGuid
        {
            get { return TypeGuidAttribute.FromObject(this).Guid; }
        }

        public Guid Category
        {
            get { return TypeGuidAttribute.FromType(typeof(EditCommandCategory)).Guid; }
        }

        public string Name
        {
            get { return _stName; }
        }

        public string Description
        {
            get { return _stName; }
        }

        public string ToolTipText
        {
            get { return _stName; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return _batchCommand; }
        }

        /// <summary>The primary project's undo manager for undo and redo, else null.</summary>
        IUndoManager UndoManager
        {
            get
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                return _bUndoable && project != null ? SystemInstances.ObjectMgr.GetUndoManager(project.Handle) : null;
            }
        }

        bool CanUndo(IUndoManager manager)
        {
            return manager != null && (_batchCommand[1] == "undo" ? manager.CanUndo : manager.CanRedo);
        }

        public bool Enabled
        {
            get
            {
                IFrame frame = SystemInstances.Engine.Frame;
                return frame != null && (frame.ActiveView != null && frame.ActiveView.CanExecuteStandardCommand(CommandGuid) || CanUndo(UndoManager));
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            IFrame frame = SystemInstances.Engine.Frame;
            if (frame == null)
                throw new BatchInteractiveException(BatchCommand);
            if (arguments.Length > 0)
                Select(frame, arguments);
            IView view = frame.ActiveView;
            IUndoManager manager = UndoManager;
            if (view != null && view.CanExecuteStandardCommand(CommandGuid))
                view.ExecuteStandardCommand(CommandGuid);
            else if (CanUndo(manager))
            {
                if (_batchCommand[1] == "undo")
                    manager.Undo();
                else
                    manager.Redo();
            }
            else if (arguments.Length == 0 || _batchCommand[1] != "selectall")  // select all PATH ...: the paths are the selection
                throw new BatchExecutionException(BatchCommand, "Nothing to " + _stName.ToLowerInvariant() + " in the active view.");
        }

        /// <summary>Selects the objects in the open navigator that shows them all and brings it to front.</summary>
        void Select(IFrame frame, string[] paths)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            Guid[] objectGuids = paths.Where(stPath => stPath.Length > 0).Select(stPath =>
            {
                Guid[] found = project == null ? new Guid[0] : SystemInstances.ObjectMgr.GetAllObjects(project.Handle, stPath.Split('/'));
                if (found.Length == 0)
                    throw new BatchWrongArgumentTypeException("No object " + stPath + " in the project.");
                return found[0];
            }).ToArray();
            INavigatorControl navigator = new[] { frame.ActiveView }.Concat(frame.GetViews()).OfType<INavigatorControl>()
                .FirstOrDefault(n => objectGuids.All(g => n.AllSVNodes.Any(node => node.ObjectGuid == g)));
            if (navigator == null)
                throw new BatchExecutionException(BatchCommand, "No open navigator shows " + string.Join(", ", paths) + " (view pous, view devices).");
            frame.ActiveView = navigator;
            navigator.SelectedSVNodes = navigator.AllSVNodes.Where(node => objectGuids.Contains(node.ObjectGuid)).ToArray();
            project.SelectedSVNodes = navigator.SelectedSVNodes;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }

    [TypeGuid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}")]
    public class UndoCommand : StandardEditCommand
    {
        public UndoCommand() : base("Undo", "undo", true) { }
    }

    [TypeGuid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}")]
    public class RedoCommand : StandardEditCommand
    {
        public RedoCommand() : base("Redo", "redo", true) { }
    }

    [TypeGuid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}")]
    public class CutCommand : StandardEditCommand
    {
        public CutCommand() : base("Cut", "cut", false) { }
    }

    [TypeGuid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}")]
    public class CopyCommand : StandardEditCommand
    {
        public CopyCommand() : base("Copy", "copy", false) { }
    }

    [TypeGuid("{73A7678B-2707-44f6-963B-8A4B3C05A331}")]
    public class PasteCommand : StandardEditCommand
    {
        public PasteCommand() : base("Paste", "paste", false) { }
    }

    [TypeGuid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}")]
    public class DeleteCommand : StandardEditCommand
    {
        public DeleteCommand() : base("Delete", "delete", false) { }
    }

    [TypeGuid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}")]
    public class SelectAllCommand : StandardEditCommand
    {
        public SelectAllCommand() : base("Select All", "selectall", false) { }
    }
}
