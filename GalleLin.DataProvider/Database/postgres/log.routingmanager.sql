-- Routing manager (046/060 host): the list functions its start reads from a company log database.
-- Same form as net.routingmanager.sql; then what its jobs write: Events_Add, Alarms_Add/Update (with the
-- alarm's history), Routing_AddXml/Routing_Delete.
CREATE TABLE IF NOT EXISTS eventtypes (
    eventcategoryid integer,
    eventid smallint,
    eventtext text,
    event text,
    objecttypeid integer,
    sourceid integer,
    typeid integer,
    milestonekind integer,
    isalarm boolean,
    nameid integer,
    helpid integer
);
CREATE OR REPLACE FUNCTION eventtypes_getlist()
RETURNS SETOF eventtypes
LANGUAGE sql STABLE AS $$
    SELECT * FROM eventtypes;
$$;

CREATE TABLE IF NOT EXISTS objecttypes (
    id integer PRIMARY KEY,
    name text
);
-- The object types the code defines (025 ObjectType: each value once and its display name;
-- MobileLockOneConfiguration is another name of MobileLockOneConfig), as the routing manager names an
-- event's object type (GetObjectTypeName) in the log, its alarm mails and pushes.
INSERT INTO objecttypes (id, name) VALUES
    (0, 'Undefined'),
    (1, 'DCD Site'),
    (3, 'DCD Door'),
    (4, 'DCD Elevator'),
    (5, 'DCD Floor'),
    (6, 'DCD RCD'),
    (7, 'DCD RCD Relay'),
    (8, 'DCD Elevator Car'),
    (9, 'DCD Door Alarm'),
    (13, 'Time Period'),
    (14, 'Tenant'),
    (15, 'Holiday'),
    (16, 'Group'),
    (17, 'Cardholder'),
    (18, 'Card Format'),
    (19, 'Access Level'),
    (25, 'Operator'),
    (26, 'System'),
    (27, 'Routing Template'),
    (28, 'DCD Elevator Alarm'),
    (29, 'Audit Event'),
    (30, 'Alarm\Event Definition'),
    (31, 'BioEntry Reader'),
    (32, 'Assa Abloy Controller'),
    (33, 'Assa Abloy Reader'),
    (34, 'Assa Abloy Door'),
    (35, 'Assa Abloy MagCard Field'),
    (36, 'Assa Abloy Schedule'),
    (37, 'Ving Card Controller'),
    (38, 'Ving Card Door'),
    (39, 'Ving Card Encoder'),
    (40, 'Salto Controller'),
    (41, 'Salto Door'),
    (42, 'Salto Encoder'),
    (43, 'CCTV Camera'),
    (44, 'DMP Panel'),
    (45, 'DMP Zone'),
    (46, 'DMP Area'),
    (47, 'Allegion Controller'),
    (48, 'Allegion PIM'),
    (49, 'Allegion Door'),
    (50, 'Mercury Controller'),
    (51, 'Mercury Sio'),
    (52, 'Mercury Door'),
    (53, 'Mercury Reader'),
    (54, 'Mercury Input'),
    (55, 'Mercury Output'),
    (56, 'Mercury Elevator'),
    (57, 'Mercury Region'),
    (58, 'Mercury Floor'),
    (59, '2N Intercom'),
    (60, 'Atma Schedule'),
    (61, 'Atma Holiday'),
    (62, 'Atma Site'),
    (63, 'Object Management Controller'),
    (64, 'Atma Bin'),
    (65, 'Object Management Reader'),
    (66, 'Odroid Controller'),
    (67, 'Odroid Door'),
    (68, 'Odroid Door Alarm'),
    (69, 'Mqtt Controller'),
    (70, 'Mqtt Trigger'),
    (71, 'Mqtt Door'),
    (72, 'Bosch Intrusion Controller'),
    (73, 'Bosch Intrusion Area'),
    (74, 'Bosch CCTV'),
    (75, 'MobileLockOne Config'),
    (76, 'MobileLockOne Gateway'),
    (77, 'MobileLockOne Lock'),
    (78, 'MobileLockOne Controller'),
    (79, 'Lanlato Config'),
    (80, 'Lanlato Hub'),
    (81, 'Lanlato Lock'),
    (84, 'ANY'),
    (85, 'A_Signal'),
    (86, 'AbacusController'),
    (87, 'AbacusDoor'),
    (88, 'AbacusMagCardFields'),
    (89, 'AbacusReader'),
    (90, 'AbacusSchedules'),
    (91, 'AccessCard'),
    (92, 'AccessGroup'),
    (93, 'AccessHoliday'),
    (94, 'Alarm'),
    (95, 'AlarmType'),
    (96, 'AlgorithmCommand'),
    (97, 'AllegionProgrammingStation'),
    (98, 'Application'),
    (99, 'AreaInfo'),
    (100, 'AssaAbloyNet2'),
    (101, 'AssaAbloyNet2Door'),
    (102, 'AssaAbloyNet2Reader'),
    (103, 'Astra512Controller'),
    (104, 'Astra512ReaderDoor'),
    (105, 'BasicGroup'),
    (106, 'BiometricCredential'),
    (107, 'Board'),
    (108, 'CAN1_CID'),
    (109, 'CAN2_CID'),
    (110, 'CAN3_CID'),
    (111, 'CAN4_CID'),
    (112, 'CAN5_CID'),
    (113, 'Camera'),
    (114, 'CarSystem'),
    (115, 'Card'),
    (116, 'CardFile'),
    (117, 'CardHoldersInfo'),
    (118, 'CardReader'),
    (119, 'CardReaderDevice'),
    (120, 'CardholderCard'),
    (121, 'CardholderData'),
    (122, 'CardholderDotNETClientLocker'),
    (123, 'CardholderEvents'),
    (124, 'CardholderImport'),
    (125, 'Cards'),
    (126, 'Communicator'),
    (128, 'ControlPanel'),
    (129, 'ControlPoint'),
    (130, 'Controller1100'),
    (131, 'ControllerConfiguration'),
    (132, 'CustomerCard'),
    (133, 'DCD'),
    (134, 'DCDComponent'),
    (135, 'DCDDCM'),
    (136, 'DCDDCR'),
    (137, 'DCDEcd'),
    (138, 'DCDEcd_Card_Floors'),
    (139, 'DCDEcu'),
    (140, 'DCDEvents'),
    (141, 'DCDReader'),
    (142, 'DCDRelay'),
    (143, 'DCDRir'),
    (144, 'DCDScu'),
    (145, 'DCD_Input'),
    (146, 'DCMInput'),
    (147, 'DCMOutput'),
    (148, 'DCMRegion'),
    (149, 'DDSTD'),
    (150, 'DMP'),
    (151, 'DMPInput'),
    (153, 'DataChart'),
    (154, 'DayPeriod'),
    (155, 'Daylight'),
    (156, 'DcdLink'),
    (158, 'DevLanlatoLock'),
    (159, 'Display'),
    (160, 'Door'),
    (162, 'DoorConfiguration'),
    (163, 'DoorMode'),
    (165, 'DoorStateAlarm'),
    (169, 'ELEVATORREADER'),
    (171, 'EPKAlarmButton'),
    (172, 'EPKPanicButton'),
    (174, 'EcuRelay'),
    (175, 'Elevator'),
    (177, 'ElevatorCar'),
    (180, 'ElevatorFloor'),
    (181, 'ElevatorGroup'),
    (182, 'ElevatorStateAlarm'),
    (183, 'Engine'),
    (184, 'EventMessage'),
    (185, 'ExTask'),
    (186, 'ExternalCCTVCamera'),
    (187, 'ExternalTask'),
    (188, 'FENRIVEX'),
    (189, 'FENRIVEXOpenDoorCommand'),
    (190, 'FLOOR'),
    (191, 'FLOOR_INPUT'),
    (198, 'FVController'),
    (192, 'FVReaderDoor'),
    (193, 'FVReaderElevator'),
    (194, 'FaceTerminal'),
    (195, 'FindDevice'),
    (196, 'Floor'),
    (197, 'FloorButton'),
    (199, 'GroupList'),
    (201, 'HIDLock'),
    (202, 'HIDReader'),
    (203, 'HardwareCalendar'),
    (204, 'HardwareLock'),
    (205, 'HardwarePanel'),
    (206, 'HardwarePeriod'),
    (207, 'HardwareType'),
    (208, 'HolidayGroup'),
    (209, 'INPUT'),
    (210, 'IO_Signal'),
    (211, 'IfcMercuryMillennium'),
    (212, 'InfoMessage'),
    (213, 'Input'),
    (214, 'InputConfiguration'),
    (215, 'InputGroup'),
    (216, 'Intercom2NDevice'),
    (217, 'IntercomDoorStation'),
    (218, 'LanlatoController'),
    (219, 'MR50'),
    (221, 'Mercury'),
    (222, 'MercuryAccessLevel'),
    (223, 'MercuryAccessLevel2'),
    (224, 'MercuryBlackTerminal'),
    (225, 'MercuryCardholder'),
    (226, 'MercuryDcp'),
    (227, 'MercuryElevatorFloor'),
    (228, 'MercuryHoliday'),
    (229, 'MercuryHolidayGroup'),
    (230, 'MercuryOutPutModule'),
    (231, 'MercurySoftApplication'),
    (232, 'MercuryTimePeriods'),
    (233, 'MercuryTimePeriods2'),
    (235, 'MobileLockOneReader'),
    (236, 'MonitorPoint'),
    (237, 'MorphoController'),
    (238, 'MorphoReader'),
    (239, 'MultiCamTemplate'),
    (240, 'NA'),
    (242, 'NoObject'),
    (243, 'None'),
    (247, 'OBJECT_CCTV'),
    (246, 'OSSController'),
    (248, 'OSSReaderDoor'),
    (249, 'ObjectReader'),
    (250, 'ObjectService'),
    (257, 'OperatorCommand'),
    (258, 'OperatorPrivilege'),
    (259, 'Output'),
    (260, 'OutputConfiguration'),
    (261, 'OutputDevice'),
    (262, 'PGROMShleif'),
    (263, 'PRMultiSC'),
    (270, 'PamController'),
    (264, 'PamDoorController'),
    (265, 'Parking'),
    (266, 'ParkingGarage'),
    (267, 'Peripheral'),
    (268, 'PersonalMessage'),
    (269, 'RCD'),
    (271, 'READER'),
    (272, 'Rcd'),
    (274, 'RcdRelay'),
    (277, 'ReaderDoor'),
    (278, 'ReaderElevator'),
    (279, 'ReaderPowerSchedule'),
    (281, 'RegistrationAccessLevel'),
    (282, 'Relay'),
    (283, 'Reports'),
    (284, 'RoutingManager'),
    (287, 'SaltoReader'),
    (288, 'SaltoSite'),
    (289, 'Sensor'),
    (290, 'Site'),
    (291, 'SkdController'),
    (292, 'SkdLock'),
    (293, 'Software'),
    (294, 'SoftwareConfiguration'),
    (295, 'SoftwareProduct'),
    (296, 'SupremaReader'),
    (297, 'Surrogate'),
    (298, 'SystemAdministration'),
    (299, 'SystemEvents'),
    (300, 'SystemNT'),
    (301, 'TimeZone'),
    (303, 'Unknown'),
    (305, 'User'),
    (306, 'UserDefinedTask'),
    (307, 'Version'),
    (308, 'VingCardOrigo'),
    (309, 'VisitorAccessCard'),
    (310, 'VmsCamera'),
    (311, 'WTAS'),
    (312, 'Wcaa'),
    (313, 'CardFormats'),
    (314, 'Controller'),
    (316, 'HIDDoor')
ON CONFLICT (id) DO NOTHING;
CREATE OR REPLACE FUNCTION objecttypes_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF objecttypes
LANGUAGE sql STABLE AS $$
    SELECT * FROM objecttypes t WHERE objecttypes_getlist."ID" IS NULL OR t.id = objecttypes_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS routing (
    alarmid integer,
    operatorid integer,
    origin text,
    time timestamp,
    timeoffset smallint,
    objecttypename text,
    objectname text,
    displaystatus text,
    customtext text,
    additionalinfo text
);
CREATE OR REPLACE FUNCTION routing_getlist()
RETURNS SETOF routing
LANGUAGE sql STABLE AS $$
    SELECT * FROM routing;
$$;

CREATE TABLE IF NOT EXISTS alarms (
    alarmid serial PRIMARY KEY,
    eventid integer,
    objectid integer,
    objecttypeid integer,
    alarmstate integer,
    alarmsettingsid integer,
    routinglevelid integer,
    ackcount smallint,
    acknowlegements smallint,
    comments text,
    cameratemplateid integer,
    valueid smallint,
    stateid integer,
    hardwaretypeid integer,
    groupid integer,
    tenants text,
    mellatorclipid integer
);
CREATE OR REPLACE FUNCTION alarms_getactivelist("AlarmSettingsID" integer DEFAULT NULL)
RETURNS SETOF alarms
LANGUAGE sql STABLE AS $$
    SELECT * FROM alarms;
$$;


CREATE TABLE IF NOT EXISTS eventcategories (
    id integer,
    name text
);
CREATE OR REPLACE FUNCTION eventcategories_getlist()
RETURNS SETOF eventcategories
LANGUAGE sql STABLE AS $$
    SELECT * FROM eventcategories;
$$;

-- Events_Add (CustomerEventProcessor): one row per hardware event; answers the new event's id.
CREATE TABLE IF NOT EXISTS events (
    id serial PRIMARY KEY,
    eventcategoryid smallint,
    eventid smallint,
    customtext text,
    origintypeid smallint,
    originid integer,
    originname text,
    objecttypeid smallint,
    objectid integer,
    objectname text,
    encodedcardnumber bigint,
    facilitycode smallint,
    parentinfo text,
    additionalinfo text,
    hardwaretypeid smallint,
    dateadd timestamp,
    timeoffset smallint,
    tenants text
);
CREATE OR REPLACE FUNCTION events_add("EventCategoryID" smallint DEFAULT NULL, "EventID" smallint DEFAULT NULL, "CustomText" text DEFAULT NULL,
    "OriginTypeID" smallint DEFAULT NULL, "OriginID" integer DEFAULT NULL, "OriginName" text DEFAULT NULL,
    "ObjectTypeID" smallint DEFAULT NULL, "ObjectID" integer DEFAULT NULL, "ObjectName" text DEFAULT NULL,
    "EncodedCardNumber" bigint DEFAULT NULL, "FacilityCode" smallint DEFAULT NULL, "ParentInfo" text DEFAULT NULL,
    "AdditionalInfo" text DEFAULT NULL, "HardwareTypeID" smallint DEFAULT NULL, "DateAdd" timestamp DEFAULT NULL,
    "TimeOffset" smallint DEFAULT NULL, "Tenants" text DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO events (eventcategoryid, eventid, customtext, origintypeid, originid, originname, objecttypeid, objectid, objectname,
        encodedcardnumber, facilitycode, parentinfo, additionalinfo, hardwaretypeid, dateadd, timeoffset, tenants)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, coalesce($15, now()), $16, $17)
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION events_getlastid()
RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce(max(id), 0) FROM events;
$$;

-- Alarms_Add / Alarms_Update: the alarm and one history row per state it takes.
CREATE TABLE IF NOT EXISTS alarmhistory (
    id serial PRIMARY KEY,
    alarmid integer NOT NULL,
    alarmstateid smallint,
    routinglevelid integer,
    ackcount smallint,
    acknowlegements smallint,
    comments text,
    dateadd timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION alarmhistory_getlastid()
RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce(max(id), 0) FROM alarmhistory;
$$;
CREATE OR REPLACE FUNCTION alarmhistory_getlaststate("AlarmID" integer)
RETURNS smallint
LANGUAGE sql STABLE AS $$
    SELECT alarmstateid FROM alarmhistory WHERE alarmid = $1 ORDER BY id DESC LIMIT 1;
$$;
CREATE OR REPLACE FUNCTION alarms_add("EventID" integer, "AlarmStateID" smallint, "AlarmSettingsID" integer, "RoutingLevelID" integer,
    "AckCount" smallint, "Acknowlegements" smallint, "Comments" text DEFAULT NULL, "CameraTemplateID" integer DEFAULT NULL,
    "GroupID" integer DEFAULT NULL)
RETURNS TABLE (id integer, historyid integer)
LANGUAGE sql AS $$
    WITH a AS (
        INSERT INTO alarms (eventid, objectid, objecttypeid, alarmstate, alarmsettingsid, routinglevelid, ackcount, acknowlegements,
            comments, cameratemplateid, valueid, stateid, hardwaretypeid, groupid, tenants)
        SELECT $1, e.objectid, e.objecttypeid, $2, $3, $4, $5, $6, $7, $8, e.eventid, e.eventcategoryid, e.hardwaretypeid, $9, e.tenants
        FROM (SELECT 1) one LEFT JOIN events e ON e.id = $1
        RETURNING alarmid),
    h AS (
        INSERT INTO alarmhistory (alarmid, alarmstateid, routinglevelid, ackcount, acknowlegements, comments)
        SELECT alarmid, $2, $4, $5, $6, $7 FROM a
        RETURNING id, alarmid)
    SELECT h.alarmid, h.id FROM h;
$$;
-- 015 passes the routing level as "RoutingLevel" (Alarms_Update) or "RoutingLevelID" (its async twin).
CREATE OR REPLACE FUNCTION alarms_update("AlarmID" integer, "AlarmStateID" integer DEFAULT NULL, "RoutingLevel" integer DEFAULT NULL,
    "AckCount" smallint DEFAULT NULL, "Acknowlegements" smallint DEFAULT NULL, "Comments" text DEFAULT NULL,
    "MellaTorClipID" integer DEFAULT NULL, "RoutingLevelID" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    UPDATE alarms SET alarmstate = coalesce($2, alarmstate), routinglevelid = coalesce($3, $8, routinglevelid),
        ackcount = coalesce($4, ackcount), acknowlegements = coalesce($5, acknowlegements), comments = coalesce($6, comments),
        mellatorclipid = coalesce($7, mellatorclipid)
    WHERE alarmid = $1;
    INSERT INTO alarmhistory (alarmid, alarmstateid, routinglevelid, ackcount, acknowlegements, comments)
    SELECT alarmid, alarmstate, routinglevelid, ackcount, acknowlegements, comments FROM alarms WHERE alarmid = $1
    RETURNING id;
$$;

-- Routing_AddXml / Routing_Delete: the alarm's notifications waiting per operator.
CREATE OR REPLACE FUNCTION routing_addxml("xml" xml)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO routing (alarmid, operatorid)
    SELECT (xpath('/row/@AlarmID', r))[1]::text::integer, (xpath('/row/@OperatorID', r))[1]::text::integer
    FROM unnest(xpath('//*[@AlarmID]', $1)) r;
$$;
CREATE OR REPLACE FUNCTION routing_delete("AlarmID" integer, "OperatorID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM routing WHERE alarmid = $1 AND operatorid = $2;
$$;

-- StateValueNamesCache (host start) writes the categories and event types the code defines and the
-- database lacks.
CREATE OR REPLACE FUNCTION eventcategories_add("Name" text, "ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM eventcategories WHERE id = $2;
    INSERT INTO eventcategories (id, name) VALUES ($2, $1);
$$;
CREATE OR REPLACE FUNCTION eventcategories_delete()
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM eventcategories;
$$;
CREATE OR REPLACE FUNCTION eventtypes_add("EventID" integer, "EventCategoryID" integer, "Event" text DEFAULT NULL, "EventText" text DEFAULT NULL,
    "ObjectTypeID" integer DEFAULT NULL, "SourceID" integer DEFAULT NULL, "TypeID" integer DEFAULT NULL, "MilestoneKind" integer DEFAULT NULL,
    "IsAlarm" boolean DEFAULT NULL, "NameID" integer DEFAULT NULL, "HelpID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM eventtypes WHERE eventcategoryid = $2 AND eventid = $1;
    INSERT INTO eventtypes (eventcategoryid, eventid, eventtext, event, objecttypeid, sourceid, typeid, milestonekind, isalarm, nameid, helpid)
    VALUES ($2, $1, coalesce($4, $3), $3, $5, $6, $7, $8, $9, $10, $11);
$$;
CREATE OR REPLACE FUNCTION eventtypes_delete()
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM eventtypes;
$$;

-- Tenants_Add (CustomerEventProcessor.WriteTenant): the tenants an event is filed under.
CREATE TABLE IF NOT EXISTS eventtenants (
    eventid integer,
    tenantid integer
);
CREATE OR REPLACE FUNCTION tenants_add("EventID" integer, "TenantID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO eventtenants VALUES ($1, $2);
$$;
