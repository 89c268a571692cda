/*
 * Defines PlayerInfo, a Google.Protobuf message that carries one player's identity, chips, seat,
 * action values, cards, per-round bet records and a string-keyed map of card lists, and converts
 * it to and from the protobuf binary format. Data goes out through WriteTo, which reaches
 * InternalWriteTo, with CalculateSize giving the exact byte count of that same output. Data comes
 * in through Parser or MergeFrom(CodedInputStream), which reach InternalMergeFrom and dispatch on
 * each field tag. All scalar fields except RestTime use implicit presence, so zero or empty means
 * unset and is neither written nor merged. RestTime tracks presence in _hasBits0, and unrecognised
 * tags are kept in _unknownFields so they survive a read-then-write cycle.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace TexasHoldemPoker {

  /// <summary>
  /// Sealed message class that implements both the stream API (IMessage) and the span-based
  /// IBufferMessage path, which is the one that actually encodes and decodes the fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public sealed class PlayerInfo : pb::IMessage<PlayerInfo>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory creates an empty PlayerInfo for each parse, so parsing always
    /// starts from default field values.
    /// </summary>
    private static readonly pb::MessageParser<PlayerInfo> _parser = new pb::MessageParser<PlayerInfo>(() => new PlayerInfo());
    /// <summary>
    /// Holds fields read from input whose tags this class does not recognise; it stays null until
    /// the first such field arrives, and every use below checks for null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits for fields with explicit presence; only bit 1 is used, and it records whether
    /// RestTime has been set.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<PlayerInfo> Parser { get { return _parser; } }

    /// <summary>
    /// Schema descriptor for this message, taken as entry 1 of the message types in the reflection
    /// descriptor for this proto file.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The index must match this message's position in that descriptor; reflection and JSON
      // formatting read field metadata through it.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[1]; }
    }

    /// <summary>
    /// Explicit interface implementation so code holding an IMessage reaches the same static
    /// descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PlayerInfo() {
    }

    /// <summary>
    /// Copy constructor used by Clone; scalars and strings are copied by value or reference, which
    /// is sufficient because strings are immutable.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PlayerInfo(PlayerInfo other) : this() {
      // Copying the presence bits along with restTime_ keeps HasRestTime and the RestTime getter
      // consistent in the copy.
      _hasBits0 = other._hasBits0;
      userId_ = other.userId_;
      nikeName_ = other.nikeName_;
      dragInChip_ = other.dragInChip_;
      playerModel_ = other.playerModel_;
      playerAvatar_ = other.playerAvatar_;
      playerJson_ = other.playerJson_;
      playerChair_ = other.playerChair_;
      playerAction_ = other.playerAction_;
      roleAssignment_ = other.roleAssignment_;
      blindBottomPour_ = other.blindBottomPour_;
      currentBotChipNumber_ = other.currentBotChipNumber_;
      isBot_ = other.isBot_;
      restTime_ = other.restTime_;
      isSuzerain_ = other.isSuzerain_;
      isFold_ = other.isFold_;
      // The repeated fields are cloned rather than shared, so adding or removing entries on the
      // copy leaves the source's lists unchanged.
      card_ = other.card_.Clone();
      bottomPourResp_ = other.bottomPourResp_.Clone();
      managedStatus_ = other.managedStatus_;
      watchCardGame_ = other.watchCardGame_;
      cumulativeBetAmount_ = other.cumulativeBetAmount_;
      bettingRound_ = other.bettingRound_;
      // The map is cloned for the same reason: adding or removing keys on the copy does not touch
      // the original.
      highCardMap_ = other.highCardMap_.Clone();
      buildRoomPrivilege_ = other.buildRoomPrivilege_;
      // Unknown fields are cloned as well, so a copy writes out the same unrecognised data the
      // source would.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns an independent copy built with the copy constructor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PlayerInfo Clone() {
      return new PlayerInfo(this);
    }

    /// <summary>Field number for the "userId" field.</summary>
    public const int UserIdFieldNumber = 1;
    /// <summary>
    /// Defaults to the empty string, which counts as unset: it is skipped when writing, sizing,
    /// hashing and merging.
    /// </summary>
    private string userId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string UserId {
      get { return userId_; }
      // Like every string setter here, this rejects null with an ArgumentNullException; clear the
      // field by assigning "" instead.
      set {
        userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "nikeName" field.</summary>
    public const int NikeNameFieldNumber = 2;
    private string nikeName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string NikeName {
      get { return nikeName_; }
      set {
        nikeName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "dragInChip" field.</summary>
    public const int DragInChipFieldNumber = 3;
    /// <summary>
    /// Plain int32 with implicit presence, so 0 is indistinguishable from never set and is not
    /// written to the wire.
    /// </summary>
    private int dragInChip_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int DragInChip {
      get { return dragInChip_; }
      set {
        dragInChip_ = value;
      }
    }

    /// <summary>Field number for the "playerModel" field.</summary>
    public const int PlayerModelFieldNumber = 4;
    private string playerModel_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string PlayerModel {
      get { return playerModel_; }
      set {
        playerModel_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "playerAvatar" field.</summary>
    public const int PlayerAvatarFieldNumber = 5;
    private string playerAvatar_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string PlayerAvatar {
      get { return playerAvatar_; }
      set {
        playerAvatar_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "playerJson" field.</summary>
    public const int PlayerJsonFieldNumber = 6;
    private string playerJson_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string PlayerJson {
      get { return playerJson_; }
      set {
        playerJson_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "playerChair" field.</summary>
    public const int PlayerChairFieldNumber = 7;
    private int playerChair_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int PlayerChair {
      get { return playerChair_; }
      set {
        playerChair_ = value;
      }
    }

    /// <summary>Field number for the "playerAction" field.</summary>
    public const int PlayerActionFieldNumber = 8;
    private int playerAction_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int PlayerAction {
      get { return playerAction_; }
      set {
        playerAction_ = value;
      }
    }

    /// <summary>Field number for the "roleAssignment" field.</summary>
    public const int RoleAssignmentFieldNumber = 9;
    private int roleAssignment_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int RoleAssignment {
      get { return roleAssignment_; }
      set {
        roleAssignment_ = value;
      }
    }

    /// <summary>Field number for the "blindBottomPour" field.</summary>
    public const int BlindBottomPourFieldNumber = 10;
    private int blindBottomPour_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int BlindBottomPour {
      get { return blindBottomPour_; }
      set {
        blindBottomPour_ = value;
      }
    }

    /// <summary>Field number for the "currentBotChipNumber" field.</summary>
    public const int CurrentBotChipNumberFieldNumber = 11;
    private int currentBotChipNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CurrentBotChipNumber {
      get { return currentBotChipNumber_; }
      set {
        currentBotChipNumber_ = value;
      }
    }

    /// <summary>Field number for the "isBot" field.</summary>
    public const int IsBotFieldNumber = 12;
    private string isBot_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string IsBot {
      get { return isBot_; }
      set {
        isBot_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "restTime" field.</summary>
    public const int RestTimeFieldNumber = 13;
    /// <summary>
    /// Backing value for the one field with explicit presence; it is only meaningful while bit 1 of
    /// _hasBits0 is set.
    /// </summary>
    private int restTime_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int RestTime {
      // When the presence bit is clear the getter returns 0 whatever restTime_ holds, so a value
      // left behind after ClearRestTime is never observed.
      get { if ((_hasBits0 & 1) != 0) { return restTime_; } else { return 0; } }
      set {
        // Any assignment marks the field present, including 0, so RestTime = 0 is still written to
        // the wire with tag 104.
        _hasBits0 |= 1;
        restTime_ = value;
      }
    }
    /// <summary>Gets whether the "restTime" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRestTime {
      // Tests bit 1 of _hasBits0; InternalWriteTo, CalculateSize, GetHashCode and MergeFrom use
      // this test rather than comparing the value with 0.
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "restTime" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRestTime() {
      // Only the presence bit is cleared; restTime_ keeps its old number but is hidden by the
      // getter until the next set.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "isSuzerain" field.</summary>
    public const int IsSuzerainFieldNumber = 14;
    private string isSuzerain_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string IsSuzerain {
      get { return isSuzerain_; }
      set {
        isSuzerain_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "isFold" field.</summary>
    public const int IsFoldFieldNumber = 15;
    private string isFold_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string IsFold {
      get { return isFold_; }
      set {
        isFold_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "card" field.</summary>
    public const int CardFieldNumber = 16;
    /// <summary>
    /// Codec for field 16 with tag 130, which is (16 &lt;&lt; 3) | 2, meaning length-delimited;
    /// each Card is written as its own tagged, length-prefixed entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.Card> _repeated_card_codec
        = pb::FieldCodec.ForMessage(130, global::TexasHoldemPoker.Card.Parser);
    /// <summary>
    /// Readonly and exposed without a setter: callers change the list in place, and parsing or
    /// merging appends to it rather than replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.Card> card_ = new pbc::RepeatedField<global::TexasHoldemPoker.Card>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.Card> Card {
      get { return card_; }
    }

    /// <summary>Field number for the "bottomPourResp" field.</summary>
    public const int BottomPourRespFieldNumber = 17;
    /// <summary>
    /// Codec for field 17 with tag 138, which is (17 &lt;&lt; 3) | 2, for the BottomPourResp
    /// entries.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.BottomPourResp> _repeated_bottomPourResp_codec
        = pb::FieldCodec.ForMessage(138, global::TexasHoldemPoker.BottomPourResp.Parser);
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.BottomPourResp> bottomPourResp_ = new pbc::RepeatedField<global::TexasHoldemPoker.BottomPourResp>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.BottomPourResp> BottomPourResp {
      get { return bottomPourResp_; }
    }

    /// <summary>Field number for the "managedStatus" field.</summary>
    public const int ManagedStatusFieldNumber = 18;
    private string managedStatus_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string ManagedStatus {
      get { return managedStatus_; }
      set {
        managedStatus_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "watchCardGame" field.</summary>
    public const int WatchCardGameFieldNumber = 19;
    private string watchCardGame_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string WatchCardGame {
      get { return watchCardGame_; }
      set {
        watchCardGame_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "cumulativeBetAmount" field.</summary>
    public const int CumulativeBetAmountFieldNumber = 20;
    private int cumulativeBetAmount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CumulativeBetAmount {
      get { return cumulativeBetAmount_; }
      set {
        cumulativeBetAmount_ = value;
      }
    }

    /// <summary>Field number for the "bettingRound" field.</summary>
    public const int BettingRoundFieldNumber = 21;
    private string bettingRound_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string BettingRound {
      get { return bettingRound_; }
      set {
        bettingRound_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "highCardMap" field.</summary>
    public const int HighCardMapFieldNumber = 22;
    /// <summary>
    /// Map codec where each entry is a nested message: key as field 1 (tag 10, string, default ""),
    /// value as field 2 (tag 18, message), and the entry itself as field 22 with tag 178, which is
    /// (22 &lt;&lt; 3) | 2.
    /// </summary>
    private static readonly pbc::MapField<string, global::TexasHoldemPoker.HighCardList>.Codec _map_highCardMap_codec
        = new pbc::MapField<string, global::TexasHoldemPoker.HighCardList>.Codec(pb::FieldCodec.ForString(10, ""), pb::FieldCodec.ForMessage(18, global::TexasHoldemPoker.HighCardList.Parser), 178);
    /// <summary>
    /// Readonly map keyed by string; parsing and merging insert into it, and a later entry with a
    /// key already present replaces the earlier value.
    /// </summary>
    private readonly pbc::MapField<string, global::TexasHoldemPoker.HighCardList> highCardMap_ = new pbc::MapField<string, global::TexasHoldemPoker.HighCardList>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::MapField<string, global::TexasHoldemPoker.HighCardList> HighCardMap {
      get { return highCardMap_; }
    }

    /// <summary>Field number for the "buildRoomPrivilege" field.</summary>
    public const int BuildRoomPrivilegeFieldNumber = 23;
    private string buildRoomPrivilege_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string BuildRoomPrivilege {
      get { return buildRoomPrivilege_; }
      set {
        buildRoomPrivilege_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Routes object equality to the typed overload; a non-PlayerInfo argument becomes null there
    /// and compares unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as PlayerInfo);
    }

    /// <summary>
    /// Field-by-field value equality covering every field and the unknown fields, so two messages
    /// that decode from the same bytes compare equal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(PlayerInfo other) {
      // Null is never equal, which also keeps the object overload consistent for foreign types.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Same instance short-circuits to true without walking the fields.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String comparisons use C# value equality (ordinal), so case or whitespace differences make
      // messages unequal.
      if (UserId != other.UserId) return false;
      if (NikeName != other.NikeName) return false;
      if (DragInChip != other.DragInChip) return false;
      if (PlayerModel != other.PlayerModel) return false;
      if (PlayerAvatar != other.PlayerAvatar) return false;
      if (PlayerJson != other.PlayerJson) return false;
      if (PlayerChair != other.PlayerChair) return false;
      if (PlayerAction != other.PlayerAction) return false;
      if (RoleAssignment != other.RoleAssignment) return false;
      if (BlindBottomPour != other.BlindBottomPour) return false;
      if (CurrentBotChipNumber != other.CurrentBotChipNumber) return false;
      if (IsBot != other.IsBot) return false;
      // Compares through the getter, so an unset RestTime reads as 0 here.
      if (RestTime != other.RestTime) return false;
      if (IsSuzerain != other.IsSuzerain) return false;
      if (IsFold != other.IsFold) return false;
      // RepeatedField equality compares length and then each element in order, so the same cards
      // in a different order are unequal.
      if(!card_.Equals(other.card_)) return false;
      if(!bottomPourResp_.Equals(other.bottomPourResp_)) return false;
      if (ManagedStatus != other.ManagedStatus) return false;
      if (WatchCardGame != other.WatchCardGame) return false;
      if (CumulativeBetAmount != other.CumulativeBetAmount) return false;
      if (BettingRound != other.BettingRound) return false;
      // Map equality compares key sets and values regardless of insertion order.
      if (!HighCardMap.Equals(other.HighCardMap)) return false;
      if (BuildRoomPrivilege != other.BuildRoomPrivilege) return false;
      // Static object.Equals treats two null unknown-field sets as equal and null versus non-null
      // as unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Hash built by XOR-ing field hashes, skipping default scalar values so an unset field
    /// contributes nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Seed of 1 means a message with every field unset and no unknown fields hashes to 1.
      int hash = 1;
      // Empty strings are skipped, matching how they are treated as unset everywhere else in this
      // class.
      if (UserId.Length != 0) hash ^= UserId.GetHashCode();
      if (NikeName.Length != 0) hash ^= NikeName.GetHashCode();
      if (DragInChip != 0) hash ^= DragInChip.GetHashCode();
      if (PlayerModel.Length != 0) hash ^= PlayerModel.GetHashCode();
      if (PlayerAvatar.Length != 0) hash ^= PlayerAvatar.GetHashCode();
      if (PlayerJson.Length != 0) hash ^= PlayerJson.GetHashCode();
      if (PlayerChair != 0) hash ^= PlayerChair.GetHashCode();
      if (PlayerAction != 0) hash ^= PlayerAction.GetHashCode();
      if (RoleAssignment != 0) hash ^= RoleAssignment.GetHashCode();
      if (BlindBottomPour != 0) hash ^= BlindBottomPour.GetHashCode();
      if (CurrentBotChipNumber != 0) hash ^= CurrentBotChipNumber.GetHashCode();
      if (IsBot.Length != 0) hash ^= IsBot.GetHashCode();
      // RestTime contributes whenever the presence bit is set, even if its value is 0.
      if (HasRestTime) hash ^= RestTime.GetHashCode();
      if (IsSuzerain.Length != 0) hash ^= IsSuzerain.GetHashCode();
      if (IsFold.Length != 0) hash ^= IsFold.GetHashCode();
      // Repeated and map fields are always folded in, since their own hashes already cover the
      // empty case.
      hash ^= card_.GetHashCode();
      hash ^= bottomPourResp_.GetHashCode();
      if (ManagedStatus.Length != 0) hash ^= ManagedStatus.GetHashCode();
      if (WatchCardGame.Length != 0) hash ^= WatchCardGame.GetHashCode();
      if (CumulativeBetAmount != 0) hash ^= CumulativeBetAmount.GetHashCode();
      if (BettingRound.Length != 0) hash ^= BettingRound.GetHashCode();
      hash ^= HighCardMap.GetHashCode();
      if (BuildRoomPrivilege.Length != 0) hash ^= BuildRoomPrivilege.GetHashCode();
      // Unknown fields only contribute once something unrecognised has been parsed or merged in.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON through JsonFormatter's diagnostic mode, useful for logs and the
    /// debugger but not a wire format.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Public entry point for serialising to a CodedOutputStream; WriteRawMessage delegates to
    /// InternalWriteTo below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes each field in ascending field-number order as a tag followed by its value; the tag is
    /// (fieldNumber &lt;&lt; 3) | wireType, e.g. UserId is field 1 with length-delimited type 2,
    /// giving 10.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Implicit-presence check: an empty UserId writes no bytes at all, and a reader then falls
      // back to the "" default.
      if (UserId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(UserId);
      }
      if (NikeName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(NikeName);
      }
      if (DragInChip != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(DragInChip);
      }
      if (PlayerModel.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(PlayerModel);
      }
      if (PlayerAvatar.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(PlayerAvatar);
      }
      if (PlayerJson.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(PlayerJson);
      }
      if (PlayerChair != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(PlayerChair);
      }
      if (PlayerAction != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(PlayerAction);
      }
      if (RoleAssignment != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(RoleAssignment);
      }
      if (BlindBottomPour != 0) {
        output.WriteRawTag(80);
        output.WriteInt32(BlindBottomPour);
      }
      if (CurrentBotChipNumber != 0) {
        output.WriteRawTag(88);
        output.WriteInt32(CurrentBotChipNumber);
      }
      if (IsBot.Length != 0) {
        output.WriteRawTag(98);
        output.WriteString(IsBot);
      }
      // Presence-based check, so an explicitly set 0 is written while an unset field is omitted.
      if (HasRestTime) {
        output.WriteRawTag(104);
        output.WriteInt32(RestTime);
      }
      if (IsSuzerain.Length != 0) {
        output.WriteRawTag(114);
        output.WriteString(IsSuzerain);
      }
      if (IsFold.Length != 0) {
        output.WriteRawTag(122);
        output.WriteString(IsFold);
      }
      // Writes every Card as its own tag-130 entry; an empty list writes nothing.
      card_.WriteTo(ref output, _repeated_card_codec);
      bottomPourResp_.WriteTo(ref output, _repeated_bottomPourResp_codec);
      if (ManagedStatus.Length != 0) {
        // Field numbers 16 and above need a two-byte varint tag: 146 is (18 << 3) | 2 and encodes
        // as 0x92 0x01, hence the two raw bytes 146 and 1.
        output.WriteRawTag(146, 1);
        output.WriteString(ManagedStatus);
      }
      if (WatchCardGame.Length != 0) {
        output.WriteRawTag(154, 1);
        output.WriteString(WatchCardGame);
      }
      if (CumulativeBetAmount != 0) {
        output.WriteRawTag(160, 1);
        output.WriteInt32(CumulativeBetAmount);
      }
      if (BettingRound.Length != 0) {
        output.WriteRawTag(170, 1);
        output.WriteString(BettingRound);
      }
      // Writes each map pair as a tag-178 entry containing a key field and a value field.
      highCardMap_.WriteTo(ref output, _map_highCardMap_codec);
      if (BuildRoomPrivilege.Length != 0) {
        output.WriteRawTag(186, 1);
        output.WriteString(BuildRoomPrivilege);
      }
      // Unknown fields are written last, after all known fields, so unrecognised data read earlier
      // is passed through rather than lost.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Returns the exact number of bytes InternalWriteTo will produce; each branch here must mirror
    /// the matching write branch or length prefixes in enclosing messages will be wrong.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (UserId.Length != 0) {
        // Tag byte plus length prefix plus UTF-8 bytes: for UserId "abc" that is 1 + (1 + 3) = 5
        // bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
      }
      if (NikeName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(NikeName);
      }
      if (DragInChip != 0) {
        // Int32 values use varints: 300 takes 2 bytes, giving 3 with the tag, while any negative
        // value is sign-extended to 10 bytes, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DragInChip);
      }
      if (PlayerModel.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PlayerModel);
      }
      if (PlayerAvatar.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PlayerAvatar);
      }
      if (PlayerJson.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PlayerJson);
      }
      if (PlayerChair != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PlayerChair);
      }
      if (PlayerAction != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PlayerAction);
      }
      if (RoleAssignment != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RoleAssignment);
      }
      if (BlindBottomPour != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(BlindBottomPour);
      }
      if (CurrentBotChipNumber != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(CurrentBotChipNumber);
      }
      if (IsBot.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(IsBot);
      }
      if (HasRestTime) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RestTime);
      }
      if (IsSuzerain.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(IsSuzerain);
      }
      if (IsFold.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(IsFold);
      }
      // The repeated-field size includes one tag plus one length prefix per element, so each Card
      // costs 2 bytes of tag alongside its own encoded size.
      size += card_.CalculateSize(_repeated_card_codec);
      size += bottomPourResp_.CalculateSize(_repeated_bottomPourResp_codec);
      if (ManagedStatus.Length != 0) {
        // 2 rather than 1 because fields 16 and higher have two-byte tags, as in the write path.
        size += 2 + pb::CodedOutputStream.ComputeStringSize(ManagedStatus);
      }
      if (WatchCardGame.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(WatchCardGame);
      }
      if (CumulativeBetAmount != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(CumulativeBetAmount);
      }
      if (BettingRound.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(BettingRound);
      }
      // The map size includes, for every entry, the tag-178 header, the entry length and the key
      // and value fields inside it.
      size += highCardMap_.CalculateSize(_map_highCardMap_codec);
      if (BuildRoomPrivilege.Length != 0) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(BuildRoomPrivilege);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merges another message into this one using protobuf merge rules: set scalars overwrite,
    /// repeated fields append and map entries overwrite by key.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(PlayerInfo other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Empty or zero values in the source are treated as unset and skipped, so a merge can never
      // reset a field of this message back to its default.
      if (other.UserId.Length != 0) {
        UserId = other.UserId;
      }
      if (other.NikeName.Length != 0) {
        NikeName = other.NikeName;
      }
      if (other.DragInChip != 0) {
        DragInChip = other.DragInChip;
      }
      if (other.PlayerModel.Length != 0) {
        PlayerModel = other.PlayerModel;
      }
      if (other.PlayerAvatar.Length != 0) {
        PlayerAvatar = other.PlayerAvatar;
      }
      if (other.PlayerJson.Length != 0) {
        PlayerJson = other.PlayerJson;
      }
      if (other.PlayerChair != 0) {
        PlayerChair = other.PlayerChair;
      }
      if (other.PlayerAction != 0) {
        PlayerAction = other.PlayerAction;
      }
      if (other.RoleAssignment != 0) {
        RoleAssignment = other.RoleAssignment;
      }
      if (other.BlindBottomPour != 0) {
        BlindBottomPour = other.BlindBottomPour;
      }
      if (other.CurrentBotChipNumber != 0) {
        CurrentBotChipNumber = other.CurrentBotChipNumber;
      }
      if (other.IsBot.Length != 0) {
        IsBot = other.IsBot;
      }
      // RestTime is copied whenever the source has it set, so an explicit 0 in the source does
      // overwrite this message's value.
      if (other.HasRestTime) {
        RestTime = other.RestTime;
      }
      if (other.IsSuzerain.Length != 0) {
        IsSuzerain = other.IsSuzerain;
      }
      if (other.IsFold.Length != 0) {
        IsFold = other.IsFold;
      }
      // Appends the source's cards after the existing ones rather than replacing them; merging the
      // same message twice yields duplicates.
      card_.Add(other.card_);
      bottomPourResp_.Add(other.bottomPourResp_);
      if (other.ManagedStatus.Length != 0) {
        ManagedStatus = other.ManagedStatus;
      }
      if (other.WatchCardGame.Length != 0) {
        WatchCardGame = other.WatchCardGame;
      }
      if (other.CumulativeBetAmount != 0) {
        CumulativeBetAmount = other.CumulativeBetAmount;
      }
      if (other.BettingRound.Length != 0) {
        BettingRound = other.BettingRound;
      }
      // Each source key overwrites any entry with the same key here; keys present only in this
      // message are kept.
      foreach (var entry in other.highCardMap_) {
        highCardMap_[entry.Key] = entry.Value;
      }
      if (other.BuildRoomPrivilege.Length != 0) {
        BuildRoomPrivilege = other.BuildRoomPrivilege;
      }
      // Combines both unknown-field sets, so unrecognised data from either message is kept for the
      // next write.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Public entry point for parsing from a CodedInputStream into this instance; existing values
    /// are merged into, not cleared first.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until the end of the input and assigns each known field; a scalar tag seen more
    /// than once keeps its last value, while repeated and map tags keep accumulating.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the current input or message limit, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Any unrecognised tag, including a known field number sent with a different wire type,
          // is stored in the unknown-field set rather than rejected.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Tag 10 is field 1, length-delimited; the setter's null check cannot fire because
          // ReadString always returns a string.
          case 10: {
            UserId = input.ReadString();
            break;
          }
          case 18: {
            NikeName = input.ReadString();
            break;
          }
          // Tag 24 is field 3 with varint wire type 0, which is (3 << 3) | 0.
          case 24: {
            DragInChip = input.ReadInt32();
            break;
          }
          case 34: {
            PlayerModel = input.ReadString();
            break;
          }
          case 42: {
            PlayerAvatar = input.ReadString();
            break;
          }
          case 50: {
            PlayerJson = input.ReadString();
            break;
          }
          case 56: {
            PlayerChair = input.ReadInt32();
            break;
          }
          case 64: {
            PlayerAction = input.ReadInt32();
            break;
          }
          case 72: {
            RoleAssignment = input.ReadInt32();
            break;
          }
          case 80: {
            BlindBottomPour = input.ReadInt32();
            break;
          }
          case 88: {
            CurrentBotChipNumber = input.ReadInt32();
            break;
          }
          case 98: {
            IsBot = input.ReadString();
            break;
          }
          // Decoding through the setter also sets the presence bit, so a RestTime of 0 received on
          // the wire reads back as present.
          case 104: {
            RestTime = input.ReadInt32();
            break;
          }
          case 114: {
            IsSuzerain = input.ReadString();
            break;
          }
          case 122: {
            IsFold = input.ReadString();
            break;
          }
          // Each tag-130 occurrence adds the parsed Card or Cards to the list, so entries may be
          // spread across the input.
          case 130: {
            card_.AddEntriesFrom(ref input, _repeated_card_codec);
            break;
          }
          case 138: {
            bottomPourResp_.AddEntriesFrom(ref input, _repeated_bottomPourResp_codec);
            break;
          }
          // ReadTag yields the decoded value 146, so the two-byte wire tag written by
          // InternalWriteTo is matched here by a single case.
          case 146: {
            ManagedStatus = input.ReadString();
            break;
          }
          case 154: {
            WatchCardGame = input.ReadString();
            break;
          }
          case 160: {
            CumulativeBetAmount = input.ReadInt32();
            break;
          }
          case 170: {
            BettingRound = input.ReadString();
            break;
          }
          // Each tag-178 occurrence holds one key/value entry that is decoded and inserted, with a
          // repeated key replacing the earlier value.
          case 178: {
            highCardMap_.AddEntriesFrom(ref input, _map_highCardMap_codec);
            break;
          }
          case 186: {
            BuildRoomPrivilege = input.ReadString();
            break;
          }
        }
      }
    }

  }

}
