-- AssaAbloy communicator (003 AssaAbloyDb over IMillenniumNet): what its start, a door command and a
-- DSR callback read from a company database. The start loads the controllers (one DSR each, reached at
-- ipaddress:ipport), each controller's device map (object id and type -> the DSR's address of it) and
-- its readers and doors, and marks each loaded controller in the controller map; a reader/door command
-- finds its controller by the door or reader; a callback's access point finds its door through the
-- reader. Columns named as 016's models (015 maps by name); parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS assaabloycontrollers (
    id            integer PRIMARY KEY,
    name          text,
    description   text,
    tenantid      integer NOT NULL DEFAULT 0,
    online        boolean NOT NULL DEFAULT true,
    ipaddress     text,
    ipport        smallint,
    pollperiod    smallint,
    timezoneid    text,
    useencryption boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION assaabloycontrollers_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF assaabloycontrollers
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloycontrollers t WHERE assaabloycontrollers_getlist."ID" IS NULL OR t.id = assaabloycontrollers_getlist."ID";
$$;

-- A controller the communicator has loaded, and when.
CREATE TABLE IF NOT EXISTS assaabloycontrollermap (
    id       integer PRIMARY KEY,
    download timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION assaabloycontrollermap_update("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO assaabloycontrollermap (id) VALUES (assaabloycontrollermap_update."ID")
    ON CONFLICT (id) DO UPDATE SET download = now();
$$;

-- type: an ObjectType (or one of 003's Settings.AssaAbloyHardwareType) as int.
CREATE TABLE IF NOT EXISTS assaabloydevicemap (
    controllerid integer NOT NULL,
    id           integer NOT NULL,
    type         integer NOT NULL,
    address      uuid NOT NULL,
    download     timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (controllerid, id, type)
);
CREATE OR REPLACE FUNCTION assaabloydevicemap_getlist("ControllerID" integer DEFAULT NULL, "Type" integer DEFAULT NULL)
RETURNS SETOF assaabloydevicemap
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloydevicemap t
    WHERE (assaabloydevicemap_getlist."ControllerID" IS NULL OR t.controllerid = assaabloydevicemap_getlist."ControllerID")
      AND (assaabloydevicemap_getlist."Type" IS NULL OR t.type = assaabloydevicemap_getlist."Type");
$$;

-- address: the reader's access point id on the DSR.
CREATE TABLE IF NOT EXISTS assaabloyreaders (
    id               integer PRIMARY KEY,
    name             text,
    description      text,
    controllerid     integer NOT NULL,
    address          uuid NOT NULL,
    serialnumber     text,
    accesspointtype  integer NOT NULL DEFAULT 0,
    readertype       integer NOT NULL DEFAULT 0,
    firmwareversion  text,
    firmwaretampered boolean NOT NULL DEFAULT false,
    confirmed        boolean NOT NULL DEFAULT true,
    online           boolean NOT NULL DEFAULT true,
    magcardfieldid   integer,
    scheduleid       integer,
    aesencryptionkey text,
    awaketime        integer NOT NULL DEFAULT 0,
    audiblefeedback  boolean NOT NULL DEFAULT false,
    audibleindicator boolean NOT NULL DEFAULT false,
    visiblefeedback  boolean NOT NULL DEFAULT false,
    visibleindicator boolean NOT NULL DEFAULT false,
    dateupdated      timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION assaabloyreaders_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL,
    "ControllerID" integer DEFAULT NULL)
RETURNS SETOF assaabloyreaders
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloyreaders t
    WHERE (assaabloyreaders_getlist."ID" IS NULL OR t.id = assaabloyreaders_getlist."ID")
      AND (assaabloyreaders_getlist."ControllerID" IS NULL OR t.controllerid = assaabloyreaders_getlist."ControllerID");
$$;

CREATE TABLE IF NOT EXISTS assaabloydoors (
    id           integer PRIMARY KEY,
    name         text,
    description  text,
    tenantid     integer NOT NULL DEFAULT 0,
    controllerid integer NOT NULL,
    readerid     integer NOT NULL,
    unlocktime   integer NOT NULL DEFAULT 5,
    dateupdate   timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION assaabloydoors_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL,
    "ControllerID" integer DEFAULT NULL)
RETURNS SETOF assaabloydoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloydoors t
    WHERE (assaabloydoors_getlist."ID" IS NULL OR t.id = assaabloydoors_getlist."ID")
      AND (assaabloydoors_getlist."ControllerID" IS NULL OR t.controllerid = assaabloydoors_getlist."ControllerID");
$$;

-- What a download reads and keeps (003 Dsr.Map, DeviceMap, Card.Map, the readers' synchronisation
-- and the downloads of time periods, cards and access levels). Functions that read tables of other
-- schema files (access levels, cards, time periods, holidays) are plpgsql: this file loads first.

-- Controller map Status: 003's DownloadStatus (1 Update, 2 Add, 3 Remove): a controller not loaded
-- yet is added, a loaded one no longer in assaabloycontrollers is removed; a full list also
-- updates every loaded one.
CREATE OR REPLACE FUNCTION assaabloycontrollermap_getlist("Full" boolean)
RETURNS TABLE ("ID" integer, "Status" integer)
LANGUAGE sql STABLE AS $$
    SELECT c.id, CASE WHEN m.id IS NULL THEN 2 ELSE 1 END
    FROM assaabloycontrollers c LEFT JOIN assaabloycontrollermap m ON m.id = c.id
    WHERE m.id IS NULL OR assaabloycontrollermap_getlist."Full"
    UNION ALL
    SELECT m.id, 3 FROM assaabloycontrollermap m
    WHERE NOT EXISTS (SELECT 1 FROM assaabloycontrollers c WHERE c.id = m.id);
$$;
CREATE OR REPLACE FUNCTION assaabloycontrollermap_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM assaabloycontrollermap WHERE id = assaabloycontrollermap_delete."ID";
$$;

CREATE OR REPLACE FUNCTION assaabloydevicemap_update("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL,
    "Type" integer DEFAULT NULL, "Address" uuid DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO assaabloydevicemap (controllerid, id, type, address)
    VALUES (assaabloydevicemap_update."ControllerID", assaabloydevicemap_update."ID", assaabloydevicemap_update."Type", assaabloydevicemap_update."Address")
    ON CONFLICT (controllerid, id, type) DO UPDATE SET address = EXCLUDED.address, download = now();
$$;
-- A null leaves that column out of the match (no id, type, address: the controller's whole map).
CREATE OR REPLACE FUNCTION assaabloydevicemap_delete("ID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL,
    "Type" integer DEFAULT NULL, "Address" uuid DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM assaabloydevicemap
    WHERE controllerid = $2 AND ($1 IS NULL OR id = $1) AND ($3 IS NULL OR type = $3) AND ($4 IS NULL OR address = $4);
$$;

-- Readers and doors the readers' synchronisation adds and deletes (address: the access point id).
CREATE OR REPLACE FUNCTION assaabloyreaders_add("Name" text, "Description" text DEFAULT NULL,
    "ControllerID" integer DEFAULT NULL, "Address" uuid DEFAULT NULL, "SerialNumber" text DEFAULT NULL,
    "AccessPointType" integer DEFAULT NULL, "ReaderType" integer DEFAULT NULL, "FirmwareVersion" text DEFAULT NULL,
    "FirmwareTampered" boolean DEFAULT NULL, "Confirmed" boolean DEFAULT NULL, "OnLine" boolean DEFAULT NULL,
    "MagCardFieldID" integer DEFAULT NULL, "ScheduleID" integer DEFAULT NULL, "AESEncryptionKey" text DEFAULT NULL,
    "AwakeTime" integer DEFAULT NULL, "AudibleFeedback" boolean DEFAULT NULL, "AudibleIndicator" boolean DEFAULT NULL,
    "VisibleFeedback" boolean DEFAULT NULL, "VisibleIndicator" boolean DEFAULT NULL,
    "DateUpdated" timestamp DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO assaabloyreaders (id, name, description, controllerid, address, serialnumber, accesspointtype, readertype,
        firmwareversion, firmwaretampered, confirmed, online, magcardfieldid, scheduleid, aesencryptionkey, awaketime,
        audiblefeedback, audibleindicator, visiblefeedback, visibleindicator, dateupdated)
    SELECT coalesce(max(id), 0) + 1, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, coalesce($20, now())
    FROM assaabloyreaders
    RETURNING id;
$$;
-- The reader as edited (every column) ...
CREATE OR REPLACE FUNCTION assaabloyreaders_update("ID" integer, "ControllerID" integer, "AccessPointType" integer,
    "ReaderType" integer, "FirmwareTampered" boolean, "Confirmed" boolean, "OnLine" boolean, "AwakeTime" integer,
    "AudibleFeedback" boolean, "AudibleIndicator" boolean, "VisibleFeedback" boolean, "VisibleIndicator" boolean,
    "DateUpdated" timestamp, "Name" text DEFAULT NULL, "Description" text DEFAULT NULL, "Address" uuid DEFAULT NULL,
    "SerialNumber" text DEFAULT NULL, "FirmwareVersion" text DEFAULT NULL, "MagCardFieldID" integer DEFAULT NULL,
    "ScheduleID" integer DEFAULT NULL, "AESEncryptionKey" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE assaabloyreaders SET name = $14, description = $15, controllerid = $2, address = coalesce($16, address), serialnumber = $17,
        accesspointtype = $3, readertype = $4, firmwareversion = $18, firmwaretampered = $5, confirmed = $6, online = $7,
        magcardfieldid = $19, scheduleid = $20, aesencryptionkey = $21, awaketime = $8, audiblefeedback = $9,
        audibleindicator = $10, visiblefeedback = $11, visibleindicator = $12, dateupdated = coalesce($13, now())
    WHERE id = $1;
$$;
-- ... or its state as the DSR reports it (a null leaves the column as it is).
CREATE OR REPLACE FUNCTION assaabloyreaders_update("ID" integer, "Address" uuid DEFAULT NULL,
    "Confirmed" boolean DEFAULT NULL, "Online" boolean DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE assaabloyreaders SET address = coalesce($2, address), confirmed = coalesce($3, confirmed), online = coalesce($4, online)
    WHERE id = $1;
$$;
CREATE OR REPLACE FUNCTION assaabloyreaders_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM assaabloyreaders WHERE id = assaabloyreaders_delete."ID";
$$;

CREATE OR REPLACE FUNCTION assaabloydoors_add("UserId" integer, "ControllerId" integer DEFAULT NULL,
    "Address" integer DEFAULT NULL, "Name" text DEFAULT NULL, "Description" text DEFAULT NULL,
    "ReaderID" integer DEFAULT 0)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO assaabloydoors (id, name, description, controllerid, readerid)
    SELECT coalesce(max(id), 0) + 1, $4, $5, $2, $6 FROM assaabloydoors
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION assaabloydoors_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM assaabloydoors WHERE id = assaabloydoors_delete."ID";
$$;

-- Magnetic card fields and reader power schedules the device map loads.
CREATE TABLE IF NOT EXISTS assaabloymagcardfields (
    id               integer PRIMARY KEY,
    name             text,
    description      text,
    isenabled        boolean NOT NULL DEFAULT false,
    offsetposition   smallint NOT NULL DEFAULT 0,
    length           smallint NOT NULL DEFAULT 0,
    includeseparator boolean NOT NULL DEFAULT false,
    fields           smallint NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION assaabloymagcardfields_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF assaabloymagcardfields
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloymagcardfields t WHERE assaabloymagcardfields_getlist."ID" IS NULL OR t.id = assaabloymagcardfields_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS assaabloyschedules (
    id                       integer PRIMARY KEY,
    controllerid             integer NOT NULL DEFAULT 0,
    name                     text,
    username                 text,
    description              text,
    devicenumber             integer NOT NULL DEFAULT 0,
    enabled                  boolean NOT NULL DEFAULT true,
    operatorid               integer,
    priority                 integer NOT NULL DEFAULT 0,
    enableassaabloyadvancesm1 boolean NOT NULL DEFAULT false,
    enableassaabloyadvancesm2 boolean NOT NULL DEFAULT false,
    enableassaabloyadvancesm3 boolean NOT NULL DEFAULT false,
    enableassaabloyadvancesm4 boolean NOT NULL DEFAULT false,
    scheduletype             integer NOT NULL DEFAULT 0,
    sleepperiod              integer NOT NULL DEFAULT 0,
    sunday                   boolean NOT NULL DEFAULT false,
    monday                   boolean NOT NULL DEFAULT false,
    tuesday                  boolean NOT NULL DEFAULT false,
    wednesday                boolean NOT NULL DEFAULT false,
    thursday                 boolean NOT NULL DEFAULT false,
    friday                   boolean NOT NULL DEFAULT false,
    saturday                 boolean NOT NULL DEFAULT false,
    contacttime1             timestamp,
    contacttime2             timestamp,
    contacttime3             timestamp,
    contacttime4             timestamp,
    contacttime1enabled      boolean NOT NULL DEFAULT false,
    contacttime2enabled      boolean NOT NULL DEFAULT false,
    contacttime3enabled      boolean NOT NULL DEFAULT false,
    contacttime4enabled      boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION assaabloyschedules_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF assaabloyschedules
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloyschedules t WHERE assaabloyschedules_getlist."ID" IS NULL OR t.id = assaabloyschedules_getlist."ID";
$$;

-- A card downloaded to a controller: its user's id on the DSR.
CREATE TABLE IF NOT EXISTS assaabloycardmap (
    controllerid integer NOT NULL,
    id           integer NOT NULL,
    address      uuid NOT NULL,
    PRIMARY KEY (controllerid, id)
);
CREATE OR REPLACE FUNCTION assaabloycardmap_getlist("ControllerID" integer)
RETURNS TABLE ("ID" integer, "ControllerID" integer, "Address" uuid)
LANGUAGE sql STABLE AS $$
    SELECT id, controllerid, address FROM assaabloycardmap WHERE controllerid = assaabloycardmap_getlist."ControllerID";
$$;
CREATE OR REPLACE FUNCTION assaabloycardmap_update("ID" integer, "ControllerID" integer DEFAULT NULL,
    "Address" uuid DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO assaabloycardmap (controllerid, id, address) VALUES ($2, $1, $3)
    ON CONFLICT (controllerid, id) DO UPDATE SET address = EXCLUDED.address;
$$;
-- No address: every card of the controller.
CREATE OR REPLACE FUNCTION assaabloycardmap_delete("ControllerID" integer, "Address" uuid DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM assaabloycardmap WHERE controllerid = $1 AND ($2 IS NULL OR address = $2);
$$;
CREATE OR REPLACE FUNCTION assaabloycardmap_getcardholderid("ControllerID" integer, "Address" uuid DEFAULT NULL)
RETURNS integer
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN (SELECT c.cardholderid FROM assaabloycardmap m JOIN cards c ON c.id = m.id
            WHERE m.controllerid = $1 AND m.address = $2 LIMIT 1);
END;
$$;

-- The access levels on the controller's doors (access level objects of AccessLevelObjectType.Door 1
-- and HardwareType.AssaAbloy 5), each with its AssaAbloy type and time period ...
CREATE OR REPLACE FUNCTION assaabloyaccesslevel_getlist("ControllerID" integer)
RETURNS TABLE ("AccessLevelID" integer, "Type" smallint, "TimePeriodID" integer, "DoorID" integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT al.id, al.assaabloyaccessleveltypeid::smallint, coalesce(o.timeperiodid, 0), d.id
    FROM accesslevelobjects o
    JOIN assaabloydoors d ON d.id = o.objectid AND d.controllerid = $1
    JOIN accesslevels al ON al.id = o.accesslevelid
    WHERE o.objecttypeid = 1 AND o.hardwaretypeid = 5;
END;
$$;
-- ... the active cards holding those access levels ...
CREATE OR REPLACE FUNCTION assaabloyaccesslevel_getcards("ControllerID" integer)
RETURNS TABLE ("AccessLevelID" integer, "Type" smallint, "TimePeriodID" integer, "CardID" integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT DISTINCT a."AccessLevelID", a."Type", a."TimePeriodID", c.id
    FROM assaabloyaccesslevel_getlist($1) a
    JOIN cardaccesslevels cal ON cal.accesslevelid = a."AccessLevelID"
    JOIN cards c ON c.id = cal.cardid AND c.active;
END;
$$;
-- ... those cards as the DSR's users get them (no activation/expiration: 003's defaults) ...
CREATE OR REPLACE FUNCTION assaabloycard_gettodownloadlist("ControllerID" integer)
RETURNS TABLE ("ID" integer, "Card" bigint, "Pin" integer, "FacilityCode" integer, "Issue" integer, "CardFormat" integer,
    "Flag" integer, "Activation" timestamp, "Expiration" timestamp)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT c.id, c.cardnumber::bigint, coalesce(c.pincode, 0), c.facilitycode::integer, coalesce(c.issuecode, 0), c.cardformat,
        c.assaabloyuserflag, coalesce(c.activationdate, '2000-01-01'), coalesce(c.expirationdate, '2099-01-01')
    FROM cards c
    WHERE c.id IN (SELECT g."CardID" FROM assaabloyaccesslevel_getcards($1) g);
END;
$$;
-- ... and the time periods of those access levels, item by item; Days: bit n for day n
-- (timeperioditemdays.daytypeid, 0 Sunday ... 6 Saturday).
CREATE OR REPLACE FUNCTION assaabloytimeperiod_gettodownload("ControllerID" integer)
RETURNS TABLE ("TimePeriodID" integer, "TimePeriodItemID" integer, "TimeFrom" timestamp, "TimeTo" timestamp, "Days" smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT i.timeperiodid, i.id, i.timefrom, i.timeto,
        coalesce((SELECT bit_or(1 << d.daytypeid) FROM timeperioditemdays d WHERE d.timeperioditemid = i.id AND d.daytypeid BETWEEN 0 AND 6), 0)::smallint
    FROM timeperioditems i
    WHERE i.timeperiodid IN (SELECT a."TimePeriodID" FROM assaabloyaccesslevel_getlist($1) a);
END;
$$;

-- The holiday lists each holiday is in (holidays.holidaylistids), for the holiday groups' download.
CREATE OR REPLACE FUNCTION holidaylistcontains_getlist("ID" integer DEFAULT NULL)
RETURNS TABLE ("HolidayID" integer, "HolidayListID" integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT DISTINCT h.id, l.id FROM holidays h, unnest(h.holidaylistids) l(id)
    WHERE $1 IS NULL OR l.id = $1;
END;
$$;

-- An object's last state (objectstatus) with its category's and event type's names.
CREATE OR REPLACE FUNCTION objectstatus_getlist("ObjectID" integer DEFAULT NULL, "EventCategoryID" integer DEFAULT NULL,
    "ObjectTypeID" integer DEFAULT NULL)
RETURNS TABLE (objectid integer, objecttypeid integer, statusdatetime timestamp, eventcategoryid integer,
    eventtypeid smallint, categoryname text, eventname text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT s.objectid, s.objecttypeid, s.time, s.eventcategoryid, s.eventtypeid::smallint,
        (SELECT c.name FROM eventcategories c WHERE c.id = s.eventcategoryid LIMIT 1),
        (SELECT t.name FROM eventtypes t WHERE t.eventcategoryid = s.eventcategoryid AND t.eventtypeid = s.eventtypeid LIMIT 1)
    FROM objectstatus s
    WHERE ($1 IS NULL OR s.objectid = $1) AND ($2 IS NULL OR s.eventcategoryid = $2) AND ($3 IS NULL OR s.objecttypeid = $3);
END;
$$;
