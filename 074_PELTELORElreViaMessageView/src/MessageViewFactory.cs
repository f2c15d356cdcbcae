/*
 * Creates MessageView instances for the frame and supplies its name, description and icon from
 * resources. A new view is returned on each Create call. TypeGuid reads the GUID from the class's
 * TypeGuid attribute; MessageView passes it to the frame to open or find message views.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MessageView
{
	// TypeGuid of MessageView - don't change!
	[TypeGuid( "{0EABD42C-7E07-400b-A13F-644ED86551BC}" )]
	public class MessageViewFactory : IViewFactory
	{
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "MessageView_Description" ); }
		}

		public IView Create()
		{
			return new MessageView();
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "MessageView_Caption" ); }
		}

		public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.MessageView.Resources.MessageViewSmall.ico" ); }
		}

		public static Guid TypeGuid
		{
			get
			{
				// Reads the first TypeGuidAttribute declared directly on this class through
				// reflection, on each call.
				return ( (TypeGuidAttribute) ( typeof( MessageViewFactory ).GetCustomAttributes( typeof( TypeGuidAttribute ), false )[0] ) ).Guid;
			}
		}
	}
}
