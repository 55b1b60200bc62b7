-- DCD communicator (017 DCDMillenniumNet): what its start and a door command read from a company
-- database. DCDSites_GetList reads columns 0-18 by position (015) and the rest by name, trimming
-- each site's MacAddress and EncryptionKey (never null, as 015 trims them unchecked); the device
-- map ties a door to its site (controller) and its address there. Functions the start calls whose
-- rows this schema does not hold return no rows. Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS dcdsites (
    id integer,
    address smallint,
    sortid integer,
    name text,
    hwoptions integer,
    timeout integer,
    lowbattery integer,
    eventlockdowntimeout integer,
    accessdeniedautoclosetimeoutms integer,
    troublesmask integer,
    relaysconflictmask integer,
    controllertohost boolean,
    ipaddress text,
    ipport smallint,
    panicbuttondevice1 integer,
    panicbuttondevice2 integer,
    panicbuttondevice1usecfgl boolean,
    panicbuttondevice2usecfgl boolean,
    dooralarmdeviceusecfgl boolean,
    online boolean,
    tenantid integer,
    timezoneid text,
    daylightsavingenabled boolean,
    useencryption boolean,
    encryptionkey text NOT NULL DEFAULT '',
    macaddress text NOT NULL DEFAULT ''
);
CREATE OR REPLACE FUNCTION dcdsites_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF dcdsites
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcdsites t WHERE dcdsites_getlist."ID" IS NULL OR t.id = dcdsites_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS dcddevicemap (
    objectid integer,
    deviceaddr smallint,
    controllerid integer,
    controlleraddr smallint,
    owneraddr smallint,
    ownertypeid integer,
    objecttypeid integer,
    stateid smallint,
    dateupdate timestamp,
    datedownload timestamp,
    name text
);
CREATE OR REPLACE FUNCTION dcddevicemap_getlist("ObjectTypeID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "ObjectID" integer DEFAULT NULL)
RETURNS SETOF dcddevicemap
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcddevicemap t
    WHERE (dcddevicemap_getlist."ObjectTypeID" IS NULL OR t.objecttypeid = dcddevicemap_getlist."ObjectTypeID")
      AND (dcddevicemap_getlist."ControllerID" IS NULL OR t.controllerid = dcddevicemap_getlist."ControllerID")
      AND (dcddevicemap_getlist."ObjectID" IS NULL OR t.objectid = dcddevicemap_getlist."ObjectID");
$$;
-- A device (or all of a type on a site) has been sent to the site (017 DeviceMapItem.Update): a
-- deleted one, or an offline one changed since its last download, is off the site and leaves the
-- map; the rest are downloaded as of now.
CREATE OR REPLACE FUNCTION dcddevicemap_update("ControllerID" integer, "TypeID" integer, "ObjectID" integer DEFAULT NULL, "OwnerTypeID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM dcddevicemap
    WHERE controllerid = dcddevicemap_update."ControllerID" AND objecttypeid = dcddevicemap_update."TypeID"
      AND (dcddevicemap_update."ObjectID" IS NULL OR objectid = dcddevicemap_update."ObjectID")
      AND (stateid = 3 OR (stateid = 2 AND (datedownload IS NULL OR dateupdate > datedownload)));
    UPDATE dcddevicemap SET datedownload = now()
    WHERE controllerid = dcddevicemap_update."ControllerID" AND objecttypeid = dcddevicemap_update."TypeID"
      AND (dcddevicemap_update."ObjectID" IS NULL OR objectid = dcddevicemap_update."ObjectID");
$$;

CREATE OR REPLACE FUNCTION dcdsiteevents_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer, eventtypeid integer) LANGUAGE sql STABLE AS $$ SELECT 0, 0 WHERE false; $$;
-- A card format's DCD layout (016's DCDCardFormat; CardTypeID the format's own): the bits of the
-- facility and of the user (card) number in the full card number a site is sent.
CREATE TABLE IF NOT EXISTS dcdcardformats (
    cardformatid     integer PRIMARY KEY,
    facilityidsize   smallint NOT NULL DEFAULT 0,
    useridsize       smallint NOT NULL DEFAULT 0,
    cardformatstring text
);
CREATE OR REPLACE FUNCTION dcdcardformats_modify("CardFormatID" integer, "FacilityIDSize" smallint, "UserIDSize" smallint, "CardFormatString" text)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdcardformats VALUES (dcdcardformats_modify."CardFormatID", dcdcardformats_modify."FacilityIDSize", dcdcardformats_modify."UserIDSize",
        dcdcardformats_modify."CardFormatString")
    ON CONFLICT (cardformatid) DO UPDATE SET facilityidsize = EXCLUDED.facilityidsize, useridsize = EXCLUDED.useridsize, cardformatstring = EXCLUDED.cardformatstring;
$$;
DROP FUNCTION IF EXISTS dcdcardformats_getlist(integer);
CREATE OR REPLACE FUNCTION dcdcardformats_getlist("CardFormatID" integer DEFAULT NULL)
RETURNS TABLE (id integer, facilityidsize smallint, useridsize smallint, cardformatstring text, cardtypeid smallint)
LANGUAGE sql STABLE AS $$
    SELECT c.id, f.facilityidsize, f.useridsize, f.cardformatstring, c.cardtypeid
    FROM dcdcardformats f JOIN cardformats c ON c.id = f.cardformatid
    WHERE dcdcardformats_getlist."CardFormatID" IS NULL OR c.id = dcdcardformats_getlist."CardFormatID";
$$;
CREATE OR REPLACE FUNCTION dcdholidaysmap_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION dcdtimeperiodsmap_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION parkinggates_getblokedlist("ObjectTypeID" smallint DEFAULT NULL)
RETURNS TABLE (objectid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
-- Called when the communicator stops, to reset its communication states; this schema keeps no
-- DCD object status, so there is nothing to reset.
CREATE OR REPLACE FUNCTION objectstatus_dcdupdate("SiteID" integer, "DCDCommunicationStatus" integer, "RCDCommunicationStatus" integer,
    "ECUCommunicationStatus" integer, "DeviceStatusCategoryID" integer)
RETURNS void LANGUAGE sql AS $$ SELECT; $$;

-- The configured DCD objects (columns named as 016's DCDDoor, DCDDoorAlarm, DCDDoorEvent,
-- DCDElevator, DCDElevatorAlarm, DCDElevatorCar, DCDElevatorCarFloor, DCDFloor, DCDRcd,
-- DCDRcdRelay): a door, elevator, floor, RCD or ECD belongs to its site by ControllerID (the
-- procedures' SiteID); an alarm carries its door's or elevator's name and site.
CREATE TABLE IF NOT EXISTS dcddoors (
    id                              integer PRIMARY KEY,
    name                            text NOT NULL,
    description                     text,
    tenantid                        integer NOT NULL DEFAULT 0,
    controllerid                    integer NOT NULL,
    online                          boolean NOT NULL DEFAULT true,
    address                         smallint NOT NULL DEFAULT 0,
    lockdevicetype                  integer NOT NULL DEFAULT 0,
    alarmmode                       integer NOT NULL DEFAULT 0,
    antipassbackmode                integer NOT NULL DEFAULT 0,
    exitdoor                        integer NOT NULL DEFAULT 0,
    exitdoorminutes                 smallint NOT NULL DEFAULT 0,
    readertype                      integer NOT NULL DEFAULT 0,
    weigandmode                     integer NOT NULL DEFAULT 0,
    abamode                         integer NOT NULL DEFAULT 0,
    keypadenabled                   boolean NOT NULL DEFAULT false,
    doorpin                         integer NOT NULL DEFAULT 0,
    pinonlytimeperiod               integer NOT NULL DEFAULT 0,
    cardonlytimeperiod              integer NOT NULL DEFAULT 0,
    firstrelaymode                  integer NOT NULL DEFAULT 0,
    firstrelayactivationtimeperiod  integer NOT NULL DEFAULT 0,
    firstrelayactiveseconds         smallint NOT NULL DEFAULT 0,
    rexactivefirstrelay             boolean NOT NULL DEFAULT false,
    shunttype                       integer NOT NULL DEFAULT 0,
    secondrelaymode                 integer NOT NULL DEFAULT 0,
    secondrelayactivationtimeperiod integer NOT NULL DEFAULT 0,
    secondrelayactiveseconds        smallint NOT NULL DEFAULT 0,
    sendrequesttoexit               boolean NOT NULL DEFAULT false,
    sendrequesttoexittimeperiod     integer NOT NULL DEFAULT 0,
    togglemode                      boolean NOT NULL DEFAULT false,
    toggletimeperiod                integer NOT NULL DEFAULT 0,
    readertogglemode                boolean NOT NULL DEFAULT false,
    alttenantid                     integer,
    allowsecondrelay                boolean NOT NULL DEFAULT false,
    comments                        text
);
CREATE OR REPLACE FUNCTION dcddoors_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL)
RETURNS SETOF dcddoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcddoors t
    WHERE (dcddoors_getlist."ID" IS NULL OR t.id = dcddoors_getlist."ID")
      AND (dcddoors_getlist."ControllerID" IS NULL OR t.controllerid = dcddoors_getlist."ControllerID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS dcddooralarms (
    id                 integer PRIMARY KEY,
    name               text NOT NULL,
    description        text,
    doorid             integer NOT NULL,
    number             smallint NOT NULL DEFAULT 0,
    ignoretimeperiodid integer NOT NULL DEFAULT 0,
    shuntdelay         smallint NOT NULL DEFAULT 0,
    alarmpointmode     integer NOT NULL DEFAULT 0,
    ajartime           smallint NOT NULL DEFAULT 0,
    priority           smallint NOT NULL DEFAULT 0,
    tenantid           integer NOT NULL DEFAULT 0,
    oldid              integer NOT NULL DEFAULT 0,
    isactive           boolean NOT NULL DEFAULT true
);
CREATE OR REPLACE FUNCTION dcddooralarms_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "DoorID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, doorid integer, number smallint, ignoretimeperiodid integer,
    shuntdelay smallint, alarmpointmode integer, ajartime smallint, priority smallint, tenantid integer, oldid integer,
    isactive boolean, doorname text, controllerid integer)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.name, a.description, a.doorid, a.number, a.ignoretimeperiodid, a.shuntdelay, a.alarmpointmode, a.ajartime,
           a.priority, a.tenantid, a.oldid, a.isactive, d.name, d.controllerid
    FROM dcddooralarms a JOIN dcddoors d ON d.id = a.doorid
    WHERE (dcddooralarms_getlist."ID" IS NULL OR a.id = dcddooralarms_getlist."ID")
      AND (dcddooralarms_getlist."DoorID" IS NULL OR a.doorid = dcddooralarms_getlist."DoorID")
      AND (dcddooralarms_getlist."ControllerID" IS NULL OR d.controllerid = dcddooralarms_getlist."ControllerID")
    ORDER BY a.doorid, a.number;
$$;

-- The events a door reports (EventTypeID = 025's DoorEventType; AlarmID the door alarm it names).
CREATE TABLE IF NOT EXISTS dcddoorevents (
    doorid         integer NOT NULL,
    eventtypeid    integer NOT NULL,
    alarmid        integer,
    name           text,
    ispredefined   boolean NOT NULL DEFAULT false,
    createdon      timestamp NOT NULL DEFAULT now(),
    cardid         integer NOT NULL DEFAULT 0,
    userid         integer NOT NULL DEFAULT 0,
    readerformatid integer NOT NULL DEFAULT 0,
    cardformatid   integer NOT NULL DEFAULT 0,
    param          integer NOT NULL DEFAULT 0,
    param2         integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION dcddoorevents_getlist("DoorID" integer DEFAULT NULL)
RETURNS SETOF dcddoorevents
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcddoorevents t WHERE dcddoorevents_getlist."DoorID" IS NULL OR t.doorid = dcddoorevents_getlist."DoorID";
$$;

CREATE TABLE IF NOT EXISTS dcdelevators (
    id                              integer PRIMARY KEY,
    name                            text NOT NULL,
    description                     text,
    tenantid                        integer NOT NULL DEFAULT 0,
    controllerid                    integer NOT NULL,
    online                          boolean NOT NULL DEFAULT true,
    address                         smallint NOT NULL DEFAULT 0,
    readertype                      integer NOT NULL DEFAULT 0,
    weigandmode                     integer NOT NULL DEFAULT 0,
    abamode                         integer NOT NULL DEFAULT 0,
    keypadenabled                   boolean NOT NULL DEFAULT false,
    pin                             integer NOT NULL DEFAULT 0,
    pinonlytimeperiod               integer NOT NULL DEFAULT 0,
    cardonlytimeperiod              integer NOT NULL DEFAULT 0,
    togglemode                      boolean NOT NULL DEFAULT false,
    slottype                        integer NOT NULL DEFAULT 0,
    tripleslotsascassette           boolean NOT NULL DEFAULT false,
    enableremotereportcards         boolean NOT NULL DEFAULT false,
    remotereportcardseachalarmcount integer NOT NULL DEFAULT 0,
    enablecarcallaction             boolean NOT NULL DEFAULT false,
    enableremotearm                 boolean NOT NULL DEFAULT false,
    bidirection                     boolean NOT NULL DEFAULT false,
    readcarddisablesarm             boolean NOT NULL DEFAULT false,
    timeperiodid                    integer NOT NULL DEFAULT 0,
    rs485reader                     boolean NOT NULL DEFAULT false
);
-- The controller key goes out as siteid too, which 015's DCDElevators_GetList reads.
DROP FUNCTION IF EXISTS dcdelevators_getlist(integer, integer, integer);
CREATE OR REPLACE FUNCTION dcdelevators_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, tenantid integer, controllerid integer, online boolean, address smallint,
    readertype integer, weigandmode integer, abamode integer, keypadenabled boolean, pin integer, pinonlytimeperiod integer,
    cardonlytimeperiod integer, togglemode boolean, slottype integer, tripleslotsascassette boolean, enableremotereportcards boolean,
    remotereportcardseachalarmcount integer, enablecarcallaction boolean, enableremotearm boolean, bidirection boolean,
    readcarddisablesarm boolean, timeperiodid integer, rs485reader boolean, siteid integer)
LANGUAGE sql STABLE AS $$
    SELECT t.*, t.controllerid FROM dcdelevators t
    WHERE (dcdelevators_getlist."ID" IS NULL OR t.id = dcdelevators_getlist."ID")
      AND (dcdelevators_getlist."SiteID" IS NULL OR t.controllerid = dcdelevators_getlist."SiteID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS dcdelevatoralarms (
    id                 integer PRIMARY KEY,
    name               text NOT NULL,
    description        text,
    elevatorid         integer NOT NULL,
    number             smallint NOT NULL DEFAULT 0,
    ignoretimeperiodid integer NOT NULL DEFAULT 0,
    shuntdelay         smallint NOT NULL DEFAULT 0,
    priority           smallint NOT NULL DEFAULT 0,
    tenantid           integer NOT NULL DEFAULT 0,
    oldid              integer NOT NULL DEFAULT 0
);
-- The elevator's controller key goes out as siteid too, which 015's DCDElevatorAlarms_GetList reads.
DROP FUNCTION IF EXISTS dcdelevatoralarms_getlist(integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION dcdelevatoralarms_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ElevatorID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, elevatorid integer, number smallint, ignoretimeperiodid integer,
    shuntdelay smallint, priority smallint, tenantid integer, oldid integer, elevatorname text, controllerid integer, siteid integer)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.name, a.description, a.elevatorid, a.number, a.ignoretimeperiodid, a.shuntdelay, a.priority, a.tenantid,
           a.oldid, e.name, e.controllerid, e.controllerid
    FROM dcdelevatoralarms a JOIN dcdelevators e ON e.id = a.elevatorid
    WHERE (dcdelevatoralarms_getlist."ID" IS NULL OR a.id = dcdelevatoralarms_getlist."ID")
      AND (dcdelevatoralarms_getlist."ElevatorID" IS NULL OR a.elevatorid = dcdelevatoralarms_getlist."ElevatorID")
      AND (dcdelevatoralarms_getlist."SiteID" IS NULL OR e.controllerid = dcdelevatoralarms_getlist."SiteID")
    ORDER BY a.elevatorid, a.number;
$$;

-- Elevator cars (ECDs) and the floors each serves.
CREATE TABLE IF NOT EXISTS dcdelevatorcars (
    id           integer PRIMARY KEY,
    controllerid integer NOT NULL,
    name         text NOT NULL,
    description  text,
    address      smallint NOT NULL DEFAULT 0
);
-- The controller key goes out as siteid too, which 015's DCDElevatorCars_GetList reads.
DROP FUNCTION IF EXISTS dcdelevatorcars_getlist(integer, integer, integer);
CREATE OR REPLACE FUNCTION dcdelevatorcars_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (id integer, controllerid integer, name text, description text, address smallint, siteid integer)
LANGUAGE sql STABLE AS $$
    SELECT t.*, t.controllerid FROM dcdelevatorcars t
    WHERE (dcdelevatorcars_getlist."ID" IS NULL OR t.id = dcdelevatorcars_getlist."ID")
      AND (dcdelevatorcars_getlist."SiteID" IS NULL OR t.controllerid = dcdelevatorcars_getlist."SiteID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS dcdelevatorcarfloor (
    elevatorcarid integer NOT NULL,
    floorid       integer NOT NULL,
    PRIMARY KEY (elevatorcarid, floorid)
);
CREATE OR REPLACE FUNCTION dcdelevatorcarfloor_getlist("FloorID" integer DEFAULT NULL, "ElevatorCarID" integer DEFAULT NULL)
RETURNS SETOF dcdelevatorcarfloor
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcdelevatorcarfloor t
    WHERE (dcdelevatorcarfloor_getlist."FloorID" IS NULL OR t.floorid = dcdelevatorcarfloor_getlist."FloorID")
      AND (dcdelevatorcarfloor_getlist."ElevatorCarID" IS NULL OR t.elevatorcarid = dcdelevatorcarfloor_getlist."ElevatorCarID");
$$;

CREATE TABLE IF NOT EXISTS dcdfloors (
    id                 integer PRIMARY KEY,
    name               text NOT NULL,
    description        text,
    tenantid           integer NOT NULL DEFAULT 0,
    controllerid       integer NOT NULL,
    address            smallint NOT NULL DEFAULT 0,
    elevatorid         integer NOT NULL DEFAULT 0,
    activetimeperiodid integer NOT NULL DEFAULT 0,
    secondsactive      smallint NOT NULL DEFAULT 0,
    relaymode          integer NOT NULL DEFAULT 0,
    alttenantid        integer,
    number             integer NOT NULL DEFAULT 0,
    firelevel          boolean NOT NULL DEFAULT false,
    usefloorplan       boolean NOT NULL DEFAULT false,
    floorlevel         integer NOT NULL DEFAULT 0,
    mapname            text
);
-- The controller key goes out as siteid too, which 015's DCDFloors_GetList reads.
DROP FUNCTION IF EXISTS dcdfloors_getlist(integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION dcdfloors_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL, "ElevatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, tenantid integer, controllerid integer, address smallint, elevatorid integer,
    activetimeperiodid integer, secondsactive smallint, relaymode integer, alttenantid integer, number integer, firelevel boolean,
    usefloorplan boolean, floorlevel integer, mapname text, siteid integer)
LANGUAGE sql STABLE AS $$
    SELECT t.*, t.controllerid FROM dcdfloors t
    WHERE (dcdfloors_getlist."ID" IS NULL OR t.id = dcdfloors_getlist."ID")
      AND (dcdfloors_getlist."SiteID" IS NULL OR t.controllerid = dcdfloors_getlist."SiteID")
      AND (dcdfloors_getlist."ElevatorID" IS NULL OR t.elevatorid = dcdfloors_getlist."ElevatorID")
    ORDER BY t.id;
$$;

-- Remote control devices and their relays (Mode = 025's RcdRelayMode).
CREATE TABLE IF NOT EXISTS dcdrcds (
    id           integer PRIMARY KEY,
    name         text NOT NULL,
    description  text,
    tenantid     integer NOT NULL DEFAULT 0,
    controllerid integer NOT NULL,
    address      smallint NOT NULL DEFAULT 0
);
-- The controller key goes out as siteid too, which 015's DCDRcds_GetList reads.
DROP FUNCTION IF EXISTS dcdrcds_getlist(integer, integer, integer);
CREATE OR REPLACE FUNCTION dcdrcds_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, tenantid integer, controllerid integer, address smallint, siteid integer)
LANGUAGE sql STABLE AS $$
    SELECT t.*, t.controllerid FROM dcdrcds t
    WHERE (dcdrcds_getlist."ID" IS NULL OR t.id = dcdrcds_getlist."ID")
      AND (dcdrcds_getlist."SiteID" IS NULL OR t.controllerid = dcdrcds_getlist."SiteID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS dcdrcdrelays (
    id           integer PRIMARY KEY,
    name         text NOT NULL,
    description  text,
    tenantid     integer NOT NULL DEFAULT 0,
    rcdid        integer NOT NULL,
    address      smallint NOT NULL DEFAULT 0,
    timeperiodid integer NOT NULL DEFAULT 0,
    timevalue    smallint NOT NULL DEFAULT 0,
    mode         integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION dcdrcdrelays_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "RcdID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, tenantid integer, controllerid integer, rcdid integer, address smallint,
    timeperiodid integer, timevalue smallint, mode integer, rcdname text, siteid integer)
LANGUAGE sql STABLE AS $$
    SELECT r.id, r.name, r.description, r.tenantid, c.controllerid, r.rcdid, r.address, r.timeperiodid, r.timevalue, r.mode,
           c.name, c.controllerid
    FROM dcdrcdrelays r JOIN dcdrcds c ON c.id = r.rcdid
    WHERE (dcdrcdrelays_getlist."ID" IS NULL OR r.id = dcdrcdrelays_getlist."ID")
      AND (dcdrcdrelays_getlist."RcdID" IS NULL OR r.rcdid = dcdrcdrelays_getlist."RcdID")
    ORDER BY r.rcdid, r.address;
$$;

-- What a door's download reads besides the door (016's DCDDoorRelayActiveAlarm,
-- DCDDoorCardFormat, DCDSiteElevatorCardFormat): the door alarms that activate its relay, the card
-- formats its reader takes (RowNumber: the reader's format slot), those of a site's elevators.
CREATE TABLE IF NOT EXISTS dcddoorrelayactivealarms (
    doorid  integer NOT NULL,
    alarmid integer NOT NULL,
    PRIMARY KEY (doorid, alarmid)
);
CREATE OR REPLACE FUNCTION dcddoorrelayactivealarms_getlist("DoorID" integer DEFAULT NULL)
RETURNS SETOF dcddoorrelayactivealarms
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcddoorrelayactivealarms t WHERE dcddoorrelayactivealarms_getlist."DoorID" IS NULL OR t.doorid = dcddoorrelayactivealarms_getlist."DoorID";
$$;

CREATE TABLE IF NOT EXISTS dcddoorcardformats (
    doorid       integer NOT NULL,
    cardformatid integer NOT NULL,
    rownumber    smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (doorid, cardformatid)
);
CREATE OR REPLACE FUNCTION dcddoorcardformats_getlist("DoorID" integer DEFAULT NULL)
RETURNS SETOF dcddoorcardformats
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcddoorcardformats t WHERE dcddoorcardformats_getlist."DoorID" IS NULL OR t.doorid = dcddoorcardformats_getlist."DoorID"
    ORDER BY t.doorid, t.rownumber;
$$;

CREATE TABLE IF NOT EXISTS dcdsiteelevatorcardformats (
    siteid       integer NOT NULL,
    cardformatid integer NOT NULL,
    rownumber    smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (siteid, cardformatid)
);
CREATE OR REPLACE FUNCTION dcdsiteelevatorcardformats_getlist("SiteID" integer DEFAULT NULL)
RETURNS SETOF dcdsiteelevatorcardformats
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcdsiteelevatorcardformats t WHERE dcdsiteelevatorcardformats_getlist."SiteID" IS NULL OR t.siteid = dcdsiteelevatorcardformats_getlist."SiteID"
    ORDER BY t.siteid, t.rownumber;
$$;

-- A card format by the door or elevator car (ECD) whose reader takes it.
CREATE OR REPLACE FUNCTION dcdcardformats_getlistbydoorid("DoorID" integer)
RETURNS TABLE (cardformatid integer, cardtypeid integer)
LANGUAGE sql STABLE AS $$
    SELECT f.cardformatid, c.cardtypeid FROM dcddoorcardformats f JOIN cardformats c ON c.id = f.cardformatid
    WHERE f.doorid = dcdcardformats_getlistbydoorid."DoorID" ORDER BY f.rownumber;
$$;
CREATE OR REPLACE FUNCTION dcdcardformats_getlistbyecdid("EcdID" integer)
RETURNS TABLE (cardformatid integer, cardtypeid integer)
LANGUAGE sql STABLE AS $$
    SELECT f.cardformatid, c.cardtypeid FROM dcdelevatorcars e
    JOIN dcdsiteelevatorcardformats f ON f.siteid = e.controllerid JOIN cardformats c ON c.id = f.cardformatid
    WHERE e.id = dcdcardformats_getlistbyecdid."EcdID" ORDER BY f.rownumber;
$$;

-- What has been sent to a site: its holidays and time periods by their hardware numbers, its
-- access levels and access-level objects, a cardholder's cards and access levels (each as of its
-- download date).
CREATE TABLE IF NOT EXISTS dcdholidaysmapdownloads (
    siteid       integer NOT NULL,
    holidayid    integer NOT NULL,
    hardwareid   smallint NOT NULL,
    datedownload timestamp,
    dateholiday  timestamp,
    PRIMARY KEY (siteid, holidayid)
);
CREATE OR REPLACE FUNCTION dcdholidaysmap_update("SiteID" integer, "HolidayID" integer, "HardwareID" smallint, "DateDownload" timestamp DEFAULT NULL, "DateHoliday" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdholidaysmapdownloads VALUES (dcdholidaysmap_update."SiteID", dcdholidaysmap_update."HolidayID", dcdholidaysmap_update."HardwareID",
        dcdholidaysmap_update."DateDownload", dcdholidaysmap_update."DateHoliday")
    ON CONFLICT (siteid, holidayid) DO UPDATE SET hardwareid = EXCLUDED.hardwareid, datedownload = EXCLUDED.datedownload, dateholiday = EXCLUDED.dateholiday;
$$;
CREATE TABLE IF NOT EXISTS dcdtimeperiodsmapdownloads (
    siteid       integer NOT NULL,
    timeperiodid integer NOT NULL,
    hardwareid   smallint NOT NULL,
    datedownload timestamp,
    PRIMARY KEY (siteid, timeperiodid)
);
CREATE OR REPLACE FUNCTION dcdtimeperiodsmap_update("SiteID" integer, "TimePeriodID" integer, "HardwareID" smallint, "DateDownload" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdtimeperiodsmapdownloads VALUES (dcdtimeperiodsmap_update."SiteID", dcdtimeperiodsmap_update."TimePeriodID", dcdtimeperiodsmap_update."HardwareID",
        dcdtimeperiodsmap_update."DateDownload")
    ON CONFLICT (siteid, timeperiodid) DO UPDATE SET hardwareid = EXCLUDED.hardwareid, datedownload = EXCLUDED.datedownload;
$$;
CREATE TABLE IF NOT EXISTS dcdaccesslevelsmapdownloads (
    siteid       integer PRIMARY KEY,
    datedownload timestamp NOT NULL
);
CREATE OR REPLACE FUNCTION dcdaccesslevelsmap_update("ControllerID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdaccesslevelsmapdownloads VALUES (dcdaccesslevelsmap_update."ControllerID", now())
    ON CONFLICT (siteid) DO UPDATE SET datedownload = EXCLUDED.datedownload;
$$;
CREATE TABLE IF NOT EXISTS dcdaccesslevelobjectsmapdownloads (
    accesslevelid integer PRIMARY KEY,
    datedownload  timestamp NOT NULL
);
CREATE OR REPLACE FUNCTION dcdaccesslevelobjectsmap_update("AccessLevelID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdaccesslevelobjectsmapdownloads
    SELECT a.id, now() FROM accesslevels a WHERE dcdaccesslevelobjectsmap_update."AccessLevelID" IS NULL OR a.id = dcdaccesslevelobjectsmap_update."AccessLevelID"
    ON CONFLICT (accesslevelid) DO UPDATE SET datedownload = EXCLUDED.datedownload;
$$;
CREATE TABLE IF NOT EXISTS dcdcardholdersmapdownloads (
    cardholderid integer PRIMARY KEY,
    datedownload timestamp NOT NULL
);
CREATE OR REPLACE FUNCTION dcdcardaccesslevelsmap_update("CardholderID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdcardholdersmapdownloads
    SELECT h.id, now() FROM cardholders h WHERE dcdcardaccesslevelsmap_update."CardholderID" IS NULL OR h.id = dcdcardaccesslevelsmap_update."CardholderID"
    ON CONFLICT (cardholderid) DO UPDATE SET datedownload = EXCLUDED.datedownload;
$$;
CREATE OR REPLACE FUNCTION dcdcardsmap_update("CardholderID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    SELECT dcdcardaccesslevelsmap_update(dcdcardsmap_update."CardholderID");
$$;

-- A site's cards (016's DCDCardsMap, DCDCard, DCDCardsMapCount, DCDCardsRefreshTime): a card
-- reaches a site through its access levels' doors there (AccessLevelObjectType.Door 1 of
-- HardwareType.DCD 1; the ObjectTypeID asked is a door's ObjectType, DCDDoor 3); DateUpdate is its cardholder's. The date the site's online devices (the xml's rows) last took
-- their cards; the cards a site holds.
CREATE OR REPLACE FUNCTION dcdcardsmap_getlist("SiteID" integer DEFAULT NULL, "LastUpdateTime" timestamp DEFAULT NULL, "ObjectTypeID" integer DEFAULT NULL,
    "ObjectID" integer DEFAULT NULL, "CardholderID" integer DEFAULT NULL, "CardID" integer DEFAULT NULL)
RETURNS TABLE (cardid integer, encodedcardnumber bigint, facilitycode smallint, cardformat integer, cardactive boolean, cardholderid integer,
    pin integer, accesslevelid integer, accesslevelactive boolean, dateupdate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT DISTINCT c.id, c.encodedcardnumber, c.facilitycode, c.cardformat, c.active, c.cardholderid, coalesce(c.pincode, 0), a.accesslevelid,
           (a.activationtime IS NULL OR a.activationtime <= now()) AND (a.expirationtime IS NULL OR a.expirationtime > now()), h.dateupdate
    FROM cards c JOIN cardholders h ON h.id = c.cardholderid
    JOIN cardaccesslevels a ON a.cardid = c.id
    JOIN accesslevelobjects o ON o.accesslevelid = a.accesslevelid AND o.objecttypeid = 1 AND o.hardwaretypeid = 1
    JOIN dcddoors d ON d.id = o.objectid
    WHERE (dcdcardsmap_getlist."SiteID" IS NULL OR d.controllerid = dcdcardsmap_getlist."SiteID")
      AND (dcdcardsmap_getlist."LastUpdateTime" IS NULL OR h.dateupdate IS NULL OR h.dateupdate > dcdcardsmap_getlist."LastUpdateTime")
      AND (dcdcardsmap_getlist."ObjectTypeID" IS NULL OR dcdcardsmap_getlist."ObjectTypeID" = 3)
      AND (dcdcardsmap_getlist."ObjectID" IS NULL OR o.objectid = dcdcardsmap_getlist."ObjectID")
      AND (dcdcardsmap_getlist."CardholderID" IS NULL OR c.cardholderid = dcdcardsmap_getlist."CardholderID")
      AND (dcdcardsmap_getlist."CardID" IS NULL OR c.id = dcdcardsmap_getlist."CardID");
$$;
CREATE OR REPLACE FUNCTION dcdcardsmap_getcount("SiteID" integer DEFAULT NULL, "ObjectID" integer DEFAULT NULL, "ObjectTypeID" integer DEFAULT NULL)
RETURNS TABLE (total integer, pin integer)
LANGUAGE sql STABLE AS $$
    SELECT count(DISTINCT m.cardid)::integer, count(DISTINCT m.cardid) FILTER (WHERE m.pin <> 0)::integer
    FROM dcdcardsmap_getlist(dcdcardsmap_getcount."SiteID", NULL, dcdcardsmap_getcount."ObjectTypeID", dcdcardsmap_getcount."ObjectID") m
    WHERE m.cardactive;
$$;
CREATE OR REPLACE FUNCTION cards_dcdgetcount("ObjectID" integer, "TypeID" integer)
RETURNS TABLE (total integer, pin integer)
LANGUAGE sql STABLE AS $$
    SELECT count(DISTINCT c.id)::integer, count(DISTINCT c.id) FILTER (WHERE coalesce(c.pincode, 0) <> 0)::integer
    FROM cards c JOIN cardaccesslevels a ON a.cardid = c.id JOIN accesslevelobjects o ON o.accesslevelid = a.accesslevelid
    WHERE c.active AND o.objectid = cards_dcdgetcount."ObjectID" AND o.objecttypeid = 1 AND o.hardwaretypeid = 1 AND cards_dcdgetcount."TypeID" = 3;
$$;
CREATE OR REPLACE FUNCTION cards_dcdgetlist("CardholderID" integer DEFAULT NULL)
RETURNS TABLE (cardid integer, cardholderid integer, cardformat integer, facilitycode smallint, encodedcardnumber bigint, pin integer,
    accesslevelid integer, dateupdate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT c.id, c.cardholderid, c.cardformat, c.facilitycode, c.encodedcardnumber, c.pincode, a.accesslevelid, h.dateupdate
    FROM cards c JOIN cardholders h ON h.id = c.cardholderid LEFT JOIN cardaccesslevels a ON a.cardid = c.id
    WHERE c.active AND (cards_dcdgetlist."CardholderID" IS NULL OR c.cardholderid = cards_dcdgetlist."CardholderID")
    ORDER BY c.id;
$$;
-- The card and access-level dates still to come after dateNow (a site's, or all sites'), when the
-- cards' rights change by themselves.
CREATE OR REPLACE FUNCTION dcdcards_getupdatetime("dateNow" timestamp)
RETURNS TABLE (activationdate timestamp, expirationdate timestamp, activationtime timestamp, expirationtime timestamp)
LANGUAGE sql STABLE AS $$
    SELECT c.activationdate, c.expirationdate, a.activationtime, a.expirationtime
    FROM cards c LEFT JOIN cardaccesslevels a ON a.cardid = c.id
    WHERE c.activationdate > dcdcards_getupdatetime."dateNow" OR c.expirationdate > dcdcards_getupdatetime."dateNow"
       OR a.activationtime > dcdcards_getupdatetime."dateNow" OR a.expirationtime > dcdcards_getupdatetime."dateNow";
$$;
CREATE OR REPLACE FUNCTION dcdcards_getrefreshtime("dateNow" timestamp, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (activationdate timestamp, expirationdate timestamp, activationtime timestamp, expirationtime timestamp)
LANGUAGE sql STABLE AS $$
    SELECT u.* FROM dcdcards_getupdatetime(dcdcards_getrefreshtime."dateNow") u;
$$;

CREATE TABLE IF NOT EXISTS dcdcarddownloaddates (
    siteid       integer NOT NULL,
    objectid     integer NOT NULL,
    objecttypeid integer NOT NULL,
    datedownload timestamp NOT NULL,
    PRIMARY KEY (siteid, objectid, objecttypeid)
);
CREATE OR REPLACE FUNCTION dcdcarddownloaddate_update("SiteID" integer, "DownloadDate" timestamp, "xml" xml, "CardID" integer DEFAULT 0)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdcarddownloaddates
    SELECT dcdcarddownloaddate_update."SiteID", x.objectid, x.objecttypeid, dcdcarddownloaddate_update."DownloadDate"
    FROM xmltable('/Root/row' PASSING dcdcarddownloaddate_update."xml" COLUMNS objectid integer PATH '@ObjectID', objecttypeid integer PATH '@ObjectTypeID') x
    ON CONFLICT (siteid, objectid, objecttypeid) DO UPDATE SET datedownload = EXCLUDED.datedownload;
$$;
-- The earliest of the devices' dates; no row when a device has none.
CREATE OR REPLACE FUNCTION dcdcarddownloaddate_get("SiteID" integer, "xml" xml)
RETURNS TABLE (datetime timestamp)
LANGUAGE sql STABLE AS $$
    SELECT min(d.datedownload)
    FROM xmltable('/Root/row' PASSING dcdcarddownloaddate_get."xml" COLUMNS objectid integer PATH '@ObjectID', objecttypeid integer PATH '@ObjectTypeID') x
    LEFT JOIN dcdcarddownloaddates d ON d.siteid = dcdcarddownloaddate_get."SiteID" AND d.objectid = x.objectid AND d.objecttypeid = x.objecttypeid
    HAVING count(*) > 0 AND count(d.datedownload) = count(*);
$$;

CREATE TABLE IF NOT EXISTS dcdcardsoncontrollers (
    controllerid integer NOT NULL,
    cardid       integer NOT NULL,
    mode         integer NOT NULL,
    dateupdate   timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (controllerid, cardid)
);
CREATE OR REPLACE FUNCTION dcdcardsoncontrollers_update("ControllerID" integer, "Mode" integer, "CardID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcdcardsoncontrollers VALUES (dcdcardsoncontrollers_update."ControllerID", dcdcardsoncontrollers_update."CardID", dcdcardsoncontrollers_update."Mode", now())
    ON CONFLICT (controllerid, cardid) DO UPDATE SET mode = EXCLUDED.mode, dateupdate = EXCLUDED.dateupdate;
$$;

-- A card's access-level time periods on an object (of an AccessLevelObjectType and a hardware type) at CurrentTime.
CREATE OR REPLACE FUNCTION cards_getacltimeperiodlist("CardID" integer, "ObjectID" integer, "ObjectType" integer, "HardwareTypeID" integer DEFAULT NULL,
    "AccessLevelObjectTypeID" integer DEFAULT NULL, "CurrentTime" timestamp DEFAULT NULL)
RETURNS TABLE (timeperiodid integer)
LANGUAGE sql STABLE AS $$
    SELECT DISTINCT o.timeperiodid
    FROM cardaccesslevels a JOIN accesslevelobjects o ON o.accesslevelid = a.accesslevelid
    WHERE a.cardid = cards_getacltimeperiodlist."CardID" AND o.objectid = cards_getacltimeperiodlist."ObjectID"
      AND o.objecttypeid = cards_getacltimeperiodlist."AccessLevelObjectTypeID"
      AND (cards_getacltimeperiodlist."HardwareTypeID" IS NULL OR o.hardwaretypeid = cards_getacltimeperiodlist."HardwareTypeID")
      AND (a.activationtime IS NULL OR a.activationtime <= coalesce(cards_getacltimeperiodlist."CurrentTime", now()))
      AND (a.expirationtime IS NULL OR a.expirationtime > coalesce(cards_getacltimeperiodlist."CurrentTime", now()));
$$;

-- An access level's objects on a site (016's DCDAccessLevelObject): its doors there (Door 1 of
-- HardwareType.DCD 1, returned as ObjectType DCDDoor 3), with the door's reader and card formats.
CREATE OR REPLACE FUNCTION accesslevelobjects_dcdgetlist("siteID" integer DEFAULT NULL, "accessLevelID" integer DEFAULT NULL)
RETURNS TABLE (accesslevelid integer, siteid integer, objectid integer, objecttypeid integer, timeperiodid integer, readertype integer,
    keypadenabled boolean, cardformatid integer, rownumber integer)
LANGUAGE sql STABLE AS $$
    SELECT o.accesslevelid, d.controllerid, o.objectid, 3, o.timeperiodid, d.readertype, d.keypadenabled,
           coalesce(f.cardformatid, 0), coalesce(f.rownumber, 0)::integer
    FROM accesslevelobjects o JOIN dcddoors d ON o.objecttypeid = 1 AND o.hardwaretypeid = 1 AND d.id = o.objectid
    LEFT JOIN dcddoorcardformats f ON f.doorid = d.id
    WHERE (accesslevelobjects_dcdgetlist."siteID" IS NULL OR d.controllerid = accesslevelobjects_dcdgetlist."siteID")
      AND (accesslevelobjects_dcdgetlist."accessLevelID" IS NULL OR o.accesslevelid = accesslevelobjects_dcdgetlist."accessLevelID");
$$;
-- The same for 017's older access-level map (016's DCDAccessLevelObjectsMap): FormatNumber the
-- format's slot on the door's reader, DateUpdate the access level's last map update
-- (dcdaccesslevelobjectsmap_update).
DROP FUNCTION IF EXISTS dcdaccesslevelobjectsmap_getlist(integer);
CREATE OR REPLACE FUNCTION dcdaccesslevelobjectsmap_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer, accesslevelid integer, timeperiodid integer, readertype integer, keypadenabled boolean, cardformatid integer,
    formatnumber smallint, objectid integer, objecttypeid integer, dateupdate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT o.siteid, o.accesslevelid, o.timeperiodid, o.readertype, o.keypadenabled, o.cardformatid, o.rownumber::smallint, o.objectid,
           o.objecttypeid, m.datedownload
    FROM accesslevelobjects_dcdgetlist(dcdaccesslevelobjectsmap_getlist."SiteID") o
    LEFT JOIN dcdaccesslevelobjectsmapdownloads m ON m.accesslevelid = o.accesslevelid;
$$;

-- The card counts a device's dashboard shows: those the device holds and those the database gives it.
CREATE TABLE IF NOT EXISTS dashboardcards (
    objectid      integer NOT NULL,
    objecttypeid  integer NOT NULL,
    hardwarecards integer NOT NULL DEFAULT 0,
    databasecards integer NOT NULL DEFAULT 0,
    PRIMARY KEY (objectid, objecttypeid)
);
CREATE OR REPLACE FUNCTION dashboardcards_getlist("ObjectID" integer DEFAULT NULL, "ObjectTypeID" integer DEFAULT NULL)
RETURNS SETOF dashboardcards
LANGUAGE sql STABLE AS $$
    SELECT * FROM dashboardcards t
    WHERE (dashboardcards_getlist."ObjectID" IS NULL OR t.objectid = dashboardcards_getlist."ObjectID")
      AND (dashboardcards_getlist."ObjectTypeID" IS NULL OR t.objecttypeid = dashboardcards_getlist."ObjectTypeID");
$$;
CREATE OR REPLACE FUNCTION dashboardcards_update("ObjectID" integer, "ObjectTypeID" integer, "HardwareCards" integer DEFAULT NULL, "DatabaseCards" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dashboardcards VALUES (dashboardcards_update."ObjectID", dashboardcards_update."ObjectTypeID",
        coalesce(dashboardcards_update."HardwareCards", 0), coalesce(dashboardcards_update."DatabaseCards", 0))
    ON CONFLICT (objectid, objecttypeid) DO UPDATE
    SET hardwarecards = coalesce(dashboardcards_update."HardwareCards", dashboardcards.hardwarecards),
        databasecards = coalesce(dashboardcards_update."DatabaseCards", dashboardcards.databasecards);
$$;

-- A door's emergency mode; an elevator's events (016's DCDElevatorEvent; 015 names the elevator
-- DoorID); the relays of an RCD to download (016's DCDRcdDownloadInfo: a relay by its RCD's
-- address and its number there).
CREATE TABLE IF NOT EXISTS dcddoorsemergency (
    doorid          integer PRIMARY KEY,
    enableemergency boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION dcddoorsemergency_setmode("DoorID" integer, "EnableEmergency" boolean)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO dcddoorsemergency VALUES (dcddoorsemergency_setmode."DoorID", dcddoorsemergency_setmode."EnableEmergency")
    ON CONFLICT (doorid) DO UPDATE SET enableemergency = EXCLUDED.enableemergency;
$$;

CREATE TABLE IF NOT EXISTS dcdelevatorevents (
    elevatorid   integer NOT NULL,
    eventtypeid  integer NOT NULL,
    alarmid      integer,
    name         text,
    ispredefined boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION dcdelevatorevents_getlist("DoorID" integer DEFAULT NULL)
RETURNS SETOF dcdelevatorevents
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcdelevatorevents t WHERE dcdelevatorevents_getlist."DoorID" IS NULL OR t.elevatorid = dcdelevatorevents_getlist."DoorID";
$$;

CREATE OR REPLACE FUNCTION dcdrcds_getdownloadinfo("ID" integer DEFAULT NULL, "RelayID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (id integer, relayname text, rcdid integer, rcdaddress smallint, relaynumber smallint, mode integer, timevalue smallint, timezone integer)
LANGUAGE sql STABLE AS $$
    SELECT r.id, r.name, c.id, c.address, r.address, r.mode, r.timevalue, r.timeperiodid
    FROM dcdrcdrelays r JOIN dcdrcds c ON c.id = r.rcdid
    WHERE (dcdrcds_getdownloadinfo."ID" IS NULL OR c.id = dcdrcds_getdownloadinfo."ID")
      AND (dcdrcds_getdownloadinfo."RelayID" IS NULL OR r.id = dcdrcds_getdownloadinfo."RelayID")
      AND (dcdrcds_getdownloadinfo."SiteID" IS NULL OR c.controllerid = dcdrcds_getdownloadinfo."SiteID")
    ORDER BY c.address, r.address;
$$;

-- A door's toggle mode and its last toggle status (stored by 017 as the door's object status of
-- state 40, DCDDoorToggleStatus; objectstatus stands in net.routingmanager.sql, loaded later).
CREATE OR REPLACE FUNCTION dcddoors_gettogglestatus("ID" integer)
RETURNS TABLE (togglemode boolean, toggletimeperiod integer, togglestatus smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT d.togglemode, d.toggletimeperiod,
           coalesce((SELECT s.eventtypeid FROM objectstatus s WHERE s.objectid = d.id AND s.objecttypeid = 3 AND s.eventcategoryid = 40), 0)::smallint
    FROM dcddoors d WHERE d.id = dcddoors_gettogglestatus."ID";
END;
$$;
