/*
 * Builds the protobuf reflection descriptor for the collection messages once and exposes it
 * through a read-only static property. The static constructor decodes an embedded base64
 * descriptor and links it to the Empty, Timestamp and Wrappers well-known descriptors it depends
 * on. It then attaches five generated message classes, with their parsers and property names, to
 * that descriptor. The first access to Descriptor runs this constructor, so the field is set
 * before it is read. If building the descriptor throws, the type initializer fails and every later
 * access to the class throws as well.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace RALNERIX.FaceRecognitionCommon.Collections {

  /// <summary>Holder for reflection information generated from Collection.proto</summary>
  public static class CollectionReflection {

    #region Descriptor
    /// <summary>File descriptor for Collection.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the cached instance, so every caller gets the same descriptor and no work is
      // repeated.
      get { return descriptor; }
    }
    /// <summary>
    /// Written only by the static constructor and never reassigned afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this at most once per application domain, even when several threads touch
    /// the class at the same moment.
    /// </summary>
    static CollectionReflection() {
      // The chunks are concatenated into one base64 string before decoding. Changing any chunk
      // either makes decoding throw or produces a descriptor that no longer matches the message
      // classes listed below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBDb2xsZWN0aW9uLnByb3RvEhNGYWNlUmVjb2duaXRpb25HcnBjGhtnb29n",
            "bGUvcHJvdG9idWYvZW1wdHkucHJvdG8aH2dvb2dsZS9wcm90b2J1Zi90aW1l",
            "c3RhbXAucHJvdG8aHmdvb2dsZS9wcm90b2J1Zi93cmFwcGVycy5wcm90byJE",
            "Cg9HZXRMaXN0UmVzcG9uc2USMQoLQ29tcGFueUxpc3QYASADKAsyHC5GYWNl",
            "UmVjb2duaXRpb25HcnBjLkNvbXBhbnki6wEKB0NvbXBhbnkSCgoCSUQYASAB",
            "KAUSEQoJQ29tcGFueUlEGAIgASgFEhUKDUNvbGxlY3Rpb25Bcm4YAyABKAkS",
            "FgoOQ29sbGVjdGlvbk5hbWUYBCABKAkSLQoJQ3JlYXRlZE9uGAUgASgLMhou",
            "Z29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBItCglVcGRhdGVkT24YBiABKAsy",
            "Gi5nb29nbGUucHJvdG9idWYuVGltZXN0YW1wEhMKC1doZXJlRXhpc3RzGAcg",
            "ASgFEhMKC0lzQ29ubmVjdGVkGAggASgIEgoKAklQGAkgASgJIj4KDlN0cmlu",
            "Z1Jlc3BvbnNlEiwKBlJlc3VsdBgBIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5T",
            "dHJpbmdWYWx1ZSJCChVDcmVhdGVDb2xsZWN0aW9uTW9kZWwSEQoJQ29tcGFu",
            "eUlEGAEgASgFEhYKDkNvbGxlY3Rpb25OYW1lGAIgASgJIi8KFURlbGV0ZUNv",
            "bGxlY3Rpb25Nb2RlbBIWCg5Db2xsZWN0aW9uTmFtZRgBIAEoCTKSAgoRQ29s",
            "bGVjdGlvblNlcnZpY2USRwoHR2V0TGlzdBIWLmdvb2dsZS5wcm90b2J1Zi5F",
            "bXB0eRokLkZhY2VSZWNvZ25pdGlvbkdycGMuR2V0TGlzdFJlc3BvbnNlElkK",
            "BkNyZWF0ZRIqLkZhY2VSZWNvZ25pdGlvbkdycGMuQ3JlYXRlQ29sbGVjdGlv",
            "bk1vZGVsGiMuRmFjZVJlY29nbml0aW9uR3JwYy5TdHJpbmdSZXNwb25zZRJZ",
            "CgZEZWxldGUSKi5GYWNlUmVjb2duaXRpb25HcnBjLkRlbGV0ZUNvbGxlY3Rp",
            "b25Nb2RlbBojLkZhY2VSZWNvZ25pdGlvbkdycGMuU3RyaW5nUmVzcG9uc2VC",
            "KKoCJU1QVy5GYWNlUmVjb2duaXRpb25Db21tb24uQ29sbGVjdGlvbnNiBnBy",
            "b3RvMw=="));
      // The five type entries must follow the order in which the messages appear in the
      // descriptor. Each name array lists the C# properties in field order, so Company's nine
      // names line up with its nine fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.EmptyReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Collections.GetListResponse), global::RALNERIX.FaceRecognitionCommon.Collections.GetListResponse.Parser, new[]{ "CompanyList" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Collections.Company), global::RALNERIX.FaceRecognitionCommon.Collections.Company.Parser, new[]{ "ID", "CompanyID", "CollectionArn", "CollectionName", "CreatedOn", "UpdatedOn", "WhereExists", "IsConnected", "IP" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Collections.StringResponse), global::RALNERIX.FaceRecognitionCommon.Collections.StringResponse.Parser, new[]{ "Result" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Collections.CreateCollectionModel), global::RALNERIX.FaceRecognitionCommon.Collections.CreateCollectionModel.Parser, new[]{ "CompanyID", "CollectionName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::RALNERIX.FaceRecognitionCommon.Collections.DeleteCollectionModel), global::RALNERIX.FaceRecognitionCommon.Collections.DeleteCollectionModel.Parser, new[]{ "CollectionName" }, null, null, null, null)
          }));
    }
    #endregion

  }
}
#endregion Designer generated code
