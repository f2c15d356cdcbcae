/*
 * Defines the message category under which import progress, skip and error messages are stored. It
 * has no icon and a resource text, and is reached through one shared instance.
 */
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.ObjectCommands
{
	[TypeGuid("{2AF7707F-6167-4a76-A40E-430967BE0F18}")]
	public class ExportImportMessageCategory : IMessageCategory
	{
		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public string Text
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportImportMessageCategory"); }
		}

		private static IMessageCategory s_singleton;
		public static IMessageCategory Singleton
		{
			get
			{
				// Created on first access; every later caller gets the same instance, so adding
				// and clearing messages target one category object.
				if (s_singleton == null) s_singleton = new ExportImportMessageCategory();
				return s_singleton;
			}
		}

	}

}
