/*
 * Collects the warnings and errors of one plug-in report as typed entries. The list is created
 * with the reference-check switch, and that switch then decides the severity of every reference
 * check problem added to it.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public enum LogEntryType
    {
        Warning,
        Error
    }

    public class LogEntry
    {
        public LogEntry(LogEntryType type, string text)
        {
            Type = type;
            Text = text;
        }

        public LogEntryType Type { get; private set; }

        public string Text { get; private set; }
    }

    /// <summary>
    /// The log of one plug-in report. Reference check problems are errors, or only warnings while
    /// the reference checks are disabled.
    /// </summary>
    public class LogEntryList : List<LogEntry>
    {
        readonly bool _bDisableReferenceChecks;

        public LogEntryList(bool bDisableReferenceChecks)
        {
            _bDisableReferenceChecks = bDisableReferenceChecks;
        }

        public void AddError(string stText)
        {
            Add(new LogEntry(LogEntryType.Error, stText));
        }

        public void AddWarning(string stText)
        {
            Add(new LogEntry(LogEntryType.Warning, stText));
        }

        public void AddReferenceCheckProblem(string stText)
        {
            // With reference checks disabled a problem is only a warning, so in that mode this
            // call never adds an error.
            Add(new LogEntry(_bDisableReferenceChecks ? LogEntryType.Warning : LogEntryType.Error, stText));
        }
    }
}
