-- Routing manager (046/060 host): the list functions its start reads from a company database
-- (TimePeriodManager, AlarmProcessor, SmtpNotify/PushNotify, ThreatLevelProcessor, StateValueNamesCache).
-- Each table has the columns of the 016 entity the function's result is read into (015 maps by name);
-- parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS acknowledgementtemplates (
    id integer,
    name text,
    alarmackmessagesid integer,
    priority smallint,
    acknowledgements smallint,
    primarytime timestamp,
    secondarytime timestamp,
    activealarmclear boolean,
    autoalarmclear boolean,
    commentrequired boolean
);
CREATE OR REPLACE FUNCTION acknowledgementtemplates_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF acknowledgementtemplates
LANGUAGE sql STABLE AS $$
    SELECT * FROM acknowledgementtemplates t WHERE acknowledgementtemplates_getlist."ID" IS NULL OR t.id = acknowledgementtemplates_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS alarmackmessages (
    id integer,
    name text,
    description text,
    message text,
    isalarm boolean
);
-- One message by its ID (015's AlarmAckMessages_GetList sends it when given), or all of them.
DROP FUNCTION IF EXISTS alarmackmessages_getlist();
CREATE OR REPLACE FUNCTION alarmackmessages_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF alarmackmessages
LANGUAGE sql STABLE AS $$
    SELECT * FROM alarmackmessages t WHERE alarmackmessages_getlist."ID" IS NULL OR t.id = alarmackmessages_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS alarmeventdefinitionhotcommands (
    hotcommandid integer,
    tenantid integer,
    name text,
    description text,
    globalhardwaretypeid integer,
    objecttypeid integer,
    objectid integer,
    commandid integer
);
CREATE OR REPLACE FUNCTION alarmeventdefinitionhotcommands_getlistdetailed("AlarmID" integer DEFAULT NULL)
RETURNS SETOF alarmeventdefinitionhotcommands
LANGUAGE sql STABLE AS $$
    SELECT * FROM alarmeventdefinitionhotcommands;
$$;

CREATE TABLE IF NOT EXISTS alarmeventdefinitions (
    id integer,
    eventcategoryid integer,
    eventtypeid smallint,
    objectid integer,
    objecttypeid integer,
    globalobjecttypeid integer,
    tenantid integer,
    acknowledgementtemplateid integer,
    eventsourceid integer,
    eventsourceobjecttypeid integer,
    isalarm boolean,
    name text,
    alarmtriggerdelay integer,
    timeperiodid integer,
    outputid integer,
    outputobjecttypeid integer,
    outputcommandid integer,
    outputtimeperiodid integer,
    inputid integer,
    inputobjecttypeid integer,
    inputcommandid integer,
    inputtimeperiodid integer,
    inputdurationtime integer,
    routingtemplateid integer,
    cameraid integer,
    intercomid integer,
    hotcommandid integer,
    playsoundid integer,
    showpopup boolean,
    isdisplayedineventslist boolean
);
CREATE OR REPLACE FUNCTION alarmeventdefinitions_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF alarmeventdefinitions
LANGUAGE sql STABLE AS $$
    SELECT * FROM alarmeventdefinitions t WHERE alarmeventdefinitions_getlist."ID" IS NULL OR t.id = alarmeventdefinitions_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS cardeventexpirations (
    eventcategoryid integer,
    eventtypeid smallint
);
CREATE OR REPLACE FUNCTION cardeventexpirations_getlist()
RETURNS SETOF cardeventexpirations
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardeventexpirations;
$$;

CREATE TABLE IF NOT EXISTS dcdtimeperiodvacations (
    holidayid integer,
    timeperiodid integer
);
CREATE OR REPLACE FUNCTION dcdtimeperiodvacations_getlist("TimePeriodID" integer DEFAULT NULL)
RETURNS SETOF dcdtimeperiodvacations
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcdtimeperiodvacations;
$$;

CREATE TABLE IF NOT EXISTS eventtypes (
    eventcategoryid integer,
    eventtypeid integer,
    eventtext text,
    backgroundcolor integer,
    foregroundcolor integer,
    id integer,
    name text,
    isenabled boolean,
    class text,
    objectid integer,
    objecttypeid integer,
    globalobjecttypeid integer
);
CREATE OR REPLACE FUNCTION eventtypes_getlist()
RETURNS SETOF eventtypes
LANGUAGE sql STABLE AS $$
    SELECT * FROM eventtypes;
$$;

CREATE TABLE IF NOT EXISTS holidays (
    id integer,
    name text,
    description text,
    holidaytype integer,
    holidaylength smallint,
    removeafterdate boolean,
    holidaydate timestamp,
    occurrence integer,
    dayofweek integer,
    month integer,
    holidaylistids integer[], -- 016's InHolidayList and InTenant, which 015's Holidays_GetList fills from these arrays
    tenantids integer[],
    holidayname text,
    lastmodby text,
    lastmodwhen timestamp
);
CREATE OR REPLACE FUNCTION holidays_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF holidays
LANGUAGE sql STABLE AS $$
    SELECT * FROM holidays t WHERE holidays_getlist."ID" IS NULL OR t.id = holidays_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS hotcommands (
    id integer,
    name text,
    tenantid integer,
    description text,
    globalhardwaretypeid integer,
    objecttypeid integer,
    objectid integer,
    commandid integer,
    hotcommandgroupid integer,
    operatorcommandid integer,
    permanentstateid integer,
    temporarystateid integer,
    threatlevelid integer,
    setpermanentstate boolean,
    settemporarystate boolean,
    setpermanentstatedelay integer,
    disabledevice boolean,
    reenabledevice boolean,
    reenabledevicedelay integer,
    playalarmsound boolean,
    displaypopup boolean,
    eventcategoryid integer,
    changecardstatus boolean,
    cardlockflag boolean,
    cardunlockflag boolean,
    cardlostflag boolean,
    cardunlostflag boolean,
    cardcollectionflag boolean,
    carduncollectionflag boolean,
    cardactivationnodisablement boolean,
    activatesegment boolean,
    deactivatesegment boolean,
    extaskid integer,
    setaccesslevel boolean,
    accesslevelid integer,
    setwatchingcamera boolean,
    cameraid integer,
    isvisitor boolean,
    expirebyvisitordisable boolean,
    expirebyvisitorlost boolean,
    expirebyvisitortime boolean,
    expirebyvisitorout boolean,
    operatorfieldname text,
    newfieldvalue text,
    setvisitorsblocked boolean,
    mutestartdelay integer,
    muteduration integer,
    operatorid integer,
    hotcommandname text,
    utilitytype integer,
    relayid integer,
    floorid integer,
    floormapid integer,
    verificationdoorid integer,
    imageverificationmode integer
);
CREATE OR REPLACE FUNCTION hotcommands_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF hotcommands
LANGUAGE sql STABLE AS $$
    SELECT * FROM hotcommands t WHERE hotcommands_getlist."ID" IS NULL OR t.id = hotcommands_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS operatortenants (
    operatorid integer,
    tenantid integer
);
CREATE OR REPLACE FUNCTION operatortenants_getlist("OperatorID" integer DEFAULT NULL)
RETURNS SETOF operatortenants
LANGUAGE sql STABLE AS $$
    SELECT * FROM operatortenants t WHERE $1 IS NULL OR t.operatorid = $1;
$$;

CREATE TABLE IF NOT EXISTS operators (
    id integer,
    login text,
    password text,
    status boolean,
    operatorlevelid integer,
    firstname text,
    lastname text,
    midname text,
    primaryemail text,
    secondaryemail text,
    needchangepassword boolean,
    isglobaladmin boolean,
    maxthreatlevelid integer,
    eventfilterid integer,
    isdomainaccount boolean,
    nosessiontimeout boolean,
    disablealways boolean,
    tfa_enabled boolean,
    tfa_secret bytea,
    eventcolorschemeid integer,
    enablepushnotifications boolean
);
CREATE OR REPLACE FUNCTION operators_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF operators
LANGUAGE sql STABLE AS $$
    SELECT * FROM operators t WHERE operators_getlist."ID" IS NULL OR t.id = operators_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS routingtemplates (
    id integer,
    name text,
    description text,
    tenantid integer,
    isactive boolean
);
CREATE OR REPLACE FUNCTION routingtemplates_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF routingtemplates
LANGUAGE sql STABLE AS $$
    SELECT * FROM routingtemplates t WHERE routingtemplates_getlist."ID" IS NULL OR t.id = routingtemplates_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS threatleveleventtriggers (
    eventid integer,
    eventname text,
    threatlevelid integer,
    commandid integer
);
CREATE OR REPLACE FUNCTION threatleveleventtriggers_getlist()
RETURNS SETOF threatleveleventtriggers
LANGUAGE sql STABLE AS $$
    SELECT * FROM threatleveleventtriggers;
$$;

CREATE TABLE IF NOT EXISTS timeperioditems (
    id integer,
    timeperiodid integer,
    timefrom timestamp,
    timeto timestamp,
    allday boolean,
    allholidays boolean
);
CREATE OR REPLACE FUNCTION timeperioditems_getlist("TimePeriodID" integer DEFAULT NULL)
RETURNS SETOF timeperioditems
LANGUAGE sql STABLE AS $$
    SELECT * FROM timeperioditems;
$$;

CREATE TABLE IF NOT EXISTS timeperiodtenants (
    timeperiodid integer,
    tenantid integer
);
DROP FUNCTION IF EXISTS timeperiodtenants_getlist();
CREATE OR REPLACE FUNCTION timeperiodtenants_getlist("TimePeriodID" integer DEFAULT NULL)
RETURNS SETOF timeperiodtenants
LANGUAGE sql STABLE AS $$
    SELECT * FROM timeperiodtenants t
    WHERE timeperiodtenants_getlist."TimePeriodID" IS NULL OR t.timeperiodid = timeperiodtenants_getlist."TimePeriodID";
$$;

CREATE TABLE IF NOT EXISTS timeperiods (
    id integer,
    name text,
    description text,
    isenabled boolean
);
CREATE OR REPLACE FUNCTION timeperiods_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF timeperiods
LANGUAGE sql STABLE AS $$
    SELECT * FROM timeperiods t WHERE timeperiods_getlist."ID" IS NULL OR t.id = timeperiods_getlist."ID";
$$;

-- ThreatLevelProcessor: the levels (016 ThreatLevelCurrent), one current; the code's levels (025 ThreatLevel),
-- Normal current at first.
CREATE TABLE IF NOT EXISTS threatlevels (
    id integer PRIMARY KEY,
    name text,
    logoffall boolean NOT NULL DEFAULT false,
    iscurrent boolean NOT NULL DEFAULT false
);
INSERT INTO threatlevels (id, name, iscurrent) VALUES
    (1, 'Normal', true), (2, 'Green', false), (3, 'Blue', false), (4, 'Yellow', false), (5, 'Orange', false), (6, 'Red', false),
    (7, 'Critical', false)
ON CONFLICT (id) DO NOTHING;
-- 015 reads the rows with SequentialAccess in the order of ThreatLevelCurrent's properties (its own IsCurrent
-- before the base's ID, Name, LogoffAll): the columns come in that order.
DROP FUNCTION IF EXISTS threatlevels_getlist(integer);
CREATE OR REPLACE FUNCTION threatlevels_getlist("ID" integer DEFAULT NULL)
RETURNS TABLE (iscurrent boolean, id integer, name text, logoffall boolean)
LANGUAGE sql STABLE AS $$
    SELECT t.iscurrent, t.id, t.name, t.logoffall FROM threatlevels t
    WHERE threatlevels_getlist."ID" IS NULL OR t.id = threatlevels_getlist."ID" ORDER BY t.id;
$$;
-- ThreatLevels_Update: IsCurrent makes the level the one current level.
CREATE OR REPLACE FUNCTION threatlevels_update("ID" integer, "LogoffAll" boolean DEFAULT NULL, "IsCurrent" boolean DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE threatlevels SET logoffall = coalesce($2, logoffall) WHERE id = $1;
    UPDATE threatlevels SET iscurrent = (id = $1) WHERE $3;
$$;
-- ThreatLevels_CheckCard (ThreatLevelProcessor.Check, on every event with a card): the level a card is
-- assigned to raise (ThreatLevelAlarmCards), with the card's holder.
CREATE TABLE IF NOT EXISTS threatlevelalarmcards (
    threatlevelid integer NOT NULL,
    cardid integer NOT NULL,
    PRIMARY KEY (threatlevelid, cardid)
);
CREATE OR REPLACE FUNCTION threatlevels_checkcard("EncodedCardNumber" bigint DEFAULT NULL, "FacilityCode" smallint DEFAULT NULL)
RETURNS TABLE (id integer, name text, logoffall boolean, cardholderid integer)
LANGUAGE sql STABLE AS $$
    SELECT t.id, t.name, t.logoffall, c.cardholderid
    FROM threatlevelalarmcards a JOIN cards c ON c.id = a.cardid JOIN threatlevels t ON t.id = a.threatlevelid
    WHERE c.encodedcardnumber = $1 AND ($2 IS NULL OR c.facilitycode = $2);
$$;


CREATE TABLE IF NOT EXISTS timeperioditemdays (
    timeperioditemid integer,
    daytypeid integer,
    daynumber integer
);
CREATE OR REPLACE FUNCTION timeperioditemdays_getlist("TimePeriodItemID" integer DEFAULT NULL)
RETURNS SETOF timeperioditemdays
LANGUAGE sql STABLE AS $$
    SELECT * FROM timeperioditemdays t WHERE timeperioditemdays_getlist."TimePeriodItemID" IS NULL OR t.timeperioditemid = timeperioditemdays_getlist."TimePeriodItemID";
$$;

CREATE TABLE IF NOT EXISTS timeperioditemholidaylists (
    timeperioditemid integer,
    holidaylistid integer
);
CREATE OR REPLACE FUNCTION timeperioditemholidaylists_getlist("TimePeriodItemID" integer DEFAULT NULL)
RETURNS SETOF timeperioditemholidaylists
LANGUAGE sql STABLE AS $$
    SELECT * FROM timeperioditemholidaylists t WHERE timeperioditemholidaylists_getlist."TimePeriodItemID" IS NULL OR t.timeperioditemid = timeperioditemholidaylists_getlist."TimePeriodItemID";
$$;

CREATE TABLE IF NOT EXISTS eventcategories (
    id integer,
    name text,
    objecttypeid integer
);
CREATE OR REPLACE FUNCTION eventcategories_getlist()
RETURNS SETOF eventcategories
LANGUAGE sql STABLE AS $$
    SELECT * FROM eventcategories;
$$;

-- ObjectStatus_Update: the last state of each object (CustomerEventProcessor, on every event).
CREATE TABLE IF NOT EXISTS objectstatus (
    objectid integer,
    objecttypeid integer,
    eventcategoryid integer,
    eventtypeid integer,
    time timestamp,
    customstatus text,
    PRIMARY KEY (objectid, objecttypeid)
);
CREATE OR REPLACE FUNCTION objectstatus_update("ObjectID" integer, "EventCategoryID" integer, "ObjectTypeID" integer, "EventTypeID" integer,
    "Time" timestamp DEFAULT NULL, "CustomStatus" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO objectstatus VALUES ($1, $3, $2, $4, coalesce($5, now()), $6)
    ON CONFLICT (objectid, objecttypeid) DO UPDATE
    SET eventcategoryid = excluded.eventcategoryid, eventtypeid = excluded.eventtypeid, time = excluded.time, customstatus = excluded.customstatus;
$$;
CREATE TABLE IF NOT EXISTS threatlevelcommands (
    threatlevelcommandid integer,
    threatlevelid integer,
    commandid integer,
    groupid integer,
    operatorid integer,
    operatoreventid integer,
    cardholderid integer,
    siteid integer,
    controllerid integer,
    deviceid integer,
    devicename text,
    devicecategoryid integer,
    commandcodeid integer,
    commandstatusid integer,
    cardnumberformat integer,
    cardnumber bigint,
    isauthorized boolean,
    relaystatusfrompanelchecked boolean,
    isconnectedtooutput boolean,
    hotcommandid integer,
    commadlog text
);
CREATE OR REPLACE FUNCTION threatlevelcommands_getlist("ThreatLevelID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF threatlevelcommands
LANGUAGE sql STABLE AS $$
    SELECT * FROM threatlevelcommands t
    WHERE ($1 IS NULL OR t.threatlevelid = $1) AND ($2 IS NULL OR t.operatorid = $2);
$$;


-- StateValueNamesCache (host start) writes the categories and event types the code defines and the
-- database lacks.
CREATE OR REPLACE FUNCTION eventtypes_add("EventTypeID" integer, "EventText" text DEFAULT NULL, "BackgroundColor" integer DEFAULT NULL,
    "ForegroundColor" integer DEFAULT NULL, "EventCategoryID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM eventtypes WHERE eventcategoryid = $5 AND eventtypeid = $1;
    INSERT INTO eventtypes (eventcategoryid, eventtypeid, eventtext, backgroundcolor, foregroundcolor) VALUES ($5, $1, $2, $3, $4);
$$;
CREATE OR REPLACE FUNCTION eventcategories_add("Name" text, "ID" integer, "ObjectTypeID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM eventcategories WHERE id = $2;
    INSERT INTO eventcategories (id, name, objecttypeid) VALUES ($2, $1, $3);
$$;

-- Objects_GetAltTenant (CustomerEventProcessor.WriteTenant): an object's alternate tenant, if it has one.
CREATE TABLE IF NOT EXISTS objectalttenants (
    objectid integer,
    objecttypeid integer,
    alttenantid integer,
    PRIMARY KEY (objectid, objecttypeid)
);
-- SETOF: no row when the object has none (015 reads a missing row or a NULL value as null).
CREATE OR REPLACE FUNCTION objects_getalttenant("ObjectID" integer, "ObjectTypeID" integer)
RETURNS SETOF integer
LANGUAGE sql STABLE AS $$
    SELECT alttenantid FROM objectalttenants WHERE objectid = $1 AND objecttypeid = $2;
$$;

-- RoutingTemplatesTargets_GetList (AlarmProcessor.WriteRouting): whom a routing template reaches, and when.
CREATE TABLE IF NOT EXISTS routingtemplatestargets (
    id integer,
    routingtemplateid integer,
    templateid integer,
    targettype smallint,
    targetid integer,
    timeperiodid integer,
    operatorid integer,
    inputid integer,
    outputid integer,
    enabled boolean,
    failroutingstep smallint,
    failroutingtemplateid integer,
    routinglevelid integer,
    routinglevel integer
);
CREATE OR REPLACE FUNCTION routingtemplatestargets_getlist("TemplateID" integer DEFAULT NULL)
RETURNS SETOF routingtemplatestargets
LANGUAGE sql STABLE AS $$
    SELECT * FROM routingtemplatestargets t WHERE routingtemplatestargets_getlist."TemplateID" IS NULL OR t.routingtemplateid = routingtemplatestargets_getlist."TemplateID";
$$;

-- CardholderCustomFieldDatas_GetFullList (an event of a cardholder): the holder's custom fields, each with
-- its field's name (016 CardholderCustomField).
CREATE TABLE IF NOT EXISTS cardholdercustomfields (
    id integer PRIMARY KEY,
    name text,
    description text
);
CREATE OR REPLACE FUNCTION cardholdercustomfielddatas_getfulllist("CardholderID" integer DEFAULT NULL)
RETURNS TABLE (cardholderid integer, field text, fieldid integer, value text)
LANGUAGE sql STABLE AS $$
    SELECT d.cardholderid, f.name, d.fieldid, d.value
    FROM cardholdercustomfielddatas d JOIN cardholdercustomfields f ON f.id = d.fieldid
    WHERE $1 IS NULL OR d.cardholderid = $1
    ORDER BY d.cardholderid, d.fieldid;
$$;

-- CardholderParking_ValidCard (ParkingProcessor, a valid card at a parking door): the count of the car's
-- holders (016 CardholderCar); more than none lets the car in.
CREATE TABLE IF NOT EXISTS cardholdercars (
    cardholderid integer NOT NULL,
    carid integer NOT NULL,
    cardholdertype integer,
    PRIMARY KEY (cardholderid, carid)
);
CREATE OR REPLACE FUNCTION cardholderparking_validcard("CarID" integer, "DoorID" integer, "DoorTypeID" smallint)
RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT count(*)::integer FROM cardholdercars WHERE carid = $1;
$$;

-- Cards_CheckExpiration (CardProcessor, a controller's card-expiration event): 1 when the card has expired.
CREATE OR REPLACE FUNCTION cards_checkexpiration("EncodedCardNumber" bigint, "FacilityCode" smallint)
RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM cards WHERE encodedcardnumber = $1 AND facilitycode = $2 AND expirationdate <= now())
        THEN 1 ELSE 0 END;
$$;

-- GroupObjects_GetByObjectID (AlarmProcessor, an alarm defined on a group): the groups holding the object,
-- with each group's global object type (groups stands in net.scheduler.sql, loaded later: plpgsql).
CREATE OR REPLACE FUNCTION groupobjects_getbyobjectid("ObjectID" integer, "ObjectTypeID" smallint, "HardwareTypeID" smallint)
RETURNS TABLE (groupid integer, globalobjecttypeid integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT o.groupid, g.globalobjecttypeid FROM groupobjects o JOIN groups g ON g.id = o.groupid
    WHERE o.objectid = $1 AND o.objecttypeid = $2 AND o.hardwaretypeid = $3;
END;
$$;

-- OperatorCommandResult_Add (CardProcessor: a reader's new card number for its enrolment): answers the
-- row's id.
CREATE TABLE IF NOT EXISTS operatorcommandresult (
    eventid serial PRIMARY KEY,
    operatorid integer,
    commandid integer,
    objectid integer,
    objecttypeid integer,
    result text,
    time timestamp,
    workorderid integer,
    workorderstatusid integer
);
CREATE OR REPLACE FUNCTION operatorcommandresult_add("OperatorID" integer DEFAULT NULL, "CommandID" integer DEFAULT NULL,
    "ObjectID" integer DEFAULT NULL, "ObjectTypeID" integer DEFAULT NULL, "Result" text DEFAULT NULL, "Time" timestamp DEFAULT NULL,
    "WorkorderID" integer DEFAULT NULL, "WorkorderStatusID" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO operatorcommandresult (operatorid, commandid, objectid, objecttypeid, result, time, workorderid, workorderstatusid)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8)
    RETURNING eventid;
$$;

-- OperatorDeviceTokens_*: the devices an operator's pushes go to (PushItem), one row per operator and token.
CREATE TABLE IF NOT EXISTS operatordevicetokens (
    operatorid integer NOT NULL,
    devicetoken text NOT NULL,
    device text,
    PRIMARY KEY (operatorid, devicetoken)
);
CREATE OR REPLACE FUNCTION operatordevicetokens_add("OperatorID" integer, "DeviceToken" text, "Device" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO operatordevicetokens (operatorid, devicetoken, device) VALUES ($1, $2, $3) ON CONFLICT DO NOTHING;
$$;
CREATE OR REPLACE FUNCTION operatordevicetokens_delete("OperatorID" integer DEFAULT NULL, "DeviceToken" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM operatordevicetokens WHERE ($1 IS NULL OR operatorid = $1) AND ($2 IS NULL OR devicetoken = $2);
$$;
CREATE OR REPLACE FUNCTION operatordevicetokens_getlist("OperatorID" integer DEFAULT NULL, "DeviceToken" text DEFAULT NULL)
RETURNS SETOF operatordevicetokens
LANGUAGE sql STABLE AS $$
    SELECT * FROM operatordevicetokens WHERE ($1 IS NULL OR operatorid = $1) AND ($2 IS NULL OR devicetoken = $2);
$$;
