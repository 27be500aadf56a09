// Stand-in for the host program's Lorvator.Data.ParticipantList: the participants a plug-in hands back.
using System.Collections.Generic;

namespace Lorvator.Data
{
	public class ParticipantList
	{
		public List<Participant> Participants { get; } = new List<Participant>();

		public Participant FindParticipant(string participantID)
		{
			return Participants.Find(p => p.ParticipantID == participantID);
		}

		public Participant FindParticipantByRemoteID(int remoteID)
		{
			return Participants.Find(p => p.RemoteID == remoteID);
		}
	}
}
