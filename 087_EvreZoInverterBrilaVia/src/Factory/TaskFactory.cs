/*
 * Builds the wizard's task list from Task elements in XML. Each task gets its id, localized texts,
 * index, connection flag and size, then its page view models and its page transition rules, and
 * the finished list is sorted by Index. A task whose element fails at any step is traced and left
 * out, while the other tasks still load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System;

namespace EvreZo.Inverter.BrilaVia.Factory
{
    using System.Diagnostics;
    using Interfaces;
    using Model.Services;
    using EvreZo.Inverter.BrilaVia.Model;

    internal class TaskFactory
    {
        internal static ObservableCollection<ITask> CreateTasks(XElement data, IWizardManager wizardManager)
        {
            System.Collections.Generic.List<ITask> tasks = new System.Collections.Generic.List<ITask>();
            try
            {
                foreach (XElement task in data.Elements("Task"))
                {
                    try
                    {
                        CreateTask(wizardManager, tasks, task);
                    }catch(Exception ex)
                    {
                        Trace.TraceError("PDQ:CreateTasks");
                        Trace.WriteLine(ex);
                    }
                }
            }
            catch(Exception exc)
            {
                Trace.TraceError("PDQ:CreateTasks2");
                Trace.WriteLine(exc);
            }
            // OrderBy is stable, so tasks with an equal Index keep their XML order.
            ObservableCollection<ITask> retVal = new ObservableCollection<ITask>(tasks.OrderBy(t => t.Index));
            return retVal;
        }

        private static void CreateTask(IWizardManager wizardManager, List<ITask> tasks, XElement task)
        {
            // The id goes through Convert.ToInt16 and so must fit in -32768..32767, while index
            // and size can use the full int range.
            int taskId = Convert.ToInt16(task.Attribute("id").Value);
            Task newTask = new Task(taskId);
            if (newTask != null)
            {   //use a generic Localisation service to provide description and name
                ILocalizable localize = newTask;
                LocalisationResourceService.Translate(ref localize, task);
            }

            newTask.Index = Convert.ToInt32(task.Attribute("index").Value);
            newTask.IsDriveOnline = Convert.ToBoolean(task.Attribute("connected").Value);

            int iconSize = Convert.ToInt32(task.Attribute("size").Value);
            // base size is 120x120
            newTask.Height = 120 + 40 * iconSize;
            // Each size step adds 40 to both sides: size 0 gives 120x120, size 2 gives 200x200,
            // and a negative size shrinks the tile.
            newTask.Width = 120 + 40 * iconSize;

            newTask.Pages = ViewModelFactory.CreateViewModels(task.Element("Pages"), wizardManager, newTask);
            StateMachineFactory.AddPageStateToStateMachine(task.Element("Pages"), wizardManager, taskId);
            tasks.Add(newTask);
        }
    }
}
