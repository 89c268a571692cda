/*
 * Two protobuf message classes for the public-card stage. The request carries an action string and
 * an int32 count. The response carries an identifier string, a repeated list of Card messages, an
 * action string, an int32 step and a string-keyed map of HighCardList messages. Each class writes
 * itself through InternalWriteTo, sizes itself through CalculateSize and parses through the tag
 * loop in InternalMergeFrom. The public WriteTo and MergeFrom(CodedInputStream) overloads hand off
 * to the library, which calls back into those members. Scalars holding their default value (empty
 * string or zero) are never written, so after a round trip they cannot be told apart from absent
 * fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace TexasHoldemPoker {

  /// <summary>
  /// 公牌阶段请求体
  /// </summary>
  public sealed partial class PublicCardReq : pb::IMessage<PublicCardReq>
      , pb::IBufferMessage
      {
    /// <summary>
    /// One shared parser for the whole type; its factory gives every parse a fresh empty instance
    /// to merge into.
    /// </summary>
    private static readonly pb::MessageParser<PublicCardReq> _parser = new pb::MessageParser<PublicCardReq>(() => new PublicCardReq());
    /// <summary>
    /// Holds any field whose tag this class does not recognise, so re-serializing a parsed message
    /// keeps those bytes. It stays null until such a field is met.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)] public static pb::MessageParser<PublicCardReq> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)] public static pbr::MessageDescriptor Descriptor {
      // Looks up the descriptor by its position in the file's message list, so the index must
      // follow the declaration order of messages in the schema.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[35]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PublicCardReq() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PublicCardReq(PublicCardReq other) : this() {
      atPresentBotAction_ = other.atPresentBotAction_;
      chipCount_ = other.chipCount_;
      // The scalar fields are copied directly; only the unknown-field set needs its own Clone so
      // the two instances don't share it.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PublicCardReq Clone() {
      return new PublicCardReq(this);
    }

    /// <summary>Field number for the "atPresentBotAction" field.</summary>
    public const int AtPresentBotActionFieldNumber = 1;
    /// <summary>
    /// Starts as empty rather than null, so Length checks elsewhere never need a null guard.
    /// </summary>
    private string atPresentBotAction_ = "";
    /// <summary>
    /// 当前的bot操作
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string AtPresentBotAction {
      get { return atPresentBotAction_; }
      set {
        // Rejects null with an exception, which keeps the non-null invariant that serialization
        // and hashing rely on.
        atPresentBotAction_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "chipCount" field.</summary>
    public const int ChipCountFieldNumber = 2;
    private int chipCount_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int ChipCount {
      get { return chipCount_; }
      set {
        chipCount_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // A null argument or one of another type becomes null through the cast, so the typed
      // overload returns false.
      return Equals(other as PublicCardReq);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(PublicCardReq other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String inequality here compares contents, not references.
      if (AtPresentBotAction != other.AtPresentBotAction) return false;
      if (ChipCount != other.ChipCount) return false;
      // Two messages with equal declared fields still differ if they kept different unknown fields
      // from parsing.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields, so a message with all defaults hashes to
      // 1. Instances that Equals treats as equal therefore get the same hash.
      int hash = 1;
      if (AtPresentBotAction.Length != 0) hash ^= AtPresentBotAction.GetHashCode();
      if (ChipCount != 0) hash ^= ChipCount.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The library calls back into InternalWriteTo below through IBufferMessage.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // An empty string is skipped entirely; a reader will see the field as absent and keep its
      // empty default.
      if (AtPresentBotAction.Length != 0) {
        // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2.
        output.WriteRawTag(10);
        output.WriteString(AtPresentBotAction);
      }
      if (ChipCount != 0) {
        // Tag 16 is field 2 with wire type 0 (varint): (2 << 3) | 0.
        output.WriteRawTag(16);
        output.WriteInt32(ChipCount);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (AtPresentBotAction.Length != 0) {
        // The leading 1 is the single tag byte; every tag in this class is under 128 and so fits
        // in one varint byte. For the string "ab", ComputeStringSize gives a 1-byte length plus 2
        // bytes, so the field adds 4.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AtPresentBotAction);
      }
      if (ChipCount != 0) {
        // For ChipCount 300 the varint takes 2 bytes, so the field adds 3. A negative value is
        // sign-extended and takes 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ChipCount);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(PublicCardReq other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging a message whose string is empty leaves the
      // current value in place.
      if (other.AtPresentBotAction.Length != 0) {
        AtPresentBotAction = other.AtPresentBotAction;
      }
      if (other.ChipCount != 0) {
        ChipCount = other.ChipCount;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Parsing goes through the library, which drives InternalMergeFrom below.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. A field that appears more
      // than once ends up with the last value read.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any unrecognised tag, including a known field number with an unexpected wire type,
            // is stored in _unknownFields instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            AtPresentBotAction = input.ReadString();
            break;
          }
          case 16: {
            ChipCount = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// 公牌阶段响应体
  /// </summary>
  public sealed partial class PublicCardResp : pb::IMessage<PublicCardResp>
      , pb::IBufferMessage
      {
    /// <summary>
    /// Same pattern as the request parser: each parse starts from a new empty response.
    /// </summary>
    private static readonly pb::MessageParser<PublicCardResp> _parser = new pb::MessageParser<PublicCardResp>(() => new PublicCardResp());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)] public static pb::MessageParser<PublicCardResp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)] public static pbr::MessageDescriptor Descriptor {
      // This index follows the request's index, and both depend on the order of messages in the
      // schema's descriptor.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[36]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PublicCardResp() {
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PublicCardResp(PublicCardResp other) : this() {
      handId_ = other.handId_;
      // The list gets its own RepeatedField through Clone, so adding to or removing from one
      // instance's list does not change the other's.
      card_ = other.card_.Clone();
      atPresentBotAction_ = other.atPresentBotAction_;
      nextStep_ = other.nextStep_;
      // The map is cloned for the same reason: changes to one instance's key set do not show in
      // the copy.
      highCardMap_ = other.highCardMap_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public PublicCardResp Clone() {
      return new PublicCardResp(this);
    }

    /// <summary>Field number for the "handId" field.</summary>
    public const int HandIdFieldNumber = 1;
    private string handId_ = "";
    /// <summary>
    /// 手牌ID
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string HandId {
      get { return handId_; }
      set {
        handId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "card" field.</summary>
    public const int CardFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2, length-delimited. Each Card is written as its own tagged entry, because
    /// message fields are never packed.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.Card> _repeated_card_codec
        = pb::FieldCodec.ForMessage(18, global::TexasHoldemPoker.Card.Parser);
    /// <summary>
    /// Readonly and exposed only through a getter, so callers change the contents but cannot swap
    /// or null the list.
    /// </summary>
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.Card> card_ = new pbc::RepeatedField<global::TexasHoldemPoker.Card>();
    /// <summary>
    /// 牌面
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.Card> Card {
      get { return card_; }
    }

    /// <summary>Field number for the "atPresentBotAction" field.</summary>
    public const int AtPresentBotActionFieldNumber = 3;
    private string atPresentBotAction_ = "";
    /// <summary>
    /// 当前bot动作
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string AtPresentBotAction {
      get { return atPresentBotAction_; }
      set {
        atPresentBotAction_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "nextStep" field.</summary>
    public const int NextStepFieldNumber = 4;
    private int nextStep_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int NextStep {
      get { return nextStep_; }
      set {
        nextStep_ = value;
      }
    }

    /// <summary>Field number for the "highCardMap" field.</summary>
    public const int HighCardMapFieldNumber = 5;
    /// <summary>
    /// Each map entry is encoded as a small message: the key under tag 10 (entry field 1), the
    /// value under tag 18 (entry field 2), and the whole entry under tag 42 (field 5,
    /// length-delimited).
    /// </summary>
    private static readonly pbc::MapField<string, global::TexasHoldemPoker.HighCardList>.Codec _map_highCardMap_codec
        = new pbc::MapField<string, global::TexasHoldemPoker.HighCardList>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForMessage(18, global::TexasHoldemPoker.HighCardList.Parser), 42);
    /// <summary>
    /// Like the card list, the map instance is fixed for the object's lifetime; only its entries
    /// change.
    /// </summary>
    private readonly pbc::MapField<string, global::TexasHoldemPoker.HighCardList> highCardMap_ = new pbc::MapField<string, global::TexasHoldemPoker.HighCardList>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::MapField<string, global::TexasHoldemPoker.HighCardList> HighCardMap {
      get { return highCardMap_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as PublicCardResp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(PublicCardResp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (HandId != other.HandId) return false;
      // The repeated field's Equals compares elements in order, so the same cards in a different
      // order are not equal.
      if(!card_.Equals(other.card_)) return false;
      if (AtPresentBotAction != other.AtPresentBotAction) return false;
      if (NextStep != other.NextStep) return false;
      // Map equality depends on keys and values, not on insertion order.
      if (!HighCardMap.Equals(other.HighCardMap)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (HandId.Length != 0) hash ^= HandId.GetHashCode();
      // Collections are hashed unconditionally because an empty collection's hash is stable. This
      // keeps the hash consistent with Equals.
      hash ^= card_.GetHashCode();
      if (AtPresentBotAction.Length != 0) hash ^= AtPresentBotAction.GetHashCode();
      if (NextStep != 0) hash ^= NextStep.GetHashCode();
      hash ^= HighCardMap.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HandId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(HandId);
      }
      // The codec writes one tagged entry per Card and writes nothing when the list is empty.
      card_.WriteTo(ref output, _repeated_card_codec);
      if (AtPresentBotAction.Length != 0) {
        // Tag 26 is field 3, length-delimited.
        output.WriteRawTag(26);
        output.WriteString(AtPresentBotAction);
      }
      if (NextStep != 0) {
        // Tag 32 is field 4, varint.
        output.WriteRawTag(32);
        output.WriteInt32(NextStep);
      }
      // Writes one tag-42 entry per key/value pair; an empty map writes nothing.
      highCardMap_.WriteTo(ref output, _map_highCardMap_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HandId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(HandId);
      }
      // Covers both the tag byte and the length-prefixed body of every card, so no separate tag
      // byte is added here.
      size += card_.CalculateSize(_repeated_card_codec);
      if (AtPresentBotAction.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AtPresentBotAction);
      }
      if (NextStep != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(NextStep);
      }
      // Likewise covers each entry's tag, length prefix, key and value.
      size += highCardMap_.CalculateSize(_map_highCardMap_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(PublicCardResp other) {
      if (other == null) {
        return;
      }
      if (other.HandId.Length != 0) {
        HandId = other.HandId;
      }
      // Cards from the source are appended after the existing ones, not substituted, so merging
      // twice duplicates them.
      card_.Add(other.card_);
      if (other.AtPresentBotAction.Length != 0) {
        AtPresentBotAction = other.AtPresentBotAction;
      }
      if (other.NextStep != 0) {
        NextStep = other.NextStep;
      }
      // Keys from the source are added; a key present in both ends up with the source's value.
      highCardMap_.MergeFrom(other.highCardMap_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Fields may arrive in any order and repeated or map entries may be spread out, so each case
      // only adds to what is already there.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            HandId = input.ReadString();
            break;
          }
          // Each tag-18 occurrence adds one Card to the list.
          case 18: {
            card_.AddEntriesFrom(ref input, _repeated_card_codec);
            break;
          }
          case 26: {
            AtPresentBotAction = input.ReadString();
            break;
          }
          case 32: {
            NextStep = input.ReadInt32();
            break;
          }
          // Each tag-42 occurrence decodes one key/value entry into the map.
          case 42: {
            highCardMap_.AddEntriesFrom(ref input, _map_highCardMap_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
