-- Mercury communicator (037 MercuryMillenniumNet): what its start, a controller coming online, an
-- output command and the controller's transactions read and write in a company database. Columns
-- named as 016's models (MercuryController, MercurySetting, MercuryOutput, MercuryDeviceMap,
-- MercuryControllerType, MercuryCardFormat). The device map ties an object to its number on a
-- controller (DeviceType = 025's MercuryDeviceType: 5 Output, 240 ControlPoint, ...) and its
-- hardware address (MRModelID, Channel, Sio, Number; Number -1: none). An output's control point
-- carries the output's number (Output.Download/Activate) and has its own row, without an address,
-- through which a control point's transaction finds its output. Settings are stored by 025's
-- MercuryOption name. The time periods and object status this start also touches stand in
-- net.routingmanager.sql. Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS mercurycontrollers (
    id                       integer PRIMARY KEY,
    name                     text NOT NULL,
    description              text,
    tenantid                 integer NOT NULL DEFAULT 0,
    online                   boolean NOT NULL DEFAULT false,
    typeid                   integer NOT NULL DEFAULT 1,
    address                  smallint NOT NULL DEFAULT 0,
    enablecardtimeexpiration boolean NOT NULL DEFAULT false,
    timezoneid               text NOT NULL DEFAULT 'UTC',
    daylightsavingenabled    boolean NOT NULL DEFAULT false,
    username                 text,
    password                 text,
    controllertohost         boolean NOT NULL DEFAULT false,
    ipaddress                text,
    ipport                   smallint NOT NULL DEFAULT 0,
    macaddress               text,
    comment                  text
);
CREATE OR REPLACE FUNCTION mercurycontrollers_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercurycontrollers
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurycontrollers t WHERE mercurycontrollers_getlist."ID" IS NULL OR t.id = mercurycontrollers_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS mercurysettings (
    name  text PRIMARY KEY,
    value text
);
CREATE OR REPLACE FUNCTION mercurysettings_getlist("Name" text DEFAULT NULL)
RETURNS SETOF mercurysettings
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurysettings t WHERE mercurysettings_getlist."Name" IS NULL OR t.name = mercurysettings_getlist."Name";
$$;

CREATE TABLE IF NOT EXISTS mercuryoutputs (
    id                  integer PRIMARY KEY,
    name                text NOT NULL,
    description         text,
    controllerid        integer NOT NULL,
    online              boolean NOT NULL DEFAULT true,
    mrmodelid           smallint NOT NULL DEFAULT 0,
    channel             smallint NOT NULL DEFAULT 0,
    sio                 smallint NOT NULL DEFAULT 0,
    number              smallint NOT NULL DEFAULT 0,
    isfailsafe          boolean NOT NULL DEFAULT false,
    pulsetype           integer NOT NULL DEFAULT 0,
    pulseduration       smallint NOT NULL DEFAULT 0,
    repeatpulseduration smallint NOT NULL DEFAULT 0,
    autoontimeperiodid  integer NOT NULL DEFAULT 0,
    comment             text,
    tenantid            integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercuryoutputs_getlist("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercuryoutputs
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryoutputs t
    WHERE (mercuryoutputs_getlist."ID" IS NULL OR t.id = mercuryoutputs_getlist."ID")
      AND (mercuryoutputs_getlist."ControllerID" IS NULL OR t.controllerid = mercuryoutputs_getlist."ControllerID");
$$;

CREATE TABLE IF NOT EXISTS mercurydevicemap (
    controllerid integer NOT NULL,
    objectid     integer NOT NULL,
    devicetype   integer NOT NULL,
    devicenumber integer NOT NULL,
    mrmodelid    smallint NOT NULL DEFAULT 0,
    channel      smallint NOT NULL DEFAULT 0,
    sio          smallint NOT NULL DEFAULT 0,
    number       smallint NOT NULL DEFAULT -1,
    PRIMARY KEY (controllerid, devicetype, objectid)
);
CREATE OR REPLACE FUNCTION mercurydevicemap_getitem("ControllerID" integer, "ObjectType" integer, "ObjectID" integer DEFAULT NULL, "DeviceNumber" integer DEFAULT NULL)
RETURNS SETOF mercurydevicemap
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurydevicemap t
    WHERE t.controllerid = mercurydevicemap_getitem."ControllerID" AND t.devicetype = mercurydevicemap_getitem."ObjectType"
      AND (mercurydevicemap_getitem."ObjectID" IS NULL OR t.objectid = mercurydevicemap_getitem."ObjectID")
      AND (mercurydevicemap_getitem."DeviceNumber" IS NULL OR t.devicenumber = mercurydevicemap_getitem."DeviceNumber");
$$;
-- Called when a controller has taken its download; this schema keeps no download state.
CREATE OR REPLACE FUNCTION mercurydevicemap_checkcomplete("ControllerID" integer)
RETURNS void LANGUAGE sql AS $$ SELECT; $$;

-- Controller types (MaxCardsOnController sizes the card database) and card formats (their widest
-- code sizes the PIN digits): the SCP database specification a controller is sent.
CREATE TABLE IF NOT EXISTS mercurycontrollertypes (
    id                   integer PRIMARY KEY,
    name                 text NOT NULL,
    maxcardsoncontroller integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercurycontrollertypes_getlist()
RETURNS SETOF mercurycontrollertypes
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurycontrollertypes;
$$;

CREATE TABLE IF NOT EXISTS mercurycardformats (
    id                 integer PRIMARY KEY,
    facilitycode       smallint NOT NULL DEFAULT 0,
    idoffset           smallint NOT NULL DEFAULT 0,
    flagbyte           smallint NOT NULL DEFAULT 0,
    minimumbits        smallint NOT NULL DEFAULT 0,
    maximumbits        smallint NOT NULL DEFAULT 0,
    evenparitylength   smallint NOT NULL DEFAULT 0,
    evenparitystart    smallint NOT NULL DEFAULT 0,
    oddparitylength    smallint NOT NULL DEFAULT 0,
    oddparitystart     smallint NOT NULL DEFAULT 0,
    facilitycodelength smallint NOT NULL DEFAULT 0,
    facilitycodestart  smallint NOT NULL DEFAULT 0,
    cardcodelength     smallint NOT NULL DEFAULT 0,
    cardcodestart      smallint NOT NULL DEFAULT 0,
    issuecodelength    smallint NOT NULL DEFAULT 0,
    issuecodestart     smallint NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercurycardformats_getlist("CardFormatID" integer DEFAULT NULL)
RETURNS SETOF mercurycardformats
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurycardformats t WHERE mercurycardformats_getlist."CardFormatID" IS NULL OR t.id = mercurycardformats_getlist."CardFormatID";
$$;

-- Doors, readers, inputs, elevators and their floors (columns named as 016's MercuryDoor,
-- MercuryReader, MercuryInput, MercuryElevator, MercuryElevatorFloor): each on its controller at
-- its hardware address (MRModelID, Channel, Sio, Number); a door names its readers, inputs and
-- outputs by ID; an elevator floor carries its input's, output's and elevator's names.
CREATE TABLE IF NOT EXISTS mercurydoors (
    id                        integer PRIMARY KEY,
    name                      text NOT NULL,
    description               text,
    controllerid              integer NOT NULL,
    online                    boolean NOT NULL DEFAULT true,
    mrmodelid                 smallint NOT NULL DEFAULT 0,
    channel                   smallint NOT NULL DEFAULT 0,
    sio                       smallint NOT NULL DEFAULT 0,
    number                    smallint NOT NULL DEFAULT 0,
    ishasrex                  boolean NOT NULL DEFAULT false,
    rexid                     integer,
    rexdisabletimeperiodid    integer NOT NULL DEFAULT 0,
    ishasegress               boolean NOT NULL DEFAULT false,
    egressid                  integer,
    egressdisabletimeperiodid integer NOT NULL DEFAULT 0,
    unlockonrex               boolean NOT NULL DEFAULT false,
    relockafteropen           boolean NOT NULL DEFAULT false,
    unlocktime                smallint NOT NULL DEFAULT 0,
    minimumunlocktime         smallint NOT NULL DEFAULT 0,
    shunttime                 smallint NOT NULL DEFAULT 0,
    secondaryshunttime        smallint NOT NULL DEFAULT 0,
    contactmonitorid          integer NOT NULL DEFAULT 0,
    lockrelayid               integer NOT NULL DEFAULT 0,
    secondaryshuntrelayid     integer,
    inreaderid                integer NOT NULL DEFAULT 0,
    outreaderid               integer,
    autounlocktimeperiodid    integer NOT NULL DEFAULT 0,
    firstmanin                boolean NOT NULL DEFAULT false,
    comment                   text,
    alttenantid               integer,
    toggletimeperiodid        integer NOT NULL DEFAULT 0,
    tenantid                  integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercurydoors_getlist("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercurydoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurydoors t
    WHERE (mercurydoors_getlist."ID" IS NULL OR t.id = mercurydoors_getlist."ID")
      AND (mercurydoors_getlist."ControllerID" IS NULL OR t.controllerid = mercurydoors_getlist."ControllerID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS mercuryreaders (
    id                 integer PRIMARY KEY,
    name               text NOT NULL,
    description        text,
    controllerid       integer NOT NULL,
    online             boolean NOT NULL DEFAULT true,
    mrmodelid          smallint NOT NULL DEFAULT 0,
    channel            smallint NOT NULL DEFAULT 0,
    sio                smallint NOT NULL DEFAULT 0,
    number             smallint NOT NULL DEFAULT 0,
    readertechnologyid integer NOT NULL DEFAULT 0,
    keypadtype         integer NOT NULL DEFAULT 0,
    keypadsettings     integer NOT NULL DEFAULT 0,
    pintimeperiodid    integer NOT NULL DEFAULT 0,
    offlinereadermode  integer NOT NULL DEFAULT 0,
    comment            text,
    tenantid           integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercuryreaders_getlist("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercuryreaders
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryreaders t
    WHERE (mercuryreaders_getlist."ID" IS NULL OR t.id = mercuryreaders_getlist."ID")
      AND (mercuryreaders_getlist."ControllerID" IS NULL OR t.controllerid = mercuryreaders_getlist."ControllerID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS mercuryinputs (
    id           integer PRIMARY KEY,
    name         text NOT NULL,
    description  text,
    controllerid integer NOT NULL,
    online       boolean NOT NULL DEFAULT true,
    mrmodelid    smallint NOT NULL DEFAULT 0,
    channel      smallint NOT NULL DEFAULT 0,
    sio          smallint NOT NULL DEFAULT 0,
    number       smallint NOT NULL DEFAULT 0,
    isopen       boolean NOT NULL DEFAULT false,
    issupervised boolean NOT NULL DEFAULT false,
    islatching   boolean NOT NULL DEFAULT false,
    entrydelay   smallint NOT NULL DEFAULT 0,
    comment      text,
    tenantid     integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercuryinputs_getlist("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercuryinputs
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryinputs t
    WHERE (mercuryinputs_getlist."ID" IS NULL OR t.id = mercuryinputs_getlist."ID")
      AND (mercuryinputs_getlist."ControllerID" IS NULL OR t.controllerid = mercuryinputs_getlist."ControllerID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS mercuryelevators (
    id                 integer PRIMARY KEY,
    name               text NOT NULL,
    description        text,
    controllerid       integer NOT NULL,
    online             boolean NOT NULL DEFAULT true,
    readerid           integer NOT NULL DEFAULT 0,
    nofeedback         boolean NOT NULL DEFAULT false,
    outputpulsetime    smallint NOT NULL DEFAULT 0,
    comment            text,
    inputselectiontime smallint NOT NULL DEFAULT 0,
    tenantid           integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercuryelevators_getlist("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercuryelevators
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryelevators t
    WHERE (mercuryelevators_getlist."ID" IS NULL OR t.id = mercuryelevators_getlist."ID")
      AND (mercuryelevators_getlist."ControllerID" IS NULL OR t.controllerid = mercuryelevators_getlist."ControllerID")
    ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS mercuryelevatorfloors (
    id         integer PRIMARY KEY,
    elevatorid integer NOT NULL,
    floor      smallint NOT NULL DEFAULT 0,
    inputid    integer,
    outputid   integer NOT NULL,
    tenantid   integer NOT NULL DEFAULT 0,
    idx        integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercuryelevatorfloors_getlist("ElevatorID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, elevatorid integer, floor smallint, inputid integer, outputid integer, inputname text, outputname text,
    controllerid integer, elevatorname text, tenantid integer, idx integer)
LANGUAGE sql STABLE AS $$
    SELECT f.id, f.elevatorid, f.floor, f.inputid, f.outputid, i.name, o.name, e.controllerid, e.name, f.tenantid, f.idx
    FROM mercuryelevatorfloors f
    JOIN mercuryelevators e ON e.id = f.elevatorid
    LEFT JOIN mercuryinputs i ON i.id = f.inputid
    LEFT JOIN mercuryoutputs o ON o.id = f.outputid
    WHERE (mercuryelevatorfloors_getlist."ElevatorID" IS NULL OR f.elevatorid = mercuryelevatorfloors_getlist."ElevatorID")
      AND (mercuryelevatorfloors_getlist."ControllerID" IS NULL OR e.controllerid = mercuryelevatorfloors_getlist."ControllerID")
    ORDER BY f.elevatorid, f.idx;
$$;

-- A floor (an elevator floor by its ID): its elevator's name and controller.
CREATE OR REPLACE FUNCTION mercuryfloors_getlist("ID" integer DEFAULT NULL)
RETURNS TABLE (name text, elevatorid integer, floor smallint, controllerid integer)
LANGUAGE sql STABLE AS $$
    SELECT e.name, f.elevatorid, f.floor, e.controllerid
    FROM mercuryelevatorfloors f JOIN mercuryelevators e ON e.id = f.elevatorid
    WHERE mercuryfloors_getlist."ID" IS NULL OR f.id = mercuryfloors_getlist."ID";
$$;

-- The device map's numbering (037 DeviceMap): the objects of a type (Door 2, Reader 3, Input 4,
-- Output 5, Elevator 6) configured on a controller and not yet in its map, with their hardware
-- address; the numbers a type already uses there; a new map row as 037 fills it.
CREATE OR REPLACE FUNCTION mercurydevicemap_getadded("ControllerID" integer, "ObjectType" integer)
RETURNS SETOF mercurydevicemap
LANGUAGE sql STABLE AS $$
    SELECT o.controllerid, o.id, mercurydevicemap_getadded."ObjectType", 0, o.mrmodelid, o.channel, o.sio, o.number
    FROM (SELECT id, controllerid, mrmodelid, channel, sio, number, 2 AS devicetype FROM mercurydoors
          UNION ALL SELECT id, controllerid, mrmodelid, channel, sio, number, 3 FROM mercuryreaders
          UNION ALL SELECT id, controllerid, mrmodelid, channel, sio, number, 4 FROM mercuryinputs
          UNION ALL SELECT id, controllerid, mrmodelid, channel, sio, number, 5 FROM mercuryoutputs
          UNION ALL SELECT id, controllerid, 0::smallint, 0::smallint, 0::smallint, -1::smallint, 6 FROM mercuryelevators) o
    WHERE o.controllerid = mercurydevicemap_getadded."ControllerID" AND o.devicetype = mercurydevicemap_getadded."ObjectType"
      AND NOT EXISTS (SELECT 1 FROM mercurydevicemap m WHERE m.controllerid = o.controllerid AND m.devicetype = o.devicetype AND m.objectid = o.id)
    ORDER BY o.id;
$$;
CREATE OR REPLACE FUNCTION mercurydevicemap_getbusydevicenumbers("ControllerID" integer, "ObjectType" integer)
RETURNS TABLE (devicenumber integer)
LANGUAGE sql STABLE AS $$
    SELECT m.devicenumber FROM mercurydevicemap m
    WHERE m.controllerid = mercurydevicemap_getbusydevicenumbers."ControllerID" AND m.devicetype = mercurydevicemap_getbusydevicenumbers."ObjectType";
$$;
CREATE OR REPLACE FUNCTION mercurydevicemap_add("DeviceType" integer, "ControllerID" integer, "ObjectID" integer, "DeviceNumber" integer,
    "MRModelID" smallint DEFAULT 0, "Channel" smallint DEFAULT 0, "Sio" smallint DEFAULT 0, "Number" smallint DEFAULT -1,
    "DevID" integer DEFAULT NULL, "OutputID" integer DEFAULT NULL, "InputID" integer DEFAULT NULL, "ReaderID" integer DEFAULT NULL,
    "DataID" integer DEFAULT NULL, "Name" text DEFAULT NULL, "DeviceOrder" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO mercurydevicemap (controllerid, objectid, devicetype, devicenumber, mrmodelid, channel, sio, number)
    VALUES (mercurydevicemap_add."ControllerID", mercurydevicemap_add."ObjectID", mercurydevicemap_add."DeviceType", mercurydevicemap_add."DeviceNumber",
            mercurydevicemap_add."MRModelID", mercurydevicemap_add."Channel", mercurydevicemap_add."Sio", mercurydevicemap_add."Number")
    ON CONFLICT (controllerid, devicetype, objectid) DO NOTHING;
$$;
