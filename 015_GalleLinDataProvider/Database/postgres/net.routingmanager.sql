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
CREATE OR REPLACE FUNCTION alarmackmessages_getlist()
RETURNS SETOF alarmackmessages
LANGUAGE sql STABLE AS $$
    SELECT * FROM alarmackmessages;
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
    holidaydate integer,
    occurrence integer,
    dayofweek integer,
    month integer,
    inholidaylist integer,
    intenant integer,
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
CREATE OR REPLACE FUNCTION timeperiodtenants_getlist()
RETURNS SETOF timeperiodtenants
LANGUAGE sql STABLE AS $$
    SELECT * FROM timeperiodtenants;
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

CREATE TABLE IF NOT EXISTS threatlevels (
    iscurrent boolean
);
CREATE OR REPLACE FUNCTION threatlevels_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF threatlevels
LANGUAGE sql STABLE AS $$
    SELECT * FROM threatlevels;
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
CREATE OR REPLACE FUNCTION threatlevelcommands_getlist()
RETURNS SETOF threatlevelcommands
LANGUAGE sql STABLE AS $$
    SELECT * FROM threatlevelcommands;
$$;


-- StateValueNamesCache (host start): 015 passes no category here, so the type is kept by its id and text.
CREATE OR REPLACE FUNCTION eventtypes_add("EventTypeID" integer, "EventText" text DEFAULT NULL, "BackgroundColor" integer DEFAULT NULL,
    "ForegroundColor" integer DEFAULT NULL, "EventCategoryID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO eventtypes (eventcategoryid, eventtypeid, eventtext, backgroundcolor, foregroundcolor) VALUES ($5, $1, $2, $3, $4);
$$;

-- Objects_GetAltTenant (CustomerEventProcessor.WriteTenant): an object's alternate tenant, if it has one.
CREATE TABLE IF NOT EXISTS objectalttenants (
    objectid integer,
    objecttypeid integer,
    alttenantid integer,
    PRIMARY KEY (objectid, objecttypeid)
);
-- SETOF: no row when the object has none (015 reads a missing row as null, a NULL value not).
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
