/*
 * Defines the numeric identifiers for audit events as the ValueIDs enum nested in AuditState,
 * which derives from BaseEventValue and is nested in the partial EventStateValue class. Most
 * members carry a DescriptionAttribute from System.ComponentModel holding display text, and many
 * of those texts hold a {0} composite-format slot for the name of the affected item. Many members
 * also carry a HardwareType attribute, an OptionalFeature attribute, or both, which tag the entry
 * with a hardware family or an optional feature; what reads those tags is not in this code. Every
 * member has an explicit number, so the integer behind a name depends only on its initializer and
 * not on its position in the list.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
	public partial class EventStateValue
	{
		// PUT NEW VALUES AT THE END
		public partial class AuditState : BaseEventValue
		{
			/// <summary>
			/// The underlying type is int by default, so the values 0 through 307 fit easily.
			/// Because each value is explicit, moving a line changes nothing, but giving a new
			/// member a number already in use would make two names share one value, and
			/// Enum.ToString or Enum.GetName could then return either name for it.
			/// </summary>
			public enum ValueIDs
			{
				/// <summary>
				/// Zero is the default of any ValueIDs field or local that was never assigned, so
				/// an uninitialized value reads as Undefined rather than as a real audit action. It
				/// has no Description, so code that looks one up by reflection finds no text for
				/// it.
				/// </summary>
				Undefined = 0,
				/// <summary>
				/// The \" escapes put literal quote marks into the text. If this description were
				/// passed to string.Format with the name Admin, the result would be: Operator Level
				/// "Admin" added. Each group of three here follows the same added, updated, deleted
				/// pattern on consecutive numbers.
				/// </summary>
				[Description("Operator Level \"{0}\" added")] OperatorLevelAdded = 1,
				[Description("Operator Level \"{0}\" updated")] OperatorLevelUpdated = 2,
				[Description("Operator Level \"{0}\" deleted")] OperatorLevelDeleted = 3,
				[Description("Access Level \"{0}\" added")] AccessLevelAdded = 4,
				[Description("Access Level \"{0}\" updated")] AccessLevelUpdated = 5,
				[Description("Access Level \"{0}\" deleted")] AccessLevelDeleted = 6,
				/// <summary>
				/// Unlike most entries, the Operator texts leave {0} unquoted, so a formatted name
				/// appears bare, as in: Operator jsmith added. Any caller that formats these
				/// strings gets no quotes around operator names for this group.
				/// </summary>
				[Description("Operator {0} added")] OperatorAdded = 7,
				[Description("Operator {0} updated")] OperatorUpdated = 8,
				[Description("Operator {0} deleted")] OperatorDeleted = 9,
				[Description("Card Format \"{0}\" added")] CardFormatAdded = 10,
				[Description("Card Format \"{0}\" updated")] CardFormatUpdated = 11,
				[Description("Card Format \"{0}\" deleted")] CardFormatDeleted = 12,
				/// <summary>
				/// Cardholder entries hold the numbers 13 to 15. Later members such as
				/// AddCardholder, CardholderChanged and DeleteCardholder have separate numbers, so
				/// each name is a distinct value even where the wording is close.
				/// </summary>
				[Description("Cardholder \"{0}\" added")] CardholderAdded = 13,
				[Description("Cardholder \"{0}\" updated")] CardholderUpdated = 14,
				[Description("Cardholder \"{0}\" deleted")] CardholderDeleted = 15,
				/// <summary>
				/// This is the first member with a second attribute,
				/// HardwareType(HardwareType.DCD), listed inside the same brackets as the
				/// Description. The DCD family runs from 16 to 39 and also includes
				/// DCDControllersOwnerIDUpdated further down.
				/// </summary>
				[Description("DCD Door \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDDoorAdded = 16,
				[Description("DCD Door \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDDoorUpdated = 17,
				[Description("DCD Door \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDDoorDeleted = 18,
				[Description("DCD Elevator Car \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDElevatorCarAdded = 19,
				[Description("DCD Elevator Car \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDElevatorCarUpdated = 20,
				[Description("DCD Elevator Car \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDElevatorCarDeleted = 21,
				[Description("DCD Elevator \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDElevatorAdded = 22,
				[Description("DCD Elevator \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDElevatorUpdated = 23,
				/// <summary>
				/// After 24 the numbering jumps to 28, so no member is named 25, 26 or 27. Casting
				/// 26 to ValueIDs still compiles and runs, but Enum.IsDefined reports false for it
				/// and ToString returns the digits "26" rather than a name.
				/// </summary>
				[Description("DCD Elevator \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDElevatorDeleted = 24,
				[Description("DCD Floor \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDFloorAdded = 28,
				[Description("DCD Floor \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDFloorUpdated = 29,
				[Description("DCD Floor \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDFloorDeleted = 30,
				[Description("DCD RCD \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDRCDAdded = 31,
				[Description("DCD RCD \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDRCDUpdated = 32,
				[Description("DCD RCD \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDRCDDeleted = 33,
				[Description("DCD RCD Relay \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDRCDRelayAdded = 34,
				[Description("DCD RCD Relay \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDRCDRelayUpdated = 35,
				[Description("DCD RCD Relay \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDRCDRelayDeleted = 36,
				[Description("DCD Site \"{0}\" added"), HardwareType(HardwareType.DCD)] DCDSiteAdded = 37,
				[Description("DCD Site \"{0}\" updated"), HardwareType(HardwareType.DCD)] DCDSiteUpdated = 38,
				[Description("DCD Site \"{0}\" deleted"), HardwareType(HardwareType.DCD)] DCDSiteDeleted = 39,
				/// <summary>
				/// Group entries have no hardware or feature tag, so they sit with the general
				/// configuration records rather than with a device family.
				/// </summary>
				[Description("Group \"{0}\" added")] GroupAdded = 40,
				[Description("Group \"{0}\" updated")] GroupUpdated = 41,
				[Description("Group \"{0}\" deleted")] GroupDeleted = 42,
				/// <summary>
				/// OptionalFeature(OptionalFeatures.Tenants) is the first feature tag. It marks the
				/// three Tenant entries as belonging to that feature, separate from the hardware
				/// tags used on the DCD members above.
				/// </summary>
				[Description("Tenant \"{0}\" added"), OptionalFeature(OptionalFeatures.Tenants)] TenantAdded = 43,
				[Description("Tenant \"{0}\" updated"), OptionalFeature(OptionalFeatures.Tenants)] TenantUpdated = 44,
				[Description("Tenant \"{0}\" deleted"), OptionalFeature(OptionalFeatures.Tenants)] TenantDeleted = 45,
				[Description("Time Period \"{0}\" added")] TimePeriodAdded = 46,
				[Description("Time Period \"{0}\" updated")] TimePeriodUpdated = 47,
				/// <summary>
				/// After 48 the numbers jump to 73, so the values 49 through 72 have no name in
				/// this enum and behave like the 25 to 27 gap when cast from an integer.
				/// </summary>
				[Description("Time Period \"{0}\" deleted")] TimePeriodDeleted = 48,
				[Description("Holiday \"{0}\" added")] HolidayAdded = 73,
				[Description("Holiday \"{0}\" updated")] HolidayUpdated = 74,
				[Description("Holiday \"{0}\" deleted")] HolidayDeleted = 75,
				[Description("Routing Template \"{0}\" added")] RoutingTemplateAdded = 76,
				[Description("Routing Template \"{0}\" updated")] RoutingTemplateUpdated = 77,
				[Description("Routing Template \"{0}\" deleted")] RoutingTemplateDeleted = 78,
				/// <summary>
				/// Threat Level has a single updated entry with no added or deleted partner. Its
				/// text still holds {0}, so a caller formatting it would supply the threat level
				/// name.
				/// </summary>
				[Description("Threat Level \"{0}\" settings updated")] ThreatLevelUpdated = 79,
				/// <summary>
				/// This text has no {0}, so it describes a change to one global setting rather than
				/// to a named item. It still carries the DCD hardware tag even though it stands
				/// apart from the numbered DCD block.
				/// </summary>
				[Description("DCD Controllers Owner ID updated"), HardwareType(HardwareType.DCD)] DCDControllersOwnerIDUpdated = 80,
				/// <summary>
				/// The member name keeps the lower-case spelling EMailsettingschanged. Its numeric
				/// value, 81, is what identifies it, so the spelling of the name does not affect
				/// that value.
				/// </summary>
				[Description("E-mail settings changed")] EMailsettingschanged = 81,
				[Description("Alarm/Ack Message \"{0}\" added")] AlarmAckMessageAdded = 82,
				[Description("Alarm/Ack Message \"{0}\" updated")] AlarmAckMessageUpdated = 83,
				[Description("Alarm/Ack Message \"{0}\" deleted")] AlarmAckMessageDeleted = 84,
				[Description("Acknowledgement Template \"{0}\" added")] AcknowledgementTemplateAdded = 85,
				[Description("Acknowledgement Template \"{0}\" updated")] AcknowledgementTemplateUpdated = 86,
				[Description("Acknowledgement Template \"{0}\" deleted")] AcknowledgementTemplateDeleted = 87,
				[Description("Alarm/Event Definition \"{0}\" added")] AlarmEventDefinitionAdded = 88,
				[Description("Alarm/Event Definition \"{0}\" updated")] AlarmEventDefinitionUpdated = 89,
				[Description("Alarm/Event Definition \"{0}\" deleted")] AlarmEventDefinitionDeleted = 90,
				[Description("Hot Command \"{0}\" added")] HotCommandAdded = 91,
				[Description("Hot Command \"{0}\" updated")] HotCommandUpdated = 92,
				[Description("Hot Command \"{0}\" deleted")] HotCommandDeleted = 93,
				/// <summary>
				/// Several entries in this stretch (archiving, customer settings, folders, company
				/// information) carry fixed text without {0}, because each refers to a single
				/// system-wide setting and not to a named object.
				/// </summary>
				[Description("Historical Log Archiving Settings changed")] HistoricalLogArchivingSettingsChanged = 94,
				[Description("Cardholder Custom Field \"{0}\" added")] CardholderCustomFieldAdded = 95,
				[Description("Cardholder Custom Field \"{0}\" updated")] CardholderCustomFieldUpdated = 96,
				[Description("Cardholder Custom Field \"{0}\" deleted")] CardholderCustomFieldDeleted = 97,
				[Description("Customer Option \"{0}\" updated")] CustomerOptionUpdated = 98,
				[Description("Customer Settings updated")] CustomerSettingsUpdated = 99,
				[Description("Folders Configuration updated")] FoldersConfigurationUpdated = 100,
				[Description("Company Information updated")] CompanyInformationUpdated = 101,
				/// <summary>
				/// The member for schedule creation is named ScheduleAdd, not ScheduleAdded like
				/// its siblings, while its description still reads added. Code that builds member
				/// names from a pattern would not find this one under the Added form.
				/// </summary>
				[Description("Schedule \"{0}\" added")] ScheduleAdd = 102,
				[Description("Schedule \"{0}\" updated")] ScheduleUpdated = 103,
				[Description("Schedule \"{0}\" deleted")] ScheduleDeleted = 104,
				/// <summary>
				/// This entry has no {0}, so it logs that one configuration area changed and names
				/// no item.
				/// </summary>
				[Description("Events for Card Expiration Configuration updated")] EventsForCardExpirationConfigurationUpdated = 105,
				[Description("Operator Event Filter \"{0}\" added")] OperatorEventFilterAdded = 106,
				[Description("Operator Event Filter \"{0}\" updated")] OperatorEventFilterUpdated = 107,
				[Description("Operator Event Filter \"{0}\" deleted")] OperatorEventFilterDeleted = 108,
				[Description("Alarm Sound \"{0}\" added")] AlarmSoundAdded = 109,
				[Description("Alarm Sound \"{0}\" updated")] AlarmSoundUpdated = 110,
				[Description("Alarm Sound \"{0}\" deleted")] AlarmSoundDeleted = 111,
				/// <summary>
				/// The Assa Abloy block runs from 112 to 126 in five consecutive triples:
				/// controller, reader, door, MagCard field and schedule. Each member has
				/// HardwareType(HardwareType.AssaAbloy).
				/// </summary>
				[Description("Assa Abloy Controller \"{0}\" added"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyControllerAdded = 112,
				[Description("Assa Abloy Controller \"{0}\" updated"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyControllerUpdated = 113,
				[Description("Assa Abloy Controller \"{0}\" deleted"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyControllerDeleted = 114,
				[Description("Assa Abloy Reader \"{0}\" added"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyReaderAdded = 115,
				[Description("Assa Abloy Reader \"{0}\" updated"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyReaderUpdated = 116,
				[Description("Assa Abloy Reader \"{0}\" deleted"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyReaderDeleted = 117,
				[Description("Assa Abloy Door \"{0}\" added"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyDoorAdded = 118,
				[Description("Assa Abloy Door \"{0}\" updated"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyDoorUpdated = 119,
				[Description("Assa Abloy Door \"{0}\" deleted"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyDoorDeleted = 120,
				[Description("Assa Abloy MagCard Field \"{0}\" added"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyMagCardFieldAdded = 121,
				[Description("Assa Abloy MagCard Field \"{0}\" updated"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyMagCardFieldUpdated = 122,
				[Description("Assa Abloy MagCard Field \"{0}\" deleted"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyMagCardFieldDeleted = 123,
				[Description("Assa Abloy Schedule \"{0}\" added"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyScheduleAdded = 124,
				[Description("Assa Abloy Schedule \"{0}\" updated"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyScheduleUpdated = 125,
				[Description("Assa Abloy Schedule \"{0}\" deleted"), HardwareType(HardwareType.AssaAbloy)] AssaAbloyScheduleDeleted = 126,
				/// <summary>
				/// The Ving Card and Salto blocks follow the same triple pattern, each tagged with
				/// its own HardwareType value, and cover the numbers 127 to 138 between them.
				/// </summary>
				[Description("Ving Card Controller \"{0}\" added"), HardwareType(HardwareType.VingCard)] VingCardControllerAdded = 127,
				[Description("Ving Card Controller \"{0}\" updated"), HardwareType(HardwareType.VingCard)] VingCardControllerUpdated = 128,
				[Description("Ving Card Controller \"{0}\" deleted"), HardwareType(HardwareType.VingCard)] VingCardControllerDeleted = 129,
				[Description("Ving Card Door \"{0}\" added"), HardwareType(HardwareType.VingCard)] VingCardDoorAdded = 130,
				[Description("Ving Card Door \"{0}\" updated"), HardwareType(HardwareType.VingCard)] VingCardDoorUpdated = 131,
				[Description("Ving Card Door \"{0}\" deleted"), HardwareType(HardwareType.VingCard)] VingCardDoorDeleted = 132,
				[Description("Salto Controller \"{0}\" added"), HardwareType(HardwareType.Salto)] SaltoControllerAdded = 133,
				[Description("Salto Controller \"{0}\" updated"), HardwareType(HardwareType.Salto)] SaltoControllerUpdated = 134,
				[Description("Salto Controller \"{0}\" deleted"), HardwareType(HardwareType.Salto)] SaltoControllerDeleted = 135,
				[Description("Salto Door \"{0}\" added"), HardwareType(HardwareType.Salto)] SaltoDoorAdded = 136,
				[Description("Salto Door \"{0}\" updated"), HardwareType(HardwareType.Salto)] SaltoDoorUpdated = 137,
				[Description("Salto Door \"{0}\" deleted"), HardwareType(HardwareType.Salto)] SaltoDoorDeleted = 138,
				/// <summary>
				/// CCTV camera entries use HardwareType.CCTV. Later Bosch CCTV, face recognition
				/// and Milestone entries share this same tag, so the tag alone does not single out
				/// one camera vendor.
				/// </summary>
				[Description("CCTV Camera \"{0}\" added"), HardwareType(HardwareType.CCTV)] CctvCameraAdded = 139,
				[Description("CCTV Camera \"{0}\" updated"), HardwareType(HardwareType.CCTV)] CctvCameraUpdated = 140,
				[Description("CCTV Camera \"{0}\" deleted"), HardwareType(HardwareType.CCTV)] CctvCameraDeleted = 141,
				/// <summary>
				/// The DMP block runs from 142 to 150 in three triples for panels, areas and zones.
				/// </summary>
				[Description("DMP Panel \"{0}\" added"), HardwareType(HardwareType.DMP)] DMPPanelAdded = 142,
				[Description("DMP Panel \"{0}\" updated"), HardwareType(HardwareType.DMP)] DMPPanelUpdated = 143,
				[Description("DMP Panel \"{0}\" deleted"), HardwareType(HardwareType.DMP)] DMPPanelDeleted = 144,
				[Description("DMP Area \"{0}\" added"), HardwareType(HardwareType.DMP)] DMPAreaAdded = 145,
				[Description("DMP Area \"{0}\" updated"), HardwareType(HardwareType.DMP)] DMPAreaUpdated = 146,
				[Description("DMP Area \"{0}\" deleted"), HardwareType(HardwareType.DMP)] DMPAreaDeleted = 147,
				[Description("DMP Zone \"{0}\" added"), HardwareType(HardwareType.DMP)] DMPZoneAdded = 148,
				[Description("DMP Zone \"{0}\" updated"), HardwareType(HardwareType.DMP)] DMPZoneUpdated = 149,
				[Description("DMP Zone \"{0}\" deleted"), HardwareType(HardwareType.DMP)] DMPZoneDeleted = 150,
				[Description("Allegion Controller \"{0}\" added"), HardwareType(HardwareType.Allegion)] AllegionControllerAdded = 151,
				[Description("Allegion Controller \"{0}\" updated"), HardwareType(HardwareType.Allegion)] AllegionControllerUpdated = 152,
				[Description("Allegion Controller \"{0}\" deleted"), HardwareType(HardwareType.Allegion)] AllegionControllerDeleted = 153,
				[Description("Allegion PIM \"{0}\" added"), HardwareType(HardwareType.Allegion)] AllegionPIMAdded = 154,
				[Description("Allegion PIM \"{0}\" updated"), HardwareType(HardwareType.Allegion)] AllegionPIMUpdated = 155,
				[Description("Allegion PIM \"{0}\" deleted"), HardwareType(HardwareType.Allegion)] AllegionPIMDeleted = 156,
				[Description("Allegion Door \"{0}\" added"), HardwareType(HardwareType.Allegion)] AllegionDoorAdded = 157,
				[Description("Allegion Door \"{0}\" updated"), HardwareType(HardwareType.Allegion)] AllegionDoorUpdated = 158,
				[Description("Allegion Door \"{0}\" deleted"), HardwareType(HardwareType.Allegion)] AllegionDoorDeleted = 159,
				/// <summary>
				/// Grouped Schedule entries carry no hardware tag, unlike the vendor-specific
				/// schedule entries for Assa Abloy and Atma.
				/// </summary>
				[Description("Grouped Schedule \"{0}\" added")] GroupedScheduleAdded = 160,
				[Description("Grouped Schedule \"{0}\" updated")] GroupedScheduleUpdated = 161,
				[Description("Grouped Schedule \"{0}\" deleted")] GroupedScheduleDeleted = 162,
				/// <summary>
				/// The Mercury block is the largest single hardware group, running from 163 to 186
				/// in eight triples, each tagged HardwareType.Mercury.
				/// </summary>
				[Description("Mercury Controller \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryControllerAdded = 163,
				[Description("Mercury Controller \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryControllerUpdated = 164,
				[Description("Mercury Controller \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryControllerDeleted = 165,
				[Description("Mercury Reader \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryReaderAdded = 166,
				[Description("Mercury Reader \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryReaderUpdated = 167,
				[Description("Mercury Reader \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryReaderDeleted = 168,
				[Description("Mercury Reader Technology \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryReaderTechnologyAdded = 169,
				[Description("Mercury Reader Technology \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryReaderTechnologyUpdated = 170,
				[Description("Mercury Reader Technology \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryReaderTechnologyDeleted = 171,
				[Description("Mercury Output \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryOutputAdded = 172,
				[Description("Mercury Output \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryOutputUpdated = 173,
				[Description("Mercury Output \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryOutputDeleted = 174,
				[Description("Mercury Input \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryInputAdded = 175,
				[Description("Mercury Input \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryInputUpdated = 176,
				[Description("Mercury Input \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryInputDeleted = 177,
				[Description("Mercury Door \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryDoorAdded = 178,
				[Description("Mercury Door \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryDoorUpdated = 179,
				[Description("Mercury Door \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryDoorDeleted = 180,
				[Description("Mercury Elevator \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryElevatorAdded = 181,
				[Description("Mercury Elevator \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryElevatorUpdated = 182,
				[Description("Mercury Elevator \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryElevatorDeleted = 183,
				[Description("Mercury Region \"{0}\" added"), HardwareType(HardwareType.Mercury)] MercuryRegionAdded = 184,
				[Description("Mercury Region \"{0}\" updated"), HardwareType(HardwareType.Mercury)] MercuryRegionUpdated = 185,
				[Description("Mercury Region \"{0}\" deleted"), HardwareType(HardwareType.Mercury)] MercuryRegionDeleted = 186,
				[Description("Intercom 2N \"{0}\" added"), HardwareType(HardwareType.Intercom2N)] Intercom2NAdded = 187,
				[Description("Intercom 2N \"{0}\" updated"), HardwareType(HardwareType.Intercom2N)] Intercom2NUpdated = 188,
				[Description("Intercom 2N \"{0}\" deleted"), HardwareType(HardwareType.Intercom2N)] Intercom2NDeleted = 189,
				/// <summary>
				/// This is a fixed-text update entry with no {0}, placed between the Intercom 2N
				/// and Blocked Visitor groups.
				/// </summary>
				[Description("Threat Level Event Triggers updated")] ThreatLevelEventTriggersUpdated = 190,
				/// <summary>
				/// Blocked Visitor entries, and the plain Visitor entries at 195 to 197, are tagged
				/// OptionalFeature(OptionalFeatures.Visitors) and carry no hardware tag.
				/// </summary>
				[Description("Blocked Visitor \"{0}\" added"), OptionalFeature(OptionalFeatures.Visitors)] VisitorBlockedAdded = 191,
				[Description("Blocked Visitor \"{0}\" updated"), OptionalFeature(OptionalFeatures.Visitors)] VisitorBlockedUpdated = 192,
				[Description("Blocked Visitor \"{0}\" deleted"), OptionalFeature(OptionalFeatures.Visitors)] VisitorBlockedDeleted = 193,
				[Description("Cardholders auto import configuration changed")] CardholderAutoImportConfigChanged = 194,
				[Description("Visitor \"{0}\" added"), OptionalFeature(OptionalFeatures.Visitors)] VisitorAdded = 195,
				[Description("Visitor \"{0}\" updated"), OptionalFeature(OptionalFeatures.Visitors)] VisitorUpdated = 196,
				[Description("Visitor \"{0}\" deleted"), OptionalFeature(OptionalFeatures.Visitors)] VisitorDeleted = 197,
				/// <summary>
				/// The Atma entries are spread out: schedule, holiday and site run from 198 to 206,
				/// bins from 220 to 222, and the bin import entry sits at 224. Each is tagged
				/// HardwareType.Atma.
				/// </summary>
				[Description("Atma Schedule \"{0}\" added"), HardwareType(HardwareType.Atma)] AtmaScheduleAdded = 198,
				[Description("Atma Schedule \"{0}\" updated"), HardwareType(HardwareType.Atma)] AtmaScheduleUpdated = 199,
				[Description("Atma Schedule \"{0}\" deleted"), HardwareType(HardwareType.Atma)] AtmaScheduleDeleted = 200,
				[Description("Atma Holiday \"{0}\" added"), HardwareType(HardwareType.Atma)] AtmaHolidayAdded = 201,
				[Description("Atma Holiday \"{0}\" updated"), HardwareType(HardwareType.Atma)] AtmaHolidayUpdated = 202,
				[Description("Atma Holiday \"{0}\" deleted"), HardwareType(HardwareType.Atma)] AtmaHolidayDeleted = 203,
				[Description("Atma Site \"{0}\" added"), HardwareType(HardwareType.Atma)] AtmaSiteAdded = 204,
				[Description("Atma Site \"{0}\" updated"), HardwareType(HardwareType.Atma)] AtmaSiteUpdated = 205,
				[Description("Atma Site \"{0}\" deleted"), HardwareType(HardwareType.Atma)] AtmaSiteDeleted = 206,
				[Description("End User Portal Registration updated")] EndUserPortalRegistrationUpdate = 207,
				/// <summary>
				/// Car and Parking entries share OptionalFeature(OptionalFeatures.Parking), which
				/// covers six consecutive numbers from 208 to 213.
				/// </summary>
				[Description("Car \"{0}\" added"), OptionalFeature(OptionalFeatures.Parking)] CarAdded = 208,
				[Description("Car \"{0}\" updated"), OptionalFeature(OptionalFeatures.Parking)] CarUpdated = 209,
				[Description("Car \"{0}\" deleted"), OptionalFeature(OptionalFeatures.Parking)] CarDeleted = 210,
				[Description("Parking \"{0}\" added"), OptionalFeature(OptionalFeatures.Parking)] ParkingAdded = 211,
				[Description("Parking \"{0}\" updated"), OptionalFeature(OptionalFeatures.Parking)] ParkingUpdated = 212,
				[Description("Parking \"{0}\" deleted"), OptionalFeature(OptionalFeatures.Parking)] ParkingDeleted = 213,
				/// <summary>
				/// These lines put each attribute in its own brackets. In C#, [A] [B] and [A, B]
				/// attach the same attributes, so this style differs only in layout from the comma
				/// form used elsewhere.
				/// </summary>
				[Description("Object Management Controller \"{0}\" added")] [HardwareType(HardwareType.ObjectManagement)] OMControllerAdded = 214,
				[Description("Object Management Controller \"{0}\" updated")] [HardwareType(HardwareType.ObjectManagement)] OMControllerUpdated = 215,
				[Description("Object Management Controller \"{0}\" deleted")] [HardwareType(HardwareType.ObjectManagement)] OMControllerDeleted = 216,
				/// <summary>
				/// The member names say ObjectProperty while the text says only Object. The feature
				/// tag is PropertyManagement, not the ObjectManagement hardware tag on the
				/// controller entries above.
				/// </summary>
				[Description("Object \"{0}\" added")] [OptionalFeature(OptionalFeatures.PropertyManagement)] ObjectPropertyAdded = 217,
				[Description("Object \"{0}\" updated")] [OptionalFeature(OptionalFeatures.PropertyManagement)] ObjectPropertyUpdated = 218,
				[Description("Object \"{0}\" deleted")] [OptionalFeature(OptionalFeatures.PropertyManagement)] ObjectPropertyDeleted = 219,
				[Description("Atma Bin \"{0}\" added"), HardwareType(HardwareType.Atma)] AtmaBinAdded = 220,
				[Description("Atma Bin \"{0}\" updated"), HardwareType(HardwareType.Atma)] AtmaBinUpdated = 221,
				[Description("Atma Bin \"{0}\" deleted"), HardwareType(HardwareType.Atma)] AtmaBinDeleted = 222,
				/// <summary>
				/// Unlike the Intercom2N triple, this entry is a single fixed-text update with no
				/// {0}.
				/// </summary>
				[Description("2N Intercom cardholder fields updated"), HardwareType(HardwareType.Intercom2N)] Intercom2NCardholderFieldsUpdated = 223,
				/// <summary>
				/// This entry records that an import finished and names no item, so it has no {0}.
				/// It still carries the Atma hardware tag.
				/// </summary>
				[Description("Atma Bins import finished")] [HardwareType(HardwareType.Atma)] AtmaBinImportFinished = 224,
				[Description("Cctv settings updated")] [HardwareType(HardwareType.CCTV)] CctvSettingsUpdated = 225,
				/// <summary>
				/// This member carries three attributes: a Description, then OptionalFeature and
				/// HardwareType in one bracket. Any reader that checks either tag will match it.
				/// The name is spelled MileStone while the text says Milestone.
				/// </summary>
				[Description("Milestone CCTV stops read events")] [OptionalFeature(OptionalFeatures.MilestoneCCTV), HardwareType(HardwareType.CCTV)] MileStoneStopsReadEvents = 226,
				[Description("Milestone CCTV starts read events")] [OptionalFeature(OptionalFeatures.MilestoneCCTV), HardwareType(HardwareType.CCTV)] MileStoneStartsReadEvents = 227,
				[Description("Odroid Controller \"{0}\" added"), HardwareType(HardwareType.Odroid)] OdroidControllerAdded = 228,
				[Description("Odroid Controller \"{0}\" updated"), HardwareType(HardwareType.Odroid)] OdroidControllerUpdated = 229,
				[Description("Odroid Controller \"{0}\" deleted"), HardwareType(HardwareType.Odroid)] OdroidControllerDeleted = 230,
				[Description("Odroid Door \"{0}\" added"), HardwareType(HardwareType.Odroid)] OdroidDoorAdded = 231,
				[Description("Odroid Door \"{0}\" updated"), HardwareType(HardwareType.Odroid)] OdroidDoorUpdated = 232,
				[Description("Odroid Door \"{0}\" deleted"), HardwareType(HardwareType.Odroid)] OdroidDoorDeleted = 233,
				[Description("Mqtt Controller \"{0}\" added"), HardwareType(HardwareType.Mqtt)] MqttControllerAdded = 234,
				[Description("Mqtt Controller \"{0}\" updated"), HardwareType(HardwareType.Mqtt)] MqttControllerUpdated = 235,
				[Description("Mqtt Controller \"{0}\" deleted"), HardwareType(HardwareType.Mqtt)] MqttControllerDeleted = 236,
				[Description("Mqtt Door \"{0}\" added"), HardwareType(HardwareType.Mqtt)] MqttDoorAdded = 237,
				[Description("Mqtt Door \"{0}\" updated"), HardwareType(HardwareType.Mqtt)] MqttDoorUpdated = 238,
				[Description("Mqtt Door \"{0}\" deleted"), HardwareType(HardwareType.Mqtt)] MqttDoorDeleted = 239,
				[Description("Mqtt Trigger \"{0}\" added"), HardwareType(HardwareType.Mqtt)] MqttTriggerAdded = 240,
				[Description("Mqtt Trigger \"{0}\" updated"), HardwareType(HardwareType.Mqtt)] MqttTriggerUpdated = 241,
				[Description("Mqtt Trigger \"{0}\" deleted"), HardwareType(HardwareType.Mqtt)] MqttTriggerDeleted = 242,
				[Description("Alarm External Commands updated")] AlarmExternalCommandsUpdated = 243,
				/// <summary>
				/// The Bosch Intrusion controller members are named Controller, but their text says
				/// Panel, so the displayed wording and the member name differ.
				/// </summary>
				[Description("Bosch Intrusion Panel \"{0}\" added"), HardwareType(HardwareType.BoschIntrusion)] BoschIntrusionControllerAdded = 244,
				[Description("Bosch Intrusion Panel \"{0}\" updated"), HardwareType(HardwareType.BoschIntrusion)] BoschIntrusionControllerUpdated = 245,
				[Description("Bosch Intrusion Panel \"{0}\" deleted"), HardwareType(HardwareType.BoschIntrusion)] BoschIntrusionControllerDeleted = 246,
				[Description("Bosch Intrusion Area \"{0}\" added"), HardwareType(HardwareType.BoschIntrusion)] BoschIntrusionAreaAdded = 247,
				[Description("Bosch Intrusion Area \"{0}\" updated"), HardwareType(HardwareType.BoschIntrusion)] BoschIntrusionAreaUpdated = 248,
				[Description("Bosch Intrusion Area \"{0}\" deleted"), HardwareType(HardwareType.BoschIntrusion)] BoschIntrusionAreaDeleted = 249,
				/// <summary>
				/// Bosch CCTV is tagged HardwareType.CCTV rather than HardwareType.BoschIntrusion,
				/// so it groups with the other camera entries and not with the Bosch intrusion
				/// panel and area entries above it.
				/// </summary>
				[Description("Bosch CCTV \"{0}\" added"), HardwareType(HardwareType.CCTV)] BoschCCTVAdded = 250,
				[Description("Bosch CCTV \"{0}\" updated"), HardwareType(HardwareType.CCTV)] BoschCCTVUpdated = 251,
				[Description("Bosch CCTV \"{0}\" deleted"), HardwareType(HardwareType.CCTV)] BoschCCTVDeleted = 252,
				/// <summary>
				/// The Description here is a bare label with no verb and no {0}, while the member
				/// name ends in Updated.
				/// </summary>
				[Description("Custom Cardholder Search Settings")] CustomCardholderSearchSettingsUpdated = 253,
				/// <summary>
				/// RunReport and RunScheduledReport record that a report was run rather than that
				/// configuration changed. Each takes the report name in {0}.
				/// </summary>
				[Description("The report \"{0}\" was run")] RunReport = 254,
				[Description("The scheduled report \"{0}\" was run")] RunScheduledReport = 255,
				/// <summary>
				/// MobileLockOne has one fixed-text configuration entry followed by gateway and
				/// lock triples. All seven are tagged HardwareType.MobileLockOne, and they run from
				/// 256 to 262.
				/// </summary>
				[Description("MobileLockOne Configuration changed"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneConfigChanged = 256,
				[Description("MobileLockOne Gateway \"{0}\" added"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneGatewayAdded = 257,
				[Description("MobileLockOne Gateway \"{0}\" updated"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneGatewayUpdated = 258,
				[Description("MobileLockOne Gateway \"{0}\" deleted"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneGatewayDeleted = 259,
				[Description("MobileLockOne Lock \"{0}\" added"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneLockAdded = 260,
				[Description("MobileLockOne Lock \"{0}\" updated"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneLockUpdated = 261,
				[Description("MobileLockOne Lock \"{0}\" deleted"), HardwareType(HardwareType.MobileLockOne)] MobileLockOneLockDeleted = 262,
				[Description("Face recognition settings updated"), HardwareType(HardwareType.CCTV)] FaceRecognitionSettingsUpdated = 263,
				[Description("Event color scheme \"{0}\" added")] EventColorSchemeAdded = 264,
				[Description("Event color scheme \"{0}\" updated")] EventColorSchemeUpdated = 265,
				[Description("Event color scheme \"{0}\" deleted")] EventColorSchemeDeleted = 266,
				[Description("Tableau settings updated")] TableauSettingsUpdated = 267,
				/// <summary>
				/// Device tokens have only added and deleted entries, with no updated entry between
				/// them, so 268 and 269 are consecutive. Like the other Operator texts, {0} is
				/// unquoted.
				/// </summary>
				[Description("Operator {0} Device Token added")] OperatorDeviceTokenAdded = 268,
				[Description("Operator {0} Device Token deleted")] OperatorDeviceTokenDeleted = 269,
				/// <summary>
				/// The Lanlato entries repeat the MobileLockOne layout: one configuration entry,
				/// then hub and lock triples, all tagged HardwareType.Lanlato, from 270 to 276.
				/// </summary>
				[Description("Lanlato Configuration changed"), HardwareType(HardwareType.Lanlato)] LanlatoConfigChanged = 270,
				[Description("Lanlato Hub \"{0}\" added"), HardwareType(HardwareType.Lanlato)] LanlatoHubAdded = 271,
				[Description("Lanlato Hub \"{0}\" updated"), HardwareType(HardwareType.Lanlato)] LanlatoHubUpdated = 272,
				[Description("Lanlato Hub \"{0}\" deleted"), HardwareType(HardwareType.Lanlato)] LanlatoHubDeleted = 273,
				[Description("Lanlato Lock \"{0}\" added"), HardwareType(HardwareType.Lanlato)] LanlatoLockAdded = 274,
				[Description("Lanlato Lock \"{0}\" updated"), HardwareType(HardwareType.Lanlato)] LanlatoLockUpdated = 275,
				[Description("Lanlato Lock \"{0}\" deleted"), HardwareType(HardwareType.Lanlato)] LanlatoLockDeleted = 276,
                /// <summary>
                /// Data Chart entries are the last members with a Description. After 279, none of
                /// the members carry attributes.
                /// </summary>
                [Description("Data Chart \"{0}\" added")] DataChartAdded = 277,
                [Description("Data Chart \"{0}\" updated")] DataChartUpdated = 278,
                [Description("Data Chart \"{0}\" deleted")] DataChartDeleted = 279,
                /// <summary>
                /// From here to the end, no member has a Description or any tag, so a lookup for
                /// DescriptionAttribute on these values finds nothing, and any display text for
                /// them would have to come from elsewhere. Their numbers continue without gaps from
                /// 280.
                /// </summary>
                Acknowledged = 280,
                AcknowledgementTemplateChange = 281,
                AddCardholder = 282,
                AlarmAckMessageChange = 283,
                AlarmDefinitionChange = 284,
                /// <summary>
                /// CardholderChanged is a separate value from CardholderUpdated at 14, so code that
                /// compares against one of them will not match the other.
                /// </summary>
                CardholderChanged = 285,
                CommonConfigChange = 286,
                ConfigurationChange = 287,
                ConfigurationUpdated = 288,
                Configure = 289,
                DeleteCardholder = 290,
                /// <summary>
                /// The database entries, DeletedFromDatabase, LoggedToDatabase and
                /// UpdatedInDatabase, are not consecutive and sit among the other names, so they
                /// cannot be selected as one numeric range.
                /// </summary>
                DeletedFromDatabase = 291,
                GroupChange = 292,
                HardwareChange = 293,
                HotCommandChange = 294,
                LoggedToDatabase = 295,
                ScheduleChange = 296,
                TenantChange = 297,
                ThreatLevelChange = 298,
                TimePeriodChange = 299,
                UpdatedInDatabase = 300,
                UserChange = 301,
                UserGroupChange = 302,
                UserRoleChange = 303,
                /// <summary>
                /// CCTVReconnect has no HardwareType tag, unlike the earlier CCTV entries, so a
                /// filter on HardwareType.CCTV would not include it.
                /// </summary>
                CCTVReconnect = 304,
                /// <summary>
                /// The Pattern triple at 305 to 307 ends the list. A new member added after it
                /// would take 308, which keeps every existing value unchanged.
                /// </summary>
                PatternInserted = 305,
                PatternUpdated = 306,
                PatternDeleted = 307,
            }
		}
	}
}
