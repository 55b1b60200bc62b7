#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GalleLin.Grpc.UserSession {

  /// <summary>Holder for reflection information generated from UserSession.proto</summary>
  public static class UserSessionReflection {
    #region Descriptor
    /// <summary>File descriptor for UserSession.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The getter does no locking and no null check of its own. C# runs the static constructor
      // before the first access to any static member, so a caller sees the finished descriptor. If
      // that constructor throws, this access and every later use of the class fails with
      // TypeInitializationException instead of returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Written exactly once, at the end of the static constructor, and never replaced afterward.
    /// Callers that cache the returned FileDescriptor therefore keep the same instance that message
    /// classes and reflection helpers share for the life of the process.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime calls this at most once per application domain and blocks other threads until it
    /// finishes, so concurrent first callers of Descriptor never build two descriptors. Reading the
    /// three well-known descriptors below triggers their own static initialization first. Their
    /// descriptors must exist before this one can be cross-linked against them.
    /// </summary>
    static UserSessionReflection() {
      // The serialized descriptor is stored as many short Base64 literals that string.Concat joins
      // into one string before decoding. The pieces only make sense as a whole: editing,
      // reordering or dropping any single piece corrupts the byte stream. An invalid length or
      // character makes FromBase64String throw FormatException inside the static constructor,
      // which then surfaces as a TypeInitializationException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChFVc2VyU2Vzc2lvbi5wcm90bxILVXNlclNlc3Npb24aG2dvb2dsZS9wcm90",
            "b2J1Zi9lbXB0eS5wcm90bxofZ29vZ2xlL3Byb3RvYnVmL3RpbWVzdGFtcC5w",
            "cm90bxoeZ29vZ2xlL3Byb3RvYnVmL3dyYXBwZXJzLnByb3RvIlcKGVRocmVh",
            "ZExldmVsQ2hhbmdlZFJlcXVlc3QSEQoJbG9nb2ZmQWxsGAEgASgIEhEKCWNv",
            "bXBhbnlJRBgCIAEoBRIUCgxDdXJyZW50TGV2ZWwYAyABKAUiPwoSVXNlclNl",
            "c3Npb25SZXF1ZXN0EhEKCXNlc3Npb25JRBgBIAEoCRIWCg5wcm9sb25nU2Vz",
            "c2lvbhgCIAEoCCKfAwoTVXNlclNlc3Npb25SZXNwb25zZRISCgpvcGVyYXRv",
            "cklEGAEgASgFEhEKCXNlc3Npb25JRBgCIAEoCRIRCgljb21wYW55SUQYAyAB",
            "KAUSLAoIbG9nZ2VkQXQYBCABKAsyGi5nb29nbGUucHJvdG9idWYuVGltZXN0",
            "YW1wEi0KCWV4cGlyZWRBdBgFIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1l",
            "c3RhbXASMAoMbGFzdEFjdGl2aXR5GAYgASgLMhouZ29vZ2xlLnByb3RvYnVm",
            "LlRpbWVzdGFtcBIWCg5zZXNzaW9uVGltZU91dBgHIAEoBRIWCg5tYXhUaHJl",
            "YWRMZXZlbBgIIAEoBRIRCglpcEFkZHJlc3MYCSABKAkSDwoHdGVuYW50cxgK",
            "IAMoBRIVCg1Jc0dsb2JhbEFkbWluGAsgASgIEhIKClRGQUVuYWJsZWQYDCAB",
            "KAgSEQoJVEZBU2VjcmV0GA0gASgJEhgKEFRGQVNlY3JldFByZXNlbnQYDiAB",
            "KAgSEwoLVEZBVmVyaWZpZWQYDyABKAgimwIKEFN0YXJ0U2Vzc2lvbkluZm8S",
            "EgoKb3BlcmF0b3JJRBgBIAEoBRIRCgljb21wYW55SUQYAiABKAUSFgoOc2Vz",
            "c2lvblRpbWVPdXQYAyABKAUSFgoObWF4VGhyZWFkTGV2ZWwYBCABKAUSDwoH",
            "dGVuYW50cxgFIAMoBRIRCglpcEFkZHJlc3MYBiABKAkSGAoQbm9TZXNzaW9u",
            "VGltZU91dBgHIAEoCBIVCg1Jc0dsb2JhbEFkbWluGAggASgIEhIKClRGQUVu",
            "YWJsZWQYCSABKAgSEQoJVEZBU2VjcmV0GAogASgJEhgKEFRGQVNlY3JldFBy",
            "ZXNlbnQYCyABKAgSGgoST3BlcmF0b3JMb2dnZWRGcm9tGAwgASgFIkcKFFN0",
            "YXJ0U2Vzc2lvblJlc3BvbnNlEi8KCXNlc3Npb25JRBgBIAEoCzIcLmdvb2ds",
            "ZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZSIoChNDbG9zZVNlc3Npb25SZXF1ZXN0",
            "EhEKCXNlc3Npb25JRBgBIAEoCSIrChZDbG9zZUFsbFNlc3Npb25SZXF1ZXN0",
            "EhEKCWNvbXBhbnlJRBgBIAEoBSJMCh9DbG9zZUFsbFNlc3Npb25FeGNlcHRP",
            "bmVSZXF1ZXN0EhEKCWNvbXBhbnlJRBgBIAEoBRIWCg5sZWF2ZVNlc3Npb25J",
            "RBgCIAEoCSJIChtDaGFuZ2VTZXNzaW9uVGltZU91dFJlcXVlc3QSEQoJc2Vz",
            "c2lvbklEGAEgASgJEhYKDnNlc3Npb25UaW1lT3V0GAIgASgFIioKFUxpY2Vu",
            "c2VDaGFuZ2VkUmVxdWVzdBIRCgljb21wYW55SUQYASABKAUiSwoiQ2xvc2VE",
            "ZWxldGVkT3BlcmF0b3JTZXNzaW9uUmVxdWVzdBIRCglzZXNzaW9uSUQYASAB",
            "KAkSEgoKb3BlcmF0b3JJRBgCIAEoBSJPChVUZW5hbnRzQ2hhbmdlZFJlcXVl",
            "c3QSEQoJc2Vzc2lvbklEGAEgASgJEhIKCm9wZXJhdG9ySUQYAiABKAUSDwoH",
            "dGVuYW50cxgDIAMoBSJGChlHZXRMb2dnZWRPcGVyYXRvcnNSZXF1ZXN0EhEK",
            "CXNlc3Npb25JRBgBIAEoCRIWCg5wcm9sb25nU2Vzc2lvbhgCIAEoCCJQChpH",
            "ZXRMb2dnZWRPcGVyYXRvcnNSZXNwb25zZRIyCghzZXNzaW9ucxgBIAMoCzIg",
            "LlVzZXJTZXNzaW9uLlVzZXJTZXNzaW9uUmVzcG9uc2UiQQoTQ2hlY2tMaWNl",
            "bnNlUmVxdWVzdBIRCgljb21wYW55SUQYASABKAUSFwoPYXBwbHlOZXdMaWNl",
            "bnNlGAIgASgIInsKFENoZWNrTGljZW5zZVJlc3BvbnNlEhsKE3N1Y2Nlc3Nm",
            "dWxseVVwZGF0ZWQYASABKAgSGQoRbmV3TGljZW5zZVByZXNlbnQYAiABKAgS",
            "KwoFZXJyb3IYAyABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUi",
            "SAoHdmVyc2lvbhINCgVtYWpvchgBIAEoBRINCgVtaW5vchgCIAEoBRINCgVi",
            "dWlsZBgDIAEoBRIQCghyZXZpc2lvbhgEIAEoBSJnChBDb21wb25lbnRWZXJz",
            "aW9uEhAKCGNhdGVnb3J5GAEgASgFEhMKC3Byb2R1Y3ROYW1lGAIgASgJEiwK",
            "DlByb2R1Y3RWZXJzaW9uGAMgASgLMhQuVXNlclNlc3Npb24udmVyc2lvbiIv",
            "ChpPcGVyYXRvclRGQVZlcmlmaWVkUmVxdWVzdBIRCglzZXNzaW9uSUQYASAB",
            "KAkyuQkKC1VzZXJTZXNzaW9uElQKElRocmVhZExldmVsQ2hhbmdlZBImLlVz",
            "ZXJTZXNzaW9uLlRocmVhZExldmVsQ2hhbmdlZFJlcXVlc3QaFi5nb29nbGUu",
            "cHJvdG9idWYuRW1wdHkSTwoKR2V0U2Vzc2lvbhIfLlVzZXJTZXNzaW9uLlVz",
            "ZXJTZXNzaW9uUmVxdWVzdBogLlVzZXJTZXNzaW9uLlVzZXJTZXNzaW9uUmVz",
            "cG9uc2USUAoMU3RhcnRTZXNzaW9uEh0uVXNlclNlc3Npb24uU3RhcnRTZXNz",
            "aW9uSW5mbxohLlVzZXJTZXNzaW9uLlN0YXJ0U2Vzc2lvblJlc3BvbnNlEkgK",
            "DENsb3NlU2Vzc2lvbhIgLlVzZXJTZXNzaW9uLkNsb3NlU2Vzc2lvblJlcXVl",
            "c3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSTgoPQ2xvc2VBbGxTZXNzaW9u",
            "EiMuVXNlclNlc3Npb24uQ2xvc2VBbGxTZXNzaW9uUmVxdWVzdBoWLmdvb2ds",
            "ZS5wcm90b2J1Zi5FbXB0eRJgChhDbG9zZUFsbFNlc3Npb25FeGNlcHRPbmUS",
            "LC5Vc2VyU2Vzc2lvbi5DbG9zZUFsbFNlc3Npb25FeGNlcHRPbmVSZXF1ZXN0",
            "GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5ElgKFENoYW5nZVNlc3Npb25UaW1l",
            "T3V0EiguVXNlclNlc3Npb24uQ2hhbmdlU2Vzc2lvblRpbWVPdXRSZXF1ZXN0",
            "GhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5EkwKDkxpY2Vuc2VDaGFuZ2VkEiIu",
            "VXNlclNlc3Npb24uTGljZW5zZUNoYW5nZWRSZXF1ZXN0GhYuZ29vZ2xlLnBy",
            "b3RvYnVmLkVtcHR5EmYKG0Nsb3NlRGVsZXRlZE9wZXJhdG9yU2Vzc2lvbhIv",
            "LlVzZXJTZXNzaW9uLkNsb3NlRGVsZXRlZE9wZXJhdG9yU2Vzc2lvblJlcXVl",
            "c3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHkSTAoOVGVuYW50c0NoYW5nZWQS",
            "Ii5Vc2VyU2Vzc2lvbi5UZW5hbnRzQ2hhbmdlZFJlcXVlc3QaFi5nb29nbGUu",
            "cHJvdG9idWYuRW1wdHkSZQoSR2V0TG9nZ2VkT3BlcmF0b3JzEiYuVXNlclNl",
            "c3Npb24uR2V0TG9nZ2VkT3BlcmF0b3JzUmVxdWVzdBonLlVzZXJTZXNzaW9u",
            "LkdldExvZ2dlZE9wZXJhdG9yc1Jlc3BvbnNlElMKDENoZWNrTGljZW5zZRIg",
            "LlVzZXJTZXNzaW9uLkNoZWNrTGljZW5zZVJlcXVlc3QaIS5Vc2VyU2Vzc2lv",
            "bi5DaGVja0xpY2Vuc2VSZXNwb25zZRJDCgpHZXRWZXJzaW9uEhYuZ29vZ2xl",
            "LnByb3RvYnVmLkVtcHR5Gh0uVXNlclNlc3Npb24uQ29tcG9uZW50VmVyc2lv",
            "bhJWChNPcGVyYXRvclRGQVZlcmlmaWVkEicuVXNlclNlc3Npb24uT3BlcmF0",
            "b3JURkFWZXJpZmllZFJlcXVlc3QaFi5nb29nbGUucHJvdG9idWYuRW1wdHlC",
            "HaoCGlVsdHJhQ29yZS5HcnBjLlVzZXJTZXNzaW9uYgZwcm90bzM="));
      // FromGeneratedCode parses the bytes, resolves type references against the three dependency
      // descriptors, and binds every message to the CLR metadata listed below. The outer
      // GeneratedClrTypeInfo passes null for file-level enums and extensions and then nests one
      // entry per message, 19 in all. Entries are matched to messages by position, so their order
      // must follow the order of declaration inside descriptorData. In each entry the string array
      // lists property names, which are paired by position with that message's fields. For
      // example, UserSessionResponse lists 15 names, so its first field maps to OperatorID and its
      // fifteenth to TFAVerified, and reflection accessors find the C# properties through these
      // names. The four trailing nulls in each entry mean no oneofs, no nested enums, no
      // extensions and no nested messages. Adding a field or message therefore needs matching
      // changes both in the bytes and in this table.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.ThreadLevelChangedRequest), global::GalleLin.Grpc.UserSession.ThreadLevelChangedRequest.Parser, new[]{ "LogoffAll", "CompanyID", "CurrentLevel" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.UserSessionRequest), global::GalleLin.Grpc.UserSession.UserSessionRequest.Parser, new[]{ "SessionID", "ProlongSession" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.UserSessionResponse), global::GalleLin.Grpc.UserSession.UserSessionResponse.Parser, new[]{ "OperatorID", "SessionID", "CompanyID", "LoggedAt", "ExpiredAt", "LastActivity", "SessionTimeOut", "MaxThreadLevel", "IpAddress", "Tenants", "IsGlobalAdmin", "TFAEnabled", "TFASecret", "TFASecretPresent", "TFAVerified" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.StartSessionInfo), global::GalleLin.Grpc.UserSession.StartSessionInfo.Parser, new[]{ "OperatorID", "CompanyID", "SessionTimeOut", "MaxThreadLevel", "Tenants", "IpAddress", "NoSessionTimeOut", "IsGlobalAdmin", "TFAEnabled", "TFASecret", "TFASecretPresent", "OperatorLoggedFrom" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.StartSessionResponse), global::GalleLin.Grpc.UserSession.StartSessionResponse.Parser, new[]{ "SessionID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.CloseSessionRequest), global::GalleLin.Grpc.UserSession.CloseSessionRequest.Parser, new[]{ "SessionID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.CloseAllSessionRequest), global::GalleLin.Grpc.UserSession.CloseAllSessionRequest.Parser, new[]{ "CompanyID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.CloseAllSessionExceptOneRequest), global::GalleLin.Grpc.UserSession.CloseAllSessionExceptOneRequest.Parser, new[]{ "CompanyID", "LeaveSessionID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.ChangeSessionTimeOutRequest), global::GalleLin.Grpc.UserSession.ChangeSessionTimeOutRequest.Parser, new[]{ "SessionID", "SessionTimeOut" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.LicenseChangedRequest), global::GalleLin.Grpc.UserSession.LicenseChangedRequest.Parser, new[]{ "CompanyID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.CloseDeletedOperatorSessionRequest), global::GalleLin.Grpc.UserSession.CloseDeletedOperatorSessionRequest.Parser, new[]{ "SessionID", "OperatorID" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.TenantsChangedRequest), global::GalleLin.Grpc.UserSession.TenantsChangedRequest.Parser, new[]{ "SessionID", "OperatorID", "Tenants" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.GetLoggedOperatorsRequest), global::GalleLin.Grpc.UserSession.GetLoggedOperatorsRequest.Parser, new[]{ "SessionID", "ProlongSession" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.GetLoggedOperatorsResponse), global::GalleLin.Grpc.UserSession.GetLoggedOperatorsResponse.Parser, new[]{ "Sessions" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.CheckLicenseRequest), global::GalleLin.Grpc.UserSession.CheckLicenseRequest.Parser, new[]{ "CompanyID", "ApplyNewLicense" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.CheckLicenseResponse), global::GalleLin.Grpc.UserSession.CheckLicenseResponse.Parser, new[]{ "SuccessfullyUpdated", "NewLicensePresent", "Error" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.version), global::GalleLin.Grpc.UserSession.version.Parser, new[]{ "Major", "Minor", "Build", "Revision" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.ComponentVersion), global::GalleLin.Grpc.UserSession.ComponentVersion.Parser, new[]{ "Category", "ProductName", "ProductVersion" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GalleLin.Grpc.UserSession.OperatorTFAVerifiedRequest), global::GalleLin.Grpc.UserSession.OperatorTFAVerifiedRequest.Parser, new[]{ "SessionID" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
