/*
 * Exception types for the visual editor. Their messages come from localized resources, read
 * through the engine resource manager or the Strings class, or from fixed English text. Several
 * types also keep the value they were built with, so the code that catches them can read it.
 */
using System;
using System.Collections;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class ClientRegistrationFailedException : Exception
    {
        public ClientRegistrationFailedException()
            : base(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ClientRegistrationFailed_BaseText")) { }
        /// <summary>
        /// The reason is appended directly after the localized base text with no separator, so any
        /// spacing has to come from the resource or the reason.
        /// </summary>
        public ClientRegistrationFailedException(string stAddInfo)
            : base(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ClientRegistrationFailed_BaseTextWithReason") + stAddInfo) { }
    }

    public class ClientRegistrationNotFinishedException : Exception
    {
        public ClientRegistrationNotFinishedException()
            : base("The Visu Client has not yet been registered") { }
        /// <summary>
        /// Here the extra information goes on a new line below the fixed text.
        /// </summary>
        public ClientRegistrationNotFinishedException(string stAddInfo)
            : base("The Visu Client has not yet been registered" + "\n" + stAddInfo) { }
    }

    public class OnlineConnectionException : Exception
    {
        public OnlineConnectionException()
            : base("The connection of the VisualEditor to the runtime system failed") { }
        /// <summary>
        /// The given text replaces the default message entirely rather than being appended to it.
        /// </summary>
        public OnlineConnectionException(string st)
            : base(st) { }
    }

    public class GetPaintdataException : Exception
    {
        public GetPaintdataException()
            : base(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "GetPaintdataException_BaseText")) { }
        public GetPaintdataException(string stReason)
            : base(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "GetPaintdataException_BaseTextWithReason") + stReason) { }
    }
    /// <summary>
    /// Adds no data of its own; both constructors map onto the parent's, so the message matches
    /// GetPaintdataException and only the type differs.
    /// </summary>
    public class GetPaintdataDoNotShowException : GetPaintdataException
    {
        public GetPaintdataDoNotShowException()
        { }
        public GetPaintdataDoNotShowException(string stReason)
            : base(stReason) { }
    }

    #region DynamicArraysExceededException
    /// <summary>
    /// Exception class for exceeded dynamical arrays. Each entry
    /// of ExceededArays is a hashtable which describes one
    /// exceeded var instance of an array.
    /// </summary>
    internal class DynamicArraysExceededException : Exception
    {
        /// <summary>
        /// Kept as the reference passed in, without copying or a null check, so later changes to
        /// that table show through ExceededArrays.
        /// </summary>
        private Hashtable htExceededArrays;

        /// <summary>
        /// Constructor
        /// - arrays: Hashtable with entries for exceeded dynamic arrays
        /// </summary>
        public DynamicArraysExceededException(Hashtable arrays)
        {
            this.htExceededArrays = arrays;
        }

        /// <summary>
        /// Hashtable with an entry for every exceeded dynamic array
        /// </summary>
        public Hashtable ExceededArrays
        {
            get { return this.htExceededArrays; }
        }
    } // DynamicArraysExceededException
    #endregion


    #region GeneratedAssemblyNotLoadedDueToOldProfileException
    internal class GeneratedAssemblyNotLoadedDueToOldProfileException : ApplicationException
    {
        private string _stProfile;

        /// <summary>
        /// A null profile name is rejected at construction, so Message never formats a null name.
        /// </summary>
        public GeneratedAssemblyNotLoadedDueToOldProfileException(string stProfile)
        {
            if (stProfile == null)
            {
                throw new ArgumentNullException("stProfile");
            }

            _stProfile = stProfile;
        }

        public string ProfileName
        {
            get { return _stProfile; }
        }

        /// <summary>
        /// Built on each read by inserting the stored profile name into the localized pattern.
        /// </summary>
        public override string Message
        {
            get { return String.Format(Strings.NoGeneratedAssemblyWithinProfile, _stProfile); }
        }
    }
    #endregion

    #region VisualElementNotInstalledException
    public class VisualElementNotInstalledException : ApplicationException
    {
        private string _stType;

        public VisualElementNotInstalledException(string stType)
        {
            if (stType == null)
            {
                throw new ArgumentNullException("stType");
            }
            _stType = stType;
        }

        /// <summary>
        /// Formatted on each read from the localized pattern and the stored type name; the
        /// constructor's null check keeps that name set.
        /// </summary>
        public override string Message
        {
            get
            {
                return String.Format(Strings.ElementNotInstalled_Pattern, ElementType);
            }
        }

        public string ElementType
        {
            get { return _stType; }
        }
    } // VisualElementNotInstalledException
    #endregion

    /// <summary>
    /// Takes no arguments; the message is a fixed localized text.
    /// </summary>
    public class OfflinePaintingNotSupportedException : ApplicationException
    {
        public override string Message
        {
            get
            {
                return Strings.NoOfflinePaintingVisuProfile_Error;
            }
        }
    }
    
}
