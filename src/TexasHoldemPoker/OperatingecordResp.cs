/*
 * Holds one response message: a hand id, a count, three lists of nested messages and three
 * strings. It converts the message to and from protobuf binary with the Google.Protobuf runtime.
 * WriteTo and MergeFrom(CodedInputStream) route through the runtime to InternalWriteTo and
 * InternalMergeFrom, which encode and decode fields 1 through 8 in number order, and tags the
 * reader does not handle are kept in _unknownFields. CalculateSize mirrors InternalWriteTo field
 * for field, so the two must change together. Scalars left at their default (0 or "") are skipped
 * on write, hash and merge, while the three lists are appended to on merge rather than replaced.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace TexasHoldemPoker {

  public sealed class OperatingecordResp : pb::IMessage<OperatingecordResp>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory builds a fresh empty message for each parse.
    /// </summary>
    private static readonly pb::MessageParser<OperatingecordResp> _parser = new pb::MessageParser<OperatingecordResp>(() => new OperatingecordResp());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<OperatingecordResp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Descriptor at position 53 in the file descriptor's message-type list, one after the
      // position OperatingecordReq uses.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[53]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OperatingecordResp() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OperatingecordResp(OperatingecordResp other) : this() {
      handId_ = other.handId_;
      publicCardNumber_ = other.publicCardNumber_;
      // The three lists are cloned rather than shared, so adding to or removing from the copy's
      // lists leaves the original's lists unchanged.
      operatingecordHaveShowdown_ = other.operatingecordHaveShowdown_.Clone();
      sendMessage_ = other.sendMessage_.Clone();
      publicCard_ = other.publicCard_.Clone();
      matchName_ = other.matchName_;
      startTime_ = other.startTime_;
      overTime_ = other.overTime_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OperatingecordResp Clone() {
      return new OperatingecordResp(this);
    }

    /// <summary>Field number for the "HandId" field.</summary>
    public const int HandIdFieldNumber = 1;
    private string handId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string HandId {
      get { return handId_; }
      set {
        handId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "PublicCardNumber" field.</summary>
    public const int PublicCardNumberFieldNumber = 2;
    /// <summary>
    /// Zero is the default and means not set, so it is skipped when writing, hashing and merging.
    /// </summary>
    private int publicCardNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int PublicCardNumber {
      get { return publicCardNumber_; }
      set {
        publicCardNumber_ = value;
      }
    }

    /// <summary>Field number for the "OperatingecordHaveShowdown" field.</summary>
    public const int OperatingecordHaveShowdownFieldNumber = 3;
    /// <summary>
    /// Codec for field 3: tag 26 is (3 &lt;&lt; 3) | 2, a length-delimited entry, and each element
    /// is parsed with OperatingecordHaveShowdown.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.OperatingecordHaveShowdown> _repeated_operatingecordHaveShowdown_codec
        = pb::FieldCodec.ForMessage(26, global::TexasHoldemPoker.OperatingecordHaveShowdown.Parser);
    /// <summary>
    /// The list is readonly and created here, so it is never null, and callers change its contents
    /// through the getter, which has no setter.
    /// </summary>
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.OperatingecordHaveShowdown> operatingecordHaveShowdown_ = new pbc::RepeatedField<global::TexasHoldemPoker.OperatingecordHaveShowdown>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.OperatingecordHaveShowdown> OperatingecordHaveShowdown {
      get { return operatingecordHaveShowdown_; }
    }

    /// <summary>Field number for the "SendMessage" field.</summary>
    public const int SendMessageFieldNumber = 4;
    /// <summary>
    /// Tag 34 is (4 &lt;&lt; 3) | 2, and each SendMessage element is written and read as its own
    /// length-delimited entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.SendMessage> _repeated_sendMessage_codec
        = pb::FieldCodec.ForMessage(34, global::TexasHoldemPoker.SendMessage.Parser);
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.SendMessage> sendMessage_ = new pbc::RepeatedField<global::TexasHoldemPoker.SendMessage>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.SendMessage> SendMessage {
      get { return sendMessage_; }
    }

    /// <summary>Field number for the "PublicCard" field.</summary>
    public const int PublicCardFieldNumber = 5;
    /// <summary>
    /// Tag 42 is (5 &lt;&lt; 3) | 2 and is used once for each Card in the list.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.Card> _repeated_publicCard_codec
        = pb::FieldCodec.ForMessage(42, global::TexasHoldemPoker.Card.Parser);
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.Card> publicCard_ = new pbc::RepeatedField<global::TexasHoldemPoker.Card>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.Card> PublicCard {
      get { return publicCard_; }
    }

    /// <summary>Field number for the "MatchName" field.</summary>
    public const int MatchNameFieldNumber = 6;
    private string matchName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string MatchName {
      get { return matchName_; }
      set {
        matchName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "StartTime" field.</summary>
    public const int StartTimeFieldNumber = 7;
    private string startTime_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string StartTime {
      get { return startTime_; }
      set {
        startTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "OverTime" field.</summary>
    public const int OverTimeFieldNumber = 8;
    private string overTime_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string OverTime {
      get { return overTime_; }
      set {
        overTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as OperatingecordResp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(OperatingecordResp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (HandId != other.HandId) return false;
      if (PublicCardNumber != other.PublicCardNumber) return false;
      // Lists are compared by count and then element by element in order, so the same cards in a
      // different order make the two messages unequal.
      if(!operatingecordHaveShowdown_.Equals(other.operatingecordHaveShowdown_)) return false;
      if(!sendMessage_.Equals(other.sendMessage_)) return false;
      if(!publicCard_.Equals(other.publicCard_)) return false;
      if (MatchName != other.MatchName) return false;
      if (StartTime != other.StartTime) return false;
      if (OverTime != other.OverTime) return false;
      // Two null unknown-field sets compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (HandId.Length != 0) hash ^= HandId.GetHashCode();
      // As with the strings, the hash starts at 1 and only non-default scalars change it, so
      // default fields leave it as a new instance's would be.
      if (PublicCardNumber != 0) hash ^= PublicCardNumber.GetHashCode();
      // List hashes are mixed in even when the lists are empty.
      hash ^= operatingecordHaveShowdown_.GetHashCode();
      hash ^= sendMessage_.GetHashCode();
      hash ^= publicCard_.GetHashCode();
      if (MatchName.Length != 0) hash ^= MatchName.GetHashCode();
      if (StartTime.Length != 0) hash ^= StartTime.GetHashCode();
      if (OverTime.Length != 0) hash ^= OverTime.GetHashCode();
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
      // The runtime calls InternalWriteTo with a write context over this stream.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields are written in field-number order, each only when set, and tag 10 is (1 << 3) | 2,
      // length-delimited.
      if (HandId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(HandId);
      }
      if (PublicCardNumber != 0) {
        // Tag 16 is (2 << 3) | 0, a varint.
        output.WriteRawTag(16);
        output.WriteInt32(PublicCardNumber);
      }
      // Each list writes one tagged, length-prefixed entry per element through its codec, and an
      // empty list writes nothing.
      operatingecordHaveShowdown_.WriteTo(ref output, _repeated_operatingecordHaveShowdown_codec);
      sendMessage_.WriteTo(ref output, _repeated_sendMessage_codec);
      publicCard_.WriteTo(ref output, _repeated_publicCard_codec);
      if (MatchName.Length != 0) {
        // Tags 50, 58 and 66 are fields 6, 7 and 8, each with wire type 2.
        output.WriteRawTag(50);
        output.WriteString(MatchName);
      }
      if (StartTime.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(StartTime);
      }
      if (OverTime.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(OverTime);
      }
      if (_unknownFields != null) {
        // Unknown fields are written last, after all known fields.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // The total must equal exactly what InternalWriteTo writes.
      int size = 0;
      if (HandId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(HandId);
      }
      if (PublicCardNumber != 0) {
        // One tag byte plus the varint: a PublicCardNumber of 5 costs 1 + 1 = 2 bytes and 300
        // costs 1 + 2 = 3, while any negative value costs 1 + 10 = 11 because int32 is
        // sign-extended to 64 bits.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PublicCardNumber);
      }
      // Each list's size covers a tag byte, a length prefix and the element's own size for every
      // element, and an empty list adds 0.
      size += operatingecordHaveShowdown_.CalculateSize(_repeated_operatingecordHaveShowdown_codec);
      size += sendMessage_.CalculateSize(_repeated_sendMessage_codec);
      size += publicCard_.CalculateSize(_repeated_publicCard_codec);
      if (MatchName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MatchName);
      }
      if (StartTime.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(StartTime);
      }
      if (OverTime.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(OverTime);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(OperatingecordResp other) {
      // Merging null is a no-op.
      if (other == null) {
        return;
      }
      if (other.HandId.Length != 0) {
        HandId = other.HandId;
      }
      // A zero or empty incoming scalar keeps the current value, and a non-default one overwrites
      // it; the same rule applies to the three strings below.
      if (other.PublicCardNumber != 0) {
        PublicCardNumber = other.PublicCardNumber;
      }
      // Lists are concatenated, so with 2 public cards here and 3 in other the result holds 5,
      // with this instance's cards first.
      operatingecordHaveShowdown_.Add(other.operatingecordHaveShowdown_);
      sendMessage_.Add(other.sendMessage_);
      publicCard_.Add(other.publicCard_);
      if (other.MatchName.Length != 0) {
        MatchName = other.MatchName;
      }
      if (other.StartTime.Length != 0) {
        StartTime = other.StartTime;
      }
      if (other.OverTime.Length != 0) {
        OverTime = other.OverTime;
      }
      // Unknown fields from both sides are combined.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The runtime calls InternalMergeFrom, which merges into this instance, so lists that
      // already hold entries grow rather than reset.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unmatched tags are stored rather than dropped, and this includes a known field
            // number with an unexpected wire type: field 2 sent as length-delimited arrives as tag
            // 18 and lands here.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            HandId = input.ReadString();
            break;
          }
          case 16: {
            // If a scalar tag occurs more than once, the last value read wins.
            PublicCardNumber = input.ReadInt32();
            break;
          }
          case 26: {
            // Parsed elements are appended in the order in which they arrive, after any entries
            // the list already holds.
            operatingecordHaveShowdown_.AddEntriesFrom(ref input, _repeated_operatingecordHaveShowdown_codec);
            break;
          }
          case 34: {
            sendMessage_.AddEntriesFrom(ref input, _repeated_sendMessage_codec);
            break;
          }
          case 42: {
            publicCard_.AddEntriesFrom(ref input, _repeated_publicCard_codec);
            break;
          }
          case 50: {
            // The same last-wins rule applies to fields 6, 7 and 8.
            MatchName = input.ReadString();
            break;
          }
          case 58: {
            StartTime = input.ReadString();
            break;
          }
          case 66: {
            OverTime = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
