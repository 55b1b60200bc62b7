/*
 * Defines the AutoMapper maps, each in both directions, between domain types and the gRPC messages
 * of the external-task manager. Enums travel as ints and are cast back without range checks,
 * DateTime values go out as UTC Timestamps and come back as local time, and protobuf repeated and
 * map fields, which only have getters, are ignored by the member maps and filled in AfterMap
 * instead. ComponentVersion's reverse direction is handed to a converter because System.Version
 * marks missing parts with -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.WellKnownTypes;
using GalleLin.Common;
using GalleLin.ServerCommon;
using AutoMapper;

namespace GalleLin.GrpcCommonExTaskManager
{
    /// <summary>
    /// Maps of the external-task manager's gRPC messages, used by its service (GalleLin.GrpcExTaskManager) and its client (GalleLin.GrpcExTaskManagerClient):
    /// the controller-manager and hardware-event maps as in RoutingManagerAutomapperProfile, and the task command.
    /// </summary>
    public class ExTaskManagerAutomapperProfile : Profile
    {
        public ExTaskManagerAutomapperProfile()
        {
            // The reverse direction needs ForPath because ReverseMap alone would copy the ints
            // without casting them back to the enums.
            CreateMap<ExTaskCommand, Grpc.ExTaskManagerServer.ExTaskCommandMessage>()
                .ForMember(d => d.ExTaskType, o => o.MapFrom(c => (int)c.ExTaskType))
                .ForMember(d => d.CommandID, o => o.MapFrom(c => (int)c.CommandID))
                .ReverseMap()
                .ForPath(s => s.ExTaskType, o => o.MapFrom(c => (ExTaskType)c.ExTaskType))
                .ForPath(s => s.CommandID, o => o.MapFrom(c => (ExTaskCommandType)c.CommandID));

            // Timestamp.FromDateTime only accepts UTC values, hence ToUniversalTime; a DateTime
            // with Unspecified kind is treated as local there.
            CreateMap<HardwareEventMessage, Grpc.HardwareEventMessageService.HardwareEventMessage>()
                .ForMember(d => d.ObjectTypeID, o => o.MapFrom(c => (int)c.ObjectTypeID))
                .ForMember(d => d.OriginTypeID, o => o.MapFrom(c => (int)c.OriginTypeID))
                .ForMember(d => d.HardwareTypeID, o => o.MapFrom(c => (int)c.HardwareTypeID))
                .ForMember(d => d.Time, o => o.MapFrom(c => Timestamp.FromDateTime(c.Time.ToUniversalTime())))
                .ForMember(d => d.Tenants, o => o.Ignore())
                .ForMember(d => d.FormatArgs, o => o.Ignore())
                .AfterMap((src, dest) => {
                    // A null source list becomes an empty repeated field; each FormatArgs element
                    // is sent as its ToString text, so values such as 5 and "door" come back as
                    // the strings "5" and "door".
                    dest.Tenants.AddRange(src.Tenants ?? new List<int>());
                    dest.FormatArgs.AddRange(src.FormatArgs?.Select(x => x.ToString()) ?? new string[] { });
                })
                .ReverseMap()
                .ForPath(s => s.ObjectTypeID, o => o.MapFrom(c => (ObjectType)c.ObjectTypeID))
                .ForPath(s => s.OriginTypeID, o => o.MapFrom(c => (ObjectType)c.OriginTypeID))
                .ForPath(s => s.HardwareTypeID, o => o.MapFrom(c => (HardwareType)c.HardwareTypeID))
                .ForPath(s => s.Time, o => o.MapFrom(c => c.Time.ToDateTime().ToLocalTime()))
                .ForPath(d => d.Tenants, o => o.MapFrom(c => c.Tenants.ToList()))
                .ForPath(d => d.FormatArgs, o => o.MapFrom(c => c.FormatArgs.ToArray()))
                .AfterMap((src, dest) => {
                    // Mirrors the null handling on the way out: a message with no FormatArgs
                    // yields null rather than an empty array, whether it started as null or as
                    // empty.
                    if (dest.FormatArgs.Length == 0)
                        dest.FormatArgs = null;
                });
            CreateMap<BaseEventValue, Grpc.HardwareEventMessageService.BaseEventValue>()
                .ForMember(d => d.StateID, o => o.MapFrom(c => (int)c.StateID))
                .ReverseMap()
                .ForPath(s => s.StateID, o => o.MapFrom(c => (EventStateIDs)c.StateID));

            // AdditionalParameters become a map keyed by the enum's int value, each value
            // binary-serialized to bytes.
            CreateMap<CommandMessage, Grpc.ControllerManager.CommandMessage>()
                .ForMember(d => d.CommandID, o => o.MapFrom(c => (int)c.CommandID))
                .ForMember(d => d.ObjectType, o => o.MapFrom(c => (int)c.ObjectType))
                .ForMember(d => d.GroupType, o => o.MapFrom(c => (int)c.GroupType))
                .ForMember(d => d.Time, o => o.MapFrom(c => Timestamp.FromDateTime(c.Time.ToUniversalTime())))
                .ForMember(d => d.HardwareType, o => o.MapFrom(c => (int)c.HardwareType))
                .ForMember(d => d.AdditionalParameters, o => o.Ignore())
                .AfterMap((src, dest) => {
                    foreach (var x in src.AdditionalParameters)
                    {
                        // The indexer sets the entry, so each key is written once per source entry
                        // with no duplicate-key exception.
                        dest.AdditionalParameters[(int)x.Key] = Google.Protobuf.ByteString.CopyFrom(BinarySerializationHelper.ObjectToByteArray(x.Value));
                    }
                })
                .ReverseMap()
                .ForPath(s => s.CommandID, o => o.MapFrom(c => (HardwareCommands)c.CommandID))
                .ForPath(s => s.ObjectType, o => o.MapFrom(c => (ObjectType)c.ObjectType))
                .ForPath(s => s.GroupType, o => o.MapFrom(c => (GlobalHardwareType)c.GroupType))
                .ForPath(s => s.Time, o => o.MapFrom(c => c.Time.ToDateTime().ToLocalTime()))
                .ForPath(s => s.HardwareType, o => o.MapFrom(c => (HardwareType)c.HardwareType))
                .ForPath(s => s.AdditionalParameters, o => o.MapFrom(c => new Dictionary<CommandMessage.AdditionalParametersEnum, object>()))
                .AfterMap((src, dest) => {
                    foreach (var x in src.AdditionalParameters)
                    {
                        // Deserializes each byte value back to an object and casts the int key
                        // back to the enum.
                        dest.AdditionalParameters[(CommandMessage.AdditionalParametersEnum)x.Key] = BinarySerializationHelper.ByteArrayToObject(x.Value.ToByteArray());
                    }
                });
            // Version parts are copied as they are, including the -1 that System.Version uses for
            // an unset Build or Revision.
            CreateMap<ComponentVersion, Grpc.ControllerManager.ComponentVersion>()
                .ForMember(d => d.Category, o => o.MapFrom(c => (int)c.Category))
                .ForMember(d => d.ProductVersion, o => o.MapFrom(c => new Grpc.ControllerManager.version
                    {
                        Build = c.ProductVersion.Build,
                        Major = c.ProductVersion.Major,
                        Minor = c.ProductVersion.Minor,
                        Revision = c.ProductVersion.Revision
                    }
                ))
                .ReverseMap()
                .ConvertUsing<ComponentVersionResponseConverter>();
        }

        /// <summary>
        /// Needed because System.Version constructors reject negative parts, so the 2-, 3- or
        /// 4-part constructor is chosen from which parts are -1.
        /// </summary>
        private class ComponentVersionResponseConverter : ITypeConverter<Grpc.ControllerManager.ComponentVersion, ComponentVersion>
        {
            /// <summary>
            /// Example: Major 2, Minor 1, Build -1 gives 2.1 and Revision is ignored; Build 5,
            /// Revision -1 gives 2.1.5; Build 5, Revision 3 gives 2.1.5.3.
            /// </summary>
            public ComponentVersion Convert(Grpc.ControllerManager.ComponentVersion source, ComponentVersion destination, ResolutionContext context) => new ComponentVersion((ComponentCategories)source.Category)
                {
                    ProductName = source.ProductName,
                    ProductVersion = source.ProductVersion.Build < 0
                        ? new Version(source.ProductVersion.Major, source.ProductVersion.Minor)
                        : source.ProductVersion.Revision < 0
                            ? new Version(source.ProductVersion.Major, source.ProductVersion.Minor, source.ProductVersion.Build)
                            : new Version(source.ProductVersion.Major, source.ProductVersion.Minor, source.ProductVersion.Build, source.ProductVersion.Revision)
                };
        }
    }
}
