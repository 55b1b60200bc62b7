-- 050 Tableau's DoorsSwipes plugin (054) through HisLogDataReader (049), what it reads from a company log
-- database: the access-control events (its query over Events and the lookup tables) and the archives of the
-- period (LogDatabases_GetList: archived log databases, LogFiles_GetList: zipped log files).

-- eventtypes, objecttypes, eventcategories and events stand in log.routingmanager.sql (loaded first);
-- the events' server time offset (minutes) besides.
ALTER TABLE events ADD COLUMN IF NOT EXISTS servertimeoffset smallint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS hardwaretypes (
    id integer PRIMARY KEY,
    name text
);
-- The hardware types the code defines (025 HardwareType: each value once, by its first name; Default
-- and AllHardware are other names of Common and None),
-- which an event's hardware type joins.
INSERT INTO hardwaretypes (id, name) VALUES
    (0, 'Common'),
    (1, 'DCD'),
    (2, 'Mercury'),
    (3, 'Salto'),
    (5, 'AssaAbloy'),
    (6, 'VingCard'),
    (7, 'CCTV'),
    (8, 'DMP'),
    (9, 'Allegion'),
    (10, 'Intercom2N'),
    (11, 'Atma'),
    (12, 'ObjectManagement'),
    (13, 'Odroid'),
    (14, 'Mqtt'),
    (15, 'BoschIntrusion'),
    (16, 'MobileLockOne'),
    (17, 'MellaTorFaceRecognitionCameras'),
    (18, 'Lanlato'),
    (19, 'AC300'),
    (20, 'ASC'),
    (22, 'AssaAbloyController'),
    (23, 'AssaAbloyLocks'),
    (24, 'Astra512'),
    (25, 'Board'),
    (26, 'CardReader'),
    (27, 'Cardholder'),
    (28, 'Cards'),
    (30, 'Controller'),
    (31, 'CyberLock'),
    (32, 'DCDMillennium'),
    (33, 'DCDSite'),
    (34, 'DCD_Reader'),
    (35, 'DCDtype2'),
    (36, 'Dahua'),
    (37, 'DahuaCCTV'),
    (38, 'DcdTgwB'),
    (40, 'DevLanlatoLock'),
    (41, 'DigitalCodeDevice'),
    (42, 'DigitalWatchDog'),
    (43, 'Door'),
    (44, 'ENGAGE'),
    (45, 'Elevator'),
    (47, 'FV'),
    (48, 'FireAlarmPanel'),
    (49, 'GlobalHardware'),
    (50, 'GroupControl'),
    (51, 'HikVision'),
    (52, 'INPUT'),
    (53, 'Ignore'),
    (54, 'Impro'),
    (55, 'Input'),
    (56, 'IntegraSols'),
    (57, 'Intercom'),
    (58, 'IsController'),
    (59, 'LanlatoECLock'),
    (60, 'Lcm'),
    (61, 'LicensePlateReader'),
    (62, 'Lock'),
    (63, 'MGI'),
    (64, 'Macros'),
    (65, 'MercuryController'),
    (66, 'MercuryCoreLib'),
    (67, 'MercuryDoorController'),
    (68, 'MercuryPad'),
    (69, 'MillenniumHost'),
    (70, 'MobileLockOne_Lock'),
    (71, 'MqttController'),
    (72, 'NA'),
    (73, 'None'),
    (74, 'NotSet'),
    (75, 'OSS'),
    (76, 'Oblivion'),
    (77, 'Omnia'),
    (78, 'OneWire'),
    (79, 'Other'),
    (80, 'Output'),
    (81, 'PAC2'),
    (82, 'PAC3'),
    (83, 'PAM'),
    (84, 'PanelBUNS'),
    (85, 'PortableAccessControlUnit'),
    (86, 'PublicMifareLocksLocal'),
    (87, 'PublicMifareLocksOnline'),
    (88, 'RCD'),
    (89, 'Reader'),
    (90, 'Reader_DCD'),
    (91, 'Reader_Flutter'),
    (92, 'Reader_MobileLockOne'),
    (93, 'Reader_Morpho'),
    (94, 'Reader_Salto'),
    (95, 'RetCrt'),
    (96, 'SKD'),
    (97, 'Server'),
    (98, 'Site'),
    (99, 'Suprema'),
    (102, 'Unknown'),
    (103, 'Unspecified'),
    (104, 'VisitorKiosk'),
    (105, 'WirelessLock'),
    (106, 'eVVAny'),
    (107, 'ioBoard'),
    (108, 'Cameras'),
    (109, 'Readers'),
    (110, 'DetectionDevices'),
    (111, 'SmartCameras'),
    (112, 'ParkingEquipments')
ON CONFLICT (id) DO NOTHING;

CREATE TABLE IF NOT EXISTS logdatabases (
    id               serial PRIMARY KEY,
    connectionstring varchar(500) NOT NULL,
    datefrom         timestamp NOT NULL,
    dateto           timestamp NOT NULL,
    dateadded        timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION logdatabases_getlist("StartDate" timestamp DEFAULT NULL, "EndDate" timestamp DEFAULT NULL)
RETURNS SETOF logdatabases
LANGUAGE sql STABLE AS $$
    SELECT * FROM logdatabases t
    WHERE (logdatabases_getlist."EndDate" IS NULL OR t.datefrom <= logdatabases_getlist."EndDate")
      AND (logdatabases_getlist."StartDate" IS NULL OR t.dateto >= logdatabases_getlist."StartDate")
    ORDER BY t.datefrom;
$$;

CREATE TABLE IF NOT EXISTS logfiles (
    id        serial PRIMARY KEY,
    filename  varchar(150) NOT NULL,
    datefrom  timestamp NOT NULL,
    dateto    timestamp NOT NULL,
    daterange text,
    dateadded timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION logfiles_getlist("StartDate" timestamp DEFAULT NULL, "EndDate" timestamp DEFAULT NULL)
RETURNS SETOF logfiles
LANGUAGE sql STABLE AS $$
    SELECT * FROM logfiles t
    WHERE (logfiles_getlist."EndDate" IS NULL OR t.datefrom <= logfiles_getlist."EndDate")
      AND (logfiles_getlist."StartDate" IS NULL OR t.dateto >= logfiles_getlist."StartDate")
    ORDER BY t.datefrom;
$$;
