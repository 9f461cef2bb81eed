/*
 * Draws an on-screen debug panel for the board's current game record: the event count, the piece
 * count in the current state, the undo and current event indices, and descriptions of the most
 * recent events. The board handler is fetched once in Start, and the record is read again from its
 * round data on every OnGUI call.
 */
using UnityEngine;

using BoardSerialization;

public class BoardStateSerializationDebug : MonoBehaviour
{
	private BoardHandler board;
	void Start()
	{
		board = BoardHandler.Instance();
	}

	void OnGUI()
	{
		GameRecord record = board.roundData.gameRecord;
		if (record != null)
		{
			int currentEventIndex = board.roundData.gameRecordCurrentIndex;
			int undoEventIndex = board.roundData.gameRecordUndoIndex;
			int numEvents = record.m_Events.Count;
			// The current state can be null, in which case the piece count shows as zero.
			int numPieces = record.m_CurrentState != null ? record.m_CurrentState.m_PieceInfo.Count : 0;

			GUILayout.BeginArea(new Rect(10f, 10f, 300f, 1000f));
			GUILayout.BeginVertical();
			GUI.color = Color.white;
			GUILayout.Label("Num events" + numEvents + " Num pieces: " + numPieces);
			GUI.color = Color.green;
			// An undo index of -1 means no undo point is set, so its label is left out.
			if (undoEventIndex != -1)
			{
				GUILayout.Label("Undo Action: " + undoEventIndex);
			}
			GUI.color = Color.blue;
			GUILayout.Label("Current Action: " + currentEventIndex);
			// Extra parameters sit in a separate list with entries only for events that need them,
			// so this cursor advances only on such events and must walk every event from index 0,
			// including those not drawn, to stay matched.
			int extraParmsIndex = 0;
			GUI.color = Color.white;
			GUILayout.Label("EVENTS: ");
			for (int i = 0; i < record.m_Events.Count; i++)
			{
				EventExtraParameters extraParms = new EventExtraParameters();
				if (Util.EventRequiresExtraParms(record.m_Events[i].mStartPosition))
				{
					extraParms = record.m_EventExtraParameters[extraParmsIndex];
					extraParmsIndex++;
				}

				// Only the last nine events are drawn: with 20 events, i runs 11 to 19 for the
				// check 20 - i < 10.
				if (record.m_Events.Count - i < 10)
				{
					string description = i + ": " + Util.GetEventDescription(record.m_Events[i], extraParms);
					// If the undo and current indices are equal, green wins.
					if (i == undoEventIndex)
					{
						GUI.color = Color.green;
					}
					else if (i == currentEventIndex)
					{
						GUI.color = Color.blue;
					}
					else
					{
						GUI.color = Color.white;
					}

					GUILayout.Label(description);
				}
			}

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
}
