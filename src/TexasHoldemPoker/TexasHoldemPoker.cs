/*
 * Defines two protocol buffer message classes: Backgroud, with five string fields and three int
 * fields, and OperatingecordHaveShowdown, with two strings, a repeated list of Card messages, two
 * ints and a string-keyed map of HighCardList messages. Each class serializes through the
 * IBufferMessage path. WriteTo and MergeFrom(CodedInputStream) pass the work to the protobuf
 * library, which calls back into InternalWriteTo and InternalMergeFrom. CalculateSize must report
 * exactly the number of bytes InternalWriteTo produces. Fields at their default value are left off
 * the wire and ignored by merges, while unrecognized tags are kept in _unknownFields so they
 * survive a parse-and-write round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace TexasHoldemPoker {

/// <summary>
/// Message holding five string settings and three int counters; every field follows proto3 rules,
/// so an empty string or zero means both "default" and "not sent".
/// </summary>
public sealed class Backgroud : pb::IMessage<Backgroud>
    , pb::IBufferMessage
{
    /// <summary>
    /// One parser is shared by all callers; its factory builds a fresh Backgroud for every parse,
    /// so parsed instances never share state.
    /// </summary>
    private static readonly pb::MessageParser<Backgroud> _parser = new pb::MessageParser<Backgroud>(() => new Backgroud());
    /// <summary>
    /// Stays null until an unrecognized tag is read or merged in, which is why every method below
    /// checks it for null before use.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<Backgroud> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 9 is this message's position in the file descriptor's message list; it must stay in
      // step with the declaration order there, or reflection will describe the wrong type.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Backgroud() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Backgroud(Backgroud other) : this() {
      // Copying string references is enough for a full copy because strings are immutable; only
      // the unknown-field set needs its own clone.
      vibrate_ = other.vibrate_;
      chipsAlwaysApera_ = other.chipsAlwaysApera_;
      music_ = other.music_;
      sound_ = other.sound_;
      voice_ = other.voice_;
      musicNumber_ = other.musicNumber_;
      soundNumber_ = other.soundNumber_;
      voiceNumber_ = other.voiceNumber_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Backgroud Clone() {
      return new Backgroud(this);
    }

    /// <summary>Field number for the "Vibrate" field.</summary>
    public const int VibrateFieldNumber = 1;
    /// <summary>
    /// Starts as "" and can never become null, because the setter rejects null; the Length checks
    /// elsewhere rely on this.
    /// </summary>
    private string vibrate_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Vibrate {
      get { return vibrate_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, so assigning null fails at once
        // instead of failing later inside serialization.
        vibrate_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ChipsAlwaysApera" field.</summary>
    public const int ChipsAlwaysAperaFieldNumber = 2;
    private string chipsAlwaysApera_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ChipsAlwaysApera {
      get { return chipsAlwaysApera_; }
      set {
        chipsAlwaysApera_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Music" field.</summary>
    public const int MusicFieldNumber = 3;
    private string music_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Music {
      get { return music_; }
      set {
        music_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Sound" field.</summary>
    public const int SoundFieldNumber = 4;
    private string sound_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Sound {
      get { return sound_; }
      set {
        sound_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Voice" field.</summary>
    public const int VoiceFieldNumber = 5;
    private string voice_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Voice {
      get { return voice_; }
      set {
        voice_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "MusicNumber" field.</summary>
    public const int MusicNumberFieldNumber = 6;
    /// <summary>
    /// Zero is both the initial value and the "absent" value, so a MusicNumber of 0 is never
    /// written and cannot be told apart from one that was never set.
    /// </summary>
    private int musicNumber_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int MusicNumber {
      get { return musicNumber_; }
      set {
        musicNumber_ = value;
      }
    }

    /// <summary>Field number for the "SoundNumber" field.</summary>
    public const int SoundNumberFieldNumber = 7;
    private int soundNumber_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int SoundNumber {
      get { return soundNumber_; }
      set {
        soundNumber_ = value;
      }
    }

    /// <summary>Field number for the "VoiceNumber" field.</summary>
    public const int VoiceNumberFieldNumber = 8;
    private int voiceNumber_ = 0;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int VoiceNumber {
      get { return voiceNumber_; }
      set {
        voiceNumber_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast yields null for any other type, and the typed overload then returns false.
      return Equals(other as Backgroud);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(Backgroud other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String != compares values ordinally, so two separately built but identical strings count
      // as equal.
      if (Vibrate != other.Vibrate) return false;
      if (ChipsAlwaysApera != other.ChipsAlwaysApera) return false;
      if (Music != other.Music) return false;
      if (Sound != other.Sound) return false;
      if (Voice != other.Voice) return false;
      if (MusicNumber != other.MusicNumber) return false;
      if (SoundNumber != other.SoundNumber) return false;
      if (VoiceNumber != other.VoiceNumber) return false;
      // The static object.Equals treats two null unknown-field sets as equal and one null set as
      // unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Default-valued fields are skipped so equal messages always hash alike. XOR is
      // order-independent, so Music and Sound both set to the same text cancel each other out;
      // that still keeps the hash consistent with Equals.
      int hash = 1;
      if (Vibrate.Length != 0) hash ^= Vibrate.GetHashCode();
      if (ChipsAlwaysApera.Length != 0) hash ^= ChipsAlwaysApera.GetHashCode();
      if (Music.Length != 0) hash ^= Music.GetHashCode();
      if (Sound.Length != 0) hash ^= Sound.GetHashCode();
      if (Voice.Length != 0) hash ^= Voice.GetHashCode();
      if (MusicNumber != 0) hash ^= MusicNumber.GetHashCode();
      if (SoundNumber != 0) hash ^= SoundNumber.GetHashCode();
      if (VoiceNumber != 0) hash ^= VoiceNumber.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes back into InternalWriteTo below, which does the actual encoding.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 10 is (field 1 << 3) | wire type 2 (length-delimited); 18, 26, 34 and 42 follow the
      // same rule for fields 2 to 5.
      if (Vibrate.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Vibrate);
      }
      if (ChipsAlwaysApera.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ChipsAlwaysApera);
      }
      if (Music.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(Music);
      }
      if (Sound.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Sound);
      }
      if (Voice.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(Voice);
      }
      // Tag 48 is (field 6 << 3) | wire type 0 (varint); 56 and 64 are fields 7 and 8. A negative
      // value is sign-extended and takes ten bytes.
      if (MusicNumber != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(MusicNumber);
      }
      if (SoundNumber != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(SoundNumber);
      }
      if (VoiceNumber != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(VoiceNumber);
      }
      // Unknown fields are written after all known fields, so their original bytes are re-emitted
      // unchanged.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Every tag here fits in one byte because all field numbers are below 16. For example,
      // Vibrate = "on" adds 1 tag byte + 1 length byte + 2 UTF-8 bytes = 4.
      int size = 0;
      if (Vibrate.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Vibrate);
      }
      if (ChipsAlwaysApera.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ChipsAlwaysApera);
      }
      if (Music.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Music);
      }
      if (Sound.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Sound);
      }
      if (Voice.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Voice);
      }
      if (MusicNumber != 0) {
        // ComputeInt32Size counts varint bytes: MusicNumber = 300 needs 2, giving 3 in total with
        // the tag, while -1 needs 10, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MusicNumber);
      }
      if (SoundNumber != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SoundNumber);
      }
      if (VoiceNumber != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VoiceNumber);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Backgroud other) {
      // Merging null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can never reset a field back to "" or 0;
      // assign the property directly to clear it.
      if (other.Vibrate.Length != 0) {
        Vibrate = other.Vibrate;
      }
      if (other.ChipsAlwaysApera.Length != 0) {
        ChipsAlwaysApera = other.ChipsAlwaysApera;
      }
      if (other.Music.Length != 0) {
        Music = other.Music;
      }
      if (other.Sound.Length != 0) {
        Sound = other.Sound;
      }
      if (other.Voice.Length != 0) {
        Voice = other.Voice;
      }
      if (other.MusicNumber != 0) {
        MusicNumber = other.MusicNumber;
      }
      if (other.SoundNumber != 0) {
        SoundNumber = other.SoundNumber;
      }
      if (other.VoiceNumber != 0) {
        VoiceNumber = other.VoiceNumber;
      }
      // Combines both unknown-field sets, keeping this message's entries and adding the other's.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited message, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Catches unknown field numbers and also known numbers sent with an unexpected wire
          // type. For example, MusicNumber arriving as tag 50 (length-delimited) lands here
          // instead of in case 48.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If the same field appears more than once in the input, each read overwrites the
            // last, so the final value wins.
            Vibrate = input.ReadString();
            break;
          }
          case 18: {
            ChipsAlwaysApera = input.ReadString();
            break;
          }
          case 26: {
            Music = input.ReadString();
            break;
          }
          case 34: {
            Sound = input.ReadString();
            break;
          }
          case 42: {
            Voice = input.ReadString();
            break;
          }
          case 48: {
            MusicNumber = input.ReadInt32();
            break;
          }
          case 56: {
            SoundNumber = input.ReadInt32();
            break;
          }
          case 64: {
            VoiceNumber = input.ReadInt32();
            break;
          }
        }
      }
    }
}

/// <summary>
/// Message holding one player's identity strings, a list of Card messages, two int values and a map
/// from string keys to HighCardList messages. It follows the same write, size and merge path as
/// Backgroud.
/// </summary>
public sealed class OperatingecordHaveShowdown : pb::IMessage<OperatingecordHaveShowdown>
    , pb::IBufferMessage
{
    private static readonly pb::MessageParser<OperatingecordHaveShowdown> _parser = new pb::MessageParser<OperatingecordHaveShowdown>(() => new OperatingecordHaveShowdown());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<OperatingecordHaveShowdown> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 10 must match this message's position in the file descriptor's message list.
      get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OperatingecordHaveShowdown() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OperatingecordHaveShowdown(OperatingecordHaveShowdown other) : this() {
      userId_ = other.userId_;
      nikeName_ = other.nikeName_;
      // Clone gives the copy its own list and map, so adding or removing entries on the copy
      // leaves the original's collections alone.
      card_ = other.card_.Clone();
      ifFood_ = other.ifFood_;
      updateChip_ = other.updateChip_;
      highCardMap_ = other.highCardMap_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OperatingecordHaveShowdown Clone() {
      return new OperatingecordHaveShowdown(this);
    }

    /// <summary>Field number for the "UserId" field.</summary>
    public const int UserIdFieldNumber = 1;
    private string userId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string UserId {
      get { return userId_; }
      set {
        userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "NikeName" field.</summary>
    public const int NikeNameFieldNumber = 2;
    private string nikeName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string NikeName {
      get { return nikeName_; }
      set {
        nikeName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Card" field.</summary>
    public const int CardFieldNumber = 3;
    /// <summary>
    /// Tag 26 is (field 3 &lt;&lt; 3) | wire type 2; each Card is written as a separately tagged,
    /// length-prefixed entry rather than as one packed block.
    /// </summary>
    private static readonly pb::FieldCodec<global::TexasHoldemPoker.Card> _repeated_card_codec
        = pb::FieldCodec.ForMessage(26, global::TexasHoldemPoker.Card.Parser);
    /// <summary>
    /// Readonly with a getter only: callers change the contents through Add, Remove or Clear but
    /// can never replace the list or set it to null.
    /// </summary>
    private readonly pbc::RepeatedField<global::TexasHoldemPoker.Card> card_ = new pbc::RepeatedField<global::TexasHoldemPoker.Card>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::TexasHoldemPoker.Card> Card {
      get { return card_; }
    }

    /// <summary>Field number for the "IfFood" field.</summary>
    public const int IfFoodFieldNumber = 4;
    /// <summary>
    /// With no initializer it starts at zero, which is also the value left off the wire.
    /// </summary>
    private int ifFood_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int IfFood {
      get { return ifFood_; }
      set {
        ifFood_ = value;
      }
    }

    /// <summary>Field number for the "UpdateChip" field.</summary>
    public const int UpdateChipFieldNumber = 5;
    private int updateChip_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int UpdateChip {
      get { return updateChip_; }
      set {
        updateChip_ = value;
      }
    }

    /// <summary>Field number for the "HighCardMap" field.</summary>
    public const int HighCardMapFieldNumber = 6;
    /// <summary>
    /// Each map entry is encoded as a small nested message with the key under tag 10 and the value
    /// under tag 18. The whole entry goes under outer tag 50, which is (field 6 &lt;&lt; 3) | wire
    /// type 2.
    /// </summary>
    private static readonly pbc::MapField<string, global::TexasHoldemPoker.HighCardList>.Codec _map_highCardMap_codec
        = new pbc::MapField<string, global::TexasHoldemPoker.HighCardList>.Codec(pb::FieldCodec.ForString(10, ""), pb::FieldCodec.ForMessage(18, global::TexasHoldemPoker.HighCardList.Parser), 50);
    /// <summary>
    /// Like card_, the map is never null and is changed only through its own methods.
    /// </summary>
    private readonly pbc::MapField<string, global::TexasHoldemPoker.HighCardList> highCardMap_ = new pbc::MapField<string, global::TexasHoldemPoker.HighCardList>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::MapField<string, global::TexasHoldemPoker.HighCardList> HighCardMap {
      get { return highCardMap_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as OperatingecordHaveShowdown);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(OperatingecordHaveShowdown other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (UserId != other.UserId) return false;
      if (NikeName != other.NikeName) return false;
      // RepeatedField equality compares element by element in order, so the same cards in a
      // different order make the messages unequal.
      if(!card_.Equals(other.card_)) return false;
      if (IfFood != other.IfFood) return false;
      if (UpdateChip != other.UpdateChip) return false;
      // MapField equality compares key and value pairs regardless of insertion order.
      if (!HighCardMap.Equals(other.HighCardMap)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      if (UserId.Length != 0) hash ^= UserId.GetHashCode();
      if (NikeName.Length != 0) hash ^= NikeName.GetHashCode();
      // The collections are hashed without a default check; an empty list or map still adds its
      // own fixed hash, which keeps equal messages hashing alike.
      hash ^= card_.GetHashCode();
      if (IfFood != 0) hash ^= IfFood.GetHashCode();
      if (UpdateChip != 0) hash ^= UpdateChip.GetHashCode();
      hash ^= HighCardMap.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (UserId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(UserId);
      }
      if (NikeName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(NikeName);
      }
      // Writes one tag-26 record per card and nothing for an empty list; the call sits between
      // fields 2 and 4 so output stays in field-number order.
      card_.WriteTo(ref output, _repeated_card_codec);
      if (IfFood != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(IfFood);
      }
      if (UpdateChip != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(UpdateChip);
      }
      // Writes one tag-50 entry per key; an empty map contributes no bytes.
      highCardMap_.WriteTo(ref output, _map_highCardMap_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (UserId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
      }
      if (NikeName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(NikeName);
      }
      // The list's size sums one tag byte, the length prefix and the encoded body for each card,
      // using the same codec that writes them, so the two cannot drift apart.
      size += card_.CalculateSize(_repeated_card_codec);
      if (IfFood != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(IfFood);
      }
      if (UpdateChip != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(UpdateChip);
      }
      // Uses the same map codec as WriteTo so the reported size matches the written entries byte
      // for byte.
      size += highCardMap_.CalculateSize(_map_highCardMap_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(OperatingecordHaveShowdown other) {
      if (other == null) {
        return;
      }
      if (other.UserId.Length != 0) {
        UserId = other.UserId;
      }
      if (other.NikeName.Length != 0) {
        NikeName = other.NikeName;
      }
      // Repeated fields append instead of replacing: merging a message with 2 cards into one with
      // 2 cards leaves 4.
      card_.Add(other.card_);
      if (other.IfFood != 0) {
        IfFood = other.IfFood;
      }
      if (other.UpdateChip != 0) {
        UpdateChip = other.UpdateChip;
      }
      // For keys present in both maps, the other message's value replaces this one's; keys found
      // only in the other map are added.
      highCardMap_.MergeFrom(other.highCardMap_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            UserId = input.ReadString();
            break;
          }
          case 18: {
            NikeName = input.ReadString();
            break;
          }
          case 26: {
            // Each tag-26 record parses into one new Card appended at the end, so cards keep their
            // wire order across repeated occurrences.
            card_.AddEntriesFrom(ref input, _repeated_card_codec);
            break;
          }
          case 32: {
            IfFood = input.ReadInt32();
            break;
          }
          case 40: {
            UpdateChip = input.ReadInt32();
            break;
          }
          case 50: {
            // Each tag-50 record adds one key; if a key repeats in the input, the later entry
            // overwrites the earlier one.
            highCardMap_.AddEntriesFrom(ref input, _map_highCardMap_codec);
            break;
          }
        }
      }
    }
}

}

#endregion
