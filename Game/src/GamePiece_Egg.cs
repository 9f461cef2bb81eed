using UnityEngine;

public class GamePiece_Egg : GamePiece
{
    /// <summary>
    /// The first turn end cracks the egg; later turn ends call the finishing step.
    /// </summary>
    bool IAmACrackedEgg;

    [System.Serializable]
    public class RewardPossibility
    {
        public RewardType type;
        public float spawnChance;
        public GamePieceDefinition itemDefinition;
    }

    public enum RewardType
    {
        Flower3,
        Flower4,
        Flower5,
        Flower6,
        ExtraTurns,
        /// <summary>
        /// COUNT sits before ItemDefinition, so ItemDefinition lies past the count.
        /// </summary>
        COUNT,
        ItemDefinition
    }


    public RewardPossibility[] rewardPossibilities;


    public void DoEggCrack()
    {
        IAmACrackedEgg = true;

        Animator anim = gameObject.GetComponentInChildren<Animator>();

        if (anim)
        {
            anim.SetBool("eggCrack", true);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// The board state keeps whether the egg has cracked, so an undo or a resume hatches it on time.
    /// </summary>
    public override BoardSerialization.PlacedPieceInfo SerializePieceInfo()
    {
        BoardSerialization.PlacedPieceInfo info = new BoardSerialization.PlacedPieceInfo
        {
            m_State1 = IAmACrackedEgg ? 1u : 0u
        };

        return info;
    }

    public override void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo)
    {
        if (pieceInfo.m_State1 != 0)
        {
            DoEggCrack();
        }
    }

    /// <summary>
    /// Hatches: draws one reward by spawnChance and puts it in the egg's cell in place of the egg.
    /// Flower3..Flower6 are the plant prefabs of that size, so Flower3 is mPlantPrefabs[2].
    /// </summary>
    void DoEggCrack_Finish()
    {
        float total = 0;
        foreach (RewardPossibility r in rewardPossibilities)
        {
            total += r.spawnChance;
        }
        float pick = Random.Range(0f, total);
        RewardPossibility reward = rewardPossibilities[rewardPossibilities.Length - 1];
        foreach (RewardPossibility r in rewardPossibilities)
        {
            if (pick < r.spawnChance)
            {
                reward = r;
                break;
            }
            pick -= r.spawnChance;
        }

        HexGrid grid = myGrid;
        bool stacked = CompareTag(TAG_STACKED);
        grid.DestroyGridObject(gameObject);
        if (reward.type == RewardType.ExtraTurns)
        {
            BoardHandler.Instance().AddBonusTurns(1, transform.position);
            return;
        }
        GamePiece prefab = reward.type == RewardType.ItemDefinition ? reward.itemDefinition.spawnPrefab : BoardHandler.Instance().gameDef.mPlantPrefabs[(int)reward.type + 2];
        grid.SpawnGamePiece(gridLocation, prefab, stacked);
    }

    public override void TurnEnded(HexGrid ownerGrid)
    {
        if (IAmACrackedEgg)
        {
            DoEggCrack_Finish();
        }
        else
        {
            DoEggCrack();
        }
    }
}
