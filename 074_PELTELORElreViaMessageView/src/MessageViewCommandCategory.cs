using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Commands belonging to the MessageView window.
	/// </summary>
    [TypeGuid("{6D26A0CC-3BFD-4dc8-9DF0-7617B5FE4001}")]
	public class MessageViewCommandCategory : ICommandCategory
	{
		#region ICommandCategory Members

		/// <summary>
		/// Description is "Contains commands belonging to the Message View window.".
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageViewCommandCategory_Description"); }
		}

		/// <summary>
		/// Text is "Message View Commands".
		/// </summary>
		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MessageViewCommandCategory_Name"); }
		}

        /// <summary>
        /// Gets the GUID of this category, which is the TypeGuid of the class.
        /// </summary>
        public static System.Guid Guid
        {
            // Reads the TypeGuid attribute on each access; removing that attribute makes index 0
            // throw.
            get { return ((TypeGuidAttribute)typeof(MessageViewCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
		#endregion
	}
}
