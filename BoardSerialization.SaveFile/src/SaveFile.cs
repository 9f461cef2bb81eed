/*
 * Defines the protobuf-net data contracts for a saved game, used only as a serialization shape
 * with no logic. SaveFile is the root: two string-keyed maps of loose string and int values, plus
 * a GameRecord. A GameRecord nests two BoardState snapshots and two lists of small byte-pair
 * structs. Each snapshot holds lists of placed pieces and inventory items. The ProtoMember
 * numbers, not the member names, identify fields on the wire, so changing or reusing a number
 * breaks reading data already written.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[ProtoContract]
public class SaveFile : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// ProtoMap writes this dictionary as a protobuf map of key/value entries; being get-only,
    /// deserialization fills this existing instance.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1)]
    [global::ProtoBuf.ProtoMap]
    public Dictionary<string, string> stringValues { get; } = new Dictionary<string, string>();

    [global::ProtoBuf.ProtoMember(2)]
    [global::ProtoBuf.ProtoMap]
    public Dictionary<string, int> intValues { get; } = new Dictionary<string, int>();

    /// <summary>
    /// Stays null unless assigned or present in the data being read.
    /// </summary>
    [ProtoMember(3)]
    public BoardSerialization.GameRecord boardState;

    /// <summary>
    /// Holds fields whose numbers this class does not declare, so they survive a read-then-write
    /// round trip; GetExtensionObject allocates it only when createIfMissing is true.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}
namespace BoardSerialization
{
    /// <summary>
    /// Both positions are bytes, so each must fit in 0 to 255.
    /// </summary>
    [ProtoContract()]
    public struct EventDef
    {
        [ProtoMember(1)]
        public byte mStartPosition;
        [ProtoMember(2)]
        public byte mEndPosition;

        public EventDef(byte start, byte end)
        {
            mStartPosition = start;
            mEndPosition = end;
        }
    }

    [ProtoContract()]
    public struct EventExtraParameters
    {
        [ProtoMember(1)]
        public byte mParm1;
        [ProtoMember(2)]
        public byte mParm2;

        public EventExtraParameters(byte parm1, byte parm2)
        {
            mParm1 = parm1;
            mParm2 = parm2;
        }
    }

    [ProtoContract]
    public class BoardState
    {
        [ProtoMember(1)]
        public List<PlacedPieceInfo> m_PieceInfo = new List<PlacedPieceInfo>();

        [ProtoMember(2)]
        public List<InventoryItem> m_Inventory = new List<InventoryItem>();

        [ProtoMember(3)]
        public int m_Score;

        [ProtoMember(4)]
        public ushort turnsTaken;
        [ProtoMember(5)]
        public ushort turnsLeft;

        [ProtoMember(6)]
        public float rabbitChance;
        [ProtoMember(7)]
        public float armadilloChance;

        [ProtoMember(8)]
        public byte currentPatternIndex;
        [ProtoMember(9)]
        public byte currentPatternType;
        [ProtoMember(10)]
        public int currentPatternDifficulty;
    }

    [ProtoContract]
    public class GameRecord
    {
        [ProtoMember(1)]
        public int m_GameMode;
        [ProtoMember(2)]
        public int m_SerializationVersion;
        [ProtoMember(3)]
        public string m_GameVersion;

        /// <summary>
        /// Start and current snapshots share the BoardState type and are serialized independently.
        /// </summary>
        [ProtoMember(4)]
        public BoardState m_StartingState;
        [ProtoMember(5)]
        public BoardState m_CurrentState;

        [ProtoMember(6)]
        public List<EventDef> m_Events = new List<EventDef>();
        [ProtoMember(7)]
        public List<EventExtraParameters> m_EventExtraParameters = new List<EventExtraParameters>();
    }

    [ProtoContract]
    public struct PlacedPieceInfo
    {
        [ProtoMember(1)]
        public byte m_PieceType;
        /// <summary>
        /// As a byte, the grid index can address at most 256 cells.
        /// </summary>
        [ProtoMember(2)]
        public byte m_GridIndex;
        [ProtoMember(3)]
        public UInt32 m_State1;
        [ProtoMember(4)]
        public UInt32 m_State2;
    }

    [ProtoContract]
    public struct InventoryItem
    {
        [ProtoMember(1)]
        public byte m_PieceType;
        [ProtoMember(2)]
        public byte m_Count;
        [ProtoMember(3)]
        public byte m_InventoryIndex;
    }
}
