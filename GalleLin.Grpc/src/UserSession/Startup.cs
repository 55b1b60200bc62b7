/*
 * Defines two session-start messages: one carries operator, company, timeout, tenant, address and
 * two-factor settings, and the other returns a session identifier. Each message can copy, compare,
 * hash, size, write and parse itself in the protobuf wire format. Writing passes through WriteTo
 * to the output stream, which calls InternalWriteTo. Parsing through MergeFrom or the static
 * Parser reaches InternalMergeFrom. CalculateSize must count exactly the bytes InternalWriteTo
 * emits. Tags that parsing does not recognise are kept in _unknownFields and written back out, so
 * they survive a read-modify-write cycle.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace GalleLin.Grpc.UserSession
{
    /// <summary>Generated message class</summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class StartSessionInfo : pb::IMessage<StartSessionInfo>
        , pb::IBufferMessage
    {
      /// <summary>
      /// The factory gives the shared parser a fresh empty instance for each parse, which
      /// InternalMergeFrom then fills; the parser keeps no per-message state.
      /// </summary>
      private static readonly pb::MessageParser<StartSessionInfo> _parser = new pb::MessageParser<StartSessionInfo>(() => new StartSessionInfo());
      /// <summary>
      /// Holds wire fields that match no case in InternalMergeFrom, and stays null until the first
      /// such field; Equals, GetHashCode, CalculateSize, InternalWriteTo and both MergeFrom paths
      /// all take it into account.
      /// </summary>
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<StartSessionInfo> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        // Looks up the descriptor by position, index 3 in the message list of
        // UserSessionReflection's file descriptor, so the result depends on that list's order.
        get { return global::GalleLin.Grpc.UserSession.UserSessionReflection.Descriptor.MessageTypes[3]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public StartSessionInfo() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public StartSessionInfo(StartSessionInfo other) : this() {
        // Scalars and immutable strings are assigned directly; tenants_ and the unknown fields are
        // cloned, so the copy and the source can change their lists independently afterwards.
        operatorID_ = other.operatorID_;
        companyID_ = other.companyID_;
        sessionTimeOut_ = other.sessionTimeOut_;
        maxThreadLevel_ = other.maxThreadLevel_;
        tenants_ = other.tenants_.Clone();
        ipAddress_ = other.ipAddress_;
        noSessionTimeOut_ = other.noSessionTimeOut_;
        isGlobalAdmin_ = other.isGlobalAdmin_;
        tFAEnabled_ = other.tFAEnabled_;
        tFASecret_ = other.tFASecret_;
        tFASecretPresent_ = other.tFASecretPresent_;
        operatorLoggedFrom_ = other.operatorLoggedFrom_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public StartSessionInfo Clone() {
        // Deep copy through the copy constructor; adding to the clone's Tenants leaves this
        // message's list untouched.
        return new StartSessionInfo(this);
      }

      /// <summary>Field number for the "OperatorID" field.</summary>
      public const int OperatorIDFieldNumber = 1;
      private int operatorID_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int OperatorID {
        get { return operatorID_; }
        set {
          // No range check: any int, negatives included, is stored as given, and zero counts as
          // unset, so it is never serialized.
          operatorID_ = value;
        }
      }

      /// <summary>Field number for the "CompanyID" field.</summary>
      public const int CompanyIDFieldNumber = 2;
      private int companyID_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CompanyID {
        get { return companyID_; }
        set {
          companyID_ = value;
        }
      }

      /// <summary>Field number for the "SessionTimeOut" field.</summary>
      public const int SessionTimeOutFieldNumber = 3;
      private int sessionTimeOut_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int SessionTimeOut {
        get { return sessionTimeOut_; }
        set {
          sessionTimeOut_ = value;
        }
      }

      /// <summary>Field number for the "MaxThreadLevel" field.</summary>
      public const int MaxThreadLevelFieldNumber = 4;
      private int maxThreadLevel_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int MaxThreadLevel {
        get { return maxThreadLevel_; }
        set {
          maxThreadLevel_ = value;
        }
      }

      /// <summary>Field number for the "tenants" field.</summary>
      public const int TenantsFieldNumber = 5;
      /// <summary>
      /// Tag 42 is field 5 shifted left by three plus wire type 2, so the list is written packed:
      /// one tag, one byte length, then each value as a varint.
      /// </summary>
      private static readonly pb::FieldCodec<int> _repeated_tenants_codec
          = pb::FieldCodec.ForInt32(42);
      /// <summary>
      /// Readonly and exposed only through a getter, so callers add, remove or clear entries on
      /// this same list rather than replacing it.
      /// </summary>
      private readonly pbc::RepeatedField<int> tenants_ = new pbc::RepeatedField<int>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public pbc::RepeatedField<int> Tenants {
        get { return tenants_; }
      }

      /// <summary>Field number for the "IpAddress" field.</summary>
      public const int IpAddressFieldNumber = 6;
      /// <summary>
      /// Starts empty and can never become null because the setter rejects null; the Length checks
      /// in hashing, writing and sizing rely on that.
      /// </summary>
      private string ipAddress_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string IpAddress {
        get { return ipAddress_; }
        set {
          // CheckNotNull throws ArgumentNullException for null, so the way to clear the field is
          // to assign an empty string, which is then omitted from the output.
          ipAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "NoSessionTimeOut" field.</summary>
      public const int NoSessionTimeOutFieldNumber = 7;
      private bool noSessionTimeOut_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool NoSessionTimeOut {
        get { return noSessionTimeOut_; }
        set {
          noSessionTimeOut_ = value;
        }
      }

      /// <summary>Field number for the "IsGlobalAdmin" field.</summary>
      public const int IsGlobalAdminFieldNumber = 8;
      private bool isGlobalAdmin_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool IsGlobalAdmin {
        get { return isGlobalAdmin_; }
        set {
          isGlobalAdmin_ = value;
        }
      }

      /// <summary>Field number for the "TFAEnabled" field.</summary>
      public const int TFAEnabledFieldNumber = 9;
      private bool tFAEnabled_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool TFAEnabled {
        get { return tFAEnabled_; }
        set {
          tFAEnabled_ = value;
        }
      }

      /// <summary>Field number for the "TFASecret" field.</summary>
      public const int TFASecretFieldNumber = 10;
      /// <summary>
      /// Follows the same non-null rule as IpAddress: it starts empty, null is rejected by the
      /// setter, and an empty value is not serialized.
      /// </summary>
      private string tFASecret_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string TFASecret {
        get { return tFASecret_; }
        set {
          tFASecret_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "TFASecretPresent" field.</summary>
      public const int TFASecretPresentFieldNumber = 11;
      private bool tFASecretPresent_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool TFASecretPresent {
        get { return tFASecretPresent_; }
        set {
          tFASecretPresent_ = value;
        }
      }

      /// <summary>Field number for the "OperatorLoggedFrom" field.</summary>
      public const int OperatorLoggedFromFieldNumber = 12;
      private int operatorLoggedFrom_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int OperatorLoggedFrom {
        get { return operatorLoggedFrom_; }
        set {
          operatorLoggedFrom_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object other) {
        // The as-cast turns an object of any other type into null, which the typed overload
        // answers with false.
        return Equals(other as StartSessionInfo);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(StartSessionInfo other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // Compares field by field in declaration order and returns false at the first mismatch.
        if (OperatorID != other.OperatorID) return false;
        if (CompanyID != other.CompanyID) return false;
        if (SessionTimeOut != other.SessionTimeOut) return false;
        if (MaxThreadLevel != other.MaxThreadLevel) return false;
        // RepeatedField compares element by element, so the same tenants in a different order make
        // the messages unequal.
        if(!tenants_.Equals(other.tenants_)) return false;
        if (IpAddress != other.IpAddress) return false;
        if (NoSessionTimeOut != other.NoSessionTimeOut) return false;
        if (IsGlobalAdmin != other.IsGlobalAdmin) return false;
        if (TFAEnabled != other.TFAEnabled) return false;
        if (TFASecret != other.TFASecret) return false;
        if (TFASecretPresent != other.TFASecretPresent) return false;
        if (OperatorLoggedFrom != other.OperatorLoggedFrom) return false;
        // Unknown fields count too, so two messages whose known fields match can still be unequal.
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        // Starts at 1 and XORs in the hash of each non-default field. For example, with only
        // OperatorID set to 5, an int hashing to itself gives 1 ^ 5 = 4. Skipping defaults is
        // consistent with Equals, because equal messages have identical values.
        int hash = 1;
        if (OperatorID != 0) hash ^= OperatorID.GetHashCode();
        if (CompanyID != 0) hash ^= CompanyID.GetHashCode();
        if (SessionTimeOut != 0) hash ^= SessionTimeOut.GetHashCode();
        if (MaxThreadLevel != 0) hash ^= MaxThreadLevel.GetHashCode();
        // The list hash is mixed in even when the list is empty, unlike the scalar fields.
        hash ^= tenants_.GetHashCode();
        if (IpAddress.Length != 0) hash ^= IpAddress.GetHashCode();
        if (NoSessionTimeOut != false) hash ^= NoSessionTimeOut.GetHashCode();
        if (IsGlobalAdmin != false) hash ^= IsGlobalAdmin.GetHashCode();
        if (TFAEnabled != false) hash ^= TFAEnabled.GetHashCode();
        if (TFASecret.Length != 0) hash ^= TFASecret.GetHashCode();
        if (TFASecretPresent != false) hash ^= TFASecretPresent.GetHashCode();
        if (OperatorLoggedFrom != 0) hash ^= OperatorLoggedFrom.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override string ToString() {
        // Renders the message as diagnostic JSON, which the DebuggerDisplay attribute on the class
        // also shows.
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void WriteTo(pb::CodedOutputStream output) {
        // Hands the message to the stream, which calls InternalWriteTo with a WriteContext over
        // its buffer.
        output.WriteRawMessage(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        // Fields are written in ascending field number and only when non-default. Each raw tag is
        // the field number shifted left by three plus the wire type, so 8 is field 1 as a varint,
        // and OperatorID 7 becomes the bytes 8 and 7.
        if (OperatorID != 0) {
          output.WriteRawTag(8);
          output.WriteInt32(OperatorID);
        }
        if (CompanyID != 0) {
          output.WriteRawTag(16);
          output.WriteInt32(CompanyID);
        }
        if (SessionTimeOut != 0) {
          output.WriteRawTag(24);
          output.WriteInt32(SessionTimeOut);
        }
        if (MaxThreadLevel != 0) {
          output.WriteRawTag(32);
          output.WriteInt32(MaxThreadLevel);
        }
        // Writes nothing for an empty list, otherwise one packed block under tag 42.
        tenants_.WriteTo(ref output, _repeated_tenants_codec);
        if (IpAddress.Length != 0) {
          // Tag 50 is field 6 with wire type 2: a length prefix followed by the string's UTF-8
          // bytes.
          output.WriteRawTag(50);
          output.WriteString(IpAddress);
        }
        if (NoSessionTimeOut != false) {
          // Tag 56 is field 7 as a varint; true is encoded as the single byte 1.
          output.WriteRawTag(56);
          output.WriteBool(NoSessionTimeOut);
        }
        if (IsGlobalAdmin != false) {
          output.WriteRawTag(64);
          output.WriteBool(IsGlobalAdmin);
        }
        if (TFAEnabled != false) {
          output.WriteRawTag(72);
          output.WriteBool(TFAEnabled);
        }
        if (TFASecret.Length != 0) {
          output.WriteRawTag(82);
          output.WriteString(TFASecret);
        }
        if (TFASecretPresent != false) {
          output.WriteRawTag(88);
          output.WriteBool(TFASecretPresent);
        }
        if (OperatorLoggedFrom != 0) {
          // Tag 96 is field 12 as a varint, the highest field number this message knows.
          output.WriteRawTag(96);
          output.WriteInt32(OperatorLoggedFrom);
        }
        // Unknown fields go after all known ones, so a round trip keeps them but can move them
        // relative to known fields.
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        // Mirrors InternalWriteTo field by field. Every field number here is below 16, so each tag
        // takes one byte, hence the leading 1. For example, OperatorID 300 needs a two-byte varint
        // and adds 3 in total. A negative int32 is sign-extended and takes 10 bytes plus the tag.
        int size = 0;
        if (OperatorID != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(OperatorID);
        }
        if (CompanyID != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(CompanyID);
        }
        if (SessionTimeOut != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(SessionTimeOut);
        }
        if (MaxThreadLevel != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxThreadLevel);
        }
        // Covers the tag, the length prefix and every packed value, and is zero for an empty list.
        size += tenants_.CalculateSize(_repeated_tenants_codec);
        if (IpAddress.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(IpAddress);
        }
        if (NoSessionTimeOut != false) {
          // One tag byte plus one byte for the encoded true.
          size += 1 + 1;
        }
        if (IsGlobalAdmin != false) {
          size += 1 + 1;
        }
        if (TFAEnabled != false) {
          size += 1 + 1;
        }
        if (TFASecret.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(TFASecret);
        }
        if (TFASecretPresent != false) {
          size += 1 + 1;
        }
        if (OperatorLoggedFrom != 0) {
          size += 1 + pb::CodedOutputStream.ComputeInt32Size(OperatorLoggedFrom);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(StartSessionInfo other) {
        // A null source is ignored instead of throwing.
        if (other == null) {
          return;
        }
        // Only non-default values in other overwrite this message, so a zero, false or empty value
        // there never resets one here. For example, merging a source whose IsGlobalAdmin is false
        // into a target holding true leaves true.
        if (other.OperatorID != 0) {
          OperatorID = other.OperatorID;
        }
        if (other.CompanyID != 0) {
          CompanyID = other.CompanyID;
        }
        if (other.SessionTimeOut != 0) {
          SessionTimeOut = other.SessionTimeOut;
        }
        if (other.MaxThreadLevel != 0) {
          MaxThreadLevel = other.MaxThreadLevel;
        }
        // Tenants are appended, not replaced: [1, 2] merged with [3] gives [1, 2, 3], and merging
        // the same source twice repeats its entries.
        tenants_.Add(other.tenants_);
        if (other.IpAddress.Length != 0) {
          IpAddress = other.IpAddress;
        }
        if (other.NoSessionTimeOut != false) {
          NoSessionTimeOut = other.NoSessionTimeOut;
        }
        if (other.IsGlobalAdmin != false) {
          IsGlobalAdmin = other.IsGlobalAdmin;
        }
        if (other.TFAEnabled != false) {
          TFAEnabled = other.TFAEnabled;
        }
        if (other.TFASecret.Length != 0) {
          TFASecret = other.TFASecret;
        }
        if (other.TFASecretPresent != false) {
          TFASecretPresent = other.TFASecretPresent;
        }
        if (other.OperatorLoggedFrom != 0) {
          OperatorLoggedFrom = other.OperatorLoggedFrom;
        }
        // Combines the source's unknown fields into this message's set.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        // Parses through InternalMergeFrom on top of the current values; nothing is cleared first,
        // so scalars are overwritten and tenants appended.
        input.ReadRawMessage(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        // ReadTag returns 0 at the end of input, which ends the loop; a tag whose low three bits
        // equal 4 marks an end group and stops parsing at that point.
        while ((tag = input.ReadTag()) != 0)
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        } else {
          switch(tag) {
            default:
              // Any tag not listed below is kept as an unknown field instead of failing; this
              // includes a known field number arriving with another wire type, such as field 1 as
              // tag 10.
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 8: {
              // When a scalar appears more than once, each read overwrites the last, so the final
              // value in the input wins.
              OperatorID = input.ReadInt32();
              break;
            }
            case 16: {
              CompanyID = input.ReadInt32();
              break;
            }
            case 24: {
              SessionTimeOut = input.ReadInt32();
              break;
            }
            case 32: {
              MaxThreadLevel = input.ReadInt32();
              break;
            }
            // Tags 42 (packed block) and 40 (single varint) both carry field 5; AddEntriesFrom
            // appends in either layout, so input in both forms is accepted.
            case 42:
            case 40: {
              tenants_.AddEntriesFrom(ref input, _repeated_tenants_codec);
              break;
            }
            case 50: {
              IpAddress = input.ReadString();
              break;
            }
            case 56: {
              NoSessionTimeOut = input.ReadBool();
              break;
            }
            case 64: {
              IsGlobalAdmin = input.ReadBool();
              break;
            }
            case 72: {
              TFAEnabled = input.ReadBool();
              break;
            }
            case 82: {
              // ReadString always yields a string, so this setter's null check does not reject
              // parsed input.
              TFASecret = input.ReadString();
              break;
            }
            case 88: {
              TFASecretPresent = input.ReadBool();
              break;
            }
            case 96: {
              OperatorLoggedFrom = input.ReadInt32();
              break;
            }
          }
        }
      }
    }

    /// <summary>Generated message class</summary>
    [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
    public sealed class StartSessionResponse : pb::IMessage<StartSessionResponse>
        , pb::IBufferMessage
    {
      /// <summary>
      /// Like the other message's parser, the factory supplies an empty instance for each parse.
      /// </summary>
      private static readonly pb::MessageParser<StartSessionResponse> _parser = new pb::MessageParser<StartSessionResponse>(() => new StartSessionResponse());
      private pb::UnknownFieldSet _unknownFields;

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pb::MessageParser<StartSessionResponse> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public static pbr::MessageDescriptor Descriptor {
        // Index 4 in the same descriptor message list, so it also depends on that list's order.
        get { return global::GalleLin.Grpc.UserSession.UserSessionReflection.Descriptor.MessageTypes[4]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public StartSessionResponse() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public StartSessionResponse(StartSessionResponse other) : this() {
        // Assigns through the property; the string is shared, including a null that means
        // SessionID is absent.
        SessionID = other.SessionID;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public StartSessionResponse Clone() {
        return new StartSessionResponse(this);
      }

      /// <summary>Field number for the "SessionID" field.</summary>
      public const int SessionIDFieldNumber = 1;
      /// <summary>
      /// The codec handles a string wrapper under tag 10, field 1 length-delimited. Because the
      /// field can hold null, absent and empty can be told apart, unlike the plain strings in
      /// StartSessionInfo.
      /// </summary>
      private static readonly pb::FieldCodec<string> _single_sessionID_codec = pb::FieldCodec.ForClassWrapper<string>(10);
      /// <summary>
      /// Null means no session ID was set or received; an empty string is a present but empty
      /// value.
      /// </summary>
      private string sessionID_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public string SessionID {
        get { return sessionID_; }
        set {
          // Has no null check, unlike IpAddress, because null is this field's absent state.
          sessionID_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override bool Equals(object other) {
        return Equals(other as StartSessionResponse);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public bool Equals(StartSessionResponse other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // Compares string values, and null equals only null, so an absent ID and an empty one are
        // unequal.
        if (SessionID != other.SessionID) return false;
        return Equals(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override int GetHashCode() {
        int hash = 1;
        // Tests the backing field for null before hashing, so an absent ID contributes nothing and
        // is never dereferenced.
        if (sessionID_ != null) hash ^= SessionID.GetHashCode();
        if (_unknownFields != null) {
          hash ^= _unknownFields.GetHashCode();
        }
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void WriteTo(pb::CodedOutputStream output) {
        output.WriteRawMessage(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        if (sessionID_ != null) {
          // The codec writes tag 10, a length and the wrapped string; an empty string is still
          // written, because presence rather than content decides.
          _single_sessionID_codec.WriteTagAndValue(ref output, SessionID);
        }
        if (_unknownFields != null) {
          _unknownFields.WriteTo(ref output);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public int CalculateSize() {
        int size = 0;
        if (sessionID_ != null) {
          // Counts the tag, the length prefix and the wrapper contents together, matching what the
          // codec writes.
          size += _single_sessionID_codec.CalculateSizeWithTag(SessionID);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(StartSessionResponse other) {
        if (other == null) {
          return;
        }
        if (other.sessionID_ != null) {
          // A present value in other is copied when this message has none or when that value is
          // non-empty. So "" merged into "abc" leaves "abc", while "" merged into an absent ID
          // gives "".
          if (sessionID_ == null || other.SessionID != "") {
            SessionID = other.SessionID;
          }
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      public void MergeFrom(pb::CodedInputStream input) {
        input.ReadRawMessage(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
      void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        } else {
          switch(tag) {
            default:
              _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
              break;
            case 10: {
              // Unwraps the value and applies the same rule as MergeFrom: an empty value does not
              // replace an ID that is already present, but it does fill an absent one.
              string value = _single_sessionID_codec.Read(ref input);
              if (sessionID_ == null || value != "") {
                SessionID = value;
              }
              break;
            }
          }
        }
      }
    }
}
