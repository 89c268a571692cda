/*
 * Defines two protocol buffer message types for the poker namespace: EntryFailedResp holds four
 * string fields, and GamblingPartyIDResp holds a hand id, a string-keyed map of PlayerInfo and two
 * repeated message lists. Each type follows the same cycle: the static Parser builds an empty
 * instance, InternalMergeFrom fills it tag by tag, CalculateSize reports the encoded length, and
 * InternalWriteTo emits the fields in field-number order with unknown fields last. Values at their
 * defaults (empty string, empty collection) are skipped on write, hashing and merge, so an absent
 * field and a default field look the same. Unrecognized tags survive a read-then-write round trip
 * through _unknownFields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace TexasHoldemPoker {
#region Messages
/// <summary>
/// Its four fields are all strings; a field left at "" is treated as unset everywhere below.
/// </summary>
public sealed class EntryFailedResp : pb::IMessage<EntryFailedResp>, pb::IBufferMessage {

  /// <summary>
  /// The factory is called for every parse, so each parsed message starts from a fresh instance
  /// with all fields at "".
  /// </summary>
  private static readonly pb::MessageParser<EntryFailedResp> _parser = new pb::MessageParser<EntryFailedResp>(() => new EntryFailedResp());
  /// <summary>
  /// Stays null until an unrecognized tag is read or merged in; every method below null-checks it
  /// before use.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<EntryFailedResp> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Looks up this type by position in the file descriptor's message list, so that position must
    // match the declaration order in the schema.
    get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[29]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public EntryFailedResp() {
  }

  /// <summary>
  /// Strings are immutable, so plain assignment is enough here; only the unknown-field set needs
  /// its own Clone.
  /// </summary>
  public EntryFailedResp(EntryFailedResp other) : this() {
    userId_ = other.userId_;
    seatOccupied_ = other.seatOccupied_;
    hasAbandonedGameBeenCompletelyOver_ = other.hasAbandonedGameBeenCompletelyOver_;
    gameEnterError_ = other.gameEnterError_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public EntryFailedResp Clone() {
    return new EntryFailedResp(this);
  }

  /// <summary>Field number for the "userId" field.</summary>
  public const int UserIdFieldNumber = 1;
  private string userId_ = "";

  public string UserId {
    get { return userId_; }
    set {
      // Null is rejected with an ArgumentNullException; use "" to clear the field.
      userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "seatOccupied" field.</summary>
  public const int SeatOccupiedFieldNumber = 2;
  private string seatOccupied_ = "";

  public string SeatOccupied {
    get { return seatOccupied_; }
    set {
      seatOccupied_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "hasAbandonedGameBeenCompletelyOver" field.</summary>
  public const int HasAbandonedGameBeenCompletelyOverFieldNumber = 3;
  private string hasAbandonedGameBeenCompletelyOver_ = "";

  public string HasAbandonedGameBeenCompletelyOver {
    get { return hasAbandonedGameBeenCompletelyOver_; }
    set {
      hasAbandonedGameBeenCompletelyOver_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "gameEnterError" field.</summary>
  public const int GameEnterErrorFieldNumber = 4;
  private string gameEnterError_ = "";

  public string GameEnterError {
    get { return gameEnterError_; }
    set {
      gameEnterError_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public override bool Equals(object other) {
    return Equals(other as EntryFailedResp);
  }

  /// <summary>
  /// Compares every field with ordinal string equality and then the unknown fields, so two messages
  /// that differ only in an unrecognized tag are not equal.
  /// </summary>
  public bool Equals(EntryFailedResp other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (UserId != other.UserId) return false;
    if (SeatOccupied != other.SeatOccupied) return false;
    if (HasAbandonedGameBeenCompletelyOver != other.HasAbandonedGameBeenCompletelyOver) return false;
    if (GameEnterError != other.GameEnterError) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Empty strings are skipped, which keeps the hash in step with Equals, where "" is the default
  /// value.
  /// </summary>
  public override int GetHashCode() {
    int hash = 1;
    if (UserId.Length != 0) hash ^= UserId.GetHashCode();
    if (SeatOccupied.Length != 0) hash ^= SeatOccupied.GetHashCode();
    if (HasAbandonedGameBeenCompletelyOver.Length != 0) hash ^= HasAbandonedGameBeenCompletelyOver.GetHashCode();
    if (GameEnterError.Length != 0) hash ^= GameEnterError.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  /// <summary>
  /// Each tag is the field number shifted left three bits OR'd with wire type 2 (length-delimited):
  /// field 1 gives 1&lt;&lt;3|2 = 10, field 4 gives 34.
  /// </summary>
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (UserId.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(UserId);
    }
    if (SeatOccupied.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(SeatOccupied);
    }
    if (HasAbandonedGameBeenCompletelyOver.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(HasAbandonedGameBeenCompletelyOver);
    }
    if (GameEnterError.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(GameEnterError);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Every field number here is below 16, so its tag fits in one byte, hence the 1 +.
  /// ComputeStringSize adds the varint length prefix and the UTF-8 bytes, so UserId "abc" costs 1 +
  /// 1 + 3 = 5 bytes.
  /// </summary>
  public int CalculateSize() {
    int size = 0;
    if (UserId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
    }
    if (SeatOccupied.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(SeatOccupied);
    }
    if (HasAbandonedGameBeenCompletelyOver.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(HasAbandonedGameBeenCompletelyOver);
    }
    if (GameEnterError.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(GameEnterError);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Only non-empty strings in other overwrite this instance, so merging cannot reset a field to
  /// "".
  /// </summary>
  public void MergeFrom(EntryFailedResp other) {
    if (other == null) {
      return;
    }
    if (other.UserId.Length != 0) {
      UserId = other.UserId;
    }
    if (other.SeatOccupied.Length != 0) {
      SeatOccupied = other.SeatOccupied;
    }
    if (other.HasAbandonedGameBeenCompletelyOver.Length != 0) {
      HasAbandonedGameBeenCompletelyOver = other.HasAbandonedGameBeenCompletelyOver;
    }
    if (other.GameEnterError.Length != 0) {
      GameEnterError = other.GameEnterError;
    }
    // Unknown fields from both sides are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Delegates to InternalMergeFrom through the buffer-based parser; existing values stay unless
  /// the input sets them.
  /// </summary>
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // A tag of 0 means the end of the input or of the current length limit, which stops the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Tags not matched below, including known field numbers sent with an unexpected wire
          // type, are kept so that WriteTo emits them again.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // When a field appears more than once in the input, the setter runs again and the last
        // value wins.
        case 10: {
          UserId = input.ReadString();
          break;
        }
        case 18: {
          SeatOccupied = input.ReadString();
          break;
        }
        case 26: {
          HasAbandonedGameBeenCompletelyOver = input.ReadString();
          break;
        }
        case 34: {
          GameEnterError = input.ReadString();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Mixes a scalar hand id with a map and two repeated lists, so copying, equality and merging also
/// work element by element.
/// </summary>
public sealed class GamblingPartyIDResp : pb::IMessage<GamblingPartyIDResp>, pb::IBufferMessage {

  private static readonly pb::MessageParser<GamblingPartyIDResp> _parser = new pb::MessageParser<GamblingPartyIDResp>(() => new GamblingPartyIDResp());
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<GamblingPartyIDResp> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[30]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public GamblingPartyIDResp() {
  }

  /// <summary>
  /// Plain assignment would make the copy share its collections with the source; Clone gives the
  /// copy its own map and lists.
  /// </summary>
  public GamblingPartyIDResp(GamblingPartyIDResp other) : this() {
    handId_ = other.handId_;
    roleAssignmentPlayerInfo_ = other.roleAssignmentPlayerInfo_.Clone();
    blindBottomPour_ = other.blindBottomPour_.Clone();
    playerCard_ = other.playerCard_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public GamblingPartyIDResp Clone() {
    return new GamblingPartyIDResp(this);
  }

  /// <summary>Field number for the "handId" field.</summary>
  public const int HandIdFieldNumber = 1;
  private string handId_ = "";

  public string HandId {
    get { return handId_; }
    set {
      handId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "roleAssignmentPlayerInfo" field.</summary>
  public const int RoleAssignmentPlayerInfoFieldNumber = 2;
  /// <summary>
  /// Each map entry is encoded as a nested message under tag 18, with the key as field 1 (tag 10)
  /// and the PlayerInfo value as field 2 (tag 18).
  /// </summary>
  private static readonly pbc::MapField<string, PlayerInfo>.Codec _map_roleAssignmentPlayerInfo_codec
      = new pbc::MapField<string, PlayerInfo>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForMessage(18, global::TexasHoldemPoker.PlayerInfo.Parser), 18);
  /// <summary>
  /// The map and both lists are readonly and exposed only through getters, so callers change their
  /// contents but never replace them.
  /// </summary>
  private readonly pbc::MapField<string, PlayerInfo> roleAssignmentPlayerInfo_ = new pbc::MapField<string, PlayerInfo>();

  public pbc::MapField<string, PlayerInfo> RoleAssignmentPlayerInfo {
    get { return roleAssignmentPlayerInfo_; }
  }

  /// <summary>Field number for the "blindBottomPour" field.</summary>
  public const int BlindBottomPourFieldNumber = 3;
  /// <summary>
  /// Tag 26 is field 3 with wire type 2; each BlindBottomPour element is written as its own
  /// length-delimited record.
  /// </summary>
  private static readonly pb::FieldCodec<global::TexasHoldemPoker.BlindBottomPour> _repeated_blindBottomPour_codec
      = pb::FieldCodec.ForMessage(26, global::TexasHoldemPoker.BlindBottomPour.Parser);
  private readonly pbc::RepeatedField<global::TexasHoldemPoker.BlindBottomPour> blindBottomPour_ = new pbc::RepeatedField<global::TexasHoldemPoker.BlindBottomPour>();

  public pbc::RepeatedField<global::TexasHoldemPoker.BlindBottomPour> BlindBottomPour {
    get { return blindBottomPour_; }
  }

  /// <summary>Field number for the "playerCard" field.</summary>
  public const int PlayerCardFieldNumber = 4;
  private static readonly pb::FieldCodec<global::TexasHoldemPoker.PlayerCard> _repeated_playerCard_codec
      = pb::FieldCodec.ForMessage(34, global::TexasHoldemPoker.PlayerCard.Parser);
  private readonly pbc::RepeatedField<global::TexasHoldemPoker.PlayerCard> playerCard_ = new pbc::RepeatedField<global::TexasHoldemPoker.PlayerCard>();

  public pbc::RepeatedField<global::TexasHoldemPoker.PlayerCard> PlayerCard {
    get { return playerCard_; }
  }

  public override bool Equals(object other) {
    return Equals(other as GamblingPartyIDResp);
  }

  /// <summary>
  /// The map and the lists compare element by element, so order matters for the lists and entry
  /// order does not matter for the map.
  /// </summary>
  public bool Equals(GamblingPartyIDResp other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (HandId != other.HandId) return false;
    if (!RoleAssignmentPlayerInfo.Equals(other.RoleAssignmentPlayerInfo)) return false;
    if(!blindBottomPour_.Equals(other.blindBottomPour_)) return false;
    if(!playerCard_.Equals(other.playerCard_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    if (HandId.Length != 0) hash ^= HandId.GetHashCode();
    // Collections are always hashed, even when empty, because an empty collection has a fixed hash
    // on both sides.
    hash ^= RoleAssignmentPlayerInfo.GetHashCode();
    hash ^= blindBottomPour_.GetHashCode();
    hash ^= playerCard_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (HandId.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(HandId);
    }
    // The map and both lists write nothing when empty, which matches the length check on HandId.
    roleAssignmentPlayerInfo_.WriteTo(ref output, _map_roleAssignmentPlayerInfo_codec);
    blindBottomPour_.WriteTo(ref output, _repeated_blindBottomPour_codec);
    playerCard_.WriteTo(ref output, _repeated_playerCard_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    if (HandId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(HandId);
    }
    // Each collection sums the sizes of its own tags, length prefixes and elements through the
    // same codec used for writing.
    size += roleAssignmentPlayerInfo_.CalculateSize(_map_roleAssignmentPlayerInfo_codec);
    size += blindBottomPour_.CalculateSize(_repeated_blindBottomPour_codec);
    size += playerCard_.CalculateSize(_repeated_playerCard_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// The map is merged by key, with entries from other replacing existing entries that share a key.
  /// Both lists are appended to, not replaced, so merging the same message twice duplicates its
  /// elements.
  /// </summary>
  public void MergeFrom(GamblingPartyIDResp other) {
    if (other == null) {
      return;
    }
    if (other.HandId.Length != 0) {
      HandId = other.HandId;
    }
    roleAssignmentPlayerInfo_.MergeFrom(other.roleAssignmentPlayerInfo_);
    blindBottomPour_.Add(other.blindBottomPour_);
    playerCard_.Add(other.playerCard_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          HandId = input.ReadString();
          break;
        }
        case 18: {
          // Each occurrence of tag 18 carries one map entry; a later entry with an existing key
          // replaces the earlier value.
          roleAssignmentPlayerInfo_.AddEntriesFrom(ref input, _map_roleAssignmentPlayerInfo_codec);
          break;
        }
        case 26: {
          // Each occurrence of tag 26 or 34 appends one parsed element, so the list order follows
          // the order on the wire.
          blindBottomPour_.AddEntriesFrom(ref input, _repeated_blindBottomPour_codec);
          break;
        }
        case 34: {
          playerCard_.AddEntriesFrom(ref input, _repeated_playerCard_codec);
          break;
        }
      }
    }
  }
}

#endregion
}
#endregion Designer generated code
