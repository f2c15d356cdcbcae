using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.Trace
{
	//-------------------------------------------------------------------------------------------------
	#region TraceConvertingBaseCommand: base class for DiagramsCompat commands

	/// <summary>
	/// Base class for the commands ConvertToSingleChannel and ConvertToMultiChannel for structural conversion. 
	/// Takes care of the Dirty, ConfigChanged etc. and also calls UpdateSignalsAndDiagrams at the trace record.
	/// </summary>
	public abstract class TraceConvertingBaseCommand : TraceBaseCommand
	{
		protected TraceConvertingBaseCommand(string stName, string stDesc, int nArgs, Icon icoSmall, Icon icoLarge)
			:base (stName, stDesc, nArgs, icoSmall, icoLarge)
		{
		}

		/// <summary>
		/// The steps run in a fixed order: make the object modifiable, convert the raw record,
		/// rebuild the editor's signals and diagrams from it, raise ConfigChanged, and then store
		/// the record back. If UpdateSignalsAndDiagrams is skipped, the editor keeps showing the
		/// diagram layout from before the conversion.
		/// </summary>
		protected override void DoExecuteBatch (string[] arguments)
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			// Callers must make sure a trace is active. The Enabled checks of the derived commands
			// guarantee this for the menu path.
			Debug.Assert (trace != null, "trace != null");

			// Device traces are not made modifiable, and their record is not written back to the
			// meta object below.
			if (!trace.IsDeviceTrace())
				trace.MakeModifiable ();

			TraceRec traceRec = trace.Record;
			Debug.Assert (traceRec != null, "traceRec != null");
			ITraceRecord6 tr = traceRec.Record;
			Debug.Assert (tr != null, "tr != null");

			DoExecuteBatch (arguments, tr, trace.ObjectGuid);

			// here Signals and Diagrams in TraceRec will be updated according to the new Diag in ITraceRec
			traceRec.UpdateSignalsAndDiagrams (tr);
			
			trace.ConfigChanged ();

			// The converted record is assigned back to the trace object so that the change is
			// stored with the object.
			if (!trace.IsDeviceTrace()) 
			{
				((ITraceObject6)trace.MetaObject.Object).Record = tr;
			}
		}

		/// <summary>
		/// Has to be implemented by the derived classes. Frame for conversion operations with constant calls 
		/// to the appropriate places and according behaviour in consequence of ITR.DC != None.
		/// </summary>
		protected abstract void DoExecuteBatch (string[] arguments, ITraceRecord6 traceRecord, Guid objectGuid);
	}

	#endregion

	//-------------------------------------------------------------------------------------------------
	#region ConvertToMultiChannel: Command to convert a single channel trace to a multichannel trace

	[TypeGuid("{FB328D82-B7C7-405F-B2AD-4BD1DFE3C8E3}")]
	public sealed class ConvertToMultiChannel : TraceConvertingBaseCommand, IStandardCommand
	{
		/// <summary>
		/// Splits the signals so that each variable gets a diagram of its own.
		/// </summary>
		public ConvertToMultiChannel ()
			: base(Strings.ConvertToMultichannel, Strings.ConvertToMultichannel, 0, null, null)
		{
		}
		
		public bool Enabled 
		{
			get 
			{
				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				if (trace != null)
				{
					// Enabled as soon as any diagram holds more than one signal.
					return trace.Record.Diagrams.Where(diag => diag.Signals.Count() > 1).Any();
				}
				return false;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu (bContextMenu);
		}

		protected override void DoExecuteBatch (string[] arguments, ITraceRecord6 traceRecord, Guid objectGuid)
		{
			Debug.Assert (traceRecord != null, "traceRecord != null");

			// In SCT compatibility mode the record is left as it is and only the per-object user
			// option is switched to multichannel.
			if (traceRecord.Diagrams.CompatibilityOption == DiagramCompatibilityOption.CompatibilitySCT)
			{
				UserProjectOptions.SetMultiChannel (objectGuid, true);
				return;
			}

			List<Tuple<ITraceVariable, ITraceDiagram>> variableDiagramList = new List<Tuple<ITraceVariable, ITraceDiagram>>();

			// The variable-to-diagram pairs are collected before Diagrams.Clear() runs, because
			// the lookup needs the old diagrams. A variable that is in no diagram is paired with
			// null.
			foreach (ITraceVariable variable in ((ITraceRecord)traceRecord).VariableList.Cast<ITraceVariable>())
			{
				// Determine the diagram which is associated with variable
				ITraceDiagram diagram =
					traceRecord.Diagrams
						.Where(diag => diag.Variables.Where(var => var.RelatedVariableIdentification == variable.guid).Any())
						.FirstOrDefault();

				variableDiagramList.Add(new Tuple<ITraceVariable, ITraceDiagram>(variable, diagram));
			}

			// First() throws if there are no diagrams. This is captured before the clear so that
			// its appearance can serve as the template for variables without a diagram.
			ITraceDiagram firstDiagram = traceRecord.Diagrams.First ();
			Debug.Assert(firstDiagram != null, "firstDiagram != null");

			int diagramNumber = 1;

			traceRecord.Diagrams.Clear();
			foreach (Tuple<ITraceVariable, ITraceDiagram> varDiag in variableDiagramList)
			{
				ITraceDiagram diagramToBeAdded;
				if (varDiag.Item2 != null)
				{
					// There is already a diagram for this variable
					diagramToBeAdded = (ITraceDiagram)varDiag.Item2.Clone();
				}
				else
				{
					// The associated variable does not have a diagram yet, use the appearance of the first diagram
					diagramToBeAdded = (ITraceDiagram)firstDiagram.Clone();
				}

				// In both cases create a new list of variables only containing the related variable
				diagramToBeAdded.Variables.Clear();
				// Each resulting diagram holds exactly one variable. Three variables therefore
				// give three diagrams, named with the pattern numbers 1, 2 and 3 when renaming is
				// allowed.
				diagramToBeAdded.Variables.Add(diagramToBeAdded.Variables.CreateVar(varDiag.Item1));

				// Fix up names, to not have the same name multiple times
				if (diagramToBeAdded.CanRename)
					diagramToBeAdded.Name = String.Format(Strings.NumberedDiagramNamePattern, diagramNumber++);

				traceRecord.Diagrams.Add(diagramToBeAdded);
			}
		}
	}
	#endregion
	//-------------------------------------------------------------------------------------------------
	#region ConvertToSingleChannel: Command to convert a multichannel trace to a single channel trace

	[TypeGuid("{1CAF4463-D319-486B-BD77-D55D051BC7F6}")]
	public sealed class ConvertToSingleChannel : TraceConvertingBaseCommand, IStandardCommand
	{
		/// <summary>
		/// Merges all variables into the first diagram.
		/// </summary>
		public ConvertToSingleChannel ()
			: base(Strings.ConvertToSinglechannel, Strings.ConvertToSinglechannel, 0, null, null)
		{
		}
		public bool Enabled 
		{
			get 
			{
				ITraceEditor trace = TraceBaseCommand.ActiveTrace;
				return trace != null && trace.Record.Diagrams.Count() > 1;
			}
		}

		public bool IsVisible( bool bContextMenu )
		{
			return CH.TraceInFrontOrActiveForContextMenu(bContextMenu);
		}

		protected override void DoExecuteBatch (string[] arguments, ITraceRecord6 traceRecord, Guid objectGuid)
		{
			Debug.Assert (traceRecord != null, "traceRecord != null");

			// In SCT compatibility mode only the user option is switched, and the record is not
			// changed.
			if (traceRecord.Diagrams.CompatibilityOption == DiagramCompatibilityOption.CompatibilitySCT)
			{
				UserProjectOptions.SetMultiChannel (objectGuid, false);
				return;
			}

			Debug.Assert (traceRecord.Diagrams.Count >= 1, "traceRecord.Diagrams.Count >= 1");

			// The first diagram is kept together with its appearance settings, and every other
			// diagram is dropped.
			ITraceDiagram diagramToKeep = traceRecord.Diagrams.First();

			diagramToKeep.Variables.Clear();

			traceRecord.Diagrams.Clear();
			traceRecord.Diagrams.Add(diagramToKeep);
			
			// Every variable of the record is added back into the kept diagram, in the order of
			// the variable list.
			foreach (ITraceVariable variable in ((ITraceRecord)traceRecord).VariableList.Cast<ITraceVariable>())
				diagramToKeep.Variables.Add(diagramToKeep.Variables.CreateVar(variable));
		}

		/// <summary>
		/// Asks for confirmation before appearance settings are lost. Returning null cancels the
		/// command, while an empty array lets it run.
		/// </summary>
		protected override string[] DoCreateBatchArguments ()
		{
			ITraceEditor trace = TraceBaseCommand.ActiveTrace;
			Debug.Assert (trace != null, "trace != null");
			ITraceRecord6 traceRecord = trace.Record.Record;
			Debug.Assert (traceRecord != null, "traceRecord != null");

			if (traceRecord.Diagrams.CompatibilityOption == DiagramCompatibilityOption.CompatibilitySCT)
				return new string[0];

			Debug.Assert (traceRecord.Diagrams.Any(), "traceRecord.Diagrams.Any()");

			foreach (ITraceDiagram diagram in traceRecord.Diagrams)
			{
				// One prompt is enough: a Yes stops the scan and a No aborts at once.
				if (DiagramAppearanceDifferent(diagram, traceRecord.Diagrams.First()))
				{
					if (APEnvironment.MessageService.Prompt (Strings.PromptConvertToSinglechannelLoosingInformation, PromptChoice.YesNo, PromptResult.Yes, "Strings.PromptConvertToSinglechannelLoosingInformation")
						== PromptResult.Yes)
					{
						break;
					}
					else
					{
						return null;
					}
				}
			}
			return new string[0];
		}

		/// <summary>
		/// Two appearances count as equal when their generic serializations match.
		/// </summary>
		private static bool DiagramAppearanceDifferent (ITraceDiagram diag1, ITraceDiagram diag2)
		{
			Debug.Assert(diag1 != null, "diag1 != null");
			Debug.Assert(diag2 != null, "diag2 != null");
			return !ConfH.ObjectsAreEqualByGenericSerialization (diag1.Appearance, diag2.Appearance);
		}
	}

	#endregion
}
