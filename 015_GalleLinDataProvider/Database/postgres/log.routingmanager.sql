-- Routing manager (046/060 host): the list functions its start reads from a company log database.
-- Same form as net.routingmanager.sql. UNFINISHED: Events_GetLastID, AlarmHistory_GetLastID, EventCategories_GetList,
-- Events_Add, Alarms_Add/Update and the rest are not written yet.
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
    id integer,
    name text
);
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
    alarmid integer,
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

