/*
 * Exception type with the usual three constructors: no arguments, a message, or a message plus the
 * inner exception that caused it.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    public class FileReferenceNotFoundException : Exception
    {
        public FileReferenceNotFoundException() { }

        public FileReferenceNotFoundException(string message) : base(message) { }

        public FileReferenceNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
