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

-- The device map's download state (037 DeviceMap): the map rows of a type on a controller to send
-- (all of them: this schema keeps no per-row download date) and those whose object is no longer
-- configured; a removed row (by its controller, type, object and number).
CREATE OR REPLACE FUNCTION mercurydevicemap_gettodownload("ControllerID" integer, "ObjectType" integer, "FullDownload" boolean DEFAULT NULL)
RETURNS SETOF mercurydevicemap
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercurydevicemap m
    WHERE m.controllerid = mercurydevicemap_gettodownload."ControllerID" AND m.devicetype = mercurydevicemap_gettodownload."ObjectType"
    ORDER BY m.devicenumber;
$$;
CREATE OR REPLACE FUNCTION mercurydevicemap_gettodelete("ControllerID" integer, "ObjectType" integer)
RETURNS SETOF mercurydevicemap
LANGUAGE sql STABLE AS $$
    SELECT m.* FROM mercurydevicemap m
    WHERE m.controllerid = mercurydevicemap_gettodelete."ControllerID" AND m.devicetype = mercurydevicemap_gettodelete."ObjectType"
      AND m.devicetype IN (2, 3, 4, 5, 6)
      AND NOT EXISTS (SELECT 1 FROM (SELECT id, controllerid, 2 AS devicetype FROM mercurydoors
                                     UNION ALL SELECT id, controllerid, 3 FROM mercuryreaders
                                     UNION ALL SELECT id, controllerid, 4 FROM mercuryinputs
                                     UNION ALL SELECT id, controllerid, 5 FROM mercuryoutputs
                                     UNION ALL SELECT id, controllerid, 6 FROM mercuryelevators) o
                      WHERE o.id = m.objectid AND o.controllerid = m.controllerid AND o.devicetype = m.devicetype);
$$;
CREATE OR REPLACE FUNCTION mercurydevicemap_delete("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "DeviceType" integer DEFAULT NULL,
    "ObjectID" integer DEFAULT NULL, "DeviceNumber" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mercurydevicemap
    WHERE controllerid = mercurydevicemap_delete."ControllerID" AND devicetype = mercurydevicemap_delete."DeviceType"
      AND objectid = mercurydevicemap_delete."ObjectID" AND devicenumber = mercurydevicemap_delete."DeviceNumber";
$$;

-- The cards a controller holds (by encoded number), those to send it (a cardholder's, or all on a
-- full download, else those not sent yet; one row a card and access level) and those to delete
-- from it (no longer an active card); the controllers with cards to send.
CREATE TABLE IF NOT EXISTS mercurycardsoncontrollers (
    controllerid      integer NOT NULL,
    encodedcardnumber bigint NOT NULL,
    datedownload      timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (controllerid, encodedcardnumber)
);
-- A controller reset: its cards are to be sent again.
CREATE OR REPLACE FUNCTION mercurydevicemap_reset("ControllerID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mercurycardsoncontrollers WHERE controllerid = mercurydevicemap_reset."ControllerID";
$$;
CREATE OR REPLACE FUNCTION mercurycardsoncontrollers_gettodownload("ControllerID" integer, "CardholderID" integer DEFAULT NULL, "FullControllerDownload" smallint DEFAULT 0)
RETURNS TABLE (encodedcardnumber bigint, pincode integer, accesslevel integer, active boolean, adashunt boolean, activationdate timestamp, expirationdate timestamp)
LANGUAGE sql STABLE AS $$
    SELECT c.encodedcardnumber, c.pincode, a.accesslevelid, c.active, h.adashunt, c.activationdate, c.expirationdate
    FROM cards c JOIN cardholders h ON h.id = c.cardholderid JOIN cardaccesslevels a ON a.cardid = c.id
    WHERE (mercurycardsoncontrollers_gettodownload."CardholderID" IS NULL OR c.cardholderid = mercurycardsoncontrollers_gettodownload."CardholderID")
      AND (coalesce(mercurycardsoncontrollers_gettodownload."FullControllerDownload", 0) <> 0
           OR mercurycardsoncontrollers_gettodownload."CardholderID" IS NOT NULL
           OR NOT EXISTS (SELECT 1 FROM mercurycardsoncontrollers o WHERE o.controllerid = mercurycardsoncontrollers_gettodownload."ControllerID"
                          AND o.encodedcardnumber = c.encodedcardnumber))
    ORDER BY c.encodedcardnumber;
$$;
CREATE OR REPLACE FUNCTION mercurycardsoncontrollers_updatecard("ControllerID" integer, "EncodedCardNumber" bigint)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO mercurycardsoncontrollers VALUES (mercurycardsoncontrollers_updatecard."ControllerID", mercurycardsoncontrollers_updatecard."EncodedCardNumber", now())
    ON CONFLICT (controllerid, encodedcardnumber) DO UPDATE SET datedownload = EXCLUDED.datedownload;
$$;
-- No card number (037's Card.Reset on a controller reset): every card recorded for the controller.
CREATE OR REPLACE FUNCTION mercurycardsoncontrollers_deletecard("ControllerID" integer, "EncodedCardNumber" bigint DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mercurycardsoncontrollers
    WHERE controllerid = mercurycardsoncontrollers_deletecard."ControllerID"
      AND (mercurycardsoncontrollers_deletecard."EncodedCardNumber" IS NULL OR encodedcardnumber = mercurycardsoncontrollers_deletecard."EncodedCardNumber");
$$;
CREATE OR REPLACE FUNCTION mercurycardsoncontrollers_gettodelete("ControllerID" integer)
RETURNS TABLE (encodedcardnumber bigint)
LANGUAGE sql STABLE AS $$
    SELECT o.encodedcardnumber FROM mercurycardsoncontrollers o
    WHERE o.controllerid = mercurycardsoncontrollers_gettodelete."ControllerID"
      AND NOT EXISTS (SELECT 1 FROM cards c WHERE c.encodedcardnumber = o.encodedcardnumber AND c.active);
$$;
CREATE OR REPLACE FUNCTION mercurycardsoncontrollers_getcontrollerstodownload()
RETURNS TABLE (id integer)
LANGUAGE sql STABLE AS $$
    SELECT m.id FROM mercurycontrollers m
    WHERE m.online AND EXISTS (SELECT 1 FROM cards c JOIN cardaccesslevels a ON a.cardid = c.id
                               WHERE c.active AND NOT EXISTS (SELECT 1 FROM mercurycardsoncontrollers o
                                                              WHERE o.controllerid = m.id AND o.encodedcardnumber = c.encodedcardnumber));
$$;

-- Readers' card formats (RowNumber: the reader's format slot) and technologies; regions
-- (anti-passback areas) and their readers; input-to-output links (016's MercuryReaderCardFormat,
-- MercuryReaderTechnology, MercuryRegion, MercuryRegionReader, MercuryInputOutputLink).
CREATE TABLE IF NOT EXISTS mercuryreadercardformats (
    readerid     integer NOT NULL,
    cardformatid integer NOT NULL,
    rownumber    smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (readerid, cardformatid)
);
CREATE OR REPLACE FUNCTION mercuryreadercardformats_getlist("ReaderID" integer DEFAULT NULL)
RETURNS SETOF mercuryreadercardformats
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryreadercardformats t WHERE mercuryreadercardformats_getlist."ReaderID" IS NULL OR t.readerid = mercuryreadercardformats_getlist."ReaderID"
    ORDER BY t.readerid, t.rownumber;
$$;

CREATE TABLE IF NOT EXISTS mercuryreadertechnologies (
    id          integer PRIMARY KEY,
    name        text NOT NULL,
    description text,
    d1d0        boolean NOT NULL DEFAULT false,
    ztrim       boolean NOT NULL DEFAULT false,
    t2fmt       boolean NOT NULL DEFAULT false,
    bidir       boolean NOT NULL DEFAULT false,
    nrthrn      boolean NOT NULL DEFAULT false,
    casif2f     boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION mercuryreadertechnologies_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF mercuryreadertechnologies
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryreadertechnologies t WHERE mercuryreadertechnologies_getlist."ID" IS NULL OR t.id = mercuryreadertechnologies_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS mercuryregions (
    id                      integer PRIMARY KEY,
    name                    text NOT NULL,
    description             text,
    tenantid                integer NOT NULL DEFAULT 0,
    isdefault               boolean NOT NULL DEFAULT false,
    policyid                integer NOT NULL DEFAULT 0,
    issoftantipassback      boolean NOT NULL DEFAULT false,
    istimedsoftantipassback boolean NOT NULL DEFAULT false,
    cardholderoutafter      integer NOT NULL DEFAULT 0,
    twomansecondcard        integer NOT NULL DEFAULT 0,
    occupancymax            integer NOT NULL DEFAULT 0,
    occupancyupper          integer NOT NULL DEFAULT 0,
    occupancylower          integer NOT NULL DEFAULT 0,
    isupperevent            boolean NOT NULL DEFAULT false,
    islowerevent            boolean NOT NULL DEFAULT false,
    comment                 text
);
CREATE OR REPLACE FUNCTION mercuryregions_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mercuryregions
LANGUAGE sql STABLE AS $$
    SELECT * FROM mercuryregions t WHERE mercuryregions_getlist."ID" IS NULL OR t.id = mercuryregions_getlist."ID" ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS mercuryregionreaders (
    regionid integer NOT NULL,
    readerid integer NOT NULL,
    isout    boolean NOT NULL DEFAULT false,
    PRIMARY KEY (regionid, readerid, isout)
);
CREATE OR REPLACE FUNCTION mercuryregionreaders_getlist("RegionID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (regionid integer, readerid integer, isout boolean, readername text)
LANGUAGE sql STABLE AS $$
    SELECT g.regionid, g.readerid, g.isout, r.name FROM mercuryregionreaders g LEFT JOIN mercuryreaders r ON r.id = g.readerid
    WHERE mercuryregionreaders_getlist."RegionID" IS NULL OR g.regionid = mercuryregionreaders_getlist."RegionID";
$$;

CREATE TABLE IF NOT EXISTS mercuryinputoutputlinks (
    id                  integer PRIMARY KEY,
    controllerid        integer NOT NULL,
    inputid             integer NOT NULL DEFAULT 0,
    outputid            integer NOT NULL DEFAULT 0,
    isactivationtrigger boolean NOT NULL DEFAULT false,
    action              integer NOT NULL DEFAULT 0,
    sourceobjectid      integer,
    destinationobjectid integer NOT NULL DEFAULT 0,
    outputstate         boolean,
    inputactionid       integer NOT NULL DEFAULT 0,
    doormodemask        smallint,
    timeperiodortaskid  integer,
    outputactionid      integer,
    outputdevicetypeid  integer,
    ontime              integer,
    pulsetime           integer NOT NULL DEFAULT 0,
    inactivetime        integer NOT NULL DEFAULT 0,
    inputstatus         integer NOT NULL DEFAULT 0,
    outputstatus        integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION mercuryinputoutputlinks_getlist("ControllerID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, controllerid integer, inputid integer, outputid integer, isactivationtrigger boolean, action integer,
    sourceobjectid integer, destinationobjectid integer, outputstate boolean, inputactionid integer, doormodemask smallint,
    timeperiodortaskid integer, outputactionid integer, outputdevicetypeid integer, ontime integer, pulsetime integer,
    inactivetime integer, inputstatus integer, outputstatus integer, outputname text)
LANGUAGE sql STABLE AS $$
    SELECT l.id, l.controllerid, l.inputid, l.outputid, l.isactivationtrigger, l.action, l.sourceobjectid, l.destinationobjectid,
           l.outputstate, l.inputactionid, l.doormodemask, l.timeperiodortaskid, l.outputactionid, l.outputdevicetypeid, l.ontime,
           l.pulsetime, l.inactivetime, l.inputstatus, l.outputstatus, o.name
    FROM mercuryinputoutputlinks l LEFT JOIN mercuryoutputs o ON o.id = l.outputid
    WHERE mercuryinputoutputlinks_getlist."ControllerID" IS NULL OR l.controllerid = mercuryinputoutputlinks_getlist."ControllerID"
    ORDER BY l.id;
$$;
