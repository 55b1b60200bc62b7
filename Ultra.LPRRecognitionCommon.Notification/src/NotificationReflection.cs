/*
 * Builds and exposes the protobuf file descriptor for Notification.proto, which the protobuf
 * runtime uses to describe, reflect over and parse the notification messages. The static
 * constructor decodes an embedded descriptor, links it to the Empty well-known type's descriptor,
 * and maps each message to its CLR class and parser. The Descriptor property then returns that
 * single shared instance, built once by C# static initialization.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Ultra.LPRRecognitionCommon.Notification {

  /// <summary>Holder for reflection information generated from Notification.proto</summary>
  public static class NotificationReflection {

    #region Descriptor
    /// <summary>File descriptor for Notification.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the instance built by the static constructor; if that construction threw, callers
      // get a TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and shared by every caller afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static NotificationReflection() {
      // The concatenated text is the serialized descriptor in base64; malformed text makes
      // FromBase64String throw FormatException, which surfaces as a TypeInitializationException on
      // first use.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChJOb3RpZmljYXRpb24ucHJvdG8SEkxQUlJlY29nbml0aW9uR3JwYxobZ29v",
            "Z2xlL3Byb3RvYnVmL2VtcHR5LnByb3RvIoQBCg1BY3Rpb25NZXNzYWdlEjUK",
            "B0Nvbm5lY3QYASABKAsyIi5MUFJSZWNvZ25pdGlvbkdycGMuQ29ubmVjdE1l",
            "c3NhZ2VIABIyCgRQaW5nGAIgASgLMiIuTFBSUmVjb2duaXRpb25HcnBjLkNv",
            "bm5lY3RNZXNzYWdlSABCCAoGYWN0aW9uIisKDkNvbm5lY3RNZXNzYWdlEhkK",
            "EUNvbXBhbnlOYW1lVW5pcXVlGAEgASgJItEBChNOb3RpZmljYXRpb25NZXNz",
            "YWdlEioKCFNodXRkb3duGAEgASgLMhYuZ29vZ2xlLnByb3RvYnVmLkVtcHR5",
            "SAASMQoHTWVzc2FnZRgCIAEoCzIeLkxQUlJlY29nbml0aW9uR3JwYy5MUFJN",
            "ZXNzYWdlSAASJgoEUGluZxgDIAEoCzIWLmdvb2dsZS5wcm90b2J1Zi5FbXB0",
            "eUgAEikKB1Jlc3RhcnQYBCABKAsyFi5nb29nbGUucHJvdG9idWYuRW1wdHlI",
            "AEIICgZhY3Rpb24iNAoKTFBSTWVzc2FnZRIQCghDYW1lcmFJRBgBIAEoBRIU",
            "CgxMaWNlbnNlUGxhdGUYAiABKAkycAoTTm90aWZpY2F0aW9uU2VydmljZRJZ",
            "CgdDb25uZWN0EiEuTFBSUmVjb2duaXRpb25HcnBjLkFjdGlvbk1lc3NhZ2Ua",
            "Jy5MUFJSZWNvZ25pdGlvbkdycGMuTm90aWZpY2F0aW9uTWVzc2FnZSgBMAFC",
            "KqoCJ1VsdHJhLkxQUlJlY29nbml0aW9uQ29tbW9uLk5vdGlmaWNhdGlvbmIG",
            "cHJvdG8z"));
      // The dependency array supplies Empty's descriptor so references to the imported type
      // resolve. The type-info entries are matched by position to the messages in the descriptor.
      // ActionMessage and NotificationMessage each put their fields in a oneof named Action, so at
      // most one of those fields is set at a time.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Ultra.LPRRecognitionCommon.Notification.ActionMessage), global::Ultra.LPRRecognitionCommon.Notification.ActionMessage.Parser, new[]{ "Connect", "Ping" }, new[]{ "Action" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ultra.LPRRecognitionCommon.Notification.ConnectMessage), global::Ultra.LPRRecognitionCommon.Notification.ConnectMessage.Parser, new[]{ "CompanyNameUnique" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ultra.LPRRecognitionCommon.Notification.NotificationMessage), global::Ultra.LPRRecognitionCommon.Notification.NotificationMessage.Parser, new[]{ "Shutdown", "Message", "Ping", "Restart" }, new[]{ "Action" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Ultra.LPRRecognitionCommon.Notification.LPRMessage), global::Ultra.LPRRecognitionCommon.Notification.LPRMessage.Parser, new[]{ "CameraID", "LicensePlate" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
