namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>An SDO node waiting in the online read/write queue, and whether it is to be written.</summary>
	class StackSdoObject
	{
		public StackSdoObject(SDOSelectNode node, bool bWrite)
		{
			Node = node;
			Write = bWrite;
		}

		public SDOSelectNode Node { get; set; }

		public bool Write { get; set; }
	}
}
