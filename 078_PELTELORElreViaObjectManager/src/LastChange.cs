using System;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// When a project's objects last changed, and how many changes there were.
	/// </summary>
	class LastChange
	{
		public LastChange()
		{
			Time = DateTime.Now;
		}

		public DateTime Time { get; private set; }

		public int ModCount { get; private set; }

		public void Update()
		{
			DateTime now = DateTime.Now;
			// two changes in the same clock tick still give two different times
			Time = now > Time ? now : Time.AddTicks(1);
			ModCount++;
		}
	}
}
