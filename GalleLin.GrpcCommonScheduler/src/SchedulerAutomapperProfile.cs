/*
 * Translates between the server's session, license, component-version, cardholder-field and
 * historical-log models and their gRPC message types, in both directions. Times leave as UTC
 * protobuf Timestamps and come back as local DateTime values, and enums travel as plain integers.
 * Repeated message fields such as Tenants and Sessions are skipped during member mapping and
 * filled afterwards with AddRange, because generated protobuf collections cannot be assigned. Two
 * nested type converters handle the reverse directions that plain member mapping cannot, and both
 * rely on the element maps in this profile, reached through the mapper at map time.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Grpc.CardholderImportExport;
using GalleLin.Grpc.UserSession;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Models;
using UserSession = GalleLin.ServerCommon.UserSession;

namespace GalleLin.GrpcCommonScheduler
{
    public class SchedulerAutomapperProfile : Profile
    {
        public SchedulerAutomapperProfile()
        {
            CreateMap<LicenseCheck, CheckLicenseResponse>();
            // Timestamp.FromDateTime accepts only DateTime values of Utc kind, so each time is
            // converted first; for example 10:00 local at UTC+2 leaves as 08:00 UTC and comes back
            // as 10:00 local. The secret is turned into an empty string when null because protobuf
            // string setters reject null. Tenants are appended after mapping; on the way back they
            // are ignored and no AfterMap runs, so the session keeps whatever Tenants value it was
            // constructed with.
            CreateMap<UserSession, UserSessionResponse>()
              .ForMember(d => d.ExpiredAt,
                o => o.MapFrom(c => Timestamp.FromDateTime(c.ExpiredAt.ToUniversalTime())))
              .ForMember(d => d.LastActivity,
                o => o.MapFrom(c => Timestamp.FromDateTime(c.LastActivity.ToUniversalTime())))
              .ForMember(d => d.LoggedAt,
                o => o.MapFrom(c => Timestamp.FromDateTime(c.LoggedAt.ToUniversalTime())))
              .ForMember(d => d.MaxThreadLevel,
                o => o.MapFrom(c => (int)c.MaxThreadLevel))
              .ForMember(d => d.Tenants,
                o => o.Ignore())
              .ForMember(d => d.TFAEnabled,
                o => o.MapFrom(c => c.TFA_Enabled))
              .ForMember(d => d.TFASecret,
                o => o.MapFrom(c => string.IsNullOrEmpty(c.TFA_Secret) ? string.Empty : c.TFA_Secret))
              .ForMember(d => d.TFASecretPresent,
                o => o.MapFrom(c => c.TFA_SecretPresent))
              .ForMember(d => d.TFAVerified,
                o => o.MapFrom(c => c.TFA_Verified))
              .AfterMap((src, dest) => dest.Tenants.AddRange(src.Tenants))
              .ReverseMap()
              .ForPath(s => s.ExpiredAt,
                o => o.MapFrom(c => c.ExpiredAt.ToDateTime().ToLocalTime()))
              .ForPath(s => s.LastActivity,
                o => o.MapFrom(c => c.LastActivity.ToDateTime().ToLocalTime()))
              .ForPath(s => s.LoggedAt,
                o => o.MapFrom(c => c.LoggedAt.ToDateTime().ToLocalTime()))
              .ForPath(s => s.MaxThreadLevel,
                o => o.MapFrom(c => (ThreatLevel)c.MaxThreadLevel))
              .ForPath(s => s.TFA_Verified,
                o => o.MapFrom(c => c.TFAVerified))
              .ForPath(s => s.TFA_SecretPresent,
                o => o.MapFrom(c => c.TFASecretPresent))
              .ForPath(s => s.TFA_Secret,
                o => o.MapFrom(c => c.TFASecret))
              .ForPath(s => s.TFA_Enabled,
                o => o.MapFrom(c => c.TFAEnabled))
              .ForPath(d => d.Tenants,
                o => o.Ignore());

            // Each session in the sequence is mapped with the UserSession map above and appended
            // to the response's Sessions. An empty sequence gives a response with no sessions.
            CreateMap<IEnumerable<UserSession>, GetLoggedOperatorsResponse>()
              .ForMember(d => d.Sessions,
                o => o.Ignore())
              .AfterMap((s, d, context) => d.Sessions.AddRange(context.Mapper.Map<IEnumerable<UserSession>, List<UserSessionResponse>>(s)))
              .ReverseMap()
              .ConvertUsing<GetLoggedOperatorsResponseConverter>();

            // System.Version reports unset Build or Revision as -1, and those values are copied
            // unchanged into the message. For example, Version(1, 2) travels as 1, 2, -1, -1, and
            // the reverse converter rebuilds it as Version(1, 2).
            CreateMap<GalleLin.Common.ComponentVersion, GalleLin.Grpc.UserSession.ComponentVersion>()
              .ForMember(d => d.Category,
                o => o.MapFrom(c => (int)c.Category))
              .ForMember(d => d.ProductVersion,
                o => o.MapFrom(c => new GalleLin.Grpc.UserSession.version
                {
                    Build = c.ProductVersion.Build,
                    Major = c.ProductVersion.Major,
                    Minor = c.ProductVersion.Minor,
                    Revision = c.ProductVersion.Revision
                }))
              .ReverseMap()
              .ConvertUsing<ComponentVersionResponseConverter>();

            // The two types spell the address differently, IpAddress and IPAddress. Enums are cast
            // to and from int. Going back to the gRPC type, the Tenants member is ignored and the
            // values are appended in AfterMap, which here belongs to the reverse map because it
            // follows ReverseMap.
            CreateMap<Grpc.UserSession.StartSessionInfo, ServerCommon.Models.StartSessionInfo>().
            ForMember(d => d.IPAddress, o => o.MapFrom(c => c.IpAddress)).
            ForMember(d => d.Tenants, o => o.MapFrom(c => c.Tenants)).
            ForMember(d => d.MaxThreadLevel, o => o.MapFrom(c => (ThreatLevel)c.MaxThreadLevel)).
            ForMember(d => d.OperatorLoggedFrom, o => o.MapFrom(c => (OperatorLoggedFrom)c.OperatorLoggedFrom)).
            ForMember(d => d.TFA_Enabled, o => o.MapFrom(c => c.TFAEnabled)).
            ForMember(d => d.TFA_Secret, o => o.MapFrom(c => c.TFASecret)).
            ForMember(d => d.TFA_SecretPresent, o => o.MapFrom(c => c.TFASecretPresent)).
            ReverseMap().
            ForPath(d => d.IpAddress, o => o.MapFrom(c => c.IPAddress)).
            ForPath(d => d.MaxThreadLevel, o => o.MapFrom(c => (int)c.MaxThreadLevel)).
            ForPath(d => d.OperatorLoggedFrom, o => o.MapFrom(c => (int)c.OperatorLoggedFrom)).
            ForPath(d => d.Tenants, o => o.Ignore()).
            ForPath(d => d.TFASecretPresent, o => o.MapFrom(c => c.TFA_SecretPresent)).
            ForPath(d => d.TFASecret, o => o.MapFrom(c => c.TFA_Secret)).
            ForPath(d => d.TFAEnabled, o => o.MapFrom(c => c.TFA_Enabled)).
            AfterMap((src, dest) => dest.Tenants.AddRange(src.Tenants));

            // Forward, the tenant list is mapped by member. On the way back the protobuf
            // collection is filled by AddRange instead.
            CreateMap<TenantsChangedRequest, TenantsChanged>().
            ForMember(d => d.Tenants, o => o.MapFrom(c => c.Tenants)).
            ReverseMap().
            ForPath(d => d.Tenants, o => o.Ignore())
            .AfterMap((src, dest) => dest.Tenants.AddRange(src.Tenants));

            // The cast from int to ThreatLevel does not check the value, so an integer with no
            // matching member passes through as an unnamed enum value.
            CreateMap<ThreadLevelChangedRequest, ThreadLevelChanged>().
            ForMember(d => d.CurrentLevel, o => o.MapFrom(c => (ThreatLevel)c.CurrentLevel)).
            ReverseMap().
            ForPath(d => d.CurrentLevel, o => o.MapFrom(c => (int)c.CurrentLevel));

            // The license map above has no ReverseMap, so the reverse direction is registered here
            // separately, matching members by name.
            CreateMap<CheckLicenseResponse, LicenseCheck>();
            // Both directions match members by name, so a member renamed on only one side stops
            // being copied.
            CreateMap<GalleLin.Grpc.CardholderImportExport.CardholderFieldMap, GalleLin.ServerCommon.Models.CardholderFieldMap>().ReverseMap();

           // LocalTimeOffset is ignored, so after this map it keeps whatever value
           // HistoricalLogRow gives it by default. ReverseMap also pairs MgiClipID with
           // MellaTorClipID on the way back.
           CreateMap<HistoricalLog, HistoricalLogRow>()
            .ForMember(d => d.MgiClipID, o => o.MapFrom(c => c.MellaTorClipID))
            .ForMember(d => d.LocalTimeOffset, o => o.Ignore())              
            .ForMember(d => d.Tenants, o => o.MapFrom(c => c.Tenants))
            .ReverseMap();


        }

        /// <summary>
        /// Serves as the reverse of the collection-to-response map above. The result is always a
        /// List built from the response's sessions.
        /// </summary>
        private class GetLoggedOperatorsResponseConverter : ITypeConverter<GetLoggedOperatorsResponse, IEnumerable<UserSession>>
        {
            public IEnumerable<UserSession> Convert(GetLoggedOperatorsResponse source, IEnumerable<UserSession> destination,
              ResolutionContext context)
            {
                // Each session goes back through the reverse UserSession map, so Timestamps become
                // local times and Tenants are left as the session constructs them.
                return context.Mapper.Map<IEnumerable<UserSessionResponse>, List<UserSession>>(source.Sessions);
            }
        }

        /// <summary>
        /// Rebuilds the server-side version object from the message. The integer category is cast
        /// back to ComponentCategories and the product name is copied as it is.
        /// </summary>
        private class ComponentVersionResponseConverter : ITypeConverter<GalleLin.Grpc.UserSession.ComponentVersion, GalleLin.Common.ComponentVersion>
        {
            public GalleLin.Common.ComponentVersion Convert(GalleLin.Grpc.UserSession.ComponentVersion source, GalleLin.Common.ComponentVersion destination, ResolutionContext context)
            {
                // The wire message carries the version as four integers, so a System.Version is
                // rebuilt here. That constructor throws ArgumentOutOfRangeException if any part is
                // negative, and System.Version reports an unset Build or Revision as -1, so the
                // shorter constructors are used when those parts arrive negative.
                return new GalleLin.Common.ComponentVersion((ComponentCategories)source.Category)
                {
                    ProductName = source.ProductName,
                    ProductVersion = source.ProductVersion.Build < 0
                      ? new Version(source.ProductVersion.Major, source.ProductVersion.Minor)
                      : source.ProductVersion.Revision < 0
                        ? new Version(source.ProductVersion.Major, source.ProductVersion.Minor, source.ProductVersion.Build)
                        : new Version(source.ProductVersion.Major,
                      source.ProductVersion.Minor,
                      source.ProductVersion.Build,
                      source.ProductVersion.Revision)
                };
            }
        }
    }
}
