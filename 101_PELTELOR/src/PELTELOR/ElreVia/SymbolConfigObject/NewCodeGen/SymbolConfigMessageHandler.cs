/*
 * Gathers the messages of one generation run in a shared list and decides whether any of them
 * count as errors. Each message is tied to the configuration object's guid, or to a signature's
 * guid when one is given. Object guid, project handle and parent application are each read afresh
 * from the instance's meta object. Subclasses supply the signatures the run examines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Collects the messages of one generation run of a symbol configuration object; the messages
    /// name the object, or the signature and variable they are about.
    /// </summary>
    internal abstract class SymbolConfigMessageHandler
    {
        internal readonly SymbolConfigObject Instance;

        internal readonly List<IMessage> Messages = new List<IMessage>();

        protected SymbolConfigMessageHandler(SymbolConfigObject instance)
        {
            Instance = instance;
        }

        internal IMetaObject MetaObject
        {
            get { return Instance.MetaObject; }
        }

        internal int ProjectHandle
        {
            get { return MetaObject.ProjectHandle; }
        }

        internal Guid ObjectGuid
        {
            get { return MetaObject.ObjectGuid; }
        }

        /// <summary>The application the symbol configuration lies below.</summary>
        internal IMetaObjectStub ApplicationMos
        {
            // Looks up the stub of the parent object in the same project.
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, MetaObject.ParentObjectGuid); }
        }

        internal bool AnyErrors
        {
            // Scans every message on each call. Error, FatalError, Fatal and High count as errors,
            // and any other severity does not.
            get { return Messages.Any(m => IsError(m.Severity)); }
        }

        static bool IsError(Severity severity)
        {
            return severity == Severity.Error || severity == Severity.FatalError || severity == Severity.Fatal || severity == Severity.High;
        }

        /// <summary>All signatures the generation looks at.</summary>
        internal abstract IList<ISignature> GetAllSignatures();

        internal void AddMessage(string message, Severity severity)
        {
            Messages.Add(new SymbolConfigurationMessageWithObjectGuid(message, ObjectGuid, severity));
        }

        internal void AddMessage(string message, ISignature signature, Severity severity)
        {
            // A null signature falls back to the configuration object's own guid.
            Messages.Add(new SymbolConfigurationMessageWithObjectGuid(message, signature != null ? signature.ObjectGuid : ObjectGuid, severity));
        }

        internal void AddMessage(string message, IVariable variable, Severity severity)
        {
            AddMessage(message, severity);
        }

        internal void AddMessage(string message, ISignature signature, IVariable variable, Severity severity)
        {
            AddMessage(message, signature, severity);
        }

        internal void AddMessage(string message, Guid objectGuid, int projectHandle, long position, short positionOffset, short length, Severity severity)
        {
            // Carries the source position, offset and length, along with the caller's guid and
            // project handle, instead of the object's.
            Messages.Add(new SymbolConfigurationMessageWithPosition(message, objectGuid, projectHandle, position, positionOffset, length, severity));
        }

        /// <summary>Adds the message as a fatal error and gives the exception to throw.</summary>
        internal Exception Fatal(string message)
        {
            AddMessage(message, Severity.FatalError);
            // The message is recorded before the exception is returned. A caller writing throw
            // handler.Fatal(...) therefore leaves it in Messages, and AnyErrors reports true.
            return new SymbolConfigFatalCompilationErrorException(message);
        }
    }
}
