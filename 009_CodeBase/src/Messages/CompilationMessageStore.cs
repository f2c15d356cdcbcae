using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using CodeBase.Guids;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace CodeBase.Messages
{
    /// <summary>
    /// Utility class for managing the verification compilation message category.
    /// </summary>
    public static class CompilationMessageStore
    {
        // They should not be public to avoid implicit association at this compilation messages.
        private static IMessageCategory _compilationMessages;

        /// <summary>
        /// Gets a value indicating whether any messages are flagged as errors.
        /// </summary>
        /// <value><see langword="true"/> - errors were found; otherwise, <see langword="false"/>.</value>
        public static bool HasError
        {
            get
            {
                // The storage may hand back null when the category holds nothing, so null is
                // treated as an empty list.
                IEnumerable<IMessage> messages = SystemInstances.MessageStorage.GetMessages(CompilationMessages);
                // Only messages whose severity is error or fatal error count; warning and info
                // messages do not.
                return (messages ?? Enumerable.Empty<IMessage>()).Any(m => m.Severity == Severity.Error || m.Severity == Severity.FatalError);
            }
        }

        internal static IMessageCategory CompilationMessages
        {
            get
            {
                // Created on first use and then reused, so every add, clear and read goes to the
                // same category instance. There is no locking, so two threads arriving first can
                // each create an instance.
                _compilationMessages = _compilationMessages ??
                    ComponentManager.Singleton.CreateInstance<IMessageCategory>(ComponentGuids.CompileMessageCategoryGuid);

                return _compilationMessages;
            }
        }

        /// <summary>
        /// Adds a compilation message to the store.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="format">The message format.</param>
        /// <param name="formatArgs">Any message formatting arguments.</param>
        /// <param name="severity">The message severity.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", 
            Justification = "The parameter name is correct.")]
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations",
            Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public static void AddMessage(int projectHandle, Guid objectGuid, Severity severity, string format, params object[] formatArgs)
        {
            // A null params array is swapped for an empty one so that string.Format gets an array;
            // a format with placeholders then throws FormatException.
            formatArgs = formatArgs ?? new string[0];
            // Invariant culture keeps numbers and dates formatted the same way whatever the user's
            // locale.
            string messageText = string.Format(CultureInfo.InvariantCulture, format, formatArgs);

            // Messages added this way never deny saving and carry no source position.
            AddMessage(new Message(projectHandle, objectGuid, messageText, severity, false));
        }

        /// <summary>
        /// Adds a compilation message to the store.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void AddMessage(IMessage message)
        {
            SystemInstances.MessageStorage.AddMessage(CompilationMessages, message);
        }

        /// <summary>
        /// Adds compilation messages to the store.
        /// </summary>
        /// <param name="messages">The collection of messages.</param>
        public static void AddMessages(IEnumerable<IMessage> messages)
        {
            // A null collection throws here. Messages are stored one at a time, so a failure
            // partway leaves the earlier ones in the store.
            foreach (IMessage message in messages)
            {
                AddMessage(message);
            }
        }

        /// <summary>
        /// Clears all cached messages.
        /// </summary>
        public static void ClearMessages()
        {
            // Only the compilation category is cleared; messages in other categories stay.
            SystemInstances.MessageStorage.ClearMessages(CompilationMessages);
        }

        /// <summary>
        /// Returns all cached messages.
        /// </summary>
        /// <returns>A copy of all messages.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1616:ElementReturnValueDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public static IMessage[] GetMessages()
        {
            return SystemInstances.MessageStorage.GetMessages(CompilationMessages);
        }
    }
}
