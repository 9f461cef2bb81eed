/*
 * Pairs a start piece index with a target piece index for one move.
 */
using UnityEngine;

public struct GameMove {
    public int startPieceIdx;
    public int targetPieceIdx;

	public GameMove(int startIdx, int targetIdx)
	{
		this.startPieceIdx = startIdx;
		this.targetPieceIdx = targetIdx;
	}
}
