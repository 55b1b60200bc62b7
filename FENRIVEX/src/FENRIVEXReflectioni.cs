#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace FENRIVEX {

  /// <summary>Holder for reflection information generated from FENRIVEX.proto</summary>
  public static partial class FENRIVEXReflection {
    /// <summary>
    /// Assigned only inside the static constructor. If FromGeneratedCode throws there, the runtime
    /// marks the type as failed to initialize, and every later access to Descriptor throws
    /// TypeInitializationException instead of returning null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The first read of this property makes the runtime run the static constructor, so the
    /// descriptor is fully built before any caller can see it.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      // There is no setter, so once the static constructor has assigned the descriptor, nothing
      // outside this class can replace it.
      get { return descriptor; }
    }
    /// <summary>
    /// The order matters: the bytes must be decoded before FromGeneratedCode is called. Reading
    /// WrappersReflection.Descriptor and TimestampReflection.Descriptor inside the argument list
    /// starts their own static initialization first, so both dependencies exist before this
    /// descriptor is built.
    /// </summary>
    static FENRIVEXReflection() {
      // The chunks are joined with string.Concat and decoded as one string. If any chunk is edited
      // so that the joined text is no longer valid Base64, FromBase64String throws FormatException
      // and the type fails to initialize.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
              "CglVTUMucHJvdG8SA1VNQxoeZ29vZ2xlL3Byb3RvYnVmL3dyYXBwZXJzLnBy",
              "b3RvGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvIuUDCg9Db21t",
              "YW5kTWVzc2FnZXMSKAoIT3BlbkRvb3IYASABKAsyFC5VTUMuT3BlbkRvb3JN",
              "ZXNzYWdlSAASLAoIR2V0RG9vcnMYAiABKAsyGC5VTUMuR2V0RG9vcnNMaXN0",
              "TWVzc2FnZUgAEigKCEdldENhcmRzGAMgASgLMhQuVU1DLkdldENhcmRzTWVz",
              "c2FnZUgAEi8KDExvY2tPbmVFdmVudBgEIAEoCzIXLlVNQy5Mb2NrUmVjb3Jk",
              "c01lc3NhZ2VIABI7ChFMb2NrT25lQ3JlZGVudGlhbBgFIAEoCzIeLlVNQy5M",
              "b2NrT25lQ3JlZGVudGlhbHNNZXNzYWdlSAASJQoIU2h1dGRvd24YBiABKAsy",
              "ES5VTUMuRXJyb3JNZXNzYWdlSAASKgoJQ29ubmVjdGVkGAcgASgLMhUuVU1D",
              "LkNvbm5lY3RlZE1lc3NhZ2VIABIrCg1DcmVhdGVWaXNpdG9yGAggASgLMhIu",
              "VU1DLlZpc2l0b3JDcmVhdGVIABIrCg1EZWxldGVWaXNpdG9yGAkgASgLMhIu",
              "VU1DLlZpc2l0b3JEZWxldGVIABIrCghMaXZlVmlldxgKIAEoCzIXLlVNQy5H",
              "ZXRMaXZlVmlld01lc3NhZ2VIAEIICgZhY3Rpb24ikQEKDkFjdGlvbk1lc3Nh",
              "Z2VzEiYKB0Nvbm5lY3QYASABKAsyEy5VTUMuQ29ubmVjdE1lc3NhZ2VIABIj",
              "CgRQaW5nGAIgASgLMhMuVU1DLkNvbm5lY3RNZXNzYWdlSAASKAoIQ29ubmVj",
              "dDIYAyABKAsyFC5VTUMuQ29ubmVjdE1lc3NhZ2UySABCCAoGYWN0aW9uIiYK",
              "DkNvbm5lY3RNZXNzYWdlEhQKDENvbXBhbnlUb2tlbhgBIAEoCSI9Cg9Db25u",
              "ZWN0TWVzc2FnZTISFAoMQ29tcGFueVRva2VuGAEgASgJEhQKDENvbm5lY3Rp",
              "b25JZBgCIAEoCSKcAQoPT3BlbkRvb3JNZXNzYWdlEhQKDENvbm5lY3Rpb25J",
              "ZBgBIAEoCRIUCgxDb21wYW55VG9rZW4YAiABKAkSDgoGQ2FyZElEGAMgASgF",
              "Eg4KBkRvb3JJRBgEIAEoBRIOCgZUeXBlSUQYBSABKAUSLQoHVGFnSGFzaBgG",
              "IAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZSJRChNHZXREb29y",
              "c0xpc3RNZXNzYWdlEhQKDENvbm5lY3Rpb25JZBgBIAEoCRIUCgxDb21wYW55",
              "VG9rZW4YAiABKAkSDgoGQ2FyZElEGAMgASgFImMKD0dldENhcmRzTWVzc2Fn",
              "ZRIUCgxDb25uZWN0aW9uSWQYASABKAkSFAoMQ29tcGFueVRva2VuGAIgASgJ",
              "EhQKDENhcmRob2xkZXJJRBgDIAEoBRIOCgZDYXJkSUQYBCABKAUirgEKEkxv",
              "Y2tSZWNvcmRzTWVzc2FnZRIUCgxDb25uZWN0aW9uSWQYASABKAkSFAoMQ29t",
              "cGFueVRva2VuGAIgASgJEg4KBkxvY2tJRBgDIAEoBRItCgdMb2NrTWFjGAQg",
              "ASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlEi0KB1JlY29yZHMY",
              "BSABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUipwEKGUxvY2tP",
              "bmVDcmVkZW50aWFsc01lc3NhZ2USFAoMQ29ubmVjdGlvbklkGAEgASgJEhQK",
              "DENvbXBhbnlUb2tlbhgCIAEoCRIuCghVc2VybmFtZRgDIAEoCzIcLmdvb2ds",
              "ZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIuCghQYXNzd29yZBgEIAEoCzIcLmdv",
              "b2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZSJfCgxFcnJvck1lc3NhZ2USFAoM",
              "Q29ubmVjdGlvbklkGAEgASgJEgoKAklEGAIgASgFEi0KB01lc3NhZ2UYAyAB",
              "KAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUiKAoQQ29ubmVjdGVk",
              "TWVzc2FnZRIUCgxDb25uZWN0aW9uSWQYASABKAkiwQIKDVZpc2l0b3JDcmVh",
              "dGUSFAoMQ29ubmVjdGlvbklkGAEgASgJEhQKDENvbXBhbnlUb2tlbhgCIAEo",
              "CRIRCglSZXF1ZXN0SUQYAyABKAUSFAoMQ2FyZGhvbGRlcklEGAQgASgFEg4K",
              "BkNhcmRJRBgFIAEoBRIvCglGaXJzdE5hbWUYBiABKAsyHC5nb29nbGUucHJv",
              "dG9idWYuU3RyaW5nVmFsdWUSLgoITGFzdE5hbWUYByABKAsyHC5nb29nbGUu",
              "cHJvdG9idWYuU3RyaW5nVmFsdWUSKAoERnJvbRgIIAEoCzIaLmdvb2dsZS5w",
              "cm90b2J1Zi5UaW1lc3RhbXASJgoCVG8YCSABKAsyGi5nb29nbGUucHJvdG9i",
              "dWYuVGltZXN0YW1wEhgKBURvb3JzGAogAygLMgkuVU1DLkRvb3IiIgoERG9v",
              "chIKCgJJRBgBIAEoBRIOCgZUeXBlSUQYAiABKAUiYQoNVmlzaXRvckRlbGV0",
              "ZRIUCgxDb25uZWN0aW9uSWQYASABKAkSFAoMQ29tcGFueVRva2VuGAIgASgJ",
              "EhEKCVJlcXVlc3RJRBgDIAEoBRIRCglWaXNpdG9ySUQYBCABKAUidgoSR2V0",
              "TGl2ZVZpZXdNZXNzYWdlEhQKDENvbm5lY3Rpb25JZBgBIAEoCRIUCgxDb21w",
              "YW55VG9rZW4YAiABKAkSFAoMQ2FyZGhvbGRlcklEGAMgASgFEg4KBkRvb3JJ",
              "RBgEIAEoBRIOCgZUeXBlSUQYBSABKAUyPwoDVU1DEjgKB0Nvbm5lY3QSEy5V",
              "TUMuQWN0aW9uTWVzc2FnZXMaFC5VTUMuQ29tbWFuZE1lc3NhZ2VzKAEwAUIG",
              "qgIDVU1DYgZwcm90bzM="));
      // The first GeneratedClrTypeInfo has null enum and extension arrays and holds fifteen
      // message entries. Each entry gives the CLR type, its static Parser, its property names in
      // field order, and its oneof names, followed by nulls where the message has no nested enums,
      // extensions or nested types. The entries are paired with the message descriptors by
      // position, so reordering or dropping one would bind a class to the wrong message.
      // CommandMessages (ten properties) and ActionMessages (three) each declare one oneof, named
      // Action. VisitorCreate lists ten properties, ending with Doors, and Door itself lists ID
      // and TypeID. The dependency array lets references in the bytes to the wrapper and Timestamp
      // well-known types resolve to those files.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.CommandMessages), global::FENRIVEX.CommandMessages.Parser, new[]{ "OpenDoor", "GetDoors", "GetCards", "LockOneEvent", "LockOneCredential", "Shutdown", "Connected", "CreateVisitor", "DeleteVisitor", "LiveView" }, new[]{ "Action" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.ActionMessages), global::FENRIVEX.ActionMessages.Parser, new[]{ "Connect", "Ping", "Connect2" }, new[]{ "Action" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.ConnectMessage), global::FENRIVEX.ConnectMessage.Parser, new[]{ "CompanyToken" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.ConnectMessage2), global::FENRIVEX.ConnectMessage2.Parser, new[]{ "CompanyToken", "ConnectionId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.OpenDoorMessage), global::FENRIVEX.OpenDoorMessage.Parser, new[]{ "ConnectionId", "CompanyToken", "CardID", "DoorID", "TypeID", "TagHash" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.GetDoorsListMessage), global::FENRIVEX.GetDoorsListMessage.Parser, new[]{ "ConnectionId", "CompanyToken", "CardID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.GetCardsMessage), global::FENRIVEX.GetCardsMessage.Parser, new[]{ "ConnectionId", "CompanyToken", "CardholderID", "CardID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.LockRecordsMessage), global::FENRIVEX.LockRecordsMessage.Parser, new[]{ "ConnectionId", "CompanyToken", "LockID", "LockMac", "Records" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.LockOneCredentialsMessage), global::FENRIVEX.LockOneCredentialsMessage.Parser, new[]{ "ConnectionId", "CompanyToken", "Username", "Password" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.ErrorMessage), global::FENRIVEX.ErrorMessage.Parser, new[]{ "ConnectionId", "ID", "Message" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.ConnectedMessage), global::FENRIVEX.ConnectedMessage.Parser, new[]{ "ConnectionId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.VisitorCreate), global::FENRIVEX.VisitorCreate.Parser, new[]{ "ConnectionId", "CompanyToken", "RequestID", "CardholderID", "CardID", "FirstName", "LastName", "From", "To", "Doors" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.Door), global::FENRIVEX.Door.Parser, new[]{ "ID", "TypeID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.VisitorDelete), global::FENRIVEX.VisitorDelete.Parser, new[]{ "ConnectionId", "CompanyToken", "RequestID", "VisitorID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FENRIVEX.GetLiveViewMessage), global::FENRIVEX.GetLiveViewMessage.Parser, new[]{ "ConnectionId", "CompanyToken", "CardholderID", "DoorID", "TypeID" }, null, null, null, null)
          }));
    }

  }
}

#endregion Designer generated code
