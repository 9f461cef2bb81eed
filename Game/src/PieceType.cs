/// <summary>
/// Kinds of board and meta pieces. Stored as a byte in saves, so it stays under 256 values and
/// the order is part of the save format. BulbSeedling..MetaPlant are the board plants and
/// MetaBulb..MetaCactus the meta plants (GamePiece.IsPlant reads both as inclusive ranges).
/// </summary>
public enum PieceType : byte
{
    Unspecified,
    Empty,
    Dirt,
    Water,
    Rock,
    RollingStone,
    Monolith,
    RabbitHole,
    Griefer,
    BulbSeedling,
    MetaPlant,
    MetaBulb,
    MetaCactus,
    Meta_Dirt,
    Meta_GemRed,
    Meta_GemBlue,
    Meta_GemYellow,
}
