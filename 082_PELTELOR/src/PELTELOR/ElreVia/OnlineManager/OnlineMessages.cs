/*
 * Passes an error text to the environment's message service under a fixed message key.
 */
using System;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.OnlineManager
{
	class OnlineMessages
	{
		public static void Error(Guid guidObj, string text)
		{
			APEnvironment.MessageService.Error(text,"ErrorOnlineMessages");
		}		
	}
}
