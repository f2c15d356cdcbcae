/*
 * Shared helpers for the message view: checking whether the active view is a MessageView, finding
 * the first open MessageView, and recognizing the compiler and precompile message categories. The
 * category checks match on TypeGuid and store the first matching instance in a static field. From
 * then on they compare by reference only.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Various informations needed at different places in MessageView. 
	/// </summary>
	internal abstract class Common 
	{
		#region Fields and Constants

        public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
        public static readonly Guid GUID_COMPILERMESSAGECATEGORY = new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}");
        public static IMessageCategory s_precompileMessageCategory ;
        public static IMessageCategory s_compilerMessageCategory  ;
		#endregion
		#region Global State
		/// <summary>
		/// True if the MessageView is the active view.
		/// </summary>
		public static bool IsMessageViewFocused
		{
			get
			{
				IView view = APEnvironment.Engine.Frame.ActiveView;
                // True only when the frame's active view is a MessageView instance; a null or
                // other view gives false.
                return ((view != null) && (view is MessageView));
			}
		}

		/// <summary>
		/// Returns the first open MessageView, or null if there is none.
		/// </summary>
		public static MessageView TheMessageView
		{
			get
			{
				IView[] views = APEnvironment.Engine.Frame.GetViews(MessageViewFactory.TypeGuid);
				Debug.Assert(views != null);
				if (views.Length == 0)
				{
					return null;
				}
				// Only the first open view of the message view type is used; if it is not a
				// MessageView, the as cast yields null.
				return views[0] as MessageView;
			}
		}
        #endregion

        /// <summary>
        /// A null category gives false. Once a category is cached, the result is a reference
        /// comparison against it. Before that, a category whose TypeGuid equals the precompile GUID
        /// is cached and gives true.
        /// </summary>
        internal static bool IsPrecompileMessageCategory(IMessageCategory category)
        {
            if (category == null)
            {
                return false;
            }
            if (s_precompileMessageCategory != null)
            {
                return category == s_precompileMessageCategory;
            }
            // A non-matching category does not fill the cache, so later calls keep checking the
            // TypeGuid until a match arrives.
            if (TypeGuidAttribute.FromObject(category).Guid == Common.GUID_PRECOMPILEMESSAGECATEGORY)
            {
                s_precompileMessageCategory = category;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same scheme as IsPrecompileMessageCategory, using the compiler GUID and its own cache
        /// field.
        /// </summary>
        internal static bool IsCompilerMessageCategory(IMessageCategory category)
        {
            if (category == null)
            {
                return false;
            }
            if (s_compilerMessageCategory != null)
            {
                return category == s_compilerMessageCategory;
            }
            if (TypeGuidAttribute.FromObject(category).Guid == Common.GUID_COMPILERMESSAGECATEGORY)
            {
                s_compilerMessageCategory = category;
                return true;
            }
            return false;
        }

        
	}
}
