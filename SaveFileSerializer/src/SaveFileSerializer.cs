/// <summary>
/// Encodes and decodes a save-game object graph in protobuf wire format, using protobuf-net's
/// low-level reader and writer with one hand-written Write/Read pair per type. The root holds two
/// string-keyed maps and one game record. The record holds a starting and a current board state
/// plus two event lists, and each board state holds piece and inventory lists and scalar fields.
/// Serialize and Deserialize pick an overload by a key that GetKeyImpl takes from the type's
/// position in knownTypes, so that array and both switch statements must stay in the same order.
/// Writers leave out zero and null values (and empty map strings), and readers leave a field
/// untouched when it is absent from the stream.
/// </summary>
public sealed class SaveFileSerializer : global::ProtoBuf.Meta.TypeModel
{
	/// <summary>
	/// Emits the string map as field 1, the int map as field 2 and the game record as field 3, then
	/// appends any retained unknown fields. Each map pair is its own length-delimited sub-message
	/// with the key as field 1 and the value as field 2, which is the layout protobuf uses for map
	/// fields.
	/// </summary>
	private static void Write(global::SaveFile obj, global::ProtoBuf.ProtoWriter writer)
	{
		// Only the exact type passes this check; an object of a derived type throws here instead
		// of being written without its extra members.
		if (obj.GetType() != typeof(global::SaveFile))
		{
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::SaveFile), obj.GetType());
		}
		// A null dictionary and an empty one write the same thing, which is nothing at all, so a
		// reader cannot tell them apart.
		global::System.Collections.Generic.Dictionary<string, string> stringValues = obj.stringValues;
		if (stringValues != null)
		{
			// Each pair becomes a separate field-1 entry, written in the dictionary's enumeration
			// order.
			foreach (global::System.Collections.Generic.KeyValuePair<string, string> item in stringValues)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
				// Opens a length-delimited entry that the matching EndSubItem below closes; starts
				// and ends must pair up in nesting order, or the length prefixes come out wrong.
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
				string key = item.Key;
				// Null and empty keys are both left out of the entry, and the reader starts its
				// key at "", so either one reads back as "".
				switch (key)
				{
				default:
					if (key != "")
					{
						global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
						global::ProtoBuf.ProtoWriter.WriteString(key, writer);
					}
					break;
				case null:
					break;
				}
				string value = item.Value;
				// Same rule for values: ("name", null) and ("name", "") both come back as ("name",
				// "") because the reader defaults value to "".
				switch (value)
				{
				default:
					if (value != "")
					{
						global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
						global::ProtoBuf.ProtoWriter.WriteString(value, writer);
					}
					break;
				case null:
					break;
				}
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
		global::System.Collections.Generic.Dictionary<string, int> intValues = obj.intValues;
		if (intValues != null)
		{
			foreach (global::System.Collections.Generic.KeyValuePair<string, int> item in intValues)
			{
				// Same entry layout as the string map, but under outer field 2, and the value uses
				// the varint wire type.
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
				string key = item.Key;
				switch (key)
				{
				default:
					if (key != "")
					{
						global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
						global::ProtoBuf.ProtoWriter.WriteString(key, writer);
					}
					break;
				case null:
					break;
				}
				int value = item.Value;
				// Zero is omitted. The reader starts value at 0, so an entry such as ("x", 0)
				// still round-trips as an entry with key only.
				if (value != 0)
				{
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
					global::ProtoBuf.ProtoWriter.WriteInt32(value, writer);
				}
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
		// Field 3 nests the whole game record as one sub-message, produced by the GameRecord
		// overload.
		global::BoardSerialization.GameRecord boardState = obj.boardState;
		if (boardState != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
			// This call passes the record instance itself, whereas the map entries and list items
			// pass null.
			global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(boardState, writer);
			global::SaveFileSerializer.Write(boardState, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		// Writes back fields that Read stored with AppendExtensionData. Field numbers this class
		// does not handle therefore survive a load-then-save cycle on the root object.
		global::ProtoBuf.ProtoWriter.AppendExtensionData(obj, writer);
	}

	/// <summary>
	/// Loops until ReadFieldHeader returns 0 at the end of the current message. obj may arrive
	/// null; every branch creates and registers a SaveFile before touching it. Field 3 is passed
	/// the existing record, so data read into an existing object merges with what is already there.
	/// </summary>
	private static global::SaveFile Read(global::SaveFile obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
				if (obj == null)
				{
					global::SaveFile saveFile = new global::SaveFile();
					// NoteObject registers the new instance with the reader before any of its
					// fields are filled in.
					global::ProtoBuf.ProtoReader.NoteObject(saveFile, reader);
					obj = saveFile;
				}
				global::System.Collections.Generic.Dictionary<string, string> stringValues = obj.stringValues;
				if (stringValues == null)
				{
					stringValues = new global::System.Collections.Generic.Dictionary<string, string>();
				}
				// Consumes a run of consecutive field-1 entries in one pass. TryReadFieldHeader
				// advances only when the next header is field 1; any other header is left for the
				// outer loop.
				do
				{
					// These defaults mirror the writer's omissions: an entry with no field 1
					// stores its value under "", and an entry with no field 2 stores "".
					string key = "";
					string value = "";
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					int entryFieldNumber;
					while ((entryFieldNumber = reader.ReadFieldHeader()) > 0)
					{
						switch (entryFieldNumber)
						{
						default:
							// Unknown field numbers inside an entry are skipped and discarded.
							reader.SkipField();
							break;
						case 1:
							key = reader.ReadString();
							break;
						case 2:
							value = reader.ReadString();
							break;
						}
					}
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					// Uses the indexer, so a key that repeats in the stream keeps the last value
					// read instead of throwing as Add would.
					stringValues[key] = value;
				}
				while (reader.TryReadFieldHeader(1));
				continue;
			case 2:
				if (obj == null)
				{
					global::SaveFile saveFile2 = new global::SaveFile();
					global::ProtoBuf.ProtoReader.NoteObject(saveFile2, reader);
					obj = saveFile2;
				}
				global::System.Collections.Generic.Dictionary<string, int> intValues = obj.intValues;
				if (intValues == null)
				{
					intValues = new global::System.Collections.Generic.Dictionary<string, int>();
				}
				do
				{
					string key = "";
					// Starting at 0 pairs with the writer dropping zero values.
					int value = 0;
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					int entryFieldNumber;
					while ((entryFieldNumber = reader.ReadFieldHeader()) > 0)
					{
						switch (entryFieldNumber)
						{
						default:
							reader.SkipField();
							break;
						case 1:
							key = reader.ReadString();
							break;
						case 2:
							value = reader.ReadInt32();
							break;
						}
					}
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					// Same last-wins rule for duplicate keys as the string map.
					intValues[key] = value;
				}
				while (reader.TryReadFieldHeader(2));
				continue;
			case 3:
				if (obj == null)
				{
					global::SaveFile saveFile3 = new global::SaveFile();
					global::ProtoBuf.ProtoReader.NoteObject(saveFile3, reader);
					obj = saveFile3;
				}
				global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				// Passing the current boardState means a second field-3 occurrence merges into the
				// record already read. This follows protobuf's rule that a repeated embedded
				// message merges rather than replaces.
				global::BoardSerialization.GameRecord gameRecord = global::SaveFileSerializer.Read(obj.boardState, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(token3, reader);
				if (gameRecord != null)
				{
					obj.boardState = gameRecord;
				}
				continue;
			}
			if (obj == null)
			{
				global::SaveFile saveFile4 = new global::SaveFile();
				global::ProtoBuf.ProtoReader.NoteObject(saveFile4, reader);
				obj = saveFile4;
			}
			// Any other field number is kept as extension data on the root rather than skipped;
			// Write appends it back later.
			reader.AppendExtensionData(obj);
		}
		// obj can still be null here only when the message contained no fields at all.
		if (obj == null)
		{
			global::SaveFile saveFile5 = new global::SaveFile();
			global::ProtoBuf.ProtoReader.NoteObject(saveFile5, reader);
			obj = saveFile5;
		}
		return obj;
	}

	/// <summary>
	/// Writes the game mode and serialization version as varints and the game version as a string.
	/// The two board states are written as nested sub-messages, and each event and each
	/// extra-parameter item is written as its own repeated sub-message. Unknown fields are not
	/// written back, unlike on the root.
	/// </summary>
	private static void Write(global::BoardSerialization.GameRecord obj, global::ProtoBuf.ProtoWriter writer)
	{
		if (obj.GetType() != typeof(global::BoardSerialization.GameRecord))
		{
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::BoardSerialization.GameRecord), obj.GetType());
		}
		int m_GameMode = obj.m_GameMode;
		// Zero is skipped. A record with mode 0 therefore writes no field 1, and reading leaves
		// the target's current value in place, which is 0 on a freshly created record.
		if (m_GameMode != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(m_GameMode, writer);
		}
		int m_SerializationVersion = obj.m_SerializationVersion;
		if (m_SerializationVersion != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(m_SerializationVersion, writer);
		}
		string m_GameVersion = obj.m_GameVersion;
		// Only null is skipped here; an empty game version is still written as a zero-length
		// string.
		if (m_GameVersion != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(m_GameVersion, writer);
		}
		global::BoardSerialization.BoardState m_StartingState = obj.m_StartingState;
		if (m_StartingState != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
			// Fields 4 and 5 share the BoardState overload; only the field number tells the reader
			// which state it is.
			global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(m_StartingState, writer);
			global::SaveFileSerializer.Write(m_StartingState, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		global::BoardSerialization.BoardState m_CurrentState = obj.m_CurrentState;
		if (m_CurrentState != null)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(m_CurrentState, writer);
			global::SaveFileSerializer.Write(m_CurrentState, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		global::System.Collections.Generic.List<global::BoardSerialization.EventDef> m_Events = obj.m_Events;
		if (m_Events != null)
		{
			// Items are written in list order, and the reader appends them in the order they
			// arrive, so the order is preserved.
			foreach (global::BoardSerialization.EventDef item in m_Events)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
				global::SaveFileSerializer.Write(item, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
		global::System.Collections.Generic.List<global::BoardSerialization.EventExtraParameters> m_EventExtraParameters = obj.m_EventExtraParameters;
		if (m_EventExtraParameters != null)
		{
			foreach (global::BoardSerialization.EventExtraParameters item in m_EventExtraParameters)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
				global::SaveFileSerializer.Write(item, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
	}

	/// <summary>
	/// Fills obj, or a record it creates the first time any field arrives. Fields missing from the
	/// stream keep their current values, and unknown field numbers are discarded with SkipField.
	/// </summary>
	private static global::BoardSerialization.GameRecord Read(global::BoardSerialization.GameRecord obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord, reader);
					obj = gameRecord;
				}
				// A repeated scalar field simply overwrites, so the last occurrence in the stream
				// wins.
				obj.m_GameMode = reader.ReadInt32();
				continue;
			}
			case 2:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord2 = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord2, reader);
					obj = gameRecord2;
				}
				obj.m_SerializationVersion = reader.ReadInt32();
				continue;
			}
			case 3:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord3 = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord3, reader);
					obj = gameRecord3;
				}
				string m_GameVersion = reader.ReadString();
				if (m_GameVersion != null)
				{
					obj.m_GameVersion = m_GameVersion;
				}
				continue;
			}
			case 4:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord4 = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord4, reader);
					obj = gameRecord4;
				}
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				// Merges into any existing starting state, just as the root merges its field 3.
				global::BoardSerialization.BoardState boardState = global::SaveFileSerializer.Read(obj.m_StartingState, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
				if (boardState != null)
				{
					obj.m_StartingState = boardState;
				}
				continue;
			}
			case 5:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord5 = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord5, reader);
					obj = gameRecord5;
				}
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				global::BoardSerialization.BoardState boardState2 = global::SaveFileSerializer.Read(obj.m_CurrentState, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
				if (boardState2 != null)
				{
					obj.m_CurrentState = boardState2;
				}
				continue;
			}
			case 6:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord6 = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord6, reader);
					obj = gameRecord6;
				}
				global::System.Collections.Generic.List<global::BoardSerialization.EventDef> m_Events = obj.m_Events;
				// Keeps the original reference so that, after the loop, the code can tell whether
				// a new list had to be created.
				global::System.Collections.Generic.List<global::BoardSerialization.EventDef> list = m_Events;
				if (m_Events == null)
				{
					m_Events = new global::System.Collections.Generic.List<global::BoardSerialization.EventDef>();
				}
				// Remembers this field number so the loop below keeps appending while the next
				// header repeats it.
				int listFieldNumber = reader.FieldNumber;
				do
				{
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					// Each item starts from default and Read fills in only the fields present in
					// the stream; the returned value is the one added.
					global::BoardSerialization.EventDef eventDef = global::SaveFileSerializer.Read(default(global::BoardSerialization.EventDef), reader);
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					m_Events.Add(eventDef);
				}
				while (reader.TryReadFieldHeader(listFieldNumber));
				// Assigns back only when the list was created here. If obj.m_Events was already
				// set, list equals m_Events and becomes null, and the existing list, which has
				// already been appended to, stays in place. If it was null, the new list is
				// stored. A later, non-consecutive run of field 6 then appends to that same list.
				list = ((list == m_Events) ? null : m_Events);
				if (list != null)
				{
					obj.m_Events = list;
				}
				continue;
			}
			case 7:
			{
				if (obj == null)
				{
					global::BoardSerialization.GameRecord gameRecord7 = new global::BoardSerialization.GameRecord();
					global::ProtoBuf.ProtoReader.NoteObject(gameRecord7, reader);
					obj = gameRecord7;
				}
				global::System.Collections.Generic.List<global::BoardSerialization.EventExtraParameters> m_EventExtraParameters = obj.m_EventExtraParameters;
				global::System.Collections.Generic.List<global::BoardSerialization.EventExtraParameters> list3 = m_EventExtraParameters;
				if (m_EventExtraParameters == null)
				{
					m_EventExtraParameters = new global::System.Collections.Generic.List<global::BoardSerialization.EventExtraParameters>();
				}
				int listFieldNumber = reader.FieldNumber;
				do
				{
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					global::BoardSerialization.EventExtraParameters eventExtraParameters = global::SaveFileSerializer.Read(default(global::BoardSerialization.EventExtraParameters), reader);
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					m_EventExtraParameters.Add(eventExtraParameters);
				}
				while (reader.TryReadFieldHeader(listFieldNumber));
				// Same assign-back rule as the event list above, applied to the extra-parameter
				// list.
				list3 = ((list3 == m_EventExtraParameters) ? null : m_EventExtraParameters);
				if (list3 != null)
				{
					obj.m_EventExtraParameters = list3;
				}
				continue;
			}
			}
			if (obj == null)
			{
				global::BoardSerialization.GameRecord gameRecord8 = new global::BoardSerialization.GameRecord();
				global::ProtoBuf.ProtoReader.NoteObject(gameRecord8, reader);
				obj = gameRecord8;
			}
			// Unknown fields in a record are skipped and lost, not kept as they are on the root.
			reader.SkipField();
		}
		if (obj == null)
		{
			global::BoardSerialization.GameRecord gameRecord9 = new global::BoardSerialization.GameRecord();
			global::ProtoBuf.ProtoReader.NoteObject(gameRecord9, reader);
			obj = gameRecord9;
		}
		return obj;
	}

	/// <summary>
	/// Writes fields 1 and 2 as repeated sub-messages, one per piece and one per inventory item.
	/// Fields 3 to 10 are scalars, and each is omitted when it is zero.
	/// </summary>
	private static void Write(global::BoardSerialization.BoardState obj, global::ProtoBuf.ProtoWriter writer)
	{
		if (obj.GetType() != typeof(global::BoardSerialization.BoardState))
		{
			global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::BoardSerialization.BoardState), obj.GetType());
		}
		global::System.Collections.Generic.List<global::BoardSerialization.PlacedPieceInfo> m_PieceInfo = obj.m_PieceInfo;
		if (m_PieceInfo != null)
		{
			foreach (global::BoardSerialization.PlacedPieceInfo item in m_PieceInfo)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
				global::SaveFileSerializer.Write(item, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
		global::System.Collections.Generic.List<global::BoardSerialization.InventoryItem> m_Inventory = obj.m_Inventory;
		if (m_Inventory != null)
		{
			foreach (global::BoardSerialization.InventoryItem item in m_Inventory)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
				global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
				global::SaveFileSerializer.Write(item, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
		}
		int m_Score = obj.m_Score;
		if (m_Score != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(m_Score, writer);
		}
		// The ushort is written as a varint, so 5 takes one byte and 300 takes two.
		ushort turnsTaken = obj.turnsTaken;
		if (turnsTaken != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteUInt16(turnsTaken, writer);
		}
		ushort turnsLeft = obj.turnsLeft;
		if (turnsLeft != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteUInt16(turnsLeft, writer);
		}
		float rabbitChance = obj.rabbitChance;
		// Floats use the fixed 4-byte encoding. The != 0f test also treats -0f as zero, so
		// negative zero is not written; NaN compares unequal to zero and is written.
		if (rabbitChance != 0f)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed32, writer);
			global::ProtoBuf.ProtoWriter.WriteSingle(rabbitChance, writer);
		}
		float armadilloChance = obj.armadilloChance;
		if (armadilloChance != 0f)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Fixed32, writer);
			global::ProtoBuf.ProtoWriter.WriteSingle(armadilloChance, writer);
		}
		// Bytes are also written as varints, so values from 128 to 255 take two bytes on the wire.
		byte currentPatternIndex = obj.currentPatternIndex;
		if (currentPatternIndex != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(currentPatternIndex, writer);
		}
		byte currentPatternType = obj.currentPatternType;
		if (currentPatternType != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(currentPatternType, writer);
		}
		int currentPatternDifficulty = obj.currentPatternDifficulty;
		if (currentPatternDifficulty != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(currentPatternDifficulty, writer);
		}
	}

	/// <summary>
	/// Same pattern as the record reader: create on the first field, merge list runs into the
	/// existing lists, overwrite scalars, and skip unknown numbers.
	/// </summary>
	private static global::BoardSerialization.BoardState Read(global::BoardSerialization.BoardState obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState, reader);
					obj = boardState;
				}
				global::System.Collections.Generic.List<global::BoardSerialization.PlacedPieceInfo> m_PieceInfo = obj.m_PieceInfo;
				global::System.Collections.Generic.List<global::BoardSerialization.PlacedPieceInfo> list = m_PieceInfo;
				if (m_PieceInfo == null)
				{
					m_PieceInfo = new global::System.Collections.Generic.List<global::BoardSerialization.PlacedPieceInfo>();
				}
				int listFieldNumber = reader.FieldNumber;
				do
				{
					// Each piece is read as its own sub-message; the token bounds the nested Read
					// so it stops at the end of that piece.
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					global::BoardSerialization.PlacedPieceInfo placedPieceInfo = global::SaveFileSerializer.Read(default(global::BoardSerialization.PlacedPieceInfo), reader);
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					m_PieceInfo.Add(placedPieceInfo);
				}
				while (reader.TryReadFieldHeader(listFieldNumber));
				// Stores the list only if it was created in this case, so the existing list keeps
				// receiving later runs of field 1.
				list = ((list == m_PieceInfo) ? null : m_PieceInfo);
				if (list != null)
				{
					obj.m_PieceInfo = list;
				}
				continue;
			}
			case 2:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState2 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState2, reader);
					obj = boardState2;
				}
				global::System.Collections.Generic.List<global::BoardSerialization.InventoryItem> m_Inventory = obj.m_Inventory;
				global::System.Collections.Generic.List<global::BoardSerialization.InventoryItem> list3 = m_Inventory;
				if (m_Inventory == null)
				{
					m_Inventory = new global::System.Collections.Generic.List<global::BoardSerialization.InventoryItem>();
				}
				int listFieldNumber = reader.FieldNumber;
				do
				{
					global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					global::BoardSerialization.InventoryItem inventoryItem = global::SaveFileSerializer.Read(default(global::BoardSerialization.InventoryItem), reader);
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					m_Inventory.Add(inventoryItem);
				}
				while (reader.TryReadFieldHeader(listFieldNumber));
				// Same assign-back rule for the inventory list.
				list3 = ((list3 == m_Inventory) ? null : m_Inventory);
				if (list3 != null)
				{
					obj.m_Inventory = list3;
				}
				continue;
			}
			case 3:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState3 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState3, reader);
					obj = boardState3;
				}
				obj.m_Score = reader.ReadInt32();
				continue;
			}
			case 4:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState4 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState4, reader);
					obj = boardState4;
				}
				obj.turnsTaken = reader.ReadUInt16();
				continue;
			}
			case 5:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState5 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState5, reader);
					obj = boardState5;
				}
				obj.turnsLeft = reader.ReadUInt16();
				continue;
			}
			case 6:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState6 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState6, reader);
					obj = boardState6;
				}
				// Reads the fixed 4-byte float that matches the writer's Fixed32 header.
				obj.rabbitChance = reader.ReadSingle();
				continue;
			}
			case 7:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState7 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState7, reader);
					obj = boardState7;
				}
				obj.armadilloChance = reader.ReadSingle();
				continue;
			}
			case 8:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState8 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState8, reader);
					obj = boardState8;
				}
				obj.currentPatternIndex = reader.ReadByte();
				continue;
			}
			case 9:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState9 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState9, reader);
					obj = boardState9;
				}
				obj.currentPatternType = reader.ReadByte();
				continue;
			}
			case 10:
			{
				if (obj == null)
				{
					global::BoardSerialization.BoardState boardState10 = new global::BoardSerialization.BoardState();
					global::ProtoBuf.ProtoReader.NoteObject(boardState10, reader);
					obj = boardState10;
				}
				obj.currentPatternDifficulty = reader.ReadInt32();
				continue;
			}
			}
			if (obj == null)
			{
				global::BoardSerialization.BoardState boardState11 = new global::BoardSerialization.BoardState();
				global::ProtoBuf.ProtoReader.NoteObject(boardState11, reader);
				obj = boardState11;
			}
			reader.SkipField();
		}
		if (obj == null)
		{
			global::BoardSerialization.BoardState boardState12 = new global::BoardSerialization.BoardState();
			global::ProtoBuf.ProtoReader.NoteObject(boardState12, reader);
			obj = boardState12;
		}
		return obj;
	}

	/// <summary>
	/// Writes the start and end positions as varint bytes, omitting each when it is zero. There is
	/// no exact-type check here, unlike the three overloads above.
	/// </summary>
	private static void Write(global::BoardSerialization.EventDef obj, global::ProtoBuf.ProtoWriter writer)
	{
		byte mStartPosition = obj.mStartPosition;
		if (mStartPosition != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(mStartPosition, writer);
		}
		byte mEndPosition = obj.mEndPosition;
		if (mEndPosition != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(mEndPosition, writer);
		}
	}

	/// <summary>
	/// Reads into the given value without any null check or creation and returns it; callers must
	/// use the returned value.
	/// </summary>
	private static global::BoardSerialization.EventDef Read(global::BoardSerialization.EventDef obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
			{
				obj.mStartPosition = reader.ReadByte();
				continue;
			}
			case 2:
			{
				obj.mEndPosition = reader.ReadByte();
				continue;
			}
			}
			// Unknown field numbers are skipped, and reading stops at the end of the enclosing
			// sub-message.
			reader.SkipField();
		}
		return obj;
	}

	/// <summary>
	/// Two byte parameters, each omitted when it is zero; the reader leaves an absent one at its
	/// starting value.
	/// </summary>
	private static void Write(global::BoardSerialization.EventExtraParameters obj, global::ProtoBuf.ProtoWriter writer)
	{
		byte mParm1 = obj.mParm1;
		if (mParm1 != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(mParm1, writer);
		}
		byte mParm2 = obj.mParm2;
		if (mParm2 != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(mParm2, writer);
		}
	}

	private static global::BoardSerialization.EventExtraParameters Read(global::BoardSerialization.EventExtraParameters obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
			{
				obj.mParm1 = reader.ReadByte();
				continue;
			}
			case 2:
			{
				obj.mParm2 = reader.ReadByte();
				continue;
			}
			}
			reader.SkipField();
		}
		return obj;
	}

	/// <summary>
	/// The two byte fields take one or two varint bytes. The two uint state fields can take up to
	/// five bytes each; for example, 4294967295 takes five.
	/// </summary>
	private static void Write(global::BoardSerialization.PlacedPieceInfo obj, global::ProtoBuf.ProtoWriter writer)
	{
		byte m_PieceType = obj.m_PieceType;
		if (m_PieceType != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(m_PieceType, writer);
		}
		byte m_GridIndex = obj.m_GridIndex;
		if (m_GridIndex != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(m_GridIndex, writer);
		}
		uint m_State1 = obj.m_State1;
		if (m_State1 != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteUInt32(m_State1, writer);
		}
		uint m_State2 = obj.m_State2;
		if (m_State2 != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteUInt32(m_State2, writer);
		}
	}

	/// <summary>
	/// Same field numbering as the writer; the returned value carries the filled fields back to the
	/// caller.
	/// </summary>
	private static global::BoardSerialization.PlacedPieceInfo Read(global::BoardSerialization.PlacedPieceInfo obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
			{
				obj.m_PieceType = reader.ReadByte();
				continue;
			}
			case 2:
			{
				obj.m_GridIndex = reader.ReadByte();
				continue;
			}
			case 3:
			{
				obj.m_State1 = reader.ReadUInt32();
				continue;
			}
			case 4:
			{
				obj.m_State2 = reader.ReadUInt32();
				continue;
			}
			}
			reader.SkipField();
		}
		return obj;
	}

	/// <summary>
	/// Writes the piece type, count and inventory index as varint bytes, omitting each when it is
	/// zero.
	/// </summary>
	private static void Write(global::BoardSerialization.InventoryItem obj, global::ProtoBuf.ProtoWriter writer)
	{
		byte m_PieceType = obj.m_PieceType;
		if (m_PieceType != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(m_PieceType, writer);
		}
		byte m_Count = obj.m_Count;
		if (m_Count != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(m_Count, writer);
		}
		byte m_InventoryIndex = obj.m_InventoryIndex;
		if (m_InventoryIndex != 0)
		{
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteByte(m_InventoryIndex, writer);
		}
	}

	/// <summary>
	/// Fields absent from the stream keep whatever value obj held on entry.
	/// </summary>
	private static global::BoardSerialization.InventoryItem Read(global::BoardSerialization.InventoryItem obj, global::ProtoBuf.ProtoReader reader)
	{
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0)
		{
			switch (fieldNumber)
			{
			case 1:
			{
				obj.m_PieceType = reader.ReadByte();
				continue;
			}
			case 2:
			{
				obj.m_Count = reader.ReadByte();
				continue;
			}
			case 3:
			{
				obj.m_InventoryIndex = reader.ReadByte();
				continue;
			}
			}
			reader.SkipField();
		}
		return obj;
	}

	/// <summary>
	/// Returns the index of the exact type in knownTypes, or -1 when it is not listed. IndexOf
	/// compares types with Equals, so a subclass of a listed type also gets -1.
	/// </summary>
	protected override int GetKeyImpl(global::System.Type type)
	{
		return ((global::System.Collections.IList)global::SaveFileSerializer.knownTypes).IndexOf(type);
	}

	/// <summary>
	/// Returning false tells the model not to encode DateTime kind; none of the types handled here
	/// writes a DateTime.
	/// </summary>
	protected override bool SerializeDateTimeKind()
	{
		return false;
	}

	/// <summary>
	/// The keys follow knownTypes: 0 is SaveFile, 1 GameRecord, 2 BoardState, 3 EventDef, 4
	/// EventExtraParameters, 5 PlacedPieceInfo and 6 InventoryItem. A key outside 0 to 6 writes
	/// nothing.
	/// </summary>
	protected override void Serialize(int key, object value, global::ProtoBuf.ProtoWriter writer)
	{
		switch (key)
		{
		case 0:
			global::SaveFileSerializer.Write((global::SaveFile)value, writer);
			break;
		case 1:
			global::SaveFileSerializer.Write((global::BoardSerialization.GameRecord)value, writer);
			break;
		case 2:
			global::SaveFileSerializer.Write((global::BoardSerialization.BoardState)value, writer);
			break;
		case 3:
			global::SaveFileSerializer.Write((global::BoardSerialization.EventDef)value, writer);
			break;
		case 4:
			global::SaveFileSerializer.Write((global::BoardSerialization.EventExtraParameters)value, writer);
			break;
		case 5:
			global::SaveFileSerializer.Write((global::BoardSerialization.PlacedPieceInfo)value, writer);
			break;
		case 6:
			global::SaveFileSerializer.Write((global::BoardSerialization.InventoryItem)value, writer);
			break;
		}
	}

	/// <summary>
	/// Keys 0 to 2 cast value directly and pass it on, so a null value reaches Read, which creates
	/// the object. Keys 3 to 6 go through the helpers below. An unknown key returns null.
	/// </summary>
	protected override object Deserialize(int key, object value, global::ProtoBuf.ProtoReader reader)
	{
		switch (key)
		{
		case 0:
			return global::SaveFileSerializer.Read((global::SaveFile)value, reader);
		case 1:
			return global::SaveFileSerializer.Read((global::BoardSerialization.GameRecord)value, reader);
		case 2:
			return global::SaveFileSerializer.Read((global::BoardSerialization.BoardState)value, reader);
		case 3:
			return global::SaveFileSerializer.ReadEventDef(value, reader);
		case 4:
			return global::SaveFileSerializer.ReadEventExtraParameters(value, reader);
		case 5:
			return global::SaveFileSerializer.ReadPlacedPieceInfo(value, reader);
		case 6:
			return global::SaveFileSerializer.ReadInventoryItem(value, reader);
		default:
			return null;
		}
	}

	/// <summary>
	/// A null value selects default(EventDef) as the starting point; any other value is cast and
	/// read into. Either way the filled result is returned as object.
	/// </summary>
	internal static object ReadEventDef(object value, global::ProtoBuf.ProtoReader reader)
	{
		return ((value == null) ? global::SaveFileSerializer.Read(default(global::BoardSerialization.EventDef), reader) : global::SaveFileSerializer.Read((global::BoardSerialization.EventDef)value, reader));
	}

	/// <summary>
	/// Same null-to-default choice for extra parameters before reading.
	/// </summary>
	internal static object ReadEventExtraParameters(object value, global::ProtoBuf.ProtoReader reader)
	{
		return ((value == null) ? global::SaveFileSerializer.Read(default(global::BoardSerialization.EventExtraParameters), reader) : global::SaveFileSerializer.Read((global::BoardSerialization.EventExtraParameters)value, reader));
	}

	/// <summary>
	/// Same null-to-default choice for placed pieces.
	/// </summary>
	internal static object ReadPlacedPieceInfo(object value, global::ProtoBuf.ProtoReader reader)
	{
		return ((value == null) ? global::SaveFileSerializer.Read(default(global::BoardSerialization.PlacedPieceInfo), reader) : global::SaveFileSerializer.Read((global::BoardSerialization.PlacedPieceInfo)value, reader));
	}

	/// <summary>
	/// Same null-to-default choice for inventory items.
	/// </summary>
	internal static object ReadInventoryItem(object value, global::ProtoBuf.ProtoReader reader)
	{
		return ((value == null) ? global::SaveFileSerializer.Read(default(global::BoardSerialization.InventoryItem), reader) : global::SaveFileSerializer.Read((global::BoardSerialization.InventoryItem)value, reader));
	}

	/// <summary>
	/// Each type's position is its key. Appending a type keeps the existing keys, but inserting or
	/// reordering requires the Serialize and Deserialize cases to move with it.
	/// </summary>
	private static readonly global::System.Type[] knownTypes = new global::System.Type[]
	{
		typeof(global::SaveFile),
		typeof(global::BoardSerialization.GameRecord),
		typeof(global::BoardSerialization.BoardState),
		typeof(global::BoardSerialization.EventDef),
		typeof(global::BoardSerialization.EventExtraParameters),
		typeof(global::BoardSerialization.PlacedPieceInfo),
		typeof(global::BoardSerialization.InventoryItem)
	};
}
