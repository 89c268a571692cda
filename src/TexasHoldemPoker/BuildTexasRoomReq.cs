/*
 * Holds the options of a request to create a Texas hold'em room (blinds, player limits, timings,
 * buy-in, room name and several text settings) and converts them to and from the Protocol Buffers
 * binary format. Values go in through the property setters, which reject null strings. They leave
 * through InternalWriteTo, whose exact byte count CalculateSize predicts. Parsing runs the other
 * way, through Parser or MergeFrom into InternalMergeFrom, which routes each wire tag back to its
 * property. Zero and the empty string are the defaults: they are never written, never copied by
 * the message merge and never mixed into the hash, so an unset field cannot be told apart from one
 * set to 0 or "". Tags the parser does not recognise are kept in _unknownFields and written back
 * out after the known fields.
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
/// 创建德州扑克房间请求
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
public sealed partial class BuildTexasRoomReq : pb::IMessage<BuildTexasRoomReq>
    , pb::IBufferMessage
{
    /// <summary>
    /// The factory builds a fresh instance with every field at its default for each parse, and the
    /// parse then fills it through MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<BuildTexasRoomReq> _parser = new pb::MessageParser<BuildTexasRoomReq>(() => new BuildTexasRoomReq());
    /// <summary>
    /// Collects tags that match no case in InternalMergeFrom. It stays null until the first such
    /// tag arrives, so every user either checks it for null or passes it to an UnknownFieldSet
    /// helper that accepts null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Entry point for decoding, for example BuildTexasRoomReq.Parser.ParseFrom(bytes). It returns
    /// the one shared instance held in _parser.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<BuildTexasRoomReq> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
        // Takes the schema for this message from position 15 of the message list in the
        // TexasHoldemPokerReflection file descriptor. Reflection-based code, such as the JSON
        // formatting in ToString, reads field names and numbers from it.
        get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[15]; }
    }

    /// <summary>
    /// Lets code that only holds an IMessage reach the same static descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BuildTexasRoomReq() {
    }

    /// <summary>
    /// Backs Clone. Every field is either an int or an immutable string, so plain assignment
    /// already gives an independent copy. The unknown-field set is the only mutable object, and it
    /// is cloned so that later merges into the copy cannot change the original.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BuildTexasRoomReq(BuildTexasRoomReq other) : this() {
        minBlind_ = other.minBlind_;
        bigBlind_ = other.bigBlind_;
        administerId_ = other.administerId_;
        miniNumberPlayersStart_ = other.miniNumberPlayersStart_;
        maxPlayersNumber_ = other.maxPlayersNumber_;
        blindness_ = other.blindness_;
        blindnessNumber_ = other.blindnessNumber_;
        blindnessTime_ = other.blindnessTime_;
        initialInput_ = other.initialInput_;
        rePurchase_ = other.rePurchase_;
        publicRoom_ = other.publicRoom_;
        password_ = other.password_;
        witnessBattle_ = other.witnessBattle_;
        actionTime_ = other.actionTime_;
        propAddActionTime_ = other.propAddActionTime_;
        roomName_ = other.roomName_;
        roomDeclaration_ = other.roomDeclaration_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns a deep copy, so setting properties on the result leaves this instance unchanged.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BuildTexasRoomReq Clone() {
        return new BuildTexasRoomReq(this);
    }

    /// <summary>Field number for the "minBlind" field.</summary>
    public const int MinBlindFieldNumber = 1;
    /// <summary>
    /// The default of 0 also means "not set": a MinBlind of 0 is left out of the encoded bytes, the
    /// hash and MergeFrom. The same holds for every int field below.
    /// </summary>
    private int minBlind_;
    /// <summary>
    ///小盲注
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int MinBlind {
        get { return minBlind_; }
        set {
            minBlind_ = value;
        }
    }

    /// <summary>Field number for the "bigBlind" field.</summary>
    public const int BigBlindFieldNumber = 2;
    /// <summary>
    /// The setter accepts any int. Nothing in this class ties it to MinBlind, for example by
    /// requiring it to be larger.
    /// </summary>
    private int bigBlind_;
    /// <summary>
    ///大盲注
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int BigBlind {
        get { return bigBlind_; }
        set {
            bigBlind_ = value;
        }
    }

    /// <summary>Field number for the "administerId" field.</summary>
    public const int AdministerIdFieldNumber = 3;
    /// <summary>
    /// Starts as "" rather than null, and the setter refuses null. Because of that, the Length
    /// checks in GetHashCode, InternalWriteTo, CalculateSize and MergeFrom never meet a null
    /// string. Every string field below follows the same rule.
    /// </summary>
    private string administerId_ = "";
    /// <summary>
    ///管理员id
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string AdministerId {
        get { return administerId_; }
        set {
            // CheckNotNull throws ArgumentNullException for null, so the failure happens at
            // assignment rather than later during encoding. To clear the field, assign "".
            administerId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "miniNumberPlayersStart" field.</summary>
    public const int MiniNumberPlayersStartFieldNumber = 4;
    /// <summary>
    /// Any int is accepted, including 0 and negatives. Nothing here checks this value against
    /// MaxPlayersNumber.
    /// </summary>
    private int miniNumberPlayersStart_;
    /// <summary>
    ///最少开局人数
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int MiniNumberPlayersStart {
        get { return miniNumberPlayersStart_; }
        set {
            miniNumberPlayersStart_ = value;
        }
    }

    /// <summary>Field number for the "maxPlayersNumber" field.</summary>
    public const int MaxPlayersNumberFieldNumber = 5;
    private int maxPlayersNumber_;
    /// <summary>
    ///最多玩家人数
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int MaxPlayersNumber {
        get { return maxPlayersNumber_; }
        set {
            maxPlayersNumber_ = value;
        }
    }

    /// <summary>Field number for the "blindness" field.</summary>
    public const int BlindnessFieldNumber = 6;
    /// <summary>
    /// Stored as free text even though the other blind values are ints. This class accepts any
    /// string and does not parse it.
    /// </summary>
    private string blindness_ = "";
    /// <summary>
    ///盲注参数
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string Blindness {
        get { return blindness_; }
        set {
            blindness_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "blindnessNumber" field.</summary>
    public const int BlindnessNumberFieldNumber = 7;
    private int blindnessNumber_;
    /// <summary>
    ///盲注次数
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int BlindnessNumber {
        get { return blindnessNumber_; }
        set {
            blindnessNumber_ = value;
        }
    }

    /// <summary>Field number for the "blindnessTime" field.</summary>
    public const int BlindnessTimeFieldNumber = 8;
    private int blindnessTime_;
    /// <summary>
    ///盲注时间
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int BlindnessTime {
        get { return blindnessTime_; }
        set {
            blindnessTime_ = value;
        }
    }

    /// <summary>Field number for the "initialInput" field.</summary>
    public const int InitialInputFieldNumber = 9;
    private int initialInput_;
    /// <summary>
    ///初始投入
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int InitialInput {
        get { return initialInput_; }
        set {
            initialInput_ = value;
        }
    }

    /// <summary>Field number for the "rePurchase" field.</summary>
    public const int RePurchaseFieldNumber = 10;
    private string rePurchase_ = "";
    /// <summary>
    ///是否允许重购
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string RePurchase {
        get { return rePurchase_; }
        set {
            rePurchase_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "publicRoom" field.</summary>
    public const int PublicRoomFieldNumber = 11;
    /// <summary>
    /// Field 11 has no description of its own. Like the other strings, it is skipped when encoding
    /// while it is empty.
    /// </summary>
    private string publicRoom_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string PublicRoom {
        get { return publicRoom_; }
        set {
            publicRoom_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "password" field.</summary>
    public const int PasswordFieldNumber = 12;
    private string password_ = "";
    /// <summary>
    ///房间密码
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string Password {
        get { return password_; }
        set {
            password_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "witnessBattle" field.</summary>
    public const int WitnessBattleFieldNumber = 13;
    private string witnessBattle_ = "";
    /// <summary>
    ///观战功能
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string WitnessBattle {
        get { return witnessBattle_; }
        set {
            witnessBattle_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "actionTime" field.</summary>
    public const int ActionTimeFieldNumber = 14;
    private int actionTime_;
    /// <summary>
    ///行动时钟
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int ActionTime {
        get { return actionTime_; }
        set {
            actionTime_ = value;
        }
    }

    /// <summary>Field number for the "propAddActionTime" field.</summary>
    public const int PropAddActionTimeFieldNumber = 15;
    private string propAddActionTime_ = "";
    /// <summary>
    ///是否允许道具增加思考时间
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string PropAddActionTime {
        get { return propAddActionTime_; }
        set {
            propAddActionTime_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "roomName" field.</summary>
    public const int RoomNameFieldNumber = 16;
    /// <summary>
    /// Field 16 is the first field whose number is above 15, so its tag needs two bytes on the
    /// wire. InternalWriteTo and CalculateSize both account for this.
    /// </summary>
    private string roomName_ = "";
    /// <summary>
    ///房间名
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string RoomName {
        get { return roomName_; }
        set {
            roomName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    /// <summary>Field number for the "roomDeclaration" field.</summary>
    public const int RoomDeclarationFieldNumber = 17;
    private string roomDeclaration_ = "";
    /// <summary>
    ///房间简介
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "protoc can't track the use of suppressions in the getter")]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public string RoomDeclaration {
        get { return roomDeclaration_; }
        set {
            roomDeclaration_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
        // The "as" cast turns null, or any object of another type, into null, which the typed
        // overload then reports as not equal.
        return Equals(other as BuildTexasRoomReq);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(BuildTexasRoomReq other) {
        // A null argument is never equal, even though this instance may hold nothing but defaults.
        if (ReferenceEquals(other, null)) {
            return false;
        }
        // The same reference is equal without comparing any fields.
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Fields are compared in field-number order, and the method returns false at the first
        // difference. The string comparisons below use the string operator, which compares
        // characters ordinally, so "Room" and "room" differ.
        if (MinBlind != other.MinBlind) return false;
        if (BigBlind != other.BigBlind) return false;
        if (AdministerId != other.AdministerId) return false;
        if (MiniNumberPlayersStart != other.MiniNumberPlayersStart) return false;
        if (MaxPlayersNumber != other.MaxPlayersNumber) return false;
        if (Blindness != other.Blindness) return false;
        if (BlindnessNumber != other.BlindnessNumber) return false;
        if (BlindnessTime != other.BlindnessTime) return false;
        if (InitialInput != other.InitialInput) return false;
        if (RePurchase != other.RePurchase) return false;
        if (PublicRoom != other.PublicRoom) return false;
        if (Password != other.Password) return false;
        if (WitnessBattle != other.WitnessBattle) return false;
        if (ActionTime != other.ActionTime) return false;
        if (PropAddActionTime != other.PropAddActionTime) return false;
        if (RoomName != other.RoomName) return false;
        if (RoomDeclaration != other.RoomDeclaration) return false;
        // Unrecognised tags take part in equality. Two messages with identical known fields but
        // different unknown fields are unequal, while two null sets compare equal.
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
        // Starts at 1 and XORs in the hash of each non-default field. An Int32's hash is its own
        // value, so equal values in two fields cancel out. For example, MinBlind = 10 and BigBlind
        // = 10 give 1 ^ 10 ^ 10 = 1, the same hash as an empty message, and Equals is what tells
        // the two apart.
        int hash = 1;
        if (MinBlind != 0) hash ^= MinBlind.GetHashCode();
        if (BigBlind != 0) hash ^= BigBlind.GetHashCode();
        // String hashes on modern .NET are seeded per process, so this hash can change between
        // runs and is only meaningful within one process.
        if (AdministerId.Length != 0) hash ^= AdministerId.GetHashCode();
        if (MiniNumberPlayersStart != 0) hash ^= MiniNumberPlayersStart.GetHashCode();
        if (MaxPlayersNumber != 0) hash ^= MaxPlayersNumber.GetHashCode();
        if (Blindness.Length != 0) hash ^= Blindness.GetHashCode();
        if (BlindnessNumber != 0) hash ^= BlindnessNumber.GetHashCode();
        if (BlindnessTime != 0) hash ^= BlindnessTime.GetHashCode();
        if (InitialInput != 0) hash ^= InitialInput.GetHashCode();
        if (RePurchase.Length != 0) hash ^= RePurchase.GetHashCode();
        if (PublicRoom.Length != 0) hash ^= PublicRoom.GetHashCode();
        if (Password.Length != 0) hash ^= Password.GetHashCode();
        if (WitnessBattle.Length != 0) hash ^= WitnessBattle.GetHashCode();
        if (ActionTime != 0) hash ^= ActionTime.GetHashCode();
        if (PropAddActionTime.Length != 0) hash ^= PropAddActionTime.GetHashCode();
        if (RoomName.Length != 0) hash ^= RoomName.GetHashCode();
        if (RoomDeclaration.Length != 0) hash ^= RoomDeclaration.GetHashCode();
        // A null unknown-field set contributes nothing, which matches two messages with no unknown
        // fields comparing equal.
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
        // Renders the message as JSON text using field names from Descriptor, which is meant for
        // logs and debugging. Password is included whenever it is set.
        return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage hands the stream's buffer to InternalWriteTo through IBufferMessage, so
      // that method does the actual encoding. No overall length prefix is written, so a caller
      // putting several messages on one stream must delimit them itself.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each non-default field is written as a tag followed by its value, in field-number order.
      // The tag is the field number × 8 plus the wire type, so MinBlind (field 1, varint type 0)
      // uses 1 × 8 + 0 = 8, and BigBlind (field 2) uses 16.
      if (MinBlind != 0) {
        output.WriteRawTag(8);
        // Values are written as varints: 50 takes one byte and 300 takes two. A negative value is
        // sign-extended to ten bytes, so MinBlind = -1 costs eleven bytes including the tag.
        output.WriteInt32(MinBlind);
      }
      if (BigBlind != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(BigBlind);
      }
      if (AdministerId.Length != 0) {
        // Field 3 is a string (length-delimited, wire type 2), so its tag is 3 × 8 + 2 = 26.
        // WriteString writes the UTF-8 byte count followed by the bytes.
        output.WriteRawTag(26);
        output.WriteString(AdministerId);
      }
      if (MiniNumberPlayersStart != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(MiniNumberPlayersStart);
      }
      if (MaxPlayersNumber != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(MaxPlayersNumber);
      }
      if (Blindness.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(Blindness);
      }
      if (BlindnessNumber != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(BlindnessNumber);
      }
      if (BlindnessTime != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(BlindnessTime);
      }
      if (InitialInput != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(InitialInput);
      }
      if (RePurchase.Length != 0) {
        output.WriteRawTag(82);
        output.WriteString(RePurchase);
      }
      if (PublicRoom.Length != 0) {
        output.WriteRawTag(90);
        output.WriteString(PublicRoom);
      }
      if (Password.Length != 0) {
        output.WriteRawTag(98);
        output.WriteString(Password);
      }
      if (WitnessBattle.Length != 0) {
        output.WriteRawTag(106);
        output.WriteString(WitnessBattle);
      }
      if (ActionTime != 0) {
        output.WriteRawTag(112);
        output.WriteInt32(ActionTime);
      }
      if (PropAddActionTime.Length != 0) {
        output.WriteRawTag(122);
        output.WriteString(PropAddActionTime);
      }
      if (RoomName.Length != 0) {
        // Field 16 as a string gives a tag of 16 × 8 + 2 = 130, which is above 127, so the varint
        // needs two bytes. The low seven bits, 2, plus the continuation bit make 130, and then 130
        // >> 7 = 1 is written as the second byte.
        output.WriteRawTag(130, 1);
        output.WriteString(RoomName);
      }
      if (RoomDeclaration.Length != 0) {
        // Field 17 gives 17 × 8 + 2 = 138, which encodes the same way as (138, 1).
        output.WriteRawTag(138, 1);
        output.WriteString(RoomDeclaration);
      }
      // Unrecognised fields are appended after all the known ones. A parsed message that is
      // written again therefore keeps them, though not necessarily in their original position.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
        // Must add up exactly the bytes that InternalWriteTo writes, so every branch uses the same
        // condition as the matching write. For example, MinBlind = 50 adds 1 + 1 = 2, MinBlind =
        // 300 adds 1 + 2 = 3, and MinBlind = -1 adds 1 + 10 = 11.
        int size = 0;
        if (MinBlind != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MinBlind);
        }
        if (BigBlind != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(BigBlind);
        }
        if (AdministerId.Length != 0) {
            // The string size counts the length prefix plus the UTF-8 bytes, so "abc" gives 1 + 3
            // = 4, plus 1 for the tag makes 5. Non-ASCII characters take several bytes each, so
            // String.Length alone does not give the size.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(AdministerId);
        }
        if (MiniNumberPlayersStart != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MiniNumberPlayersStart);
        }
        if (MaxPlayersNumber != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxPlayersNumber);
        }
        if (Blindness.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Blindness);
        }
        if (BlindnessNumber != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(BlindnessNumber);
        }
        if (BlindnessTime != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(BlindnessTime);
        }
        if (InitialInput != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(InitialInput);
        }
        if (RePurchase.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(RePurchase);
        }
        if (PublicRoom.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(PublicRoom);
        }
        if (Password.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Password);
        }
        if (WitnessBattle.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(WitnessBattle);
        }
        if (ActionTime != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(ActionTime);
        }
        if (PropAddActionTime.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(PropAddActionTime);
        }
        if (RoomName.Length != 0) {
            // The extra byte comes from the two-byte tag (130, 1) of field 16. RoomDeclaration,
            // field 17, needs the same extra byte below.
            size += 2 + pb::CodedOutputStream.ComputeStringSize(RoomName);
        }
        if (RoomDeclaration.Length != 0) {
            size += 2 + pb::CodedOutputStream.ComputeStringSize(RoomDeclaration);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(BuildTexasRoomReq other) {
        // Merging from null does nothing instead of throwing.
        if (other == null) {
            return;
        }
        // Only non-default values overwrite. If this MinBlind is 5, merging from a message with
        // MinBlind 0 keeps 5, while merging from one with 10 sets 10. A merge therefore can never
        // reset a field to 0 or ""; assign the property directly to do that.
        if (other.MinBlind != 0) {
            MinBlind = other.MinBlind;
        }
        if (other.BigBlind != 0) {
            BigBlind = other.BigBlind;
        }
        if (other.AdministerId.Length != 0) {
            AdministerId = other.AdministerId;
        }
        if (other.MiniNumberPlayersStart != 0) {
            MiniNumberPlayersStart = other.MiniNumberPlayersStart;
        }
        if (other.MaxPlayersNumber != 0) {
            MaxPlayersNumber = other.MaxPlayersNumber;
        }
        if (other.Blindness.Length != 0) {
            Blindness = other.Blindness;
        }
        if (other.BlindnessNumber != 0) {
            BlindnessNumber = other.BlindnessNumber;
        }
        if (other.BlindnessTime != 0) {
            BlindnessTime = other.BlindnessTime;
        }
        if (other.InitialInput != 0) {
            InitialInput = other.InitialInput;
        }
        if (other.RePurchase.Length != 0) {
            RePurchase = other.RePurchase;
        }
        if (other.PublicRoom.Length != 0) {
            PublicRoom = other.PublicRoom;
        }
        if (other.Password.Length != 0) {
            Password = other.Password;
        }
        if (other.WitnessBattle.Length != 0) {
            WitnessBattle = other.WitnessBattle;
        }
        if (other.ActionTime != 0) {
            ActionTime = other.ActionTime;
        }
        if (other.PropAddActionTime.Length != 0) {
            PropAddActionTime = other.PropAddActionTime;
        }
        if (other.RoomName.Length != 0) {
            RoomName = other.RoomName;
        }
        if (other.RoomDeclaration.Length != 0) {
            RoomDeclaration = other.RoomDeclaration;
        }
        // Unknown fields from both sides are combined rather than replaced, and the result stays
        // null only when both sides are null.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage feeds the stream into InternalMergeFrom. Only the fields present in the
      // input are assigned, so reading into an instance that already holds values merges with them
      // rather than starting over.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. Each pass reads one field.
      // If the same field appears more than once, the last value wins, because each case simply
      // assigns.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Any tag not listed below is stored whole in _unknownFields instead of touching a
          // property. This covers unknown field numbers, and also a known number sent with a
          // different wire type, such as field 1 as length-delimited (tag 10).
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // The case labels are the same tag values that InternalWriteTo writes, so 8 here means
          // field 1 encoded as a varint.
          case 8: {
            MinBlind = input.ReadInt32();
            break;
          }
          case 16: {
            BigBlind = input.ReadInt32();
            break;
          }
          case 26: {
            // The string is decoded from UTF-8 and assigned through the setter, so the setter's
            // null check and the "" invariant still hold.
            AdministerId = input.ReadString();
            break;
          }
          case 32: {
            MiniNumberPlayersStart = input.ReadInt32();
            break;
          }
          case 40: {
            MaxPlayersNumber = input.ReadInt32();
            break;
          }
          case 50: {
            Blindness = input.ReadString();
            break;
          }
          case 56: {
            BlindnessNumber = input.ReadInt32();
            break;
          }
          case 64: {
            BlindnessTime = input.ReadInt32();
            break;
          }
          case 72: {
            InitialInput = input.ReadInt32();
            break;
          }
          case 82: {
            RePurchase = input.ReadString();
            break;
          }
          case 90: {
            PublicRoom = input.ReadString();
            break;
          }
          case 98: {
            Password = input.ReadString();
            break;
          }
          case 106: {
            WitnessBattle = input.ReadString();
            break;
          }
          case 112: {
            ActionTime = input.ReadInt32();
            break;
          }
          case 122: {
            PropAddActionTime = input.ReadString();
            break;
          }
          // This is the value of the two-byte tag (130, 1) once decoded: 2 + 1 × 128 = 130, which
          // equals 16 × 8 + 2 for field 16.
          case 130: {
            RoomName = input.ReadString();
            break;
          }
          // 138 = 17 × 8 + 2, the string tag of field 17, which arrives on the wire as the bytes
          // (138, 1).
          case 138: {
            RoomDeclaration = input.ReadString();
            break;
          }
        }
      }
    }
}
#endregion

}
#endregion Designer generated code
