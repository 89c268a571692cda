/*
 * Defines three protocol buffer message types for the TexasHoldemPoker protocol.
 * RespiratorySystemResp holds one string and three repeated lists (two of QuitUser, one of
 * PlayerInfo), AddChipReq has no declared fields, and AddChipResp holds a user id string and an
 * int32 chip count. Each type follows the same path: reading goes from Parser or
 * MergeFrom(CodedInputStream) through ReadRawMessage into InternalMergeFrom, and writing goes from
 * WriteTo through WriteRawMessage into InternalWriteTo. CalculateSize must report exactly the
 * bytes InternalWriteTo emits. Fields holding their default value (empty string, zero, empty list)
 * are skipped on write and on merge, and tags the reader does not recognise are kept in
 * _unknownFields and written back out.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace TexasHoldemPoker {
  #region Messages

  /// <summary>
  /// 出现可能导致比赛取消事件时的返回数据
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public sealed class RespiratorySystemResp : pb::IMessage<RespiratorySystemResp>, pb::IBufferMessage {
    /// <summary>
    /// Shared by all reads of this type; the factory lambda supplies a fresh empty instance that
    /// the parser then fills through InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<RespiratorySystemResp> _parser = new pb::MessageParser<RespiratorySystemResp>(() => new RespiratorySystemResp());
    /// <summary>
    /// Collects tags InternalMergeFrom does not recognise so they survive a read and write round
    /// trip; it stays null until the first such tag arrives, which is why each use checks for null
    /// or passes it through the UnknownFieldSet helpers.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<RespiratorySystemResp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks the type up by its position in the file descriptor's message list, so the index has
      // to stay in step with the order in which the schema declares its messages.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[45]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Forwards the IMessage interface member to the static property, so reflection through the
      // interface and direct access see the same descriptor.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RespiratorySystemResp() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RespiratorySystemResp(RespiratorySystemResp other) : this() {
      // Strings are immutable, so sharing the reference is enough; each list is cloned so that
      // adding to or removing from the copy's lists leaves the original's lists untouched.
      hasAnyoneQuit_ = other.hasAnyoneQuit_;
      temporarybreakUser_ = other.temporarybreakUser_.Clone();
      inactivationUser_ = other.inactivationUser_.Clone();
      multipleConnectionUser_ = other.multipleConnectionUser_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public RespiratorySystemResp Clone() {
      // Goes through the copy constructor, so any field added to the message must also be copied
      // there or Clone will silently drop it.
      return new RespiratorySystemResp(this);
    }

    /// <summary>Field number for the "hasAnyoneQuit" field.</summary>
    public const int HasAnyoneQuitFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string rather than null, which is the proto3 default and what the reader
    /// sees when field 1 is absent from the input.
    /// </summary>
    private string hasAnyoneQuit_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string HasAnyoneQuit {
      get { return hasAnyoneQuit_; }
      set {
        // Rejects null with an exception, so the getter never returns null; to clear the field,
        // assign the empty string instead.
        hasAnyoneQuit_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "temporarybreakUser" field.</summary>
    public const int TemporarybreakUserFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field number 2 shifted left by three bits with wire type 2 (length-delimited), so
    /// each QuitUser is written as its own tagged, length-prefixed entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.QuitUser> _repeated_temporarybreakUser_codec
        = pb::FieldCodec.ForMessage(18, global::TexasHoldemPoker.QuitUser.Parser);
    /// <summary>
    /// Readonly with a getter only: callers change the contents in place rather than replacing the
    /// list, and the list is never null, only empty.
    /// </summary>
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.QuitUser> temporarybreakUser_ = new pbc::RepeatedField<global::TexasHoldemPoker.QuitUser>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.QuitUser> TemporarybreakUser {
      get { return temporarybreakUser_; }
    }

    /// <summary>Field number for the "inactivationUser" field.</summary>
    public const int InactivationUserFieldNumber = 3;
    /// <summary>
    /// Tag 26 is field 3 with wire type 2; the same QuitUser element codec shape as field 2, but
    /// kept in a separate list.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.QuitUser> _repeated_inactivationUser_codec
        = pb::FieldCodec.ForMessage(26, global::TexasHoldemPoker.QuitUser.Parser);
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.QuitUser> inactivationUser_ = new pbc::RepeatedField<global::TexasHoldemPoker.QuitUser>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.QuitUser> InactivationUser {
      get { return inactivationUser_; }
    }

    /// <summary>Field number for the "multipleConnectionUser" field.</summary>
    public const int MultipleConnectionUserFieldNumber = 4;
    /// <summary>
    /// Tag 34 is field 4 with wire type 2; unlike fields 2 and 3, the elements here are PlayerInfo
    /// messages.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.PlayerInfo> _repeated_multipleConnectionUser_codec
        = pb::FieldCodec.ForMessage(34, global::TexasHoldemPoker.PlayerInfo.Parser);
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.PlayerInfo> multipleConnectionUser_ = new pbc::RepeatedField<global::TexasHoldemPoker.PlayerInfo>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.PlayerInfo> MultipleConnectionUser {
      get { return multipleConnectionUser_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The as cast yields null both for a null argument and for any other type, and the typed
      // overload then returns false.
      return Equals(other as RespiratorySystemResp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(RespiratorySystemResp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares by value: the string first, then each list element by element in order, so the
      // same users in a different order make the messages unequal.
      if (HasAnyoneQuit != other.HasAnyoneQuit) return false;
      if(!temporarybreakUser_.Equals(other.temporarybreakUser_)) return false;
      if(!inactivationUser_.Equals(other.inactivationUser_)) return false;
      if(!multipleConnectionUser_.Equals(other.multipleConnectionUser_)) return false;
      // Unknown fields take part too, so two messages with identical known fields but different
      // unread extra data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each part; the empty string is skipped the same way on both sides,
      // so equal messages still hash equally, and the lists are mixed in even when empty.
      int hash = 1;
      if (HasAnyoneQuit.Length != 0) hash ^= HasAnyoneQuit.GetHashCode();
      hash ^= temporarybreakUser_.GetHashCode();
      hash ^= inactivationUser_.GetHashCode();
      hash ^= multipleConnectionUser_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Gives a JSON rendering meant for logs and debugging output, not for exchanging data with
      // other programs.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo through the IBufferMessage interface,
      // where the field-by-field encoding happens.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Field 1 is written only when non-empty; tag 10 is field 1 with wire type 2. A reader
      // treats the missing field as the empty string, so the value still round-trips.
      if (HasAnyoneQuit.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(HasAnyoneQuit);
      }
      // Fields are written in field-number order; an empty list contributes no bytes at all.
      temporarybreakUser_.WriteTo(ref output, _repeated_temporarybreakUser_codec);
      inactivationUser_.WriteTo(ref output, _repeated_inactivationUser_codec);
      multipleConnectionUser_.WriteTo(ref output, _repeated_multipleConnectionUser_codec);
      // Unknown fields are appended after the known ones, so data kept from the input is passed on
      // unchanged.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Must agree byte for byte with InternalWriteTo, because enclosing messages use it for their
      // length prefixes. For HasAnyoneQuit "ab": 1 tag byte plus ComputeStringSize, which is 1
      // length byte plus 2 data bytes, gives 4.
      int size = 0;
      if (HasAnyoneQuit.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(HasAnyoneQuit);
      }
      size += temporarybreakUser_.CalculateSize(_repeated_temporarybreakUser_codec);
      size += inactivationUser_.CalculateSize(_repeated_inactivationUser_codec);
      size += multipleConnectionUser_.CalculateSize(_repeated_multipleConnectionUser_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(RespiratorySystemResp other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // An empty string in the source does not overwrite a value here, so merging can set this
      // field but never clear it.
      if (other.HasAnyoneQuit.Length != 0) {
        HasAnyoneQuit = other.HasAnyoneQuit;
      }
      // Lists are appended, not replaced: if this message has one temporary-break user and other
      // has two, the result has three, and merging the same source twice duplicates its entries.
      temporarybreakUser_.Add(other.temporarybreakUser_);
      inactivationUser_.Add(other.inactivationUser_);
      multipleConnectionUser_.Add(other.multipleConnectionUser_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Merges into the existing contents rather than resetting them, so to replace a message's
      // contents, parse into a fresh instance through Parser.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length limit when
      // this message is nested, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not matched below, including a known field number arriving with an
            // unexpected wire type, is stored rather than rejected.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If field 1 appears more than once in the input, each read overwrites the last, so
            // the final occurrence wins.
            HasAnyoneQuit = input.ReadString();
            break;
          }
          case 18: {
            // AddEntriesFrom appends, so repeated occurrences of tag 18 in the input accumulate
            // into the same list.
            temporarybreakUser_.AddEntriesFrom(ref input, _repeated_temporarybreakUser_codec);
            break;
          }
          case 26: {
            inactivationUser_.AddEntriesFrom(ref input, _repeated_inactivationUser_codec);
            break;
          }
          case 34: {
            // Decodes each occurrence of tag 34 with the PlayerInfo parser held by the codec and
            // appends it.
            multipleConnectionUser_.AddEntriesFrom(ref input, _repeated_multipleConnectionUser_codec);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  ///加筹码请求
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public sealed class AddChipReq : pb::IMessage<AddChipReq>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser for AddChipReq; since the message declares no fields, a parsed instance
    /// differs from a new one only in its unknown fields.
    /// </summary>
    private static readonly pb::MessageParser<AddChipReq> _parser = new pb::MessageParser<AddChipReq>(() => new AddChipReq());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<AddChipReq> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Positional lookup, as for the other messages; index 46 follows the previous message's 45.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[46]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public AddChipReq() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public AddChipReq(AddChipReq other) : this() {
      // Unknown fields are the only state to copy because the message declares no fields.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public AddChipReq Clone() {
      return new AddChipReq(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as AddChipReq);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(AddChipReq other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Equality rests only on unknown fields, so two freshly created requests compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // An empty request with no unknown fields always hashes to 1.
      int hash = 1;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // With no unknown fields nothing is written, so an empty request encodes to zero bytes.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Returns 0 for an empty request, matching the zero bytes InternalWriteTo emits.
      int size = 0;
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(AddChipReq other) {
      if (other == null) {
        return;
      }
      // Only unknown fields can be merged, since there are no declared fields to take values from.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Routes through ReadRawMessage into InternalMergeFrom, like the other messages.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Every tag read lands in the default branch, because there are no declared fields to match.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public sealed class AddChipResp : pb::IMessage<AddChipResp>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser for AddChipResp, used the same way as the other messages' parsers.
    /// </summary>
    private static readonly pb::MessageParser<AddChipResp> _parser = new pb::MessageParser<AddChipResp>(() => new AddChipResp());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<AddChipResp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Positional lookup at index 47, the message after AddChipReq in the descriptor list.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[47]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public AddChipResp() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public AddChipResp(AddChipResp other) : this() {
      // Both fields are a string and an int, so plain assignment gives a copy that is independent
      // of the original.
      userId_ = other.userId_;
      chipNumber_ = other.chipNumber_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public AddChipResp Clone() {
      return new AddChipResp(this);
    }

    /// <summary>Field number for the "userId" field.</summary>
    public const int UserIdFieldNumber = 1;
    /// <summary>
    /// Defaults to the empty string, which is also what a reader returns when field 1 is absent.
    /// </summary>
    private string userId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string UserId {
      get { return userId_; }
      set {
        // Null is rejected with an exception, so UserId is never null.
        userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "chipNumber" field.</summary>
    public const int ChipNumberFieldNumber = 2;
    /// <summary>
    /// Any int32 is accepted, including zero and negative values; zero is the default and is
    /// indistinguishable from an unset value on the wire.
    /// </summary>
    private int chipNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int ChipNumber {
      get { return chipNumber_; }
      set {
        chipNumber_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as AddChipResp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(AddChipResp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UserId != other.UserId) return false;
      // Compared by value after the user id; unknown fields are then compared as well.
      if (ChipNumber != other.ChipNumber) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (UserId.Length != 0) hash ^= UserId.GetHashCode();
      // Zero is skipped, consistent with zero being the default that is not written.
      if (ChipNumber != 0) hash ^= ChipNumber.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 10 is field 1 with wire type 2 (length-delimited string).
      if (UserId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(UserId);
      }
      // Tag 16 is field 2 shifted left by three bits with wire type 0 (varint); a zero count is
      // not written, so a reader cannot tell zero from absent.
      if (ChipNumber != 0) {
        output.WriteRawTag(16);
        // Negative values are sign-extended by the int32 varint encoding and take 10 bytes on the
        // wire.
        output.WriteInt32(ChipNumber);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (UserId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
      }
      if (ChipNumber != 0) {
        // One tag byte plus the varint length: ChipNumber 300 gives 1 + 2 = 3 bytes, while -1
        // gives 1 + 10 = 11 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ChipNumber);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(AddChipResp other) {
      if (other == null) {
        return;
      }
      // Only non-default values from the source overwrite this message's values, so merging cannot
      // reset the user id to empty.
      if (other.UserId.Length != 0) {
        UserId = other.UserId;
      }
      // A source count of zero leaves this message's count unchanged, so merging can never set the
      // count back to zero.
      if (other.ChipNumber != 0) {
        ChipNumber = other.ChipNumber;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If the field appears more than once, each read overwrites the last, so the final
            // occurrence wins.
            UserId = input.ReadString();
            break;
          }
          case 16: {
            // Reads a varint and truncates it to 32 bits, matching the encoding used by
            // WriteInt32.
            ChipNumber = input.ReadInt32();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
