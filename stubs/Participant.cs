// Stand-in for the host program's Lorvator.Data.Participant: one participant of a list.
using System.Collections.Generic;

namespace Lorvator.Data
{
	public class Participant
	{
		public string ParticipantID { get; set; }
		public short RemoteID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public uint Ability { get; set; }
		public int PickChance { get; set; }
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
	}
}
