/*
 * Declares serializable holders for reward options and board start pieces, and a ScriptableObject
 * asset, created from the Game Definition asset menu entry, that holds prefab references and
 * tuning numbers. None of these classes contain logic; the values are set in the editor and read
 * by other code.
 */
using UnityEngine;


[System.Serializable]
public class RewardPossibility
{
    public GamePiece_Egg.RewardType type;
    public GamePieceDefinition itemDefinition;
    /// <summary>
    /// Defaults to 1 for newly added entries.
    /// </summary>
    public int frequencyWeight = 1;
}

[System.Serializable]
public class BoardStartPiece
{
    public GamePiece piecePrefab;
    public int spawnCount;
    public ActionObjectList specialSpawnAOL;
}


[CreateAssetMenu(menuName = ("Game Definition"))]
public class GameDefinition : ScriptableObject
{
    public GamePiece mMonolithPrefab;
    public GamePiece mMonolithPrefab2;
    public GamePiece mMonolithPrefab3;

    public GamePiece mDirtPrefab;
    public GamePiece mWaterPrefab;

    public GamePiece mRabbitPrefab;
    public GamePiece mRabbitHolePrefab;

    public GamePiece mArmadilloPrefab;

    /// <summary>
    /// Six slots are allocated by default, and the inspector can resize the array.
    /// </summary>
    public GamePiece[] mPlantPrefabs = new GamePiece[6];

    public int rabbitStartRound;
    public float rabbitChanceStart;
    public float rabbitPostSpawnResetChance;
    public float rabbitChanceIncrease;
    public float rabbitChanceMax;

    public int armadilloStartRound;
    public float armadilloChanceStart;
    public float armadilloPostSpawnResetChance;
    public float armadilloChanceIncrease;
    public float armadilloChanceMax;

    public RewardPossibility[] rewardPossibilities;

    public BoardStartPiece[] gameStartPieces;
    public BoardStartPiece[] dailyRewardPieces;
    public GamePieceDefinition rewardItem;

    public int turnsPerGame = 20;
    /// <summary>
    /// The 10000 default applies to new assets; existing assets keep their serialized value.
    /// </summary>
    public float pointsPerGem = 10000;
}
