/*
 * Holds one protocol-buffer message type, SendMessage, with seven string fields numbered 1 to 7
 * and fifty-one nested message fields numbered 8 to 18 and 20 to 59, any number of which may be
 * set at once. Writing runs through WriteTo, which hands off to InternalWriteTo, and CalculateSize
 * must predict exactly the bytes that method writes. Parsing runs through Parser or
 * MergeFrom(CodedInputStream), which reach the tag switch in InternalMergeFrom. Tags that switch
 * does not know, including any for field 19, are kept in _unknownFields and written back after the
 * known fields. The copy constructor, Equals, GetHashCode, both MergeFrom methods and the writer
 * all walk the same field list, so a field added in one of them must be added in each.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace TexasHoldemPoker {
/// <summary>
/// Sealed message type. IMessage&lt;SendMessage&gt; supplies the typed merge, equality, clone and
/// descriptor contract. IBufferMessage lets the runtime call InternalWriteTo and InternalMergeFrom
/// directly on WriteContext and ParseContext values.
/// </summary>
public sealed class SendMessage : pb::IMessage<SendMessage>
    , pb::IBufferMessage
{
  /// <summary>
  /// One parser instance is shared by every caller. Its factory lambda creates a fresh, empty
  /// SendMessage for each parse, so parsed results never share state with one another or with the
  /// parser.
  /// </summary>
  private static readonly pb::MessageParser<SendMessage> _parser = new pb::MessageParser<SendMessage>(() => new SendMessage());
  /// <summary>
  /// Holds fields read from the wire whose tags the switch in InternalMergeFrom does not handle. It
  /// stays null until the first such tag arrives or a merge brings some in, which is why every
  /// reader of it checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// Entry point for parsing from bytes or streams. Its ParseFrom overloads build a new instance
  /// through the factory above and fill it by merging, so incoming data lands in InternalMergeFrom.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<SendMessage> Parser { get { return _parser; } }

  /// <summary>
  /// Schema description used by reflection, JSON formatting and ToString. It is looked up on each
  /// access rather than cached in this class.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Takes the first entry of the message-type list in the file descriptor from
    // TexasHoldemPokerReflection, so the order of messages in that descriptor decides which schema
    // this type reports.
    get { return global::TexasHoldemPoker.TexasHoldemPokerReflection.Descriptor.MessageTypes[0]; }
  }

  /// <summary>
  /// Explicit IMessage implementation that returns the same static descriptor, so code holding the
  /// message only through the interface sees identical schema data.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>
  /// Leaves every string at its empty-string initialiser and every nested message null. That empty
  /// state is what the parser factory and the copy constructor start from.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public SendMessage() {
  }

  /// <summary>
  /// Copies every field of other into a new instance. It reads other's fields directly and so
  /// throws NullReferenceException when other is null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public SendMessage(SendMessage other) : this() {
    // String fields are copied by reference, which keeps the copy independent because .NET strings
    // cannot be modified after creation.
    byteSize_ = other.byteSize_;
    handleNum_ = other.handleNum_;
    actionNum_ = other.actionNum_;
    handId_ = other.handId_;
    userId_ = other.userId_;
    roomId_ = other.roomId_;
    sessionId_ = other.sessionId_;
    // Each present nested message is copied through its own Clone call instead of by reference,
    // and each absent one stays null. The same pattern repeats for all fifty-one nested fields
    // down to matchTimeResp_.
    roomInfoResp_ = other.roomInfoResp_ != null ? other.roomInfoResp_.Clone() : null;
    joinGameReq_ = other.joinGameReq_ != null ? other.joinGameReq_.Clone() : null;
    joinGameResp_ = other.joinGameResp_ != null ? other.joinGameResp_.Clone() : null;
    gamblingPartyIDResp_ = other.gamblingPartyIDResp_ != null ? other.gamblingPartyIDResp_.Clone() : null;
    playerCarddisplayCompleted_ = other.playerCarddisplayCompleted_ != null ? other.playerCarddisplayCompleted_.Clone() : null;
    bottomPourReq_ = other.bottomPourReq_ != null ? other.bottomPourReq_.Clone() : null;
    bottomPourResp_ = other.bottomPourResp_ != null ? other.bottomPourResp_.Clone() : null;
    collectChipsRep_ = other.collectChipsRep_ != null ? other.collectChipsRep_.Clone() : null;
    publicCardReq_ = other.publicCardReq_ != null ? other.publicCardReq_.Clone() : null;
    publicCardResp_ = other.publicCardResp_ != null ? other.publicCardResp_.Clone() : null;
    publicCarddisplayCompleted_ = other.publicCarddisplayCompleted_ != null ? other.publicCarddisplayCompleted_.Clone() : null;
    haveShowdownResp_ = other.haveShowdownResp_ != null ? other.haveShowdownResp_.Clone() : null;
    exitUserReq_ = other.exitUserReq_ != null ? other.exitUserReq_.Clone() : null;
    exitUserResp_ = other.exitUserResp_ != null ? other.exitUserResp_.Clone() : null;
    currentGameOverReq_ = other.currentGameOverReq_ != null ? other.currentGameOverReq_.Clone() : null;
    currentGameOverResp_ = other.currentGameOverResp_ != null ? other.currentGameOverResp_.Clone() : null;
    playerInsufficientChipsResp_ = other.playerInsufficientChipsResp_ != null ? other.playerInsufficientChipsResp_.Clone() : null;
    respiratorySystemReq_ = other.respiratorySystemReq_ != null ? other.respiratorySystemReq_.Clone() : null;
    respiratorySystemResp_ = other.respiratorySystemResp_ != null ? other.respiratorySystemResp_.Clone() : null;
    addChipReq_ = other.addChipReq_ != null ? other.addChipReq_.Clone() : null;
    addChipResp_ = other.addChipResp_ != null ? other.addChipResp_.Clone() : null;
    betsUserReq_ = other.betsUserReq_ != null ? other.betsUserReq_.Clone() : null;
    setReq_ = other.setReq_ != null ? other.setReq_.Clone() : null;
    updateSetReq_ = other.updateSetReq_ != null ? other.updateSetReq_.Clone() : null;
    setResp_ = other.setResp_ != null ? other.setResp_.Clone() : null;
    operatingecordReq_ = other.operatingecordReq_ != null ? other.operatingecordReq_.Clone() : null;
    operatingecordResp_ = other.operatingecordResp_ != null ? other.operatingecordResp_.Clone() : null;
    playerGameActionResp_ = other.playerGameActionResp_ != null ? other.playerGameActionResp_.Clone() : null;
    nextStepReq_ = other.nextStepReq_ != null ? other.nextStepReq_.Clone() : null;
    nextBotPlayerResp_ = other.nextBotPlayerResp_ != null ? other.nextBotPlayerResp_.Clone() : null;
    errorResponse_ = other.errorResponse_ != null ? other.errorResponse_.Clone() : null;
    globalControlReq_ = other.globalControlReq_ != null ? other.globalControlReq_.Clone() : null;
    globalControlResp_ = other.globalControlResp_ != null ? other.globalControlResp_.Clone() : null;
    pleaseExitGameResp_ = other.pleaseExitGameResp_ != null ? other.pleaseExitGameResp_.Clone() : null;
    cancelEscrowReq_ = other.cancelEscrowReq_ != null ? other.cancelEscrowReq_.Clone() : null;
    entryFailedResp_ = other.entryFailedResp_ != null ? other.entryFailedResp_.Clone() : null;
    historicalRankingResp_ = other.historicalRankingResp_ != null ? other.historicalRankingResp_.Clone() : null;
    dediciencyChipsResp_ = other.dediciencyChipsResp_ != null ? other.dediciencyChipsResp_.Clone() : null;
    serviceResponse_ = other.serviceResponse_ != null ? other.serviceResponse_.Clone() : null;
    abNormalTerminationGameOverResp_ = other.abNormalTerminationGameOverResp_ != null ? other.abNormalTerminationGameOverResp_.Clone() : null;
    chooseSeatRep_ = other.chooseSeatRep_ != null ? other.chooseSeatRep_.Clone() : null;
    matchSettlementResp_ = other.matchSettlementResp_ != null ? other.matchSettlementResp_.Clone() : null;
    buildTexasRoomReq_ = other.buildTexasRoomReq_ != null ? other.buildTexasRoomReq_.Clone() : null;
    blindQueryRoomrReq_ = other.blindQueryRoomrReq_ != null ? other.blindQueryRoomrReq_.Clone() : null;
    roomNameQueryRoomrReq_ = other.roomNameQueryRoomrReq_ != null ? other.roomNameQueryRoomrReq_.Clone() : null;
    administerQueryRoomrReq_ = other.administerQueryRoomrReq_ != null ? other.administerQueryRoomrReq_.Clone() : null;
    queryTexasRoomResp_ = other.queryTexasRoomResp_ != null ? other.queryTexasRoomResp_.Clone() : null;
    selectRoomReq_ = other.selectRoomReq_ != null ? other.selectRoomReq_.Clone() : null;
    selectRoomResp_ = other.selectRoomResp_ != null ? other.selectRoomResp_.Clone() : null;
    mapTexasRoomResp_ = other.mapTexasRoomResp_ != null ? other.mapTexasRoomResp_.Clone() : null;
    matchTimeResp_ = other.matchTimeResp_ != null ? other.matchTimeResp_.Clone() : null;
    // Unknown fields are copied as well, so a cloned message writes out the tags it could not
    // interpret just as the source would.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  /// <summary>
  /// Returns a new instance built by the copy constructor from this one, so every copying rule
  /// listed there applies, including cloning of each present nested message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public SendMessage Clone() {
    return new SendMessage(this);
  }

  /// <summary>Field number for the "ByteSize" field.</summary>
  public const int ByteSizeFieldNumber = 1;
  /// <summary>
  /// Field 1, a string, written with tag 10 (1 × 8 + 2, the length-delimited wire type), then a
  /// varint length and the UTF-8 bytes. The empty string is the default and is never written, so
  /// after a round trip an empty value and one that was never set look the same.
  /// </summary>
  private string byteSize_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string ByteSize {
    get { return byteSize_; }
    set {
      // CheckNotNull throws ArgumentNullException for null. This keeps every string field
      // non-null, which Equals, GetHashCode, CalculateSize and the writer depend on when they read
      // Length without a null check.
      byteSize_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "HandleNum" field.</summary>
  public const int HandleNumFieldNumber = 2;
  /// <summary>
  /// Field 2, tag 18 (2 × 8 + 2). It follows the same rules as ByteSize: empty by default, skipped
  /// by the writer when empty, and the setter rejects null.
  /// </summary>
  private string handleNum_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string HandleNum {
    get { return handleNum_; }
    set {
      handleNum_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "ActionNum" field.</summary>
  public const int ActionNumFieldNumber = 3;
  /// <summary>
  /// Field 3, tag 26 (3 × 8 + 2). When the same tag appears twice on the wire, the later string
  /// overwrites the earlier one, because the parser simply calls the setter again.
  /// </summary>
  private string actionNum_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string ActionNum {
    get { return actionNum_; }
    set {
      actionNum_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "HandId" field.</summary>
  public const int HandIdFieldNumber = 4;
  /// <summary>
  /// Field 4, tag 34 (4 × 8 + 2). As a plain string it has no separate presence flag: empty means
  /// not set, everywhere in this class.
  /// </summary>
  private string handId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string HandId {
    get { return handId_; }
    set {
      handId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "UserId" field.</summary>
  public const int UserIdFieldNumber = 5;
  /// <summary>
  /// Field 5, tag 42 (5 × 8 + 2). MergeFrom copies it from the other message only when that value
  /// is non-empty, so merging can never reset it to empty.
  /// </summary>
  private string userId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string UserId {
    get { return userId_; }
    set {
      userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "RoomId" field.</summary>
  public const int RoomIdFieldNumber = 6;
  /// <summary>
  /// Field 6, tag 50 (6 × 8 + 2). For a value such as "r1", the writer emits the tag byte, the
  /// length 2 and two UTF-8 bytes, 4 bytes in all, which matches CalculateSize's 1 + (1 + 2).
  /// </summary>
  private string roomId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string RoomId {
    get { return roomId_; }
    set {
      roomId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "SessionId" field.</summary>
  public const int SessionIdFieldNumber = 7;
  /// <summary>
  /// Field 7, tag 58 (7 × 8 + 2), the last string field. All seven string fields have numbers below
  /// 16, so each needs only a one-byte tag.
  /// </summary>
  private string sessionId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string SessionId {
    get { return sessionId_; }
    set {
      sessionId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "RoomInfoResp" field.</summary>
  public const int RoomInfoRespFieldNumber = 8;
  /// <summary>
  /// Field 8, tag 66 (8 × 8 + 2), the first nested-message field. Null means absent and is skipped
  /// by the writer, the size count, the hash and MergeFrom. An empty instance is different from
  /// null: it is written as tag 66 plus a zero length byte, compares unequal to null in Equals, and
  /// comes back as an empty instance after parsing.
  /// </summary>
  private global::TexasHoldemPoker.RoomInfoResp roomInfoResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.RoomInfoResp RoomInfoResp {
    get { return roomInfoResp_; }
    set {
      // Message setters accept null without a check. Assigning null clears the field. Assigning an
      // instance stores that reference, so later changes made to that instance show through this
      // message.
      roomInfoResp_ = value;
    }
  }

  /// <summary>Field number for the "JoinGameReq" field.</summary>
  public const int JoinGameReqFieldNumber = 9;
  /// <summary>
  /// Field 9, tag 74 (9 × 8 + 2). Nothing in this class stops it from being set together with any
  /// other nested field, so several nested messages can travel in one SendMessage.
  /// </summary>
  private global::TexasHoldemPoker.JoinGameReq joinGameReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.JoinGameReq JoinGameReq {
    get { return joinGameReq_; }
    set {
      joinGameReq_ = value;
    }
  }

  /// <summary>Field number for the "JoinGameResp" field.</summary>
  public const int JoinGameRespFieldNumber = 10;
  /// <summary>
  /// Field 10, tag 82 (10 × 8 + 2). If the tag appears more than once while parsing, the second
  /// payload is merged into the instance created for the first rather than replacing it.
  /// </summary>
  private global::TexasHoldemPoker.JoinGameResp joinGameResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.JoinGameResp JoinGameResp {
    get { return joinGameResp_; }
    set {
      joinGameResp_ = value;
    }
  }

  /// <summary>Field number for the "GamblingPartyIDResp" field.</summary>
  public const int GamblingPartyIDRespFieldNumber = 11;
  /// <summary>
  /// Field 11, tag 90 (11 × 8 + 2). Equals compares it through object.Equals, which treats two
  /// nulls as equal and otherwise defers to the nested type's own Equals.
  /// </summary>
  private global::TexasHoldemPoker.GamblingPartyIDResp gamblingPartyIDResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.GamblingPartyIDResp GamblingPartyIDResp {
    get { return gamblingPartyIDResp_; }
    set {
      gamblingPartyIDResp_ = value;
    }
  }

  /// <summary>Field number for the "PlayerCarddisplayCompleted" field.</summary>
  public const int PlayerCarddisplayCompletedFieldNumber = 12;
  /// <summary>
  /// Field 12, tag 98 (12 × 8 + 2). When this side has none, MergeFrom creates an empty
  /// PlayerCarddisplayCompleted here and then merges the other side's contents into it.
  /// </summary>
  private global::TexasHoldemPoker.PlayerCarddisplayCompleted playerCarddisplayCompleted_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PlayerCarddisplayCompleted PlayerCarddisplayCompleted {
    get { return playerCarddisplayCompleted_; }
    set {
      playerCarddisplayCompleted_ = value;
    }
  }

  /// <summary>Field number for the "BottomPourReq" field.</summary>
  public const int BottomPourReqFieldNumber = 13;
  /// <summary>
  /// Field 13, tag 106 (13 × 8 + 2). Its share of CalculateSize is 1 tag byte plus
  /// ComputeMessageSize, which covers both the length prefix and the nested bytes.
  /// </summary>
  private global::TexasHoldemPoker.BottomPourReq bottomPourReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.BottomPourReq BottomPourReq {
    get { return bottomPourReq_; }
    set {
      bottomPourReq_ = value;
    }
  }

  /// <summary>Field number for the "BottomPourResp" field.</summary>
  public const int BottomPourRespFieldNumber = 14;
  /// <summary>
  /// Field 14, tag 114 (14 × 8 + 2). The getter returns the stored reference, so a caller that
  /// modifies the returned object changes this message in place.
  /// </summary>
  private global::TexasHoldemPoker.BottomPourResp bottomPourResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.BottomPourResp BottomPourResp {
    get { return bottomPourResp_; }
    set {
      bottomPourResp_ = value;
    }
  }

  /// <summary>Field number for the "CollectChipsRep" field.</summary>
  public const int CollectChipsRepFieldNumber = 15;
  /// <summary>
  /// Field 15, tag 122 (15 × 8 + 2). It is the highest field number whose tag still fits in one
  /// byte, because 122 is below 128, the point where a varint needs a second byte.
  /// </summary>
  private global::TexasHoldemPoker.CollectChipsRep collectChipsRep_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.CollectChipsRep CollectChipsRep {
    get { return collectChipsRep_; }
    set {
      collectChipsRep_ = value;
    }
  }

  /// <summary>Field number for the "PublicCardReq" field.</summary>
  public const int PublicCardReqFieldNumber = 16;
  /// <summary>
  /// Field 16, tag 130 (16 × 8 + 2). 130 needs two varint bytes: 130 (low seven bits 2 with the
  /// continuation bit set), then 1 (130 &gt;&gt; 7). This is why the writer passes two bytes and
  /// CalculateSize adds 2 from this field on.
  /// </summary>
  private global::TexasHoldemPoker.PublicCardReq publicCardReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PublicCardReq PublicCardReq {
    get { return publicCardReq_; }
    set {
      publicCardReq_ = value;
    }
  }

  /// <summary>Field number for the "PublicCardResp" field.</summary>
  public const int PublicCardRespFieldNumber = 17;
  /// <summary>
  /// Field 17, tag 138 (17 × 8 + 2). 138 = 10 + 1 × 128, so the writer sends 138 (10 with the
  /// continuation bit) and then 1.
  /// </summary>
  private global::TexasHoldemPoker.PublicCardResp publicCardResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PublicCardResp PublicCardResp {
    get { return publicCardResp_; }
    set {
      publicCardResp_ = value;
    }
  }

  /// <summary>Field number for the "PublicCarddisplayCompleted" field.</summary>
  public const int PublicCarddisplayCompletedFieldNumber = 18;
  /// <summary>
  /// Field 18, tag 146 (18 × 8 + 2), written as 146 and 1. No field 19 follows, so a field-19 entry
  /// arriving from the wire is treated as unknown.
  /// </summary>
  private global::TexasHoldemPoker.PublicCarddisplayCompleted publicCarddisplayCompleted_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PublicCarddisplayCompleted PublicCarddisplayCompleted {
    get { return publicCarddisplayCompleted_; }
    set {
      publicCarddisplayCompleted_ = value;
    }
  }

  /// <summary>Field number for the "HaveShowdownResp" field.</summary>
  public const int HaveShowdownRespFieldNumber = 20;
  /// <summary>
  /// Field 20, tag 162 (20 × 8 + 2), written as bytes 162 and 1. The parser's ReadTag decodes those
  /// two bytes back to 162 (34 + 1 × 128), the value its case label matches.
  /// </summary>
  private global::TexasHoldemPoker.HaveShowdownResp haveShowdownResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.HaveShowdownResp HaveShowdownResp {
    get { return haveShowdownResp_; }
    set {
      haveShowdownResp_ = value;
    }
  }

  /// <summary>Field number for the "ExitUserReq" field.</summary>
  public const int ExitUserReqFieldNumber = 21;
  /// <summary>
  /// Field 21, tag 170 (21 × 8 + 2), written as 170 and 1. Like every nested field, it is written
  /// whenever the backing field is non-null, whatever the nested message contains.
  /// </summary>
  private global::TexasHoldemPoker.ExitUserReq exitUserReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.ExitUserReq ExitUserReq {
    get { return exitUserReq_; }
    set {
      exitUserReq_ = value;
    }
  }

  /// <summary>Field number for the "ExitUserResp" field.</summary>
  public const int ExitUserRespFieldNumber = 22;
  /// <summary>
  /// Field 22, tag 178 (22 × 8 + 2), written as 178 and 1 since 178 = 50 + 128. After null is
  /// assigned, it no longer contributes to size, hash or output.
  /// </summary>
  private global::TexasHoldemPoker.ExitUserResp exitUserResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.ExitUserResp ExitUserResp {
    get { return exitUserResp_; }
    set {
      exitUserResp_ = value;
    }
  }

  /// <summary>Field number for the "CurrentGameOverReq" field.</summary>
  public const int CurrentGameOverReqFieldNumber = 23;
  /// <summary>
  /// Field 23, tag 186 (23 × 8 + 2). 186 = 58 + 1 × 128, so the bytes written are 186 and 1.
  /// </summary>
  private global::TexasHoldemPoker.CurrentGameOverReq currentGameOverReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.CurrentGameOverReq CurrentGameOverReq {
    get { return currentGameOverReq_; }
    set {
      currentGameOverReq_ = value;
    }
  }

  /// <summary>Field number for the "CurrentGameOverResp" field.</summary>
  public const int CurrentGameOverRespFieldNumber = 24;
  /// <summary>
  /// Field 24, tag 194 (24 × 8 + 2), written as 194 and 1. Equals returns false at the first
  /// differing field, so field order only affects how soon a mismatch is found, not the result.
  /// </summary>
  private global::TexasHoldemPoker.CurrentGameOverResp currentGameOverResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.CurrentGameOverResp CurrentGameOverResp {
    get { return currentGameOverResp_; }
    set {
      currentGameOverResp_ = value;
    }
  }

  /// <summary>Field number for the "PlayerInsufficientChipsResp" field.</summary>
  public const int PlayerInsufficientChipsRespFieldNumber = 25;
  /// <summary>
  /// Field 25, tag 202 (25 × 8 + 2). 202 = 74 + 128, so the writer sends 202 and then 1.
  /// </summary>
  private global::TexasHoldemPoker.PlayerInsufficientChipsResp playerInsufficientChipsResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PlayerInsufficientChipsResp PlayerInsufficientChipsResp {
    get { return playerInsufficientChipsResp_; }
    set {
      playerInsufficientChipsResp_ = value;
    }
  }

  /// <summary>Field number for the "RespiratorySystemReq" field.</summary>
  public const int RespiratorySystemReqFieldNumber = 26;
  /// <summary>
  /// Field 26, tag 210 (26 × 8 + 2), written as 210 and 1 because 210 = 82 + 1 × 128.
  /// </summary>
  private global::TexasHoldemPoker.RespiratorySystemReq respiratorySystemReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.RespiratorySystemReq RespiratorySystemReq {
    get { return respiratorySystemReq_; }
    set {
      respiratorySystemReq_ = value;
    }
  }

  /// <summary>Field number for the "RespiratorySystemResp" field.</summary>
  public const int RespiratorySystemRespFieldNumber = 27;
  /// <summary>
  /// Field 27, tag 218 (27 × 8 + 2). 218 = 90 + 128, giving the bytes 218 and 1.
  /// </summary>
  private global::TexasHoldemPoker.RespiratorySystemResp respiratorySystemResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.RespiratorySystemResp RespiratorySystemResp {
    get { return respiratorySystemResp_; }
    set {
      respiratorySystemResp_ = value;
    }
  }

  /// <summary>Field number for the "AddChipReq" field.</summary>
  public const int AddChipReqFieldNumber = 28;
  /// <summary>
  /// Field 28, tag 226 (28 × 8 + 2), written as 226 and 1 since 226 = 98 + 128.
  /// </summary>
  private global::TexasHoldemPoker.AddChipReq addChipReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.AddChipReq AddChipReq {
    get { return addChipReq_; }
    set {
      addChipReq_ = value;
    }
  }

  /// <summary>Field number for the "AddChipResp" field.</summary>
  public const int AddChipRespFieldNumber = 29;
  /// <summary>
  /// Field 29, tag 234 (29 × 8 + 2). 234 = 106 + 1 × 128, so the bytes are 234 and 1.
  /// </summary>
  private global::TexasHoldemPoker.AddChipResp addChipResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.AddChipResp AddChipResp {
    get { return addChipResp_; }
    set {
      addChipResp_ = value;
    }
  }

  /// <summary>Field number for the "BetsUserReq" field.</summary>
  public const int BetsUserReqFieldNumber = 30;
  /// <summary>
  /// Field 30, tag 242 (30 × 8 + 2), written as 242 and 1 because 242 = 114 + 128.
  /// </summary>
  private global::TexasHoldemPoker.BetsUserReq betsUserReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.BetsUserReq BetsUserReq {
    get { return betsUserReq_; }
    set {
      betsUserReq_ = value;
    }
  }

  /// <summary>Field number for the "SetReq" field.</summary>
  public const int SetReqFieldNumber = 31;
  /// <summary>
  /// Field 31, tag 250 (31 × 8 + 2), written as 250 and 1. It is the last tag whose second varint
  /// byte is 1, since 250 + 8 passes 255.
  /// </summary>
  private global::TexasHoldemPoker.SetReq setReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.SetReq SetReq {
    get { return setReq_; }
    set {
      setReq_ = value;
    }
  }

  /// <summary>Field number for the "UpdateSetReq" field.</summary>
  public const int UpdateSetReqFieldNumber = 32;
  /// <summary>
  /// Field 32, tag 258 (32 × 8 + 2). 258 = 2 + 2 × 128, so the writer emits 130 (2 with the
  /// continuation bit) and then 2. The parser's case label is the decoded 258.
  /// </summary>
  private global::TexasHoldemPoker.UpdateSetReq updateSetReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.UpdateSetReq UpdateSetReq {
    get { return updateSetReq_; }
    set {
      updateSetReq_ = value;
    }
  }

  /// <summary>Field number for the "SetResp" field.</summary>
  public const int SetRespFieldNumber = 33;
  /// <summary>
  /// Field 33, tag 266 (33 × 8 + 2). 266 = 10 + 2 × 128, so the writer emits 138 and then 2.
  /// </summary>
  private global::TexasHoldemPoker.SetResp setResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.SetResp SetResp {
    get { return setResp_; }
    set {
      setResp_ = value;
    }
  }

  /// <summary>Field number for the "OperatingecordReq" field.</summary>
  public const int OperatingecordReqFieldNumber = 34;
  /// <summary>
  /// Field 34, tag 274 (34 × 8 + 2), written as 146 and 2 because 274 = 18 + 2 × 128.
  /// </summary>
  private global::TexasHoldemPoker.OperatingecordReq operatingecordReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.OperatingecordReq OperatingecordReq {
    get { return operatingecordReq_; }
    set {
      operatingecordReq_ = value;
    }
  }

  /// <summary>Field number for the "OperatingecordResp" field.</summary>
  public const int OperatingecordRespFieldNumber = 35;
  /// <summary>
  /// Field 35, tag 282 (35 × 8 + 2). 282 = 26 + 2 × 128, so the writer sends 154 (26 with the
  /// continuation bit) and then 2.
  /// </summary>
  private global::TexasHoldemPoker.OperatingecordResp operatingecordResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.OperatingecordResp OperatingecordResp {
    get { return operatingecordResp_; }
    set {
      operatingecordResp_ = value;
    }
  }

  /// <summary>Field number for the "PlayerGameActionResp" field.</summary>
  public const int PlayerGameActionRespFieldNumber = 36;
  /// <summary>
  /// Field 36, tag 290 (36 × 8 + 2), written as 162 and 2 since 290 = 34 + 256.
  /// </summary>
  private global::TexasHoldemPoker.PlayerGameActionResp playerGameActionResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PlayerGameActionResp PlayerGameActionResp {
    get { return playerGameActionResp_; }
    set {
      playerGameActionResp_ = value;
    }
  }

  /// <summary>Field number for the "NextStepReq" field.</summary>
  public const int NextStepReqFieldNumber = 37;
  /// <summary>
  /// Field 37, tag 298 (37 × 8 + 2). 298 = 42 + 2 × 128, giving the bytes 170 and 2.
  /// </summary>
  private global::TexasHoldemPoker.NextStepReq nextStepReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.NextStepReq NextStepReq {
    get { return nextStepReq_; }
    set {
      nextStepReq_ = value;
    }
  }

  /// <summary>Field number for the "NextBotPlayerResp" field.</summary>
  public const int NextBotPlayerRespFieldNumber = 38;
  /// <summary>
  /// Field 38, tag 306 (38 × 8 + 2), written as 178 and 2 because 306 = 50 + 256.
  /// </summary>
  private global::TexasHoldemPoker.NextBotPlayerResp nextBotPlayerResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.NextBotPlayerResp NextBotPlayerResp {
    get { return nextBotPlayerResp_; }
    set {
      nextBotPlayerResp_ = value;
    }
  }

  /// <summary>Field number for the "ErrorResponse" field.</summary>
  public const int ErrorResponseFieldNumber = 39;
  /// <summary>
  /// Field 39, tag 314 (39 × 8 + 2), written as 186 and 2 (314 = 58 + 256). It is an ordinary
  /// optional field here, checked, written and merged the same way as every other nested field.
  /// </summary>
  private global::TexasHoldemPoker.ErrorResponse errorResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.ErrorResponse ErrorResponse {
    get { return errorResponse_; }
    set {
      errorResponse_ = value;
    }
  }

  /// <summary>Field number for the "GlobalControlReq" field.</summary>
  public const int GlobalControlReqFieldNumber = 40;
  /// <summary>
  /// Field 40, tag 322 (40 × 8 + 2). 322 = 66 + 2 × 128, so the writer sends 194 and then 2.
  /// </summary>
  private global::TexasHoldemPoker.GlobalControlReq globalControlReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.GlobalControlReq GlobalControlReq {
    get { return globalControlReq_; }
    set {
      globalControlReq_ = value;
    }
  }

  /// <summary>Field number for the "GlobalControlResp" field.</summary>
  public const int GlobalControlRespFieldNumber = 41;
  /// <summary>
  /// Field 41, tag 330 (41 × 8 + 2), written as 202 and 2 since 330 = 74 + 256.
  /// </summary>
  private global::TexasHoldemPoker.GlobalControlResp globalControlResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.GlobalControlResp GlobalControlResp {
    get { return globalControlResp_; }
    set {
      globalControlResp_ = value;
    }
  }

  /// <summary>Field number for the "PleaseExitGameResp" field.</summary>
  public const int PleaseExitGameRespFieldNumber = 42;
  /// <summary>
  /// Field 42, tag 338 (42 × 8 + 2). 338 = 82 + 2 × 128, giving the bytes 210 and 2.
  /// </summary>
  private global::TexasHoldemPoker.PleaseExitGameResp pleaseExitGameResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.PleaseExitGameResp PleaseExitGameResp {
    get { return pleaseExitGameResp_; }
    set {
      pleaseExitGameResp_ = value;
    }
  }

  /// <summary>Field number for the "CancelEscrowReq" field.</summary>
  public const int CancelEscrowReqFieldNumber = 43;
  /// <summary>
  /// Field 43, tag 346 (43 × 8 + 2), written as 218 and 2 because 346 = 90 + 256.
  /// </summary>
  private global::TexasHoldemPoker.CancelEscrowReq cancelEscrowReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.CancelEscrowReq CancelEscrowReq {
    get { return cancelEscrowReq_; }
    set {
      cancelEscrowReq_ = value;
    }
  }

  /// <summary>Field number for the "EntryFailedResp" field.</summary>
  public const int EntryFailedRespFieldNumber = 44;
  /// <summary>
  /// Field 44, tag 354 (44 × 8 + 2). 354 = 98 + 2 × 128, so the bytes are 226 and 2.
  /// </summary>
  private global::TexasHoldemPoker.EntryFailedResp entryFailedResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.EntryFailedResp EntryFailedResp {
    get { return entryFailedResp_; }
    set {
      entryFailedResp_ = value;
    }
  }

  /// <summary>Field number for the "HistoricalRankingResp" field.</summary>
  public const int HistoricalRankingRespFieldNumber = 45;
  /// <summary>
  /// Field 45, tag 362 (45 × 8 + 2), written as 234 and 2 since 362 = 106 + 256.
  /// </summary>
  private global::TexasHoldemPoker.HistoricalRankingResp historicalRankingResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.HistoricalRankingResp HistoricalRankingResp {
    get { return historicalRankingResp_; }
    set {
      historicalRankingResp_ = value;
    }
  }

  /// <summary>Field number for the "DediciencyChipsResp" field.</summary>
  public const int DediciencyChipsRespFieldNumber = 46;
  /// <summary>
  /// Field 46, tag 370 (46 × 8 + 2). 370 = 114 + 2 × 128, giving the bytes 242 and 2.
  /// </summary>
  private global::TexasHoldemPoker.DediciencyChipsResp dediciencyChipsResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.DediciencyChipsResp DediciencyChipsResp {
    get { return dediciencyChipsResp_; }
    set {
      dediciencyChipsResp_ = value;
    }
  }

  /// <summary>Field number for the "ServiceResponse" field.</summary>
  public const int ServiceResponseFieldNumber = 47;
  /// <summary>
  /// Field 47, tag 378 (47 × 8 + 2), written as 250 and 2 (378 = 122 + 256). It is the last tag
  /// with second byte 2.
  /// </summary>
  private global::TexasHoldemPoker.ServiceResponse serviceResponse_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.ServiceResponse ServiceResponse {
    get { return serviceResponse_; }
    set {
      serviceResponse_ = value;
    }
  }

  /// <summary>Field number for the "AbNormalTerminationGameOverResp" field.</summary>
  public const int AbNormalTerminationGameOverRespFieldNumber = 48;
  /// <summary>
  /// Field 48, tag 386 (48 × 8 + 2). 386 = 2 + 3 × 128, so the writer emits 130 and then 3,
  /// starting the run of tags whose second byte is 3.
  /// </summary>
  private global::TexasHoldemPoker.AbNormalTerminationGameOverResp abNormalTerminationGameOverResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.AbNormalTerminationGameOverResp AbNormalTerminationGameOverResp {
    get { return abNormalTerminationGameOverResp_; }
    set {
      abNormalTerminationGameOverResp_ = value;
    }
  }

  /// <summary>Field number for the "ChooseSeatRep" field.</summary>
  public const int ChooseSeatRepFieldNumber = 49;
  /// <summary>
  /// Field 49, tag 394 (49 × 8 + 2), written as 138 and 3 because 394 = 10 + 384.
  /// </summary>
  private global::TexasHoldemPoker.ChooseSeatRep chooseSeatRep_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.ChooseSeatRep ChooseSeatRep {
    get { return chooseSeatRep_; }
    set {
      chooseSeatRep_ = value;
    }
  }

  /// <summary>Field number for the "MatchSettlementResp" field.</summary>
  public const int MatchSettlementRespFieldNumber = 50;
  /// <summary>
  /// Field 50, tag 402 (50 × 8 + 2). 402 = 18 + 3 × 128, giving the bytes 146 and 3.
  /// </summary>
  private global::TexasHoldemPoker.MatchSettlementResp matchSettlementResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.MatchSettlementResp MatchSettlementResp {
    get { return matchSettlementResp_; }
    set {
      matchSettlementResp_ = value;
    }
  }

  /// <summary>Field number for the "BuildTexasRoomReq" field.</summary>
  public const int BuildTexasRoomReqFieldNumber = 51;
  /// <summary>
  /// Field 51, tag 410 (51 × 8 + 2), written as 154 and 3 since 410 = 26 + 384.
  /// </summary>
  private global::TexasHoldemPoker.BuildTexasRoomReq buildTexasRoomReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.BuildTexasRoomReq BuildTexasRoomReq {
    get { return buildTexasRoomReq_; }
    set {
      buildTexasRoomReq_ = value;
    }
  }

  /// <summary>Field number for the "BlindQueryRoomrReq" field.</summary>
  public const int BlindQueryRoomrReqFieldNumber = 52;
  /// <summary>
  /// Field 52, tag 418 (52 × 8 + 2). 418 = 34 + 3 × 128, so the bytes are 162 and 3.
  /// </summary>
  private global::TexasHoldemPoker.BlindQueryRoomrReq blindQueryRoomrReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.BlindQueryRoomrReq BlindQueryRoomrReq {
    get { return blindQueryRoomrReq_; }
    set {
      blindQueryRoomrReq_ = value;
    }
  }

  /// <summary>Field number for the "RoomNameQueryRoomrReq" field.</summary>
  public const int RoomNameQueryRoomrReqFieldNumber = 53;
  /// <summary>
  /// Field 53, tag 426 (53 × 8 + 2), written as 170 and 3 because 426 = 42 + 384.
  /// </summary>
  private global::TexasHoldemPoker.RoomNameQueryRoomrReq roomNameQueryRoomrReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.RoomNameQueryRoomrReq RoomNameQueryRoomrReq {
    get { return roomNameQueryRoomrReq_; }
    set {
      roomNameQueryRoomrReq_ = value;
    }
  }

  /// <summary>Field number for the "AdministerQueryRoomrReq" field.</summary>
  public const int AdministerQueryRoomrReqFieldNumber = 54;
  /// <summary>
  /// Field 54, tag 434 (54 × 8 + 2). 434 = 50 + 3 × 128, giving the bytes 178 and 3.
  /// </summary>
  private global::TexasHoldemPoker.AdministerQueryRoomrReq administerQueryRoomrReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.AdministerQueryRoomrReq AdministerQueryRoomrReq {
    get { return administerQueryRoomrReq_; }
    set {
      administerQueryRoomrReq_ = value;
    }
  }

  /// <summary>Field number for the "QueryTexasRoomResp" field.</summary>
  public const int QueryTexasRoomRespFieldNumber = 55;
  /// <summary>
  /// Field 55, tag 442 (55 × 8 + 2), written as 186 and 3 since 442 = 58 + 384.
  /// </summary>
  private global::TexasHoldemPoker.QueryTexasRoomResp queryTexasRoomResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.QueryTexasRoomResp QueryTexasRoomResp {
    get { return queryTexasRoomResp_; }
    set {
      queryTexasRoomResp_ = value;
    }
  }

  /// <summary>Field number for the "SelectRoomReq" field.</summary>
  public const int SelectRoomReqFieldNumber = 56;
  /// <summary>
  /// Field 56, tag 450 (56 × 8 + 2). 450 = 66 + 3 × 128, so the writer sends 194 and then 3.
  /// </summary>
  private global::TexasHoldemPoker.SelectRoomReq selectRoomReq_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.SelectRoomReq SelectRoomReq {
    get { return selectRoomReq_; }
    set {
      selectRoomReq_ = value;
    }
  }

  /// <summary>Field number for the "SelectRoomResp" field.</summary>
  public const int SelectRoomRespFieldNumber = 57;
  /// <summary>
  /// Field 57, tag 458 (57 × 8 + 2), written as 202 and 3 because 458 = 74 + 384.
  /// </summary>
  private global::TexasHoldemPoker.SelectRoomResp selectRoomResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.SelectRoomResp SelectRoomResp {
    get { return selectRoomResp_; }
    set {
      selectRoomResp_ = value;
    }
  }

  /// <summary>Field number for the "MapTexasRoomResp" field.</summary>
  public const int MapTexasRoomRespFieldNumber = 58;
  /// <summary>
  /// Field 58, tag 466 (58 × 8 + 2). 466 = 82 + 3 × 128, giving the bytes 210 and 3.
  /// </summary>
  private global::TexasHoldemPoker.MapTexasRoomResp mapTexasRoomResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.MapTexasRoomResp MapTexasRoomResp {
    get { return mapTexasRoomResp_; }
    set {
      mapTexasRoomResp_ = value;
    }
  }

  /// <summary>Field number for the "MatchTimeResp" field.</summary>
  public const int MatchTimeRespFieldNumber = 59;
  /// <summary>
  /// Field 59, tag 474 (59 × 8 + 2), written as 218 and 3 since 474 = 90 + 384. It is the highest
  /// field number in this message, and any field number from 60 up is kept as unknown.
  /// </summary>
  private global::TexasHoldemPoker.MatchTimeResp matchTimeResp_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::TexasHoldemPoker.MatchTimeResp MatchTimeResp {
    get { return matchTimeResp_; }
    set {
      matchTimeResp_ = value;
    }
  }

  /// <summary>
  /// Object override. The as cast yields null for null input or for a different type, and the typed
  /// Equals below returns false in that case.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as SendMessage);
  }

  /// <summary>
  /// Field-by-field value equality. Strings compare by content, nested messages through
  /// object.Equals, and finally the unknown-field sets, so two messages that differ only in an
  /// unrecognised tag are unequal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(SendMessage other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // Same reference is equal without comparing any fields.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The string == operator compares characters ordinally. Two empty strings are equal, and so
    // are two values that were never set.
    if (ByteSize != other.ByteSize) return false;
    if (HandleNum != other.HandleNum) return false;
    if (ActionNum != other.ActionNum) return false;
    if (HandId != other.HandId) return false;
    if (UserId != other.UserId) return false;
    if (RoomId != other.RoomId) return false;
    if (SessionId != other.SessionId) return false;
    // object.Equals returns true for the same reference or two nulls and false when only one side
    // is null; otherwise it calls the nested type's Equals. An empty RoomInfoResp is therefore not
    // equal to an absent one.
    if (!object.Equals(RoomInfoResp, other.RoomInfoResp)) return false;
    if (!object.Equals(JoinGameReq, other.JoinGameReq)) return false;
    if (!object.Equals(JoinGameResp, other.JoinGameResp)) return false;
    if (!object.Equals(GamblingPartyIDResp, other.GamblingPartyIDResp)) return false;
    if (!object.Equals(PlayerCarddisplayCompleted, other.PlayerCarddisplayCompleted)) return false;
    if (!object.Equals(BottomPourReq, other.BottomPourReq)) return false;
    if (!object.Equals(BottomPourResp, other.BottomPourResp)) return false;
    if (!object.Equals(CollectChipsRep, other.CollectChipsRep)) return false;
    if (!object.Equals(PublicCardReq, other.PublicCardReq)) return false;
    if (!object.Equals(PublicCardResp, other.PublicCardResp)) return false;
    if (!object.Equals(PublicCarddisplayCompleted, other.PublicCarddisplayCompleted)) return false;
    if (!object.Equals(HaveShowdownResp, other.HaveShowdownResp)) return false;
    if (!object.Equals(ExitUserReq, other.ExitUserReq)) return false;
    if (!object.Equals(ExitUserResp, other.ExitUserResp)) return false;
    if (!object.Equals(CurrentGameOverReq, other.CurrentGameOverReq)) return false;
    if (!object.Equals(CurrentGameOverResp, other.CurrentGameOverResp)) return false;
    if (!object.Equals(PlayerInsufficientChipsResp, other.PlayerInsufficientChipsResp)) return false;
    if (!object.Equals(RespiratorySystemReq, other.RespiratorySystemReq)) return false;
    if (!object.Equals(RespiratorySystemResp, other.RespiratorySystemResp)) return false;
    if (!object.Equals(AddChipReq, other.AddChipReq)) return false;
    if (!object.Equals(AddChipResp, other.AddChipResp)) return false;
    if (!object.Equals(BetsUserReq, other.BetsUserReq)) return false;
    if (!object.Equals(SetReq, other.SetReq)) return false;
    if (!object.Equals(UpdateSetReq, other.UpdateSetReq)) return false;
    if (!object.Equals(SetResp, other.SetResp)) return false;
    if (!object.Equals(OperatingecordReq, other.OperatingecordReq)) return false;
    if (!object.Equals(OperatingecordResp, other.OperatingecordResp)) return false;
    if (!object.Equals(PlayerGameActionResp, other.PlayerGameActionResp)) return false;
    if (!object.Equals(NextStepReq, other.NextStepReq)) return false;
    if (!object.Equals(NextBotPlayerResp, other.NextBotPlayerResp)) return false;
    if (!object.Equals(ErrorResponse, other.ErrorResponse)) return false;
    if (!object.Equals(GlobalControlReq, other.GlobalControlReq)) return false;
    if (!object.Equals(GlobalControlResp, other.GlobalControlResp)) return false;
    if (!object.Equals(PleaseExitGameResp, other.PleaseExitGameResp)) return false;
    if (!object.Equals(CancelEscrowReq, other.CancelEscrowReq)) return false;
    if (!object.Equals(EntryFailedResp, other.EntryFailedResp)) return false;
    if (!object.Equals(HistoricalRankingResp, other.HistoricalRankingResp)) return false;
    if (!object.Equals(DediciencyChipsResp, other.DediciencyChipsResp)) return false;
    if (!object.Equals(ServiceResponse, other.ServiceResponse)) return false;
    if (!object.Equals(AbNormalTerminationGameOverResp, other.AbNormalTerminationGameOverResp)) return false;
    if (!object.Equals(ChooseSeatRep, other.ChooseSeatRep)) return false;
    if (!object.Equals(MatchSettlementResp, other.MatchSettlementResp)) return false;
    if (!object.Equals(BuildTexasRoomReq, other.BuildTexasRoomReq)) return false;
    if (!object.Equals(BlindQueryRoomrReq, other.BlindQueryRoomrReq)) return false;
    if (!object.Equals(RoomNameQueryRoomrReq, other.RoomNameQueryRoomrReq)) return false;
    if (!object.Equals(AdministerQueryRoomrReq, other.AdministerQueryRoomrReq)) return false;
    if (!object.Equals(QueryTexasRoomResp, other.QueryTexasRoomResp)) return false;
    if (!object.Equals(SelectRoomReq, other.SelectRoomReq)) return false;
    if (!object.Equals(SelectRoomResp, other.SelectRoomResp)) return false;
    if (!object.Equals(MapTexasRoomResp, other.MapTexasRoomResp)) return false;
    if (!object.Equals(MatchTimeResp, other.MatchTimeResp)) return false;
    // The static object.Equals again, so two null unknown-field sets match, while a null set and a
    // non-null one do not.
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Combines field hashes with XOR starting from 1, skipping empty strings and null messages just
  /// as the writer does. A message with nothing set and no unknown fields hashes to 1. Fields
  /// skipped here are empty or null, which Equals also requires of the other side for equality.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // XOR ignores order. A message with ByteSize "a" and HandleNum "b" hashes the same as one with
    // ByteSize "b" and HandleNum "a", although Equals says they differ. Such collisions are
    // permitted and only slow hash lookups.
    if (ByteSize.Length != 0) hash ^= ByteSize.GetHashCode();
    if (HandleNum.Length != 0) hash ^= HandleNum.GetHashCode();
    if (ActionNum.Length != 0) hash ^= ActionNum.GetHashCode();
    if (HandId.Length != 0) hash ^= HandId.GetHashCode();
    if (UserId.Length != 0) hash ^= UserId.GetHashCode();
    if (RoomId.Length != 0) hash ^= RoomId.GetHashCode();
    if (SessionId.Length != 0) hash ^= SessionId.GetHashCode();
    // Tests the backing field for null and then hashes through the property, which returns that
    // same reference.
    if (roomInfoResp_ != null) hash ^= RoomInfoResp.GetHashCode();
    if (joinGameReq_ != null) hash ^= JoinGameReq.GetHashCode();
    if (joinGameResp_ != null) hash ^= JoinGameResp.GetHashCode();
    if (gamblingPartyIDResp_ != null) hash ^= GamblingPartyIDResp.GetHashCode();
    if (playerCarddisplayCompleted_ != null) hash ^= PlayerCarddisplayCompleted.GetHashCode();
    if (bottomPourReq_ != null) hash ^= BottomPourReq.GetHashCode();
    if (bottomPourResp_ != null) hash ^= BottomPourResp.GetHashCode();
    if (collectChipsRep_ != null) hash ^= CollectChipsRep.GetHashCode();
    if (publicCardReq_ != null) hash ^= PublicCardReq.GetHashCode();
    if (publicCardResp_ != null) hash ^= PublicCardResp.GetHashCode();
    if (publicCarddisplayCompleted_ != null) hash ^= PublicCarddisplayCompleted.GetHashCode();
    if (haveShowdownResp_ != null) hash ^= HaveShowdownResp.GetHashCode();
    if (exitUserReq_ != null) hash ^= ExitUserReq.GetHashCode();
    if (exitUserResp_ != null) hash ^= ExitUserResp.GetHashCode();
    if (currentGameOverReq_ != null) hash ^= CurrentGameOverReq.GetHashCode();
    if (currentGameOverResp_ != null) hash ^= CurrentGameOverResp.GetHashCode();
    if (playerInsufficientChipsResp_ != null) hash ^= PlayerInsufficientChipsResp.GetHashCode();
    if (respiratorySystemReq_ != null) hash ^= RespiratorySystemReq.GetHashCode();
    if (respiratorySystemResp_ != null) hash ^= RespiratorySystemResp.GetHashCode();
    if (addChipReq_ != null) hash ^= AddChipReq.GetHashCode();
    if (addChipResp_ != null) hash ^= AddChipResp.GetHashCode();
    if (betsUserReq_ != null) hash ^= BetsUserReq.GetHashCode();
    if (setReq_ != null) hash ^= SetReq.GetHashCode();
    if (updateSetReq_ != null) hash ^= UpdateSetReq.GetHashCode();
    if (setResp_ != null) hash ^= SetResp.GetHashCode();
    if (operatingecordReq_ != null) hash ^= OperatingecordReq.GetHashCode();
    if (operatingecordResp_ != null) hash ^= OperatingecordResp.GetHashCode();
    if (playerGameActionResp_ != null) hash ^= PlayerGameActionResp.GetHashCode();
    if (nextStepReq_ != null) hash ^= NextStepReq.GetHashCode();
    if (nextBotPlayerResp_ != null) hash ^= NextBotPlayerResp.GetHashCode();
    if (errorResponse_ != null) hash ^= ErrorResponse.GetHashCode();
    if (globalControlReq_ != null) hash ^= GlobalControlReq.GetHashCode();
    if (globalControlResp_ != null) hash ^= GlobalControlResp.GetHashCode();
    if (pleaseExitGameResp_ != null) hash ^= PleaseExitGameResp.GetHashCode();
    if (cancelEscrowReq_ != null) hash ^= CancelEscrowReq.GetHashCode();
    if (entryFailedResp_ != null) hash ^= EntryFailedResp.GetHashCode();
    if (historicalRankingResp_ != null) hash ^= HistoricalRankingResp.GetHashCode();
    if (dediciencyChipsResp_ != null) hash ^= DediciencyChipsResp.GetHashCode();
    if (serviceResponse_ != null) hash ^= ServiceResponse.GetHashCode();
    if (abNormalTerminationGameOverResp_ != null) hash ^= AbNormalTerminationGameOverResp.GetHashCode();
    if (chooseSeatRep_ != null) hash ^= ChooseSeatRep.GetHashCode();
    if (matchSettlementResp_ != null) hash ^= MatchSettlementResp.GetHashCode();
    if (buildTexasRoomReq_ != null) hash ^= BuildTexasRoomReq.GetHashCode();
    if (blindQueryRoomrReq_ != null) hash ^= BlindQueryRoomrReq.GetHashCode();
    if (roomNameQueryRoomrReq_ != null) hash ^= RoomNameQueryRoomrReq.GetHashCode();
    if (administerQueryRoomrReq_ != null) hash ^= AdministerQueryRoomrReq.GetHashCode();
    if (queryTexasRoomResp_ != null) hash ^= QueryTexasRoomResp.GetHashCode();
    if (selectRoomReq_ != null) hash ^= SelectRoomReq.GetHashCode();
    if (selectRoomResp_ != null) hash ^= SelectRoomResp.GetHashCode();
    if (mapTexasRoomResp_ != null) hash ^= MapTexasRoomResp.GetHashCode();
    if (matchTimeResp_ != null) hash ^= MatchTimeResp.GetHashCode();
    // Unknown fields take part in the hash because Equals compares them too.
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  /// <summary>
  /// Renders the message as JSON text through JsonFormatter.ToDiagnosticString, for logs and
  /// debugging output rather than for exchange on the wire.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Serializes to a CodedOutputStream. WriteRawMessage routes into InternalWriteTo below through
  /// the IBufferMessage interface. Callers that need the length in advance use CalculateSize, which
  /// must agree with what this writes.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  /// <summary>
  /// Writes known fields in ascending field-number order, each as tag bytes, a varint length and
  /// the payload, then appends any unknown fields. Unknown entries therefore always end up after
  /// all known ones, even if they arrived between them.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // An empty string is skipped entirely, and readers fall back to the empty default when the tag
    // is absent.
    if (ByteSize.Length != 0) {
      // Pre-encoded tag byte for field 1. WriteString then writes the UTF-8 byte length as a
      // varint, followed by the bytes.
      output.WriteRawTag(10);
      output.WriteString(ByteSize);
    }
    if (HandleNum.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(HandleNum);
    }
    if (ActionNum.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(ActionNum);
    }
    if (HandId.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(HandId);
    }
    if (UserId.Length != 0) {
      output.WriteRawTag(42);
      output.WriteString(UserId);
    }
    if (RoomId.Length != 0) {
      output.WriteRawTag(50);
      output.WriteString(RoomId);
    }
    if (SessionId.Length != 0) {
      output.WriteRawTag(58);
      output.WriteString(SessionId);
    }
    // Nested messages are written whenever the reference is non-null, even when the nested message
    // is itself empty; in that case only the tag and a zero length go out.
    if (roomInfoResp_ != null) {
      output.WriteRawTag(66);
      // WriteMessage writes the nested length prefix and then the nested bytes. The prefix comes
      // from the nested message's own size calculation, so that type's size logic must match its
      // writer too.
      output.WriteMessage(RoomInfoResp);
    }
    if (joinGameReq_ != null) {
      output.WriteRawTag(74);
      output.WriteMessage(JoinGameReq);
    }
    if (joinGameResp_ != null) {
      output.WriteRawTag(82);
      output.WriteMessage(JoinGameResp);
    }
    if (gamblingPartyIDResp_ != null) {
      output.WriteRawTag(90);
      output.WriteMessage(GamblingPartyIDResp);
    }
    if (playerCarddisplayCompleted_ != null) {
      output.WriteRawTag(98);
      output.WriteMessage(PlayerCarddisplayCompleted);
    }
    if (bottomPourReq_ != null) {
      output.WriteRawTag(106);
      output.WriteMessage(BottomPourReq);
    }
    if (bottomPourResp_ != null) {
      output.WriteRawTag(114);
      output.WriteMessage(BottomPourResp);
    }
    if (collectChipsRep_ != null) {
      output.WriteRawTag(122);
      output.WriteMessage(CollectChipsRep);
    }
    // From field 16 on, each tag needs two varint bytes, passed here already split into the low
    // byte with its continuation bit and the high byte.
    if (publicCardReq_ != null) {
      output.WriteRawTag(130, 1);
      output.WriteMessage(PublicCardReq);
    }
    if (publicCardResp_ != null) {
      output.WriteRawTag(138, 1);
      output.WriteMessage(PublicCardResp);
    }
    if (publicCarddisplayCompleted_ != null) {
      output.WriteRawTag(146, 1);
      output.WriteMessage(PublicCarddisplayCompleted);
    }
    // Jumps from tag 146 to 162 because field 19 is not declared in this message.
    if (haveShowdownResp_ != null) {
      output.WriteRawTag(162, 1);
      output.WriteMessage(HaveShowdownResp);
    }
    if (exitUserReq_ != null) {
      output.WriteRawTag(170, 1);
      output.WriteMessage(ExitUserReq);
    }
    if (exitUserResp_ != null) {
      output.WriteRawTag(178, 1);
      output.WriteMessage(ExitUserResp);
    }
    if (currentGameOverReq_ != null) {
      output.WriteRawTag(186, 1);
      output.WriteMessage(CurrentGameOverReq);
    }
    if (currentGameOverResp_ != null) {
      output.WriteRawTag(194, 1);
      output.WriteMessage(CurrentGameOverResp);
    }
    if (playerInsufficientChipsResp_ != null) {
      output.WriteRawTag(202, 1);
      output.WriteMessage(PlayerInsufficientChipsResp);
    }
    if (respiratorySystemReq_ != null) {
      output.WriteRawTag(210, 1);
      output.WriteMessage(RespiratorySystemReq);
    }
    if (respiratorySystemResp_ != null) {
      output.WriteRawTag(218, 1);
      output.WriteMessage(RespiratorySystemResp);
    }
    if (addChipReq_ != null) {
      output.WriteRawTag(226, 1);
      output.WriteMessage(AddChipReq);
    }
    if (addChipResp_ != null) {
      output.WriteRawTag(234, 1);
      output.WriteMessage(AddChipResp);
    }
    if (betsUserReq_ != null) {
      output.WriteRawTag(242, 1);
      output.WriteMessage(BetsUserReq);
    }
    if (setReq_ != null) {
      output.WriteRawTag(250, 1);
      output.WriteMessage(SetReq);
    }
    // Field 32 starts the tags whose second byte is 2, after 250, 1 for field 31.
    if (updateSetReq_ != null) {
      output.WriteRawTag(130, 2);
      output.WriteMessage(UpdateSetReq);
    }
    if (setResp_ != null) {
      output.WriteRawTag(138, 2);
      output.WriteMessage(SetResp);
    }
    if (operatingecordReq_ != null) {
      output.WriteRawTag(146, 2);
      output.WriteMessage(OperatingecordReq);
    }
    if (operatingecordResp_ != null) {
      output.WriteRawTag(154, 2);
      output.WriteMessage(OperatingecordResp);
    }
    if (playerGameActionResp_ != null) {
      output.WriteRawTag(162, 2);
      output.WriteMessage(PlayerGameActionResp);
    }
    if (nextStepReq_ != null) {
      output.WriteRawTag(170, 2);
      output.WriteMessage(NextStepReq);
    }
    if (nextBotPlayerResp_ != null) {
      output.WriteRawTag(178, 2);
      output.WriteMessage(NextBotPlayerResp);
    }
    if (errorResponse_ != null) {
      output.WriteRawTag(186, 2);
      output.WriteMessage(ErrorResponse);
    }
    if (globalControlReq_ != null) {
      output.WriteRawTag(194, 2);
      output.WriteMessage(GlobalControlReq);
    }
    if (globalControlResp_ != null) {
      output.WriteRawTag(202, 2);
      output.WriteMessage(GlobalControlResp);
    }
    if (pleaseExitGameResp_ != null) {
      output.WriteRawTag(210, 2);
      output.WriteMessage(PleaseExitGameResp);
    }
    if (cancelEscrowReq_ != null) {
      output.WriteRawTag(218, 2);
      output.WriteMessage(CancelEscrowReq);
    }
    if (entryFailedResp_ != null) {
      output.WriteRawTag(226, 2);
      output.WriteMessage(EntryFailedResp);
    }
    if (historicalRankingResp_ != null) {
      output.WriteRawTag(234, 2);
      output.WriteMessage(HistoricalRankingResp);
    }
    if (dediciencyChipsResp_ != null) {
      output.WriteRawTag(242, 2);
      output.WriteMessage(DediciencyChipsResp);
    }
    if (serviceResponse_ != null) {
      output.WriteRawTag(250, 2);
      output.WriteMessage(ServiceResponse);
    }
    // Field 48 starts the tags whose second byte is 3. The last of them, 218 and 3, belongs to
    // field 59.
    if (abNormalTerminationGameOverResp_ != null) {
      output.WriteRawTag(130, 3);
      output.WriteMessage(AbNormalTerminationGameOverResp);
    }
    if (chooseSeatRep_ != null) {
      output.WriteRawTag(138, 3);
      output.WriteMessage(ChooseSeatRep);
    }
    if (matchSettlementResp_ != null) {
      output.WriteRawTag(146, 3);
      output.WriteMessage(MatchSettlementResp);
    }
    if (buildTexasRoomReq_ != null) {
      output.WriteRawTag(154, 3);
      output.WriteMessage(BuildTexasRoomReq);
    }
    if (blindQueryRoomrReq_ != null) {
      output.WriteRawTag(162, 3);
      output.WriteMessage(BlindQueryRoomrReq);
    }
    if (roomNameQueryRoomrReq_ != null) {
      output.WriteRawTag(170, 3);
      output.WriteMessage(RoomNameQueryRoomrReq);
    }
    if (administerQueryRoomrReq_ != null) {
      output.WriteRawTag(178, 3);
      output.WriteMessage(AdministerQueryRoomrReq);
    }
    if (queryTexasRoomResp_ != null) {
      output.WriteRawTag(186, 3);
      output.WriteMessage(QueryTexasRoomResp);
    }
    if (selectRoomReq_ != null) {
      output.WriteRawTag(194, 3);
      output.WriteMessage(SelectRoomReq);
    }
    if (selectRoomResp_ != null) {
      output.WriteRawTag(202, 3);
      output.WriteMessage(SelectRoomResp);
    }
    if (mapTexasRoomResp_ != null) {
      output.WriteRawTag(210, 3);
      output.WriteMessage(MapTexasRoomResp);
    }
    if (matchTimeResp_ != null) {
      output.WriteRawTag(218, 3);
      output.WriteMessage(MatchTimeResp);
    }
    // Unknown fields are written back with their original field numbers, so a parse followed by a
    // write keeps data this type cannot interpret.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Predicts the exact byte count that InternalWriteTo will produce, using the same empty and null
  /// checks. Each known field adds its tag length plus the length-prefixed payload; for example,
  /// ByteSize "abc" and nothing else gives 1 + (1 + 3) = 5.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (ByteSize.Length != 0) {
      // ComputeStringSize counts the varint length prefix as well as the UTF-8 bytes. A string of
      // 200 ASCII characters counts 2 + 200, so the field totals 203 with its tag byte.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ByteSize);
    }
    if (HandleNum.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(HandleNum);
    }
    if (ActionNum.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ActionNum);
    }
    if (HandId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(HandId);
    }
    if (UserId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
    }
    if (RoomId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(RoomId);
    }
    if (SessionId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(SessionId);
    }
    if (roomInfoResp_ != null) {
      // ComputeMessageSize includes the nested length prefix. For an empty nested message it
      // returns 1, so an empty but present RoomInfoResp adds 2 bytes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(RoomInfoResp);
    }
    if (joinGameReq_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(JoinGameReq);
    }
    if (joinGameResp_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(JoinGameResp);
    }
    if (gamblingPartyIDResp_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(GamblingPartyIDResp);
    }
    if (playerCarddisplayCompleted_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PlayerCarddisplayCompleted);
    }
    if (bottomPourReq_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BottomPourReq);
    }
    if (bottomPourResp_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BottomPourResp);
    }
    if (collectChipsRep_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CollectChipsRep);
    }
    if (publicCardReq_ != null) {
      // The constant rises to 2 here to match the two tag bytes written for field 16 and up. A
      // value of 1 would make the predicted size one byte short per such field and break any
      // length-prefixed framing built on it.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PublicCardReq);
    }
    if (publicCardResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PublicCardResp);
    }
    if (publicCarddisplayCompleted_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PublicCarddisplayCompleted);
    }
    if (haveShowdownResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(HaveShowdownResp);
    }
    if (exitUserReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExitUserReq);
    }
    if (exitUserResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExitUserResp);
    }
    if (currentGameOverReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(CurrentGameOverReq);
    }
    if (currentGameOverResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(CurrentGameOverResp);
    }
    if (playerInsufficientChipsResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlayerInsufficientChipsResp);
    }
    if (respiratorySystemReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(RespiratorySystemReq);
    }
    if (respiratorySystemResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(RespiratorySystemResp);
    }
    if (addChipReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(AddChipReq);
    }
    if (addChipResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(AddChipResp);
    }
    if (betsUserReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(BetsUserReq);
    }
    if (setReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SetReq);
    }
    if (updateSetReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(UpdateSetReq);
    }
    if (setResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SetResp);
    }
    if (operatingecordReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(OperatingecordReq);
    }
    if (operatingecordResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(OperatingecordResp);
    }
    if (playerGameActionResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PlayerGameActionResp);
    }
    if (nextStepReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(NextStepReq);
    }
    if (nextBotPlayerResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(NextBotPlayerResp);
    }
    if (errorResponse_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ErrorResponse);
    }
    if (globalControlReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GlobalControlReq);
    }
    if (globalControlResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(GlobalControlResp);
    }
    if (pleaseExitGameResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(PleaseExitGameResp);
    }
    if (cancelEscrowReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(CancelEscrowReq);
    }
    if (entryFailedResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(EntryFailedResp);
    }
    if (historicalRankingResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(HistoricalRankingResp);
    }
    if (dediciencyChipsResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(DediciencyChipsResp);
    }
    if (serviceResponse_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ServiceResponse);
    }
    if (abNormalTerminationGameOverResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(AbNormalTerminationGameOverResp);
    }
    if (chooseSeatRep_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ChooseSeatRep);
    }
    if (matchSettlementResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(MatchSettlementResp);
    }
    if (buildTexasRoomReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(BuildTexasRoomReq);
    }
    if (blindQueryRoomrReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(BlindQueryRoomrReq);
    }
    if (roomNameQueryRoomrReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(RoomNameQueryRoomrReq);
    }
    if (administerQueryRoomrReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(AdministerQueryRoomrReq);
    }
    if (queryTexasRoomResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(QueryTexasRoomResp);
    }
    if (selectRoomReq_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SelectRoomReq);
    }
    if (selectRoomResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SelectRoomResp);
    }
    if (mapTexasRoomResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(MapTexasRoomResp);
    }
    if (matchTimeResp_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(MatchTimeResp);
    }
    // Unknown fields add their own encoded size, matching what the writer appends last.
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Merges other into this instance. Non-empty strings overwrite, present nested messages are
  /// merged recursively, absent or empty values on the other side leave this side unchanged, and
  /// unknown fields are combined. A null other is ignored.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(SendMessage other) {
    if (other == null) {
      return;
    }
    // Checking Length keeps an empty value in other from erasing a value here. For example, UserId
    // "u1" merged with other.UserId "" stays "u1", while other.UserId "u2" replaces it.
    if (other.ByteSize.Length != 0) {
      ByteSize = other.ByteSize;
    }
    if (other.HandleNum.Length != 0) {
      HandleNum = other.HandleNum;
    }
    if (other.ActionNum.Length != 0) {
      ActionNum = other.ActionNum;
    }
    if (other.HandId.Length != 0) {
      HandId = other.HandId;
    }
    if (other.UserId.Length != 0) {
      UserId = other.UserId;
    }
    if (other.RoomId.Length != 0) {
      RoomId = other.RoomId;
    }
    if (other.SessionId.Length != 0) {
      SessionId = other.SessionId;
    }
    // Nested fields are merged rather than replaced. An empty instance is created first when this
    // side has none, then the other side's content is merged in, so this message never takes over
    // other's nested object reference.
    if (other.roomInfoResp_ != null) {
      if (roomInfoResp_ == null) {
        // Assigning through the property stores the new instance, so the MergeFrom call on the
        // next step reads it back through the getter.
        RoomInfoResp = new global::TexasHoldemPoker.RoomInfoResp();
      }
      RoomInfoResp.MergeFrom(other.RoomInfoResp);
    }
    if (other.joinGameReq_ != null) {
      if (joinGameReq_ == null) {
        JoinGameReq = new global::TexasHoldemPoker.JoinGameReq();
      }
      JoinGameReq.MergeFrom(other.JoinGameReq);
    }
    if (other.joinGameResp_ != null) {
      if (joinGameResp_ == null) {
        JoinGameResp = new global::TexasHoldemPoker.JoinGameResp();
      }
      JoinGameResp.MergeFrom(other.JoinGameResp);
    }
    if (other.gamblingPartyIDResp_ != null) {
      if (gamblingPartyIDResp_ == null) {
        GamblingPartyIDResp = new global::TexasHoldemPoker.GamblingPartyIDResp();
      }
      GamblingPartyIDResp.MergeFrom(other.GamblingPartyIDResp);
    }
    if (other.playerCarddisplayCompleted_ != null) {
      if (playerCarddisplayCompleted_ == null) {
        PlayerCarddisplayCompleted = new global::TexasHoldemPoker.PlayerCarddisplayCompleted();
      }
      PlayerCarddisplayCompleted.MergeFrom(other.PlayerCarddisplayCompleted);
    }
    if (other.bottomPourReq_ != null) {
      if (bottomPourReq_ == null) {
        BottomPourReq = new global::TexasHoldemPoker.BottomPourReq();
      }
      BottomPourReq.MergeFrom(other.BottomPourReq);
    }
    if (other.bottomPourResp_ != null) {
      if (bottomPourResp_ == null) {
        BottomPourResp = new global::TexasHoldemPoker.BottomPourResp();
      }
      BottomPourResp.MergeFrom(other.BottomPourResp);
    }
    if (other.collectChipsRep_ != null) {
      if (collectChipsRep_ == null) {
        CollectChipsRep = new global::TexasHoldemPoker.CollectChipsRep();
      }
      CollectChipsRep.MergeFrom(other.CollectChipsRep);
    }
    if (other.publicCardReq_ != null) {
      if (publicCardReq_ == null) {
        PublicCardReq = new global::TexasHoldemPoker.PublicCardReq();
      }
      PublicCardReq.MergeFrom(other.PublicCardReq);
    }
    if (other.publicCardResp_ != null) {
      if (publicCardResp_ == null) {
        PublicCardResp = new global::TexasHoldemPoker.PublicCardResp();
      }
      PublicCardResp.MergeFrom(other.PublicCardResp);
    }
    if (other.publicCarddisplayCompleted_ != null) {
      if (publicCarddisplayCompleted_ == null) {
        PublicCarddisplayCompleted = new global::TexasHoldemPoker.PublicCarddisplayCompleted();
      }
      PublicCarddisplayCompleted.MergeFrom(other.PublicCarddisplayCompleted);
    }
    if (other.haveShowdownResp_ != null) {
      if (haveShowdownResp_ == null) {
        HaveShowdownResp = new global::TexasHoldemPoker.HaveShowdownResp();
      }
      HaveShowdownResp.MergeFrom(other.HaveShowdownResp);
    }
    if (other.exitUserReq_ != null) {
      if (exitUserReq_ == null) {
        ExitUserReq = new global::TexasHoldemPoker.ExitUserReq();
      }
      ExitUserReq.MergeFrom(other.ExitUserReq);
    }
    if (other.exitUserResp_ != null) {
      if (exitUserResp_ == null) {
        ExitUserResp = new global::TexasHoldemPoker.ExitUserResp();
      }
      ExitUserResp.MergeFrom(other.ExitUserResp);
    }
    if (other.currentGameOverReq_ != null) {
      if (currentGameOverReq_ == null) {
        CurrentGameOverReq = new global::TexasHoldemPoker.CurrentGameOverReq();
      }
      CurrentGameOverReq.MergeFrom(other.CurrentGameOverReq);
    }
    if (other.currentGameOverResp_ != null) {
      if (currentGameOverResp_ == null) {
        CurrentGameOverResp = new global::TexasHoldemPoker.CurrentGameOverResp();
      }
      CurrentGameOverResp.MergeFrom(other.CurrentGameOverResp);
    }
    if (other.playerInsufficientChipsResp_ != null) {
      if (playerInsufficientChipsResp_ == null) {
        PlayerInsufficientChipsResp = new global::TexasHoldemPoker.PlayerInsufficientChipsResp();
      }
      PlayerInsufficientChipsResp.MergeFrom(other.PlayerInsufficientChipsResp);
    }
    if (other.respiratorySystemReq_ != null) {
      if (respiratorySystemReq_ == null) {
        RespiratorySystemReq = new global::TexasHoldemPoker.RespiratorySystemReq();
      }
      RespiratorySystemReq.MergeFrom(other.RespiratorySystemReq);
    }
    if (other.respiratorySystemResp_ != null) {
      if (respiratorySystemResp_ == null) {
        RespiratorySystemResp = new global::TexasHoldemPoker.RespiratorySystemResp();
      }
      RespiratorySystemResp.MergeFrom(other.RespiratorySystemResp);
    }
    if (other.addChipReq_ != null) {
      if (addChipReq_ == null) {
        AddChipReq = new global::TexasHoldemPoker.AddChipReq();
      }
      AddChipReq.MergeFrom(other.AddChipReq);
    }
    if (other.addChipResp_ != null) {
      if (addChipResp_ == null) {
        AddChipResp = new global::TexasHoldemPoker.AddChipResp();
      }
      AddChipResp.MergeFrom(other.AddChipResp);
    }
    if (other.betsUserReq_ != null) {
      if (betsUserReq_ == null) {
        BetsUserReq = new global::TexasHoldemPoker.BetsUserReq();
      }
      BetsUserReq.MergeFrom(other.BetsUserReq);
    }
    if (other.setReq_ != null) {
      if (setReq_ == null) {
        SetReq = new global::TexasHoldemPoker.SetReq();
      }
      SetReq.MergeFrom(other.SetReq);
    }
    if (other.updateSetReq_ != null) {
      if (updateSetReq_ == null) {
        UpdateSetReq = new global::TexasHoldemPoker.UpdateSetReq();
      }
      UpdateSetReq.MergeFrom(other.UpdateSetReq);
    }
    if (other.setResp_ != null) {
      if (setResp_ == null) {
        SetResp = new global::TexasHoldemPoker.SetResp();
      }
      SetResp.MergeFrom(other.SetResp);
    }
    if (other.operatingecordReq_ != null) {
      if (operatingecordReq_ == null) {
        OperatingecordReq = new global::TexasHoldemPoker.OperatingecordReq();
      }
      OperatingecordReq.MergeFrom(other.OperatingecordReq);
    }
    if (other.operatingecordResp_ != null) {
      if (operatingecordResp_ == null) {
        OperatingecordResp = new global::TexasHoldemPoker.OperatingecordResp();
      }
      OperatingecordResp.MergeFrom(other.OperatingecordResp);
    }
    if (other.playerGameActionResp_ != null) {
      if (playerGameActionResp_ == null) {
        PlayerGameActionResp = new global::TexasHoldemPoker.PlayerGameActionResp();
      }
      PlayerGameActionResp.MergeFrom(other.PlayerGameActionResp);
    }
    if (other.nextStepReq_ != null) {
      if (nextStepReq_ == null) {
        NextStepReq = new global::TexasHoldemPoker.NextStepReq();
      }
      NextStepReq.MergeFrom(other.NextStepReq);
    }
    if (other.nextBotPlayerResp_ != null) {
      if (nextBotPlayerResp_ == null) {
        NextBotPlayerResp = new global::TexasHoldemPoker.NextBotPlayerResp();
      }
      NextBotPlayerResp.MergeFrom(other.NextBotPlayerResp);
    }
    if (other.errorResponse_ != null) {
      if (errorResponse_ == null) {
        ErrorResponse = new global::TexasHoldemPoker.ErrorResponse();
      }
      ErrorResponse.MergeFrom(other.ErrorResponse);
    }
    if (other.globalControlReq_ != null) {
      if (globalControlReq_ == null) {
        GlobalControlReq = new global::TexasHoldemPoker.GlobalControlReq();
      }
      GlobalControlReq.MergeFrom(other.GlobalControlReq);
    }
    if (other.globalControlResp_ != null) {
      if (globalControlResp_ == null) {
        GlobalControlResp = new global::TexasHoldemPoker.GlobalControlResp();
      }
      GlobalControlResp.MergeFrom(other.GlobalControlResp);
    }
    if (other.pleaseExitGameResp_ != null) {
      if (pleaseExitGameResp_ == null) {
        PleaseExitGameResp = new global::TexasHoldemPoker.PleaseExitGameResp();
      }
      PleaseExitGameResp.MergeFrom(other.PleaseExitGameResp);
    }
    if (other.cancelEscrowReq_ != null) {
      if (cancelEscrowReq_ == null) {
        CancelEscrowReq = new global::TexasHoldemPoker.CancelEscrowReq();
      }
      CancelEscrowReq.MergeFrom(other.CancelEscrowReq);
    }
    if (other.entryFailedResp_ != null) {
      if (entryFailedResp_ == null) {
        EntryFailedResp = new global::TexasHoldemPoker.EntryFailedResp();
      }
      EntryFailedResp.MergeFrom(other.EntryFailedResp);
    }
    if (other.historicalRankingResp_ != null) {
      if (historicalRankingResp_ == null) {
        HistoricalRankingResp = new global::TexasHoldemPoker.HistoricalRankingResp();
      }
      HistoricalRankingResp.MergeFrom(other.HistoricalRankingResp);
    }
    if (other.dediciencyChipsResp_ != null) {
      if (dediciencyChipsResp_ == null) {
        DediciencyChipsResp = new global::TexasHoldemPoker.DediciencyChipsResp();
      }
      DediciencyChipsResp.MergeFrom(other.DediciencyChipsResp);
    }
    if (other.serviceResponse_ != null) {
      if (serviceResponse_ == null) {
        ServiceResponse = new global::TexasHoldemPoker.ServiceResponse();
      }
      ServiceResponse.MergeFrom(other.ServiceResponse);
    }
    if (other.abNormalTerminationGameOverResp_ != null) {
      if (abNormalTerminationGameOverResp_ == null) {
        AbNormalTerminationGameOverResp = new global::TexasHoldemPoker.AbNormalTerminationGameOverResp();
      }
      AbNormalTerminationGameOverResp.MergeFrom(other.AbNormalTerminationGameOverResp);
    }
    if (other.chooseSeatRep_ != null) {
      if (chooseSeatRep_ == null) {
        ChooseSeatRep = new global::TexasHoldemPoker.ChooseSeatRep();
      }
      ChooseSeatRep.MergeFrom(other.ChooseSeatRep);
    }
    if (other.matchSettlementResp_ != null) {
      if (matchSettlementResp_ == null) {
        MatchSettlementResp = new global::TexasHoldemPoker.MatchSettlementResp();
      }
      MatchSettlementResp.MergeFrom(other.MatchSettlementResp);
    }
    if (other.buildTexasRoomReq_ != null) {
      if (buildTexasRoomReq_ == null) {
        BuildTexasRoomReq = new global::TexasHoldemPoker.BuildTexasRoomReq();
      }
      BuildTexasRoomReq.MergeFrom(other.BuildTexasRoomReq);
    }
    if (other.blindQueryRoomrReq_ != null) {
      if (blindQueryRoomrReq_ == null) {
        BlindQueryRoomrReq = new global::TexasHoldemPoker.BlindQueryRoomrReq();
      }
      BlindQueryRoomrReq.MergeFrom(other.BlindQueryRoomrReq);
    }
    if (other.roomNameQueryRoomrReq_ != null) {
      if (roomNameQueryRoomrReq_ == null) {
        RoomNameQueryRoomrReq = new global::TexasHoldemPoker.RoomNameQueryRoomrReq();
      }
      RoomNameQueryRoomrReq.MergeFrom(other.RoomNameQueryRoomrReq);
    }
    if (other.administerQueryRoomrReq_ != null) {
      if (administerQueryRoomrReq_ == null) {
        AdministerQueryRoomrReq = new global::TexasHoldemPoker.AdministerQueryRoomrReq();
      }
      AdministerQueryRoomrReq.MergeFrom(other.AdministerQueryRoomrReq);
    }
    if (other.queryTexasRoomResp_ != null) {
      if (queryTexasRoomResp_ == null) {
        QueryTexasRoomResp = new global::TexasHoldemPoker.QueryTexasRoomResp();
      }
      QueryTexasRoomResp.MergeFrom(other.QueryTexasRoomResp);
    }
    if (other.selectRoomReq_ != null) {
      if (selectRoomReq_ == null) {
        SelectRoomReq = new global::TexasHoldemPoker.SelectRoomReq();
      }
      SelectRoomReq.MergeFrom(other.SelectRoomReq);
    }
    if (other.selectRoomResp_ != null) {
      if (selectRoomResp_ == null) {
        SelectRoomResp = new global::TexasHoldemPoker.SelectRoomResp();
      }
      SelectRoomResp.MergeFrom(other.SelectRoomResp);
    }
    if (other.mapTexasRoomResp_ != null) {
      if (mapTexasRoomResp_ == null) {
        MapTexasRoomResp = new global::TexasHoldemPoker.MapTexasRoomResp();
      }
      MapTexasRoomResp.MergeFrom(other.MapTexasRoomResp);
    }
    if (other.matchTimeResp_ != null) {
      if (matchTimeResp_ == null) {
        MatchTimeResp = new global::TexasHoldemPoker.MatchTimeResp();
      }
      MatchTimeResp.MergeFrom(other.MatchTimeResp);
    }
    // The static helper returns the combined set. Its result is assigned back because this side's
    // set can be null before the call.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Reads a whole message from a stream and merges it into the current contents; ReadRawMessage
  /// hands control to InternalMergeFrom. Fields already set here keep their values unless the input
  /// carries those fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  /// <summary>
  /// Reads tag after tag until ReadTag returns 0, at the end of the input or of the current length
  /// limit. It dispatches on the whole tag value, field number and wire type together, so a known
  /// field number that arrives with another wire type matches no case and goes to default.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        // Unknown tags, including field 19 and any number above 59, are read into _unknownFields
        // so that a later write keeps them. Consuming each field's payload here also keeps the
        // loop aligned on the next tag.
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Tag 10 is field 1 with wire type 2. If the field repeats, the last value read wins.
        case 10: {
          // ReadString decodes the length-prefixed UTF-8 bytes and stores them through the
          // null-checking setter.
          ByteSize = input.ReadString();
          break;
        }
        case 18: {
          HandleNum = input.ReadString();
          break;
        }
        case 26: {
          ActionNum = input.ReadString();
          break;
        }
        case 34: {
          HandId = input.ReadString();
          break;
        }
        case 42: {
          UserId = input.ReadString();
          break;
        }
        case 50: {
          RoomId = input.ReadString();
          break;
        }
        case 58: {
          SessionId = input.ReadString();
          break;
        }
        // Tag 66 is field 8. The nested object is created only if missing, so a second occurrence
        // of the same field merges into the existing object, following the protobuf rule for
        // repeated singular message fields.
        case 66: {
          if (roomInfoResp_ == null) {
            RoomInfoResp = new global::TexasHoldemPoker.RoomInfoResp();
          }
          // ReadMessage reads the length prefix, limits parsing to that many bytes and fills the
          // nested message. A length that runs past the input makes the library throw
          // InvalidProtocolBufferException.
          input.ReadMessage(RoomInfoResp);
          break;
        }
        case 74: {
          if (joinGameReq_ == null) {
            JoinGameReq = new global::TexasHoldemPoker.JoinGameReq();
          }
          input.ReadMessage(JoinGameReq);
          break;
        }
        case 82: {
          if (joinGameResp_ == null) {
            JoinGameResp = new global::TexasHoldemPoker.JoinGameResp();
          }
          input.ReadMessage(JoinGameResp);
          break;
        }
        case 90: {
          if (gamblingPartyIDResp_ == null) {
            GamblingPartyIDResp = new global::TexasHoldemPoker.GamblingPartyIDResp();
          }
          input.ReadMessage(GamblingPartyIDResp);
          break;
        }
        case 98: {
          if (playerCarddisplayCompleted_ == null) {
            PlayerCarddisplayCompleted = new global::TexasHoldemPoker.PlayerCarddisplayCompleted();
          }
          input.ReadMessage(PlayerCarddisplayCompleted);
          break;
        }
        case 106: {
          if (bottomPourReq_ == null) {
            BottomPourReq = new global::TexasHoldemPoker.BottomPourReq();
          }
          input.ReadMessage(BottomPourReq);
          break;
        }
        case 114: {
          if (bottomPourResp_ == null) {
            BottomPourResp = new global::TexasHoldemPoker.BottomPourResp();
          }
          input.ReadMessage(BottomPourResp);
          break;
        }
        case 122: {
          if (collectChipsRep_ == null) {
            CollectChipsRep = new global::TexasHoldemPoker.CollectChipsRep();
          }
          input.ReadMessage(CollectChipsRep);
          break;
        }
        // Case 130 is the decoded value of the two bytes 130, 1 written for field 16; case labels
        // hold whole tag values, not raw bytes.
        case 130: {
          if (publicCardReq_ == null) {
            PublicCardReq = new global::TexasHoldemPoker.PublicCardReq();
          }
          input.ReadMessage(PublicCardReq);
          break;
        }
        case 138: {
          if (publicCardResp_ == null) {
            PublicCardResp = new global::TexasHoldemPoker.PublicCardResp();
          }
          input.ReadMessage(PublicCardResp);
          break;
        }
        case 146: {
          if (publicCarddisplayCompleted_ == null) {
            PublicCarddisplayCompleted = new global::TexasHoldemPoker.PublicCarddisplayCompleted();
          }
          input.ReadMessage(PublicCarddisplayCompleted);
          break;
        }
        // Tag 162 follows 146 directly because there is no case for field 19.
        case 162: {
          if (haveShowdownResp_ == null) {
            HaveShowdownResp = new global::TexasHoldemPoker.HaveShowdownResp();
          }
          input.ReadMessage(HaveShowdownResp);
          break;
        }
        case 170: {
          if (exitUserReq_ == null) {
            ExitUserReq = new global::TexasHoldemPoker.ExitUserReq();
          }
          input.ReadMessage(ExitUserReq);
          break;
        }
        case 178: {
          if (exitUserResp_ == null) {
            ExitUserResp = new global::TexasHoldemPoker.ExitUserResp();
          }
          input.ReadMessage(ExitUserResp);
          break;
        }
        case 186: {
          if (currentGameOverReq_ == null) {
            CurrentGameOverReq = new global::TexasHoldemPoker.CurrentGameOverReq();
          }
          input.ReadMessage(CurrentGameOverReq);
          break;
        }
        case 194: {
          if (currentGameOverResp_ == null) {
            CurrentGameOverResp = new global::TexasHoldemPoker.CurrentGameOverResp();
          }
          input.ReadMessage(CurrentGameOverResp);
          break;
        }
        case 202: {
          if (playerInsufficientChipsResp_ == null) {
            PlayerInsufficientChipsResp = new global::TexasHoldemPoker.PlayerInsufficientChipsResp();
          }
          input.ReadMessage(PlayerInsufficientChipsResp);
          break;
        }
        case 210: {
          if (respiratorySystemReq_ == null) {
            RespiratorySystemReq = new global::TexasHoldemPoker.RespiratorySystemReq();
          }
          input.ReadMessage(RespiratorySystemReq);
          break;
        }
        case 218: {
          if (respiratorySystemResp_ == null) {
            RespiratorySystemResp = new global::TexasHoldemPoker.RespiratorySystemResp();
          }
          input.ReadMessage(RespiratorySystemResp);
          break;
        }
        case 226: {
          if (addChipReq_ == null) {
            AddChipReq = new global::TexasHoldemPoker.AddChipReq();
          }
          input.ReadMessage(AddChipReq);
          break;
        }
        case 234: {
          if (addChipResp_ == null) {
            AddChipResp = new global::TexasHoldemPoker.AddChipResp();
          }
          input.ReadMessage(AddChipResp);
          break;
        }
        case 242: {
          if (betsUserReq_ == null) {
            BetsUserReq = new global::TexasHoldemPoker.BetsUserReq();
          }
          input.ReadMessage(BetsUserReq);
          break;
        }
        case 250: {
          if (setReq_ == null) {
            SetReq = new global::TexasHoldemPoker.SetReq();
          }
          input.ReadMessage(SetReq);
          break;
        }
        // From here on, case labels exceed 255. They are the decoded forms of tags whose second
        // written byte is 2 or 3, and comparing against raw byte values would never match them.
        case 258: {
          if (updateSetReq_ == null) {
            UpdateSetReq = new global::TexasHoldemPoker.UpdateSetReq();
          }
          input.ReadMessage(UpdateSetReq);
          break;
        }
        case 266: {
          if (setResp_ == null) {
            SetResp = new global::TexasHoldemPoker.SetResp();
          }
          input.ReadMessage(SetResp);
          break;
        }
        case 274: {
          if (operatingecordReq_ == null) {
            OperatingecordReq = new global::TexasHoldemPoker.OperatingecordReq();
          }
          input.ReadMessage(OperatingecordReq);
          break;
        }
        case 282: {
          if (operatingecordResp_ == null) {
            OperatingecordResp = new global::TexasHoldemPoker.OperatingecordResp();
          }
          input.ReadMessage(OperatingecordResp);
          break;
        }
        case 290: {
          if (playerGameActionResp_ == null) {
            PlayerGameActionResp = new global::TexasHoldemPoker.PlayerGameActionResp();
          }
          input.ReadMessage(PlayerGameActionResp);
          break;
        }
        case 298: {
          if (nextStepReq_ == null) {
            NextStepReq = new global::TexasHoldemPoker.NextStepReq();
          }
          input.ReadMessage(NextStepReq);
          break;
        }
        case 306: {
          if (nextBotPlayerResp_ == null) {
            NextBotPlayerResp = new global::TexasHoldemPoker.NextBotPlayerResp();
          }
          input.ReadMessage(NextBotPlayerResp);
          break;
        }
        case 314: {
          if (errorResponse_ == null) {
            ErrorResponse = new global::TexasHoldemPoker.ErrorResponse();
          }
          input.ReadMessage(ErrorResponse);
          break;
        }
        case 322: {
          if (globalControlReq_ == null) {
            GlobalControlReq = new global::TexasHoldemPoker.GlobalControlReq();
          }
          input.ReadMessage(GlobalControlReq);
          break;
        }
        case 330: {
          if (globalControlResp_ == null) {
            GlobalControlResp = new global::TexasHoldemPoker.GlobalControlResp();
          }
          input.ReadMessage(GlobalControlResp);
          break;
        }
        case 338: {
          if (pleaseExitGameResp_ == null) {
            PleaseExitGameResp = new global::TexasHoldemPoker.PleaseExitGameResp();
          }
          input.ReadMessage(PleaseExitGameResp);
          break;
        }
        case 346: {
          if (cancelEscrowReq_ == null) {
            CancelEscrowReq = new global::TexasHoldemPoker.CancelEscrowReq();
          }
          input.ReadMessage(CancelEscrowReq);
          break;
        }
        case 354: {
          if (entryFailedResp_ == null) {
            EntryFailedResp = new global::TexasHoldemPoker.EntryFailedResp();
          }
          input.ReadMessage(EntryFailedResp);
          break;
        }
        case 362: {
          if (historicalRankingResp_ == null) {
            HistoricalRankingResp = new global::TexasHoldemPoker.HistoricalRankingResp();
          }
          input.ReadMessage(HistoricalRankingResp);
          break;
        }
        case 370: {
          if (dediciencyChipsResp_ == null) {
            DediciencyChipsResp = new global::TexasHoldemPoker.DediciencyChipsResp();
          }
          input.ReadMessage(DediciencyChipsResp);
          break;
        }
        case 378: {
          if (serviceResponse_ == null) {
            ServiceResponse = new global::TexasHoldemPoker.ServiceResponse();
          }
          input.ReadMessage(ServiceResponse);
          break;
        }
        // Case 386 is field 48, the first tag whose second written byte is 3.
        case 386: {
          if (abNormalTerminationGameOverResp_ == null) {
            AbNormalTerminationGameOverResp = new global::TexasHoldemPoker.AbNormalTerminationGameOverResp();
          }
          input.ReadMessage(AbNormalTerminationGameOverResp);
          break;
        }
        case 394: {
          if (chooseSeatRep_ == null) {
            ChooseSeatRep = new global::TexasHoldemPoker.ChooseSeatRep();
          }
          input.ReadMessage(ChooseSeatRep);
          break;
        }
        case 402: {
          if (matchSettlementResp_ == null) {
            MatchSettlementResp = new global::TexasHoldemPoker.MatchSettlementResp();
          }
          input.ReadMessage(MatchSettlementResp);
          break;
        }
        case 410: {
          if (buildTexasRoomReq_ == null) {
            BuildTexasRoomReq = new global::TexasHoldemPoker.BuildTexasRoomReq();
          }
          input.ReadMessage(BuildTexasRoomReq);
          break;
        }
        case 418: {
          if (blindQueryRoomrReq_ == null) {
            BlindQueryRoomrReq = new global::TexasHoldemPoker.BlindQueryRoomrReq();
          }
          input.ReadMessage(BlindQueryRoomrReq);
          break;
        }
        case 426: {
          if (roomNameQueryRoomrReq_ == null) {
            RoomNameQueryRoomrReq = new global::TexasHoldemPoker.RoomNameQueryRoomrReq();
          }
          input.ReadMessage(RoomNameQueryRoomrReq);
          break;
        }
        case 434: {
          if (administerQueryRoomrReq_ == null) {
            AdministerQueryRoomrReq = new global::TexasHoldemPoker.AdministerQueryRoomrReq();
          }
          input.ReadMessage(AdministerQueryRoomrReq);
          break;
        }
        case 442: {
          if (queryTexasRoomResp_ == null) {
            QueryTexasRoomResp = new global::TexasHoldemPoker.QueryTexasRoomResp();
          }
          input.ReadMessage(QueryTexasRoomResp);
          break;
        }
        case 450: {
          if (selectRoomReq_ == null) {
            SelectRoomReq = new global::TexasHoldemPoker.SelectRoomReq();
          }
          input.ReadMessage(SelectRoomReq);
          break;
        }
        case 458: {
          if (selectRoomResp_ == null) {
            SelectRoomResp = new global::TexasHoldemPoker.SelectRoomResp();
          }
          input.ReadMessage(SelectRoomResp);
          break;
        }
        case 466: {
          if (mapTexasRoomResp_ == null) {
            MapTexasRoomResp = new global::TexasHoldemPoker.MapTexasRoomResp();
          }
          input.ReadMessage(MapTexasRoomResp);
          break;
        }
        // 474 is the largest tag handled, field 59. After this case the loop reads the next tag or
        // ends at 0.
        case 474: {
          if (matchTimeResp_ == null) {
            MatchTimeResp = new global::TexasHoldemPoker.MatchTimeResp();
          }
          input.ReadMessage(MatchTimeResp);
          break;
        }
      }
    }
  }
}
}
