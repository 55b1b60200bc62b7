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
