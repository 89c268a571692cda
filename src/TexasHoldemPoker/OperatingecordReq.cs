/*
 * Holds one string field, HandId, and converts it to and from the protobuf binary wire format with
 * the Google.Protobuf runtime. Writing goes WriteTo → WriteRawMessage → InternalWriteTo, and
 * reading goes MergeFrom(CodedInputStream) → ReadRawMessage → InternalMergeFrom, so the explicit
 * interface methods hold the actual field encoding. CalculateSize must count exactly the bytes
 * InternalWriteTo emits, because the runtime sizes output with it. Tags the reader does not handle
 * are kept in _unknownFields and written back out, so a message passes through this type without
 * losing data.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace TexasHoldemPoker {

  public sealed class OperatingecordReq : pb::IMessage<OperatingecordReq>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One parser instance is shared by all callers, and its factory builds a fresh empty message
    /// for each parse.
    /// </summary>
    private static readonly pb::MessageParser<OperatingecordReq> _parser = new pb::MessageParser<OperatingecordReq>(() => new OperatingecordReq());
    /// <summary>
    /// Stays null until a parse or merge meets a tag this type does not handle.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<OperatingecordReq> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by its position, 52, in the message-type list of the
      // reflection class's file descriptor.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[52]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OperatingecordReq() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OperatingecordReq(OperatingecordReq other) : this() {
      handId_ = other.handId_;
      // Strings are immutable, so sharing HandId is enough, but the unknown-field set is cloned so
      // the copy and the original do not share it.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public OperatingecordReq Clone() {
      return new OperatingecordReq(this);
    }

    /// <summary>Field number for the "HandId" field.</summary>
    public const int HandIdFieldNumber = 1;
    /// <summary>
    /// The empty string is the proto3 default and counts as not set, so it is not written, does not
    /// affect the hash and does not overwrite during a merge.
    /// </summary>
    private string handId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string HandId {
      get { return handId_; }
      set {
        // Null is rejected with an exception, so use "" to clear the field.
        handId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as OperatingecordReq);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(OperatingecordReq other) {
      // A null argument compares unequal, and so does an object of another type, because the cast
      // in Equals(object) turns it into null.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The string comparison is ordinal and case-sensitive.
      if (HandId != other.HandId) return false;
      // Static object.Equals treats two null unknown-field sets as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // The hash starts at 1 and only a non-empty HandId changes it, so an instance with HandId ""
      // hashes the same as a new one, which matches Equals.
      if (HandId.Length != 0) hash ^= HandId.GetHashCode();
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
      // Hands the stream to the runtime, which then calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HandId.Length != 0) {
        // Tag 10 is field number 1 shifted left three bits plus wire type 2 (length-delimited),
        // that is (1 << 3) | 2.
        output.WriteRawTag(10);
        output.WriteString(HandId);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after the known field, in the form in which they were read.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HandId.Length != 0) {
        // One byte for tag 10 plus the length prefix and the UTF-8 bytes, so HandId "abc" costs 1
        // + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(HandId);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(OperatingecordReq other) {
      // Merging null is a no-op.
      if (other == null) {
        return;
      }
      // An empty incoming HandId keeps the current value: merging "" into "h1" leaves "h1", while
      // merging "h2" replaces it.
      if (other.HandId.Length != 0) {
        HandId = other.HandId;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The runtime calls InternalMergeFrom, which merges into this instance rather than resetting
      // it first.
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
            // Any tag not matched below is stored rather than dropped, so it is written out again
            // later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If tag 10 occurs more than once, the last value read wins.
            HandId = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
