namespace PELTELOR.ElreVia.OnlineManager
{	
	/// <summary>
	/// Tag ids used in the PLC shell communication.
	/// </summary>
	internal class PLCShellTagIds
	{
		// from ...\FBShell\PlcApplicationInterfaces\PlcApplicationShell.h:82
		public const int TagCommand = 0x10;	/* O(cString200)	Message contains the command syntax */
		/// <summary>
		/// These values mirror the runtime headers named in the comments and must stay identical to
		/// them, or shell messages are misread.
		/// </summary>
		public const int TagSessionId = 0x11;	/* U(4)	Message contains the application shell session ID (see 4.2.1) */
		public const int TagArgs = 0x12;	/* O(cString200)	Message contains the syntax of all Callable commands after 
											** execution of the command referenced by TagCommand or [12.1] an error token [12.2] if 
											** unknown. */
		public const int TagNrReceivedBlocks	 = 0x13;	/* U(4)	Message contains the number of remaining * blocks to receive from a multi 
		*	blocked telegram */
 
		public const int PlcShellCommandAck = 0x81;
		public const int PlcShellCommandEnd = 0x82;

		// from ...\FBShell\PLCShell\PLC_Shell.h:57
		public const int TagReply = 0x20;	/* O(cString200)	Message returned with command parameters when the command ShellCommand is 
											** successfully executed */
	}
}
