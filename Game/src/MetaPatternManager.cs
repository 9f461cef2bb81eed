/*
 * Holds the hex patterns that have been activated and checks them against the board grid.
 * NotifyPatternActivated raises the activation callbacks and adds the pattern to the list. The
 * CheckPatterns coroutine raises the match callbacks for each pattern found on the grid, waits
 * until no game piece is running an action object, and then removes that pattern.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class MetaPatternManager : MonoBehaviour {
	
	static MetaPatternManager instance;

	public static MetaPatternManager Instance() {
		if(instance == null) {
			instance = new GameObject("MetaPatternManager").AddComponent<MetaPatternManager>();
		}
		return instance;
	}

	public void OnAwake() {
		instance = this;
	}

	List<HexPattern> activePatterns = new List<HexPattern>();

	Action<HexPattern> onMatchedCallbacks = delegate { };
	Action<HexPattern> onActivatedCallback = delegate { };

	public void RegisterPatternActivatedCallback(Action<HexPattern> onActivated) {
		this.onActivatedCallback += onActivated;
	}
	
	List<GridCoordAxial> dummyExcludePieces = new List<GridCoordAxial>();

	public void UnregisterPatterMatchedCallback(Action<HexPattern> onMatched) {
		this.onMatchedCallbacks -= onMatched;
	}

	public void RegisterPatternMatchedCallback(Action<HexPattern> onMatched) {
		this.onMatchedCallbacks += onMatched;
	}

	public void NotifyPatternActivated(HexPattern pattern) {
		this.onActivatedCallback(pattern);
		activePatterns.Add(pattern);
	}

	public IEnumerator CheckPatterns() {
		var board = BoardHandler.Instance();
		// The loop runs backward, so removing the current pattern doesn't shift the ones not yet
		// checked.
		for (var patternNo = activePatterns.Count-1; patternNo >= 0; patternNo--) {
			PatternInstance foundPattern = null;
			if(PatternUtilities.FindAPatternMatch(board.grid, activePatterns[patternNo], PieceType.Unspecified, dummyExcludePieces, out foundPattern)) {
				onMatchedCallbacks(activePatterns[patternNo]);
				while(GamePiece.AnyGamePieceRunningActionObject()) {
					yield return null;
				}
				activePatterns.RemoveAt(patternNo);
			}
		}
	}
}
