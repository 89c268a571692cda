/*
 * Converts networking messages and scene-content data to and from the byte stream of Mirror's
 * NetworkWriter and NetworkReader, with one static write method and one matching read method per
 * type. Nothing on the wire labels a field, so each read method must consume fields in exactly the
 * order and encoding its write method produced. Class-typed values start with a bool presence
 * flag, enums go out as one byte or a variable-length int, and lists are handed to
 * WriteList/ReadList, which look up the element handler for their type. InitReadWriters runs
 * before the first scene loads and stores every handler in the static Writer<T>.write and
 * Reader<T>.read fields, which is how the list helpers and other generic lookups find them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
namespace Mirror
{
    /// <summary>
    /// Holds no instance state. The only shared state these methods touch is the set of delegates
    /// that InitReadWriters assigns into Writer&lt;T&gt; and Reader&lt;T&gt;, plus the position of
    /// whichever writer or reader is passed in.
    /// </summary>
    public static class GeneratedNetworkCode
    {
        /// <summary>
        /// TimeSnapshotMessage has no serialized fields, so this reads no bytes and returns a
        /// default instance; it is symmetric with _WriteTimeSnapshotMessage, which writes nothing.
        /// </summary>
        public static TimeSnapshotMessage _ReadTimeSnapshotMessage(NetworkReader reader)
        {
            return new TimeSnapshotMessage
            {
            };
        }
        /// <summary>
        /// Writes nothing; any field added to TimeSnapshotMessage must be added here and in
        /// _ReadTimeSnapshotMessage at the same position, or the bytes after it will be misread.
        /// </summary>
        public static void _WriteTimeSnapshotMessage(NetworkWriter writer, TimeSnapshotMessage value)
        {
        }
        /// <summary>
        /// Reads no bytes: ReadyMessage has an empty body, so a default instance is the whole
        /// result.
        /// </summary>
        public static ReadyMessage _ReadReadyMessage(NetworkReader reader)
        {
            return new ReadyMessage
            {
            };
        }
        /// <summary>
        /// Writes nothing. If ReadyMessage ever gains a field, this method and _ReadReadyMessage
        /// must gain it together, in the same position and encoding, or both peers will disagree on
        /// every byte that follows.
        /// </summary>
        public static void _WriteReadyMessage(NetworkWriter writer, ReadyMessage value)
        {
        }
        /// <summary>
        /// Empty body, like ReadyMessage: no bytes are consumed and a default NotReadyMessage is
        /// returned.
        /// </summary>
        public static NotReadyMessage _ReadNotReadyMessage(NetworkReader reader)
        {
            return new NotReadyMessage
            {
            };
        }
        /// <summary>
        /// Writes nothing, matching _ReadNotReadyMessage, which reads nothing.
        /// </summary>
        public static void _WriteNotReadyMessage(NetworkWriter writer, NotReadyMessage value)
        {
        }
        /// <summary>
        /// AddPlayerMessage carries no fields here, so nothing is read from the stream.
        /// </summary>
        public static AddPlayerMessage _ReadAddPlayerMessage(NetworkReader reader)
        {
            return new AddPlayerMessage
            {
            };
        }
        /// <summary>
        /// Writes nothing; the empty read above depends on this staying empty.
        /// </summary>
        public static void _WriteAddPlayerMessage(NetworkWriter writer, AddPlayerMessage value)
        {
        }
        /// <summary>
        /// Reads the scene name string, then the operation as one byte, then the customHandling
        /// flag. Object initializer members run in the order they are written, so reordering these
        /// lines changes which bytes land in which field.
        /// </summary>
        public static SceneMessage _ReadSceneMessage(NetworkReader reader)
        {
            return new SceneMessage
            {
                sceneName = reader.ReadString(),
                sceneOperation = _ReadSceneOperation(reader),
                customHandling = reader.ReadBool()
            };
        }
        /// <summary>
        /// The operation was written as a single byte; casting it back does not check that the byte
        /// names a defined SceneOperation member, so an unknown value passes through as a raw
        /// number.
        /// </summary>
        public static SceneOperation _ReadSceneOperation(NetworkReader reader)
        {
            return (SceneOperation)reader.ReadByte();
        }
        /// <summary>
        /// Field order here (name, operation, customHandling) is the contract _ReadSceneMessage
        /// relies on; change both or neither.
        /// </summary>
        public static void _WriteSceneMessage(NetworkWriter writer, SceneMessage value)
        {
            writer.WriteString(value.sceneName);
            _WriteSceneOperation(writer, value.sceneOperation);
            writer.WriteBool(value.customHandling);
        }
        /// <summary>
        /// Sends SceneOperation as exactly one byte.
        /// </summary>
        public static void _WriteSceneOperation(NetworkWriter writer, SceneOperation value)
        {
            // Only enum values 0 to 255 survive this cast unchanged, so every SceneOperation value
            // has to fit in one byte to round-trip.
            writer.WriteByte((byte)value);
        }
        /// <summary>
        /// Layout: netId as a variable-length unsigned int, so small ids take fewer bytes than a
        /// fixed four; componentIndex as one byte, limiting it to 0 to 255; functionHash as a fixed
        /// two-byte ushort; then the payload with its length prefix.
        /// </summary>
        public static CommandMessage _ReadCommandMessage(NetworkReader reader)
        {
            return new CommandMessage
            {
                netId = reader.ReadVarUInt(),
                componentIndex = reader.ReadByte(),
                functionHash = reader.ReadUShort(),
                payload = reader.ReadArraySegmentAndSize()
            };
        }
        /// <summary>
        /// Must write the four fields in the same order _ReadCommandMessage reads them: netId,
        /// componentIndex, functionHash, payload.
        /// </summary>
        public static void _WriteCommandMessage(NetworkWriter writer, CommandMessage value)
        {
            writer.WriteVarUInt(value.netId);
            writer.WriteByte(value.componentIndex);
            writer.WriteUShort(value.functionHash);
            // The payload goes last with its own size prefix, so the reader knows where it ends
            // without any outer length.
            writer.WriteArraySegmentAndSize(value.payload);
        }
        /// <summary>
        /// Uses the same four-field layout as CommandMessage, field for field; each type has its
        /// own pair, so changing one does not change the other.
        /// </summary>
        public static RpcMessage _ReadRpcMessage(NetworkReader reader)
        {
            return new RpcMessage
            {
                netId = reader.ReadVarUInt(),
                componentIndex = reader.ReadByte(),
                functionHash = reader.ReadUShort(),
                payload = reader.ReadArraySegmentAndSize()
            };
        }
        /// <summary>
        /// Mirrors _ReadRpcMessage exactly; the order netId, componentIndex, functionHash, payload
        /// is fixed.
        /// </summary>
        public static void _WriteRpcMessage(NetworkWriter writer, RpcMessage value)
        {
            writer.WriteVarUInt(value.netId);
            writer.WriteByte(value.componentIndex);
            writer.WriteUShort(value.functionHash);
            writer.WriteArraySegmentAndSize(value.payload);
        }
        /// <summary>
        /// Reads eight fields in order: netId, flags byte, sceneId, assetId, position, rotation,
        /// scale and payload. The first four determine how the remaining bytes are interpreted only
        /// by the caller; this method always reads all eight.
        /// </summary>
        public static SpawnMessage _ReadSpawnMessage(NetworkReader reader)
        {
            return new SpawnMessage
            {
                netId = reader.ReadVarUInt(),
                spawnFlags = _ReadSpawnFlags(reader),
                sceneId = reader.ReadVarULong(),
                assetId = reader.ReadVarUInt(),
                position = reader.ReadVector3(),
                rotation = reader.ReadQuaternion(),
                scale = reader.ReadVector3(),
                payload = reader.ReadArraySegmentAndSize()
            };
        }
        /// <summary>
        /// SpawnFlags is read back from one byte with no check that the bits match defined flag
        /// values.
        /// </summary>
        public static SpawnFlags _ReadSpawnFlags(NetworkReader reader)
        {
            return (SpawnFlags)reader.ReadByte();
        }
        /// <summary>
        /// Same eight-field order as _ReadSpawnMessage; inserting a field anywhere shifts
        /// everything after it for the receiver.
        /// </summary>
        public static void _WriteSpawnMessage(NetworkWriter writer, SpawnMessage value)
        {
            writer.WriteVarUInt(value.netId);
            _WriteSpawnFlags(writer, value.spawnFlags);
            writer.WriteVarULong(value.sceneId);
            writer.WriteVarUInt(value.assetId);
            // Position and scale use the Vector3 writer, rotation the Quaternion writer; these
            // come from Mirror's extension methods and are not null-flagged because they are
            // structs.
            writer.WriteVector3(value.position);
            writer.WriteQuaternion(value.rotation);
            writer.WriteVector3(value.scale);
            writer.WriteArraySegmentAndSize(value.payload);
        }
        /// <summary>
        /// Flags are written as a single byte, so all defined SpawnFlags values must fit in 0 to
        /// 255.
        /// </summary>
        public static void _WriteSpawnFlags(NetworkWriter writer, SpawnFlags value)
        {
            writer.WriteByte((byte)value);
        }
        /// <summary>
        /// Reuses the SpawnFlags byte encoding after the variable-length netId; the message is only
        /// those two fields.
        /// </summary>
        public static ChangeOwnerMessage _ReadChangeOwnerMessage(NetworkReader reader)
        {
            return new ChangeOwnerMessage
            {
                netId = reader.ReadVarUInt(),
                spawnFlags = _ReadSpawnFlags(reader)
            };
        }
        /// <summary>
        /// Order is netId then flags, matching _ReadChangeOwnerMessage.
        /// </summary>
        public static void _WriteChangeOwnerMessage(NetworkWriter writer, ChangeOwnerMessage value)
        {
            writer.WriteVarUInt(value.netId);
            _WriteSpawnFlags(writer, value.spawnFlags);
        }
        /// <summary>
        /// ObjectSpawnStartedMessage carries no fields, so nothing is read.
        /// </summary>
        public static ObjectSpawnStartedMessage _ReadObjectSpawnStartedMessage(NetworkReader reader)
        {
            return new ObjectSpawnStartedMessage
            {
            };
        }
        /// <summary>
        /// Empty write, paired with the empty read above.
        /// </summary>
        public static void _WriteObjectSpawnStartedMessage(NetworkWriter writer, ObjectSpawnStartedMessage value)
        {
        }
        /// <summary>
        /// ObjectSpawnFinishedMessage also has an empty body; a default instance is returned.
        /// </summary>
        public static ObjectSpawnFinishedMessage _ReadObjectSpawnFinishedMessage(NetworkReader reader)
        {
            return new ObjectSpawnFinishedMessage
            {
            };
        }
        /// <summary>
        /// Writes nothing, matching _ReadObjectSpawnFinishedMessage.
        /// </summary>
        public static void _WriteObjectSpawnFinishedMessage(NetworkWriter writer, ObjectSpawnFinishedMessage value)
        {
        }
        /// <summary>
        /// The whole body is one variable-length netId.
        /// </summary>
        public static ObjectDestroyMessage _ReadObjectDestroyMessage(NetworkReader reader)
        {
            return new ObjectDestroyMessage
            {
                netId = reader.ReadVarUInt()
            };
        }
        /// <summary>
        /// Writes only netId; ObjectHideMessage below has the identical byte layout, so the two can
        /// only be told apart by whatever frames the message outside these methods.
        /// </summary>
        public static void _WriteObjectDestroyMessage(NetworkWriter writer, ObjectDestroyMessage value)
        {
            writer.WriteVarUInt(value.netId);
        }
        /// <summary>
        /// Same single-netId layout as ObjectDestroyMessage.
        /// </summary>
        public static ObjectHideMessage _ReadObjectHideMessage(NetworkReader reader)
        {
            return new ObjectHideMessage
            {
                netId = reader.ReadVarUInt()
            };
        }
        /// <summary>
        /// Writes the netId as a variable-length unsigned int.
        /// </summary>
        public static void _WriteObjectHideMessage(NetworkWriter writer, ObjectHideMessage value)
        {
            writer.WriteVarUInt(value.netId);
        }
        /// <summary>
        /// Reads the netId, then the length-prefixed payload; the payload's internal structure is
        /// not parsed here.
        /// </summary>
        public static EntityStateMessage _ReadEntityStateMessage(NetworkReader reader)
        {
            return new EntityStateMessage
            {
                netId = reader.ReadVarUInt(),
                payload = reader.ReadArraySegmentAndSize()
            };
        }
        /// <summary>
        /// netId first, payload second, matching _ReadEntityStateMessage.
        /// </summary>
        public static void _WriteEntityStateMessage(NetworkWriter writer, EntityStateMessage value)
        {
            writer.WriteVarUInt(value.netId);
            writer.WriteArraySegmentAndSize(value.payload);
        }
        /// <summary>
        /// Two fixed eight-byte doubles, so the body is always 16 bytes regardless of value.
        /// </summary>
        public static NetworkPingMessage _ReadNetworkPingMessage(NetworkReader reader)
        {
            return new NetworkPingMessage
            {
                localTime = reader.ReadDouble(),
                predictedTimeAdjusted = reader.ReadDouble()
            };
        }
        /// <summary>
        /// Order localTime then predictedTimeAdjusted must match the reader; swapping them would
        /// silently exchange the two values rather than fail.
        /// </summary>
        public static void _WriteNetworkPingMessage(NetworkWriter writer, NetworkPingMessage value)
        {
            writer.WriteDouble(value.localTime);
            writer.WriteDouble(value.predictedTimeAdjusted);
        }
        /// <summary>
        /// Three doubles, always 24 bytes: localTime, predictionErrorUnadjusted,
        /// predictionErrorAdjusted, in that order.
        /// </summary>
        public static NetworkPongMessage _ReadNetworkPongMessage(NetworkReader reader)
        {
            return new NetworkPongMessage
            {
                localTime = reader.ReadDouble(),
                predictionErrorUnadjusted = reader.ReadDouble(),
                predictionErrorAdjusted = reader.ReadDouble()
            };
        }
        /// <summary>
        /// Writes the three doubles in the order _ReadNetworkPongMessage reads them.
        /// </summary>
        public static void _WriteNetworkPongMessage(NetworkWriter writer, NetworkPongMessage value)
        {
            writer.WriteDouble(value.localTime);
            writer.WriteDouble(value.predictionErrorUnadjusted);
            writer.WriteDouble(value.predictionErrorAdjusted);
        }
        /// <summary>
        /// Discovery.ServerRequest has no serialized fields, so the read is empty.
        /// </summary>
        public static Discovery.ServerRequest _ReadServerRequest(NetworkReader reader)
        {
            return new Discovery.ServerRequest
            {
            };
        }
        /// <summary>
        /// Writes nothing for a ServerRequest.
        /// </summary>
        public static void _WriteServerRequest(NetworkWriter writer, Discovery.ServerRequest value)
        {
        }
        /// <summary>
        /// Reads the uri through Mirror's ReadUri, then serverId as a variable-length signed long.
        /// </summary>
        public static Discovery.ServerResponse _ReadServerResponse(NetworkReader reader)
        {
            return new Discovery.ServerResponse
            {
                uri = reader.ReadUri(),
                serverId = reader.ReadVarLong()
            };
        }
        /// <summary>
        /// uri before serverId; the reader expects that order.
        /// </summary>
        public static void _WriteServerResponse(NetworkWriter writer, Discovery.ServerResponse value)
        {
            writer.WriteUri(value.uri);
            writer.WriteVarLong(value.serverId);
        }
        /// <summary>
        /// The request is a single string; any splitting of the name and skin code inside it
        /// happens elsewhere, not here.
        /// </summary>
        public static global::ChatAuthenticator.AuthRequestMessage _ReadAuthRequestMessage(NetworkReader reader)
        {
            return new global::ChatAuthenticator.AuthRequestMessage
            {
                authUserNameAndSkinCode = reader.ReadString()
            };
        }
        /// <summary>
        /// Writes the one string field, matching _ReadAuthRequestMessage.
        /// </summary>
        public static void _WriteAuthRequestMessage(NetworkWriter writer, global::ChatAuthenticator.AuthRequestMessage value)
        {
            writer.WriteString(value.authUserNameAndSkinCode);
        }
        /// <summary>
        /// Reads a one-byte code, so it ranges 0 to 255, followed by the message string.
        /// </summary>
        public static global::ChatAuthenticator.AuthResponseMessage _ReadAuthResponseMessage(NetworkReader reader)
        {
            return new global::ChatAuthenticator.AuthResponseMessage
            {
                code = reader.ReadByte(),
                message = reader.ReadString()
            };
        }
        /// <summary>
        /// code first, then message; the reader consumes them in that order.
        /// </summary>
        public static void _WriteAuthResponseMessage(NetworkWriter writer, global::ChatAuthenticator.AuthResponseMessage value)
        {
            writer.WriteByte(value.code);
            writer.WriteString(value.message);
        }
        /// <summary>
        /// Writes a presence flag and, when non-null, every TemplateData field in a fixed order.
        /// For a null template the output is the single false byte and nothing else; the reader
        /// then returns null without reading further.
        /// </summary>
        public static void _Write_TemplateData(NetworkWriter writer, global::TemplateData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            // Three identity strings go first: ownerName, templateID, templateName.
            writer.WriteString(value.ownerName);
            writer.WriteString(value.templateID);
            writer.WriteString(value.templateName);
            // Six feature flags, one byte each, in this exact order; the reader assigns them
            // positionally, so reordering swaps meanings.
            writer.WriteBool(value.isSupportPlayMusic);
            writer.WriteBool(value.isSupportRadioStation);
            writer.WriteBool(value.isSupportVoiceConference);
            writer.WriteBool(value.isSupportTips);
            writer.WriteBool(value.isSupportDonation);
            writer.WriteBool(value.isSupportTicket);
            // gameType is an int sent as a variable-length int.
            writer.WriteVarInt(value.gameType);
            // Five more strings follow: radioUrl, spaceName, description, spaceColorHtml and
            // spaceBaseMaterialName.
            writer.WriteString(value.radioUrl);
            writer.WriteString(value.spaceName);
            writer.WriteString(value.description);
            writer.WriteString(value.spaceColorHtml);
            writer.WriteString(value.spaceBaseMaterialName);
            // Twelve content lists follow in fixed order, from musicModels to floor; each list
            // helper writes its elements through the element writer registered in InitReadWriters.
            _Write_System_Collections_Generic_List_global__MusicModel(writer, value.musicModels);
            _Write_System_Collections_Generic_List_global__ArtData(writer, value.art);
            _Write_System_Collections_Generic_List_global__PictureData(writer, value.picture);
            _Write_System_Collections_Generic_List_global__SpaceObjData(writer, value.spaceObj);
            // A list of lists: the outer WriteList writes each inner List<SpaceObjData> through
            // the list writer registered for that type, which in turn writes each SpaceObjData.
            _Write_System_Collections_Generic_List_System_Collections_Generic_List_global__SpaceObjData__(writer, value.spaceObjDataList_AB);
            _Write_System_Collections_Generic_List_global__ThreeDLibraryData(writer, value.threeDLibrary);
            _Write_System_Collections_Generic_List_global__ResumeData(writer, value.resume);
            _Write_System_Collections_Generic_List_global__SpaceLightData(writer, value.SpaceLight);
            _Write_System_Collections_Generic_List_global__AIRoleObjData(writer, value.SpaceAIRole);
            _Write_System_Collections_Generic_List_global__CustomImgData(writer, value.customImg);
            _Write_System_Collections_Generic_List_global__TextData(writer, value.Text);
            _Write_System_Collections_Generic_List_global__FloorData(writer, value.floor);
            // A float then a string sit between the lists and the treasure configurations.
            writer.WriteFloat(value.RemoveTileCalcPara);
            writer.WriteString(value.SurfaceImageID);
            // Two configurations use the same writer, each with its own presence flag;
            // normalSpaceConfig must stay before partySpaceConfig because the reader assigns them
            // in that order.
            _Write_SpaceSpawnTreasureConfiguration(writer, value.normalSpaceConfig);
            _Write_SpaceSpawnTreasureConfiguration(writer, value.partySpaceConfig);
            // eBookData is the last field; the reader's final assignment expects it here.
            _Write_System_Collections_Generic_List_global__EBookObjData(writer, value.eBookData);
        }
        /// <summary>
        /// Forwards to WriteList, which writes each element via Writer&lt;MusicModel&gt;.write;
        /// that delegate is _Write_MusicModel once InitReadWriters has run.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__MusicModel(NetworkWriter writer, global::System.Collections.Generic.List<global::MusicModel> value)
        {
            writer.WriteList<global::MusicModel>(value);
        }
        /// <summary>
        /// Writes only the presence flag: a non-null MusicModel costs one true byte and no fields,
        /// and _Read_MusicModel turns it back into a newly constructed MusicModel.
        /// </summary>
        public static void _Write_MusicModel(NetworkWriter writer, global::MusicModel value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
        }
        /// <summary>
        /// Delegates the whole list to WriteList, which relies on _Write_ArtData being registered
        /// for the element type.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__ArtData(NetworkWriter writer, global::System.Collections.Generic.List<global::ArtData> value)
        {
            writer.WriteList<global::ArtData>(value);
        }
        /// <summary>
        /// After the presence flag: two strings, the ArtType enum, two URL strings, nested position
        /// and rotation, a float scale and four trailing strings.
        /// </summary>
        public static void _Write_ArtData(NetworkWriter writer, global::ArtData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.artID);
            writer.WriteString(value.artName);
            // ArtType is sent as a variable-length int via _Write_ArtType, not as a byte.
            _Write_ArtType(writer, value.artType);
            writer.WriteString(value.imgURL);
            writer.WriteString(value.openSeaURL);
            // posData and rotaData are themselves classes, so each adds its own presence flag
            // before its floats.
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
            writer.WriteString(value.describe);
            writer.WriteString(value.url);
            writer.WriteString(value.seo);
            writer.WriteString(value.productPrice);
        }
        /// <summary>
        /// Casts the enum to its int value and writes it with the variable-length int encoding;
        /// _Read_ArtType casts it back.
        /// </summary>
        public static void _Write_ArtType(NetworkWriter writer, global::ArtType value)
        {
            writer.WriteVarInt((int)value);
        }
        /// <summary>
        /// Presence flag plus three four-byte floats. A present Pos costs 1 + 3 × 4 = 13 bytes; a
        /// null one costs only the 1-byte false flag.
        /// </summary>
        public static void _Write_Pos(NetworkWriter writer, global::Pos value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteFloat(value.posX);
            writer.WriteFloat(value.posY);
            writer.WriteFloat(value.posZ);
        }
        /// <summary>
        /// Same layout and size as _Write_Pos: 13 bytes when present, 1 byte when null.
        /// </summary>
        public static void _Write_Rota(NetworkWriter writer, global::Rota value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteFloat(value.rotaX);
            writer.WriteFloat(value.rotaY);
            writer.WriteFloat(value.rotaZ);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_PictureData as the element writer.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__PictureData(NetworkWriter writer, global::System.Collections.Generic.List<global::PictureData> value)
        {
            writer.WriteList<global::PictureData>(value);
        }
        /// <summary>
        /// Same field sequence as ArtData, except the third field is an ObjectType enum instead of
        /// ArtType; both are variable-length ints on the wire.
        /// </summary>
        public static void _Write_PictureData(NetworkWriter writer, global::PictureData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.pictureID);
            writer.WriteString(value.pictureName);
            _Write_ObjectType(writer, value.objectType);
            writer.WriteString(value.imgURL);
            writer.WriteString(value.openSeaURL);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
            writer.WriteString(value.describe);
            writer.WriteString(value.url);
            writer.WriteString(value.seo);
            writer.WriteString(value.productPrice);
        }
        /// <summary>
        /// ObjectType values travel as variable-length ints.
        /// </summary>
        public static void _Write_ObjectType(NetworkWriter writer, global::ObjectType value)
        {
            writer.WriteVarInt((int)value);
        }
        /// <summary>
        /// Forwards to WriteList; each element goes through _Write_SpaceObjData.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__SpaceObjData(NetworkWriter writer, global::System.Collections.Generic.List<global::SpaceObjData> value)
        {
            writer.WriteList<global::SpaceObjData>(value);
        }
        /// <summary>
        /// fileSize here is a variable-length unsigned long, while objectType is a plain string,
        /// unlike the ObjectType enum in PictureData.
        /// </summary>
        public static void _Write_SpaceObjData(NetworkWriter writer, global::SpaceObjData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.fileID);
            writer.WriteString(value.fileName);
            writer.WriteVarULong(value.fileSize);
            writer.WriteString(value.objectType);
            writer.WriteString(value.describe);
            writer.WriteString(value.url);
            writer.WriteString(value.seo);
            writer.WriteString(value.spaceObjID);
            writer.WriteString(value.spaceObjName);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
        }
        /// <summary>
        /// The outer list's elements are List&lt;SpaceObjData&gt;, so this depends on the inner
        /// list writer being registered as well.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_System_Collections_Generic_List_global__SpaceObjData__(NetworkWriter writer, global::System.Collections.Generic.List<global::System.Collections.Generic.List<global::SpaceObjData>> value)
        {
            writer.WriteList<global::System.Collections.Generic.List<global::SpaceObjData>>(value);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_ThreeDLibraryData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__ThreeDLibraryData(NetworkWriter writer, global::System.Collections.Generic.List<global::ThreeDLibraryData> value)
        {
            writer.WriteList<global::ThreeDLibraryData>(value);
        }
        /// <summary>
        /// Same field names as SpaceObjData, but fileSize is written as a string here rather than a
        /// variable-length unsigned long; the two types are not interchangeable on the wire.
        /// </summary>
        public static void _Write_ThreeDLibraryData(NetworkWriter writer, global::ThreeDLibraryData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.fileID);
            writer.WriteString(value.fileName);
            writer.WriteString(value.fileSize);
            writer.WriteString(value.objectType);
            writer.WriteString(value.describe);
            writer.WriteString(value.url);
            writer.WriteString(value.seo);
            writer.WriteString(value.spaceObjID);
            writer.WriteString(value.spaceObjName);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_ResumeData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__ResumeData(NetworkWriter writer, global::System.Collections.Generic.List<global::ResumeData> value)
        {
            writer.WriteList<global::ResumeData>(value);
        }
        /// <summary>
        /// Six strings after the presence flag and no position, rotation or scale.
        /// </summary>
        public static void _Write_ResumeData(NetworkWriter writer, global::ResumeData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.fileID);
            writer.WriteString(value.fileName);
            writer.WriteString(value.fileOriginalPath);
            writer.WriteString(value.fileSize);
            writer.WriteString(value.spaceObjID);
            writer.WriteString(value.spaceObjName);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_SpaceLightData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__SpaceLightData(NetworkWriter writer, global::System.Collections.Generic.List<global::SpaceLightData> value)
        {
            writer.WriteList<global::SpaceLightData>(value);
        }
        /// <summary>
        /// After the two identity strings come range and spot angle floats, the colour string,
        /// intensity, then the shared position, rotation and scale tail.
        /// </summary>
        public static void _Write_SpaceLightData(NetworkWriter writer, global::SpaceLightData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.spaceLightID);
            writer.WriteString(value.spaceLightName);
            writer.WriteFloat(value.lightRange);
            writer.WriteFloat(value.spotAngle);
            writer.WriteString(value.lightColorHtml);
            writer.WriteFloat(value.intensity);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_AIRoleObjData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__AIRoleObjData(NetworkWriter writer, global::System.Collections.Generic.List<global::AIRoleObjData> value)
        {
            writer.WriteList<global::AIRoleObjData>(value);
        }
        /// <summary>
        /// Unlike most types here, a string (aiAgentName) follows the scale float, so it is the
        /// last field read back.
        /// </summary>
        public static void _Write_AIRoleObjData(NetworkWriter writer, global::AIRoleObjData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.spaceObjID);
            writer.WriteString(value.spaceObjName);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
            writer.WriteString(value.aiAgentName);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_CustomImgData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__CustomImgData(NetworkWriter writer, global::System.Collections.Generic.List<global::CustomImgData> value)
        {
            writer.WriteList<global::CustomImgData>(value);
        }
        /// <summary>
        /// Same shape as PictureData but with a length-prefixed byte array inserted as the third
        /// field.
        /// </summary>
        public static void _Write_CustomImgData(NetworkWriter writer, global::CustomImgData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.customImgID);
            writer.WriteString(value.customImgName);
            // WriteBytesAndSize writes a size prefix before the bytes, which lets the reader know
            // where the array ends and the ObjectType begins.
            writer.WriteBytesAndSize(value.customImgBytes);
            _Write_ObjectType(writer, value.objectType);
            writer.WriteString(value.imgURL);
            writer.WriteString(value.openSeaURL);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
            writer.WriteString(value.describe);
            writer.WriteString(value.url);
            writer.WriteString(value.seo);
            writer.WriteString(value.productPrice);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_TextData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__TextData(NetworkWriter writer, global::System.Collections.Generic.List<global::TextData> value)
        {
            writer.WriteList<global::TextData>(value);
        }
        /// <summary>
        /// TextData carries an ArtType, not an ObjectType, between its two strings and the
        /// transform fields.
        /// </summary>
        public static void _Write_TextData(NetworkWriter writer, global::TextData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.textName);
            writer.WriteString(value.textContent);
            _Write_ArtType(writer, value.artType);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_FloorData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__FloorData(NetworkWriter writer, global::System.Collections.Generic.List<global::FloorData> value)
        {
            writer.WriteList<global::FloorData>(value);
        }
        /// <summary>
        /// Two strings, then position, rotation and scale.
        /// </summary>
        public static void _Write_FloorData(NetworkWriter writer, global::FloorData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.floorName);
            writer.WriteString(value.mapsName);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
        }
        /// <summary>
        /// After the presence flag: one bool followed by six ints, each as a variable-length int.
        /// The reader assigns them in this exact order, so swapping two ints swaps their values
        /// silently.
        /// </summary>
        public static void _Write_SpaceSpawnTreasureConfiguration(NetworkWriter writer, global::SpaceSpawnTreasureConfiguration value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteBool(value.repeateSpawn);
            writer.WriteVarInt(value.repeateSpawnTime);
            writer.WriteVarInt(value.treasureSpawnRatio);
            writer.WriteVarInt(value.zeroTreasureTime);
            writer.WriteVarInt(value.treasureSpawnRatio_Min);
            writer.WriteVarInt(value.treasureSpawnRatio_Max);
            writer.WriteVarInt(value.chestRatio);
        }
        /// <summary>
        /// Forwards to WriteList with _Write_EBookObjData per element.
        /// </summary>
        public static void _Write_System_Collections_Generic_List_global__EBookObjData(NetworkWriter writer, global::System.Collections.Generic.List<global::EBookObjData> value)
        {
            writer.WriteList<global::EBookObjData>(value);
        }
        /// <summary>
        /// Like SpaceObjData with an extra allUrl string between seo and spaceObjID, and an
        /// EBookType enum after scale.
        /// </summary>
        public static void _Write_EBookObjData(NetworkWriter writer, global::EBookObjData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.fileID);
            writer.WriteString(value.fileName);
            writer.WriteVarULong(value.fileSize);
            writer.WriteString(value.objectType);
            writer.WriteString(value.describe);
            writer.WriteString(value.url);
            writer.WriteString(value.seo);
            writer.WriteString(value.allUrl);
            writer.WriteString(value.spaceObjID);
            writer.WriteString(value.spaceObjName);
            _Write_Pos(writer, value.posData);
            _Write_Rota(writer, value.rotaData);
            writer.WriteFloat(value.scale);
            _Write_EBookType(writer, value.EBookType);
        }
        /// <summary>
        /// EBookType is written as a variable-length int.
        /// </summary>
        public static void _Write_EBookType(NetworkWriter writer, global::EBookType value)
        {
            writer.WriteVarInt((int)value);
        }
        /// <summary>
        /// A false flag returns null immediately and consumes nothing more; otherwise every field
        /// is read in the order _Write_TemplateData wrote it.
        /// </summary>
        public static global::TemplateData _Read_TemplateData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            // The instance is built first and its fields assigned one by one, so each assignment
            // consumes the next value from the stream.
            global::TemplateData value = new global::TemplateData();
            value.ownerName = reader.ReadString();
            value.templateID = reader.ReadString();
            value.templateName = reader.ReadString();
            value.isSupportPlayMusic = reader.ReadBool();
            value.isSupportRadioStation = reader.ReadBool();
            value.isSupportVoiceConference = reader.ReadBool();
            value.isSupportTips = reader.ReadBool();
            value.isSupportDonation = reader.ReadBool();
            value.isSupportTicket = reader.ReadBool();
            value.gameType = reader.ReadVarInt();
            value.radioUrl = reader.ReadString();
            value.spaceName = reader.ReadString();
            value.description = reader.ReadString();
            value.spaceColorHtml = reader.ReadString();
            value.spaceBaseMaterialName = reader.ReadString();
            // The twelve list reads follow the same order as the writes, each through ReadList and
            // the element reader registered for its type.
            value.musicModels = _Read_System_Collections_Generic_List_global__MusicModel(reader);
            value.art = _Read_System_Collections_Generic_List_global__ArtData(reader);
            value.picture = _Read_System_Collections_Generic_List_global__PictureData(reader);
            value.spaceObj = _Read_System_Collections_Generic_List_global__SpaceObjData(reader);
            value.spaceObjDataList_AB = _Read_System_Collections_Generic_List_System_Collections_Generic_List_global__SpaceObjData__(reader);
            value.threeDLibrary = _Read_System_Collections_Generic_List_global__ThreeDLibraryData(reader);
            value.resume = _Read_System_Collections_Generic_List_global__ResumeData(reader);
            value.SpaceLight = _Read_System_Collections_Generic_List_global__SpaceLightData(reader);
            value.SpaceAIRole = _Read_System_Collections_Generic_List_global__AIRoleObjData(reader);
            value.customImg = _Read_System_Collections_Generic_List_global__CustomImgData(reader);
            value.Text = _Read_System_Collections_Generic_List_global__TextData(reader);
            value.floor = _Read_System_Collections_Generic_List_global__FloorData(reader);
            value.RemoveTileCalcPara = reader.ReadFloat();
            value.SurfaceImageID = reader.ReadString();
            // Normal then party, each read with its own presence flag, so either can come back
            // null independently.
            value.normalSpaceConfig = _Read_SpaceSpawnTreasureConfiguration(reader);
            value.partySpaceConfig = _Read_SpaceSpawnTreasureConfiguration(reader);
            value.eBookData = _Read_System_Collections_Generic_List_global__EBookObjData(reader);
            return value;
        }
        /// <summary>
        /// ReadList reads each element with Reader&lt;MusicModel&gt;.read, which InitReadWriters
        /// sets to _Read_MusicModel.
        /// </summary>
        public static global::System.Collections.Generic.List<global::MusicModel> _Read_System_Collections_Generic_List_global__MusicModel(NetworkReader reader)
        {
            return reader.ReadList<global::MusicModel>();
        }
        /// <summary>
        /// Reads only the presence flag; a true flag yields a new MusicModel with constructor
        /// defaults.
        /// </summary>
        public static global::MusicModel _Read_MusicModel(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::MusicModel value = new global::MusicModel();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_ArtData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::ArtData> _Read_System_Collections_Generic_List_global__ArtData(NetworkReader reader)
        {
            return reader.ReadList<global::ArtData>();
        }
        /// <summary>
        /// Field order mirrors _Write_ArtData exactly, including the nested Pos and Rota, each of
        /// which may come back null.
        /// </summary>
        public static global::ArtData _Read_ArtData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::ArtData value = new global::ArtData();
            value.artID = reader.ReadString();
            value.artName = reader.ReadString();
            value.artType = _Read_ArtType(reader);
            value.imgURL = reader.ReadString();
            value.openSeaURL = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            value.describe = reader.ReadString();
            value.url = reader.ReadString();
            value.seo = reader.ReadString();
            value.productPrice = reader.ReadString();
            return value;
        }
        /// <summary>
        /// The int is cast to ArtType without checking it names a defined member.
        /// </summary>
        public static global::ArtType _Read_ArtType(NetworkReader reader)
        {
            return (global::ArtType)reader.ReadVarInt();
        }
        /// <summary>
        /// Returns null on a false flag, otherwise reads three floats in x, y, z order.
        /// </summary>
        public static global::Pos _Read_Pos(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::Pos value = new global::Pos();
            value.posX = reader.ReadFloat();
            value.posY = reader.ReadFloat();
            value.posZ = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Same pattern as _Read_Pos: flag, then three floats.
        /// </summary>
        public static global::Rota _Read_Rota(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::Rota value = new global::Rota();
            value.rotaX = reader.ReadFloat();
            value.rotaY = reader.ReadFloat();
            value.rotaZ = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_PictureData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::PictureData> _Read_System_Collections_Generic_List_global__PictureData(NetworkReader reader)
        {
            return reader.ReadList<global::PictureData>();
        }
        /// <summary>
        /// Mirrors _Write_PictureData; the third field is decoded with _Read_ObjectType.
        /// </summary>
        public static global::PictureData _Read_PictureData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::PictureData value = new global::PictureData();
            value.pictureID = reader.ReadString();
            value.pictureName = reader.ReadString();
            value.objectType = _Read_ObjectType(reader);
            value.imgURL = reader.ReadString();
            value.openSeaURL = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            value.describe = reader.ReadString();
            value.url = reader.ReadString();
            value.seo = reader.ReadString();
            value.productPrice = reader.ReadString();
            return value;
        }
        /// <summary>
        /// Casts the variable-length int back to ObjectType with no range check.
        /// </summary>
        public static global::ObjectType _Read_ObjectType(NetworkReader reader)
        {
            return (global::ObjectType)reader.ReadVarInt();
        }
        /// <summary>
        /// Delegates to ReadList with _Read_SpaceObjData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::SpaceObjData> _Read_System_Collections_Generic_List_global__SpaceObjData(NetworkReader reader)
        {
            return reader.ReadList<global::SpaceObjData>();
        }
        /// <summary>
        /// fileSize is read as a variable-length unsigned long, matching _Write_SpaceObjData.
        /// </summary>
        public static global::SpaceObjData _Read_SpaceObjData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::SpaceObjData value = new global::SpaceObjData();
            value.fileID = reader.ReadString();
            value.fileName = reader.ReadString();
            value.fileSize = reader.ReadVarULong();
            value.objectType = reader.ReadString();
            value.describe = reader.ReadString();
            value.url = reader.ReadString();
            value.seo = reader.ReadString();
            value.spaceObjID = reader.ReadString();
            value.spaceObjName = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Each outer element is read with the registered reader for List&lt;SpaceObjData&gt;,
        /// which reads its own SpaceObjData elements.
        /// </summary>
        public static global::System.Collections.Generic.List<global::System.Collections.Generic.List<global::SpaceObjData>> _Read_System_Collections_Generic_List_System_Collections_Generic_List_global__SpaceObjData__(NetworkReader reader)
        {
            return reader.ReadList<global::System.Collections.Generic.List<global::SpaceObjData>>();
        }
        /// <summary>
        /// Delegates to ReadList with _Read_ThreeDLibraryData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::ThreeDLibraryData> _Read_System_Collections_Generic_List_global__ThreeDLibraryData(NetworkReader reader)
        {
            return reader.ReadList<global::ThreeDLibraryData>();
        }
        /// <summary>
        /// fileSize is read as a string here, matching _Write_ThreeDLibraryData rather than
        /// SpaceObjData.
        /// </summary>
        public static global::ThreeDLibraryData _Read_ThreeDLibraryData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::ThreeDLibraryData value = new global::ThreeDLibraryData();
            value.fileID = reader.ReadString();
            value.fileName = reader.ReadString();
            value.fileSize = reader.ReadString();
            value.objectType = reader.ReadString();
            value.describe = reader.ReadString();
            value.url = reader.ReadString();
            value.seo = reader.ReadString();
            value.spaceObjID = reader.ReadString();
            value.spaceObjName = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_ResumeData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::ResumeData> _Read_System_Collections_Generic_List_global__ResumeData(NetworkReader reader)
        {
            return reader.ReadList<global::ResumeData>();
        }
        /// <summary>
        /// Six strings in the order the writer emitted them.
        /// </summary>
        public static global::ResumeData _Read_ResumeData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::ResumeData value = new global::ResumeData();
            value.fileID = reader.ReadString();
            value.fileName = reader.ReadString();
            value.fileOriginalPath = reader.ReadString();
            value.fileSize = reader.ReadString();
            value.spaceObjID = reader.ReadString();
            value.spaceObjName = reader.ReadString();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_SpaceLightData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::SpaceLightData> _Read_System_Collections_Generic_List_global__SpaceLightData(NetworkReader reader)
        {
            return reader.ReadList<global::SpaceLightData>();
        }
        /// <summary>
        /// Mirrors _Write_SpaceLightData; intensity is read after the colour string, not with the
        /// other light floats.
        /// </summary>
        public static global::SpaceLightData _Read_SpaceLightData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::SpaceLightData value = new global::SpaceLightData();
            value.spaceLightID = reader.ReadString();
            value.spaceLightName = reader.ReadString();
            value.lightRange = reader.ReadFloat();
            value.spotAngle = reader.ReadFloat();
            value.lightColorHtml = reader.ReadString();
            value.intensity = reader.ReadFloat();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_AIRoleObjData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::AIRoleObjData> _Read_System_Collections_Generic_List_global__AIRoleObjData(NetworkReader reader)
        {
            return reader.ReadList<global::AIRoleObjData>();
        }
        /// <summary>
        /// aiAgentName is read last, after scale.
        /// </summary>
        public static global::AIRoleObjData _Read_AIRoleObjData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::AIRoleObjData value = new global::AIRoleObjData();
            value.spaceObjID = reader.ReadString();
            value.spaceObjName = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            value.aiAgentName = reader.ReadString();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_CustomImgData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::CustomImgData> _Read_System_Collections_Generic_List_global__CustomImgData(NetworkReader reader)
        {
            return reader.ReadList<global::CustomImgData>();
        }
        /// <summary>
        /// The byte array sits third, so its size prefix must be consumed before objectType can be
        /// read.
        /// </summary>
        public static global::CustomImgData _Read_CustomImgData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::CustomImgData value = new global::CustomImgData();
            value.customImgID = reader.ReadString();
            value.customImgName = reader.ReadString();
            value.customImgBytes = reader.ReadBytesAndSize();
            value.objectType = _Read_ObjectType(reader);
            value.imgURL = reader.ReadString();
            value.openSeaURL = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            value.describe = reader.ReadString();
            value.url = reader.ReadString();
            value.seo = reader.ReadString();
            value.productPrice = reader.ReadString();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_TextData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::TextData> _Read_System_Collections_Generic_List_global__TextData(NetworkReader reader)
        {
            return reader.ReadList<global::TextData>();
        }
        /// <summary>
        /// Reads two strings, an ArtType and the transform fields.
        /// </summary>
        public static global::TextData _Read_TextData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::TextData value = new global::TextData();
            value.textName = reader.ReadString();
            value.textContent = reader.ReadString();
            value.artType = _Read_ArtType(reader);
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_FloorData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::FloorData> _Read_System_Collections_Generic_List_global__FloorData(NetworkReader reader)
        {
            return reader.ReadList<global::FloorData>();
        }
        /// <summary>
        /// Two strings followed by position, rotation and scale.
        /// </summary>
        public static global::FloorData _Read_FloorData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::FloorData value = new global::FloorData();
            value.floorName = reader.ReadString();
            value.mapsName = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            return value;
        }
        /// <summary>
        /// Reads the bool and six variable-length ints in the writer's order; a false presence flag
        /// yields null.
        /// </summary>
        public static global::SpaceSpawnTreasureConfiguration _Read_SpaceSpawnTreasureConfiguration(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::SpaceSpawnTreasureConfiguration value = new global::SpaceSpawnTreasureConfiguration();
            value.repeateSpawn = reader.ReadBool();
            value.repeateSpawnTime = reader.ReadVarInt();
            value.treasureSpawnRatio = reader.ReadVarInt();
            value.zeroTreasureTime = reader.ReadVarInt();
            value.treasureSpawnRatio_Min = reader.ReadVarInt();
            value.treasureSpawnRatio_Max = reader.ReadVarInt();
            value.chestRatio = reader.ReadVarInt();
            return value;
        }
        /// <summary>
        /// Delegates to ReadList with _Read_EBookObjData per element.
        /// </summary>
        public static global::System.Collections.Generic.List<global::EBookObjData> _Read_System_Collections_Generic_List_global__EBookObjData(NetworkReader reader)
        {
            return reader.ReadList<global::EBookObjData>();
        }
        /// <summary>
        /// Mirrors _Write_EBookObjData, including allUrl after seo and EBookType as the final
        /// field.
        /// </summary>
        public static global::EBookObjData _Read_EBookObjData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::EBookObjData value = new global::EBookObjData();
            value.fileID = reader.ReadString();
            value.fileName = reader.ReadString();
            value.fileSize = reader.ReadVarULong();
            value.objectType = reader.ReadString();
            value.describe = reader.ReadString();
            value.url = reader.ReadString();
            value.seo = reader.ReadString();
            value.allUrl = reader.ReadString();
            value.spaceObjID = reader.ReadString();
            value.spaceObjName = reader.ReadString();
            value.posData = _Read_Pos(reader);
            value.rotaData = _Read_Rota(reader);
            value.scale = reader.ReadFloat();
            value.EBookType = _Read_EBookType(reader);
            return value;
        }
        /// <summary>
        /// Casts the variable-length int back to EBookType without validation.
        /// </summary>
        public static global::EBookType _Read_EBookType(NetworkReader reader)
        {
            return (global::EBookType)reader.ReadVarInt();
        }
        /// <summary>
        /// After the presence flag: three strings, then kill, death and assist counts as
        /// variable-length ints.
        /// </summary>
        public static void _Write_BattlePlayerData(NetworkWriter writer, global::BattlePlayerData value)
        {
            if (value == null)
            {
                writer.WriteBool(false);
                return;
            }
            writer.WriteBool(true);
            writer.WriteString(value.playerId);
            writer.WriteString(value.playerName);
            writer.WriteString(value.skin);
            writer.WriteVarInt(value.killCount);
            writer.WriteVarInt(value.deathCount);
            writer.WriteVarInt(value.assistCount);
        }
        /// <summary>
        /// Reads the same six fields in the same order, or returns null when the flag is false.
        /// </summary>
        public static global::BattlePlayerData _Read_BattlePlayerData(NetworkReader reader)
        {
            if (!reader.ReadBool())
                return null;
            global::BattlePlayerData value = new global::BattlePlayerData();
            value.playerId = reader.ReadString();
            value.playerName = reader.ReadString();
            value.skin = reader.ReadString();
            value.killCount = reader.ReadVarInt();
            value.deathCount = reader.ReadVarInt();
            value.assistCount = reader.ReadVarInt();
            return value;
        }
        /// <summary>
        /// double3 is a struct, so it has no presence flag: always three eight-byte doubles, 24
        /// bytes in total.
        /// </summary>
        public static void _Write_Unity_Mathematics_double3(NetworkWriter writer, Unity.Mathematics.double3 value)
        {
            writer.WriteDouble(value.x);
            writer.WriteDouble(value.y);
            writer.WriteDouble(value.z);
        }
        /// <summary>
        /// Reads x, y, z in the order the writer wrote them.
        /// </summary>
        public static Unity.Mathematics.double3 _Read_Unity_Mathematics_double3(NetworkReader reader)
        {
            return new Unity.Mathematics.double3
            {
                x = reader.ReadDouble(),
                y = reader.ReadDouble(),
                z = reader.ReadDouble()
            };
        }
        /// <summary>
        /// Unity calls this automatically before the first scene loads, so every handler is in
        /// place before objects in that scene can serialize anything.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitReadWriters()
        {
            // Assigning Writer<T>.write stores one delegate per type; a later assignment for the
            // same T replaces the earlier one.
            Writer<byte>.write = NetworkWriterExtensions.WriteByte;
            Writer<byte?>.write = NetworkWriterExtensions.WriteByteNullable;
            Writer<sbyte>.write = NetworkWriterExtensions.WriteSByte;
            Writer<sbyte?>.write = NetworkWriterExtensions.WriteSByteNullable;
            Writer<char>.write = NetworkWriterExtensions.WriteChar;
            Writer<char?>.write = NetworkWriterExtensions.WriteCharNullable;
            Writer<bool>.write = NetworkWriterExtensions.WriteBool;
            Writer<bool?>.write = NetworkWriterExtensions.WriteBoolNullable;
            Writer<short>.write = NetworkWriterExtensions.WriteShort;
            Writer<short?>.write = NetworkWriterExtensions.WriteShortNullable;
            Writer<ushort>.write = NetworkWriterExtensions.WriteUShort;
            Writer<ushort?>.write = NetworkWriterExtensions.WriteUShortNullable;
            // int, uint, long and ulong map to the variable-length encoders, so any int sent
            // through the generic writer is a variable-length int, matching the explicit
            // WriteVarInt calls above.
            Writer<int>.write = NetworkWriterExtensions.WriteVarInt;
            // Nullable variants have their own handlers distinct from the plain value types.
            Writer<int?>.write = NetworkWriterExtensions.WriteIntNullable;
            Writer<uint>.write = NetworkWriterExtensions.WriteVarUInt;
            Writer<uint?>.write = NetworkWriterExtensions.WriteUIntNullable;
            Writer<long>.write = NetworkWriterExtensions.WriteVarLong;
            Writer<long?>.write = NetworkWriterExtensions.WriteLongNullable;
            Writer<ulong>.write = NetworkWriterExtensions.WriteVarULong;
            Writer<ulong?>.write = NetworkWriterExtensions.WriteULongNullable;
            Writer<float>.write = NetworkWriterExtensions.WriteFloat;
            Writer<float?>.write = NetworkWriterExtensions.WriteFloatNullable;
            Writer<double>.write = NetworkWriterExtensions.WriteDouble;
            Writer<double?>.write = NetworkWriterExtensions.WriteDoubleNullable;
            Writer<decimal>.write = NetworkWriterExtensions.WriteDecimal;
            Writer<decimal?>.write = NetworkWriterExtensions.WriteDecimalNullable;
            Writer<System.Half>.write = NetworkWriterExtensions.WriteHalf;
            Writer<string>.write = NetworkWriterExtensions.WriteString;
            Writer<byte[]>.write = NetworkWriterExtensions.WriteBytesAndSize;
            Writer<ArraySegment<byte>>.write = NetworkWriterExtensions.WriteArraySegmentAndSize;
            Writer<Vector2>.write = NetworkWriterExtensions.WriteVector2;
            Writer<Vector2?>.write = NetworkWriterExtensions.WriteVector2Nullable;
            Writer<Vector3>.write = NetworkWriterExtensions.WriteVector3;
            Writer<Vector3?>.write = NetworkWriterExtensions.WriteVector3Nullable;
            Writer<Vector4>.write = NetworkWriterExtensions.WriteVector4;
            Writer<Vector4?>.write = NetworkWriterExtensions.WriteVector4Nullable;
            Writer<Vector2Int>.write = NetworkWriterExtensions.WriteVector2Int;
            Writer<Vector2Int?>.write = NetworkWriterExtensions.WriteVector2IntNullable;
            Writer<Vector3Int>.write = NetworkWriterExtensions.WriteVector3Int;
            Writer<Vector3Int?>.write = NetworkWriterExtensions.WriteVector3IntNullable;
            Writer<Color>.write = NetworkWriterExtensions.WriteColor;
            Writer<Color?>.write = NetworkWriterExtensions.WriteColorNullable;
            Writer<Color32>.write = NetworkWriterExtensions.WriteColor32;
            Writer<Color32?>.write = NetworkWriterExtensions.WriteColor32Nullable;
            Writer<Quaternion>.write = NetworkWriterExtensions.WriteQuaternion;
            Writer<Quaternion?>.write = NetworkWriterExtensions.WriteQuaternionNullable;
            Writer<Rect>.write = NetworkWriterExtensions.WriteRect;
            Writer<Rect?>.write = NetworkWriterExtensions.WriteRectNullable;
            Writer<Plane>.write = NetworkWriterExtensions.WritePlane;
            Writer<Plane?>.write = NetworkWriterExtensions.WritePlaneNullable;
            Writer<Ray>.write = NetworkWriterExtensions.WriteRay;
            Writer<Ray?>.write = NetworkWriterExtensions.WriteRayNullable;
            Writer<LayerMask>.write = NetworkWriterExtensions.WriteLayerMask;
            Writer<LayerMask?>.write = NetworkWriterExtensions.WriteLayerMaskNullable;
            Writer<Matrix4x4>.write = NetworkWriterExtensions.WriteMatrix4x4;
            Writer<Matrix4x4?>.write = NetworkWriterExtensions.WriteMatrix4x4Nullable;
            Writer<Guid>.write = NetworkWriterExtensions.WriteGuid;
            Writer<Guid?>.write = NetworkWriterExtensions.WriteGuidNullable;
            // Scene and engine object types are handled by Mirror's own extension methods.
            Writer<NetworkIdentity>.write = NetworkWriterExtensions.WriteNetworkIdentity;
            Writer<NetworkBehaviour>.write = NetworkWriterExtensions.WriteNetworkBehaviour;
            Writer<Transform>.write = NetworkWriterExtensions.WriteTransform;
            Writer<GameObject>.write = NetworkWriterExtensions.WriteGameObject;
            Writer<Uri>.write = NetworkWriterExtensions.WriteUri;
            Writer<Texture2D>.write = NetworkWriterExtensions.WriteTexture2D;
            Writer<Sprite>.write = NetworkWriterExtensions.WriteSprite;
            Writer<DateTime>.write = NetworkWriterExtensions.WriteDateTime;
            Writer<DateTime?>.write = NetworkWriterExtensions.WriteDateTimeNullable;
            // Message types map to the methods in this class; each must have a matching reader
            // assignment below.
            Writer<TimeSnapshotMessage>.write = _WriteTimeSnapshotMessage;
            Writer<ReadyMessage>.write = _WriteReadyMessage;
            Writer<NotReadyMessage>.write = _WriteNotReadyMessage;
            Writer<AddPlayerMessage>.write = _WriteAddPlayerMessage;
            Writer<SceneMessage>.write = _WriteSceneMessage;
            Writer<SceneOperation>.write = _WriteSceneOperation;
            Writer<CommandMessage>.write = _WriteCommandMessage;
            Writer<RpcMessage>.write = _WriteRpcMessage;
            Writer<SpawnMessage>.write = _WriteSpawnMessage;
            Writer<SpawnFlags>.write = _WriteSpawnFlags;
            Writer<ChangeOwnerMessage>.write = _WriteChangeOwnerMessage;
            Writer<ObjectSpawnStartedMessage>.write = _WriteObjectSpawnStartedMessage;
            Writer<ObjectSpawnFinishedMessage>.write = _WriteObjectSpawnFinishedMessage;
            Writer<ObjectDestroyMessage>.write = _WriteObjectDestroyMessage;
            Writer<ObjectHideMessage>.write = _WriteObjectHideMessage;
            Writer<EntityStateMessage>.write = _WriteEntityStateMessage;
            Writer<NetworkPingMessage>.write = _WriteNetworkPingMessage;
            Writer<NetworkPongMessage>.write = _WriteNetworkPongMessage;
            // SyncData and PredictedSyncData use handlers defined in other classes.
            Writer<SyncData>.write = SyncDataReaderWriter.WriteSyncData;
            Writer<PredictedSyncData>.write = PredictedSyncDataReadWrite.WritePredictedSyncData;
            Writer<Discovery.ServerRequest>.write = _WriteServerRequest;
            Writer<Discovery.ServerResponse>.write = _WriteServerResponse;
            Writer<global::ChatAuthenticator.AuthRequestMessage>.write = _WriteAuthRequestMessage;
            Writer<global::ChatAuthenticator.AuthResponseMessage>.write = _WriteAuthResponseMessage;
            // Each list type is registered next to its element type, because WriteList looks up
            // the element writer at runtime.
            Writer<global::TemplateData>.write = _Write_TemplateData;
            Writer<global::System.Collections.Generic.List<global::MusicModel>>.write = _Write_System_Collections_Generic_List_global__MusicModel;
            Writer<global::MusicModel>.write = _Write_MusicModel;
            Writer<global::System.Collections.Generic.List<global::ArtData>>.write = _Write_System_Collections_Generic_List_global__ArtData;
            Writer<global::ArtData>.write = _Write_ArtData;
            Writer<global::ArtType>.write = _Write_ArtType;
            Writer<global::Pos>.write = _Write_Pos;
            Writer<global::Rota>.write = _Write_Rota;
            Writer<global::System.Collections.Generic.List<global::PictureData>>.write = _Write_System_Collections_Generic_List_global__PictureData;
            Writer<global::PictureData>.write = _Write_PictureData;
            Writer<global::ObjectType>.write = _Write_ObjectType;
            Writer<global::System.Collections.Generic.List<global::SpaceObjData>>.write = _Write_System_Collections_Generic_List_global__SpaceObjData;
            Writer<global::SpaceObjData>.write = _Write_SpaceObjData;
            // The nested list writer works only because the inner List<SpaceObjData> writer is
            // also registered.
            Writer<global::System.Collections.Generic.List<global::System.Collections.Generic.List<global::SpaceObjData>>>.write = _Write_System_Collections_Generic_List_System_Collections_Generic_List_global__SpaceObjData__;
            Writer<global::System.Collections.Generic.List<global::ThreeDLibraryData>>.write = _Write_System_Collections_Generic_List_global__ThreeDLibraryData;
            Writer<global::ThreeDLibraryData>.write = _Write_ThreeDLibraryData;
            Writer<global::System.Collections.Generic.List<global::ResumeData>>.write = _Write_System_Collections_Generic_List_global__ResumeData;
            Writer<global::ResumeData>.write = _Write_ResumeData;
            Writer<global::System.Collections.Generic.List<global::SpaceLightData>>.write = _Write_System_Collections_Generic_List_global__SpaceLightData;
            Writer<global::SpaceLightData>.write = _Write_SpaceLightData;
            Writer<global::System.Collections.Generic.List<global::AIRoleObjData>>.write = _Write_System_Collections_Generic_List_global__AIRoleObjData;
            Writer<global::AIRoleObjData>.write = _Write_AIRoleObjData;
            Writer<global::System.Collections.Generic.List<global::CustomImgData>>.write = _Write_System_Collections_Generic_List_global__CustomImgData;
            Writer<global::CustomImgData>.write = _Write_CustomImgData;
            Writer<global::System.Collections.Generic.List<global::TextData>>.write = _Write_System_Collections_Generic_List_global__TextData;
            Writer<global::TextData>.write = _Write_TextData;
            Writer<global::System.Collections.Generic.List<global::FloorData>>.write = _Write_System_Collections_Generic_List_global__FloorData;
            Writer<global::FloorData>.write = _Write_FloorData;
            Writer<global::SpaceSpawnTreasureConfiguration>.write = _Write_SpaceSpawnTreasureConfiguration;
            Writer<global::System.Collections.Generic.List<global::EBookObjData>>.write = _Write_System_Collections_Generic_List_global__EBookObjData;
            Writer<global::EBookObjData>.write = _Write_EBookObjData;
            Writer<global::EBookType>.write = _Write_EBookType;
            Writer<global::BattlePlayerData>.write = _Write_BattlePlayerData;
            Writer<Unity.Mathematics.double3>.write = _Write_Unity_Mathematics_double3;
            // Reader assignments parallel the writers: each reader must decode exactly what its
            // writer encodes.
            Reader<byte>.read = NetworkReaderExtensions.ReadByte;
            Reader<byte?>.read = NetworkReaderExtensions.ReadByteNullable;
            Reader<sbyte>.read = NetworkReaderExtensions.ReadSByte;
            Reader<sbyte?>.read = NetworkReaderExtensions.ReadSByteNullable;
            Reader<char>.read = NetworkReaderExtensions.ReadChar;
            Reader<char?>.read = NetworkReaderExtensions.ReadCharNullable;
            Reader<bool>.read = NetworkReaderExtensions.ReadBool;
            Reader<bool?>.read = NetworkReaderExtensions.ReadBoolNullable;
            Reader<short>.read = NetworkReaderExtensions.ReadShort;
            Reader<short?>.read = NetworkReaderExtensions.ReadShortNullable;
            Reader<ushort>.read = NetworkReaderExtensions.ReadUShort;
            Reader<ushort?>.read = NetworkReaderExtensions.ReadUShortNullable;
            // int is read with ReadVarInt, matching the WriteVarInt used for the same type above.
            Reader<int>.read = NetworkReaderExtensions.ReadVarInt;
            Reader<int?>.read = NetworkReaderExtensions.ReadIntNullable;
            Reader<uint>.read = NetworkReaderExtensions.ReadVarUInt;
            Reader<uint?>.read = NetworkReaderExtensions.ReadUIntNullable;
            Reader<long>.read = NetworkReaderExtensions.ReadVarLong;
            Reader<long?>.read = NetworkReaderExtensions.ReadLongNullable;
            Reader<ulong>.read = NetworkReaderExtensions.ReadVarULong;
            Reader<ulong?>.read = NetworkReaderExtensions.ReadULongNullable;
            Reader<float>.read = NetworkReaderExtensions.ReadFloat;
            Reader<float?>.read = NetworkReaderExtensions.ReadFloatNullable;
            Reader<double>.read = NetworkReaderExtensions.ReadDouble;
            Reader<double?>.read = NetworkReaderExtensions.ReadDoubleNullable;
            Reader<decimal>.read = NetworkReaderExtensions.ReadDecimal;
            Reader<decimal?>.read = NetworkReaderExtensions.ReadDecimalNullable;
            Reader<System.Half>.read = NetworkReaderExtensions.ReadHalf;
            Reader<string>.read = NetworkReaderExtensions.ReadString;
            Reader<byte[]>.read = NetworkReaderExtensions.ReadBytesAndSize;
            Reader<ArraySegment<byte>>.read = NetworkReaderExtensions.ReadArraySegmentAndSize;
            Reader<Vector2>.read = NetworkReaderExtensions.ReadVector2;
            Reader<Vector2?>.read = NetworkReaderExtensions.ReadVector2Nullable;
            Reader<Vector3>.read = NetworkReaderExtensions.ReadVector3;
            Reader<Vector3?>.read = NetworkReaderExtensions.ReadVector3Nullable;
            Reader<Vector4>.read = NetworkReaderExtensions.ReadVector4;
            Reader<Vector4?>.read = NetworkReaderExtensions.ReadVector4Nullable;
            Reader<Vector2Int>.read = NetworkReaderExtensions.ReadVector2Int;
            Reader<Vector2Int?>.read = NetworkReaderExtensions.ReadVector2IntNullable;
            Reader<Vector3Int>.read = NetworkReaderExtensions.ReadVector3Int;
            Reader<Vector3Int?>.read = NetworkReaderExtensions.ReadVector3IntNullable;
            Reader<Color>.read = NetworkReaderExtensions.ReadColor;
            Reader<Color?>.read = NetworkReaderExtensions.ReadColorNullable;
            Reader<Color32>.read = NetworkReaderExtensions.ReadColor32;
            Reader<Color32?>.read = NetworkReaderExtensions.ReadColor32Nullable;
            Reader<Quaternion>.read = NetworkReaderExtensions.ReadQuaternion;
            Reader<Quaternion?>.read = NetworkReaderExtensions.ReadQuaternionNullable;
            Reader<Rect>.read = NetworkReaderExtensions.ReadRect;
            Reader<Rect?>.read = NetworkReaderExtensions.ReadRectNullable;
            Reader<Plane>.read = NetworkReaderExtensions.ReadPlane;
            Reader<Plane?>.read = NetworkReaderExtensions.ReadPlaneNullable;
            Reader<Ray>.read = NetworkReaderExtensions.ReadRay;
            Reader<Ray?>.read = NetworkReaderExtensions.ReadRayNullable;
            Reader<LayerMask>.read = NetworkReaderExtensions.ReadLayerMask;
            Reader<LayerMask?>.read = NetworkReaderExtensions.ReadLayerMaskNullable;
            Reader<Matrix4x4>.read = NetworkReaderExtensions.ReadMatrix4x4;
            Reader<Matrix4x4?>.read = NetworkReaderExtensions.ReadMatrix4x4Nullable;
            Reader<Guid>.read = NetworkReaderExtensions.ReadGuid;
            Reader<Guid?>.read = NetworkReaderExtensions.ReadGuidNullable;
            Reader<NetworkIdentity>.read = NetworkReaderExtensions.ReadNetworkIdentity;
            Reader<NetworkBehaviour>.read = NetworkReaderExtensions.ReadNetworkBehaviour;
            Reader<NetworkBehaviourSyncVar>.read = NetworkReaderExtensions.ReadNetworkBehaviourSyncVar;
            Reader<Transform>.read = NetworkReaderExtensions.ReadTransform;
            Reader<GameObject>.read = NetworkReaderExtensions.ReadGameObject;
            Reader<Uri>.read = NetworkReaderExtensions.ReadUri;
            Reader<Texture2D>.read = NetworkReaderExtensions.ReadTexture2D;
            Reader<Sprite>.read = NetworkReaderExtensions.ReadSprite;
            Reader<DateTime>.read = NetworkReaderExtensions.ReadDateTime;
            Reader<DateTime?>.read = NetworkReaderExtensions.ReadDateTimeNullable;
            // Message readers come from this class and pair one-to-one with the message writers.
            Reader<TimeSnapshotMessage>.read = _ReadTimeSnapshotMessage;
            Reader<ReadyMessage>.read = _ReadReadyMessage;
            Reader<NotReadyMessage>.read = _ReadNotReadyMessage;
            Reader<AddPlayerMessage>.read = _ReadAddPlayerMessage;
            Reader<SceneMessage>.read = _ReadSceneMessage;
            Reader<SceneOperation>.read = _ReadSceneOperation;
            Reader<CommandMessage>.read = _ReadCommandMessage;
            Reader<RpcMessage>.read = _ReadRpcMessage;
            Reader<SpawnMessage>.read = _ReadSpawnMessage;
            Reader<SpawnFlags>.read = _ReadSpawnFlags;
            Reader<ChangeOwnerMessage>.read = _ReadChangeOwnerMessage;
            Reader<ObjectSpawnStartedMessage>.read = _ReadObjectSpawnStartedMessage;
            Reader<ObjectSpawnFinishedMessage>.read = _ReadObjectSpawnFinishedMessage;
            Reader<ObjectDestroyMessage>.read = _ReadObjectDestroyMessage;
            Reader<ObjectHideMessage>.read = _ReadObjectHideMessage;
            Reader<EntityStateMessage>.read = _ReadEntityStateMessage;
            Reader<NetworkPingMessage>.read = _ReadNetworkPingMessage;
            Reader<NetworkPongMessage>.read = _ReadNetworkPongMessage;
            // These reuse the external SyncData and PredictedSyncData readers.
            Reader<SyncData>.read = SyncDataReaderWriter.ReadSyncData;
            Reader<PredictedSyncData>.read = PredictedSyncDataReadWrite.ReadPredictedSyncData;
            Reader<Discovery.ServerRequest>.read = _ReadServerRequest;
            Reader<Discovery.ServerResponse>.read = _ReadServerResponse;
            Reader<global::ChatAuthenticator.AuthRequestMessage>.read = _ReadAuthRequestMessage;
            Reader<global::ChatAuthenticator.AuthResponseMessage>.read = _ReadAuthResponseMessage;
            // Content-type readers, each list reader alongside its element reader, which ReadList
            // looks up per element.
            Reader<global::TemplateData>.read = _Read_TemplateData;
            Reader<global::System.Collections.Generic.List<global::MusicModel>>.read = _Read_System_Collections_Generic_List_global__MusicModel;
            Reader<global::MusicModel>.read = _Read_MusicModel;
            Reader<global::System.Collections.Generic.List<global::ArtData>>.read = _Read_System_Collections_Generic_List_global__ArtData;
            Reader<global::ArtData>.read = _Read_ArtData;
            Reader<global::ArtType>.read = _Read_ArtType;
            Reader<global::Pos>.read = _Read_Pos;
            Reader<global::Rota>.read = _Read_Rota;
            Reader<global::System.Collections.Generic.List<global::PictureData>>.read = _Read_System_Collections_Generic_List_global__PictureData;
            Reader<global::PictureData>.read = _Read_PictureData;
            Reader<global::ObjectType>.read = _Read_ObjectType;
            Reader<global::System.Collections.Generic.List<global::SpaceObjData>>.read = _Read_System_Collections_Generic_List_global__SpaceObjData;
            Reader<global::SpaceObjData>.read = _Read_SpaceObjData;
            Reader<global::System.Collections.Generic.List<global::System.Collections.Generic.List<global::SpaceObjData>>>.read = _Read_System_Collections_Generic_List_System_Collections_Generic_List_global__SpaceObjData__;
            Reader<global::System.Collections.Generic.List<global::ThreeDLibraryData>>.read = _Read_System_Collections_Generic_List_global__ThreeDLibraryData;
            Reader<global::ThreeDLibraryData>.read = _Read_ThreeDLibraryData;
            Reader<global::System.Collections.Generic.List<global::ResumeData>>.read = _Read_System_Collections_Generic_List_global__ResumeData;
            Reader<global::ResumeData>.read = _Read_ResumeData;
            Reader<global::System.Collections.Generic.List<global::SpaceLightData>>.read = _Read_System_Collections_Generic_List_global__SpaceLightData;
            Reader<global::SpaceLightData>.read = _Read_SpaceLightData;
            Reader<global::System.Collections.Generic.List<global::AIRoleObjData>>.read = _Read_System_Collections_Generic_List_global__AIRoleObjData;
            Reader<global::AIRoleObjData>.read = _Read_AIRoleObjData;
            Reader<global::System.Collections.Generic.List<global::CustomImgData>>.read = _Read_System_Collections_Generic_List_global__CustomImgData;
            Reader<global::CustomImgData>.read = _Read_CustomImgData;
            Reader<global::System.Collections.Generic.List<global::TextData>>.read = _Read_System_Collections_Generic_List_global__TextData;
            Reader<global::TextData>.read = _Read_TextData;
            Reader<global::System.Collections.Generic.List<global::FloorData>>.read = _Read_System_Collections_Generic_List_global__FloorData;
            Reader<global::FloorData>.read = _Read_FloorData;
            Reader<global::SpaceSpawnTreasureConfiguration>.read = _Read_SpaceSpawnTreasureConfiguration;
            Reader<global::System.Collections.Generic.List<global::EBookObjData>>.read = _Read_System_Collections_Generic_List_global__EBookObjData;
            Reader<global::EBookObjData>.read = _Read_EBookObjData;
            Reader<global::EBookType>.read = _Read_EBookType;
            Reader<global::BattlePlayerData>.read = _Read_BattlePlayerData;
            // Last registration; double3 reads three doubles with no presence flag.
            Reader<Unity.Mathematics.double3>.read = _Read_Unity_Mathematics_double3;
        }
    }
}
