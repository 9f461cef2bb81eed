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

    void DoEggCrack_Finish()
    {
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
