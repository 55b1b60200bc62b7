-- Scheduler (047/061 host): what its start and jobs read from a company database.
-- SchedulerHolder.CompanyAdded/ScheduleChanged -> SchedulerTaskHelper.ReadSchedules:
-- IMillenniumNet.Schedules_GetListAsync(ID, OperatorID, ScheduleTypeID, OnlyNonGrouped), then each
-- schedule's ScheduleParameters_GetListAsync(ScheduleID) and ScheduleDevices_GetListAsync(ScheduleID);
-- a once-at schedule that asks for it is removed after its run (BaseSchedule.PostExecute ->
-- Schedules_Delete(ID)). customeroptions stands in net.cardholdersimport.sql.
-- Parameters by 015's quoted names; result columns named as the 016 models' properties.
CREATE TABLE IF NOT EXISTS schedules (
    id                            serial PRIMARY KEY,
    tenantid                      integer NOT NULL DEFAULT 0,
    scheduletypeid                integer NOT NULL,
    enabled                       boolean NOT NULL DEFAULT true,
    timezone                      text,
    runonce                       boolean NOT NULL DEFAULT false,
    runonceon                     timestamp,
    deleteonsuccess               boolean NOT NULL DEFAULT false,
    runeverystartdate             timestamp,
    runeveryenddate               timestamp,
    recurrencetype                integer NOT NULL DEFAULT 0,
    recurrenceonday               integer NOT NULL DEFAULT 0,
    dayofweek                     integer NOT NULL DEFAULT 0,
    month                         integer NOT NULL DEFAULT 0,
    runeverydayofmonth            smallint,
    runeveryday                   smallint,
    runeveryoccursonce            integer NOT NULL DEFAULT 0,
    runeveryoccursonceat          timestamp,
    runeveryoccurseverytimeperiod smallint,
    runeveryoccurseverystartat    timestamp,
    runeveryoccurseveryendat      timestamp,
    notification                  text
);

CREATE OR REPLACE FUNCTION schedules_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL,
    "ScheduleTypeID" integer DEFAULT NULL, "OnlyNonGrouped" boolean DEFAULT NULL)
RETURNS SETOF schedules
LANGUAGE sql STABLE AS $$
    SELECT * FROM schedules s
    WHERE (schedules_getlist."ID" IS NULL OR s.id = schedules_getlist."ID")
      AND (schedules_getlist."ScheduleTypeID" IS NULL OR s.scheduletypeid = schedules_getlist."ScheduleTypeID")
    ORDER BY s.id;
$$;

CREATE TABLE IF NOT EXISTS scheduleparameters (
    scheduleid integer NOT NULL,
    paramid    integer NOT NULL DEFAULT 0,
    paramname  text NOT NULL,
    paramvalue text
);

CREATE OR REPLACE FUNCTION scheduleparameters_getlist("ScheduleID" integer DEFAULT NULL)
RETURNS SETOF scheduleparameters
LANGUAGE sql STABLE AS $$
    SELECT * FROM scheduleparameters p
    WHERE scheduleparameters_getlist."ScheduleID" IS NULL OR p.scheduleid = scheduleparameters_getlist."ScheduleID"
    ORDER BY p.scheduleid, p.paramid;
$$;

CREATE TABLE IF NOT EXISTS scheduledevices (
    scheduleid     integer NOT NULL,
    objectid       integer NOT NULL,
    objecttypeid   integer NOT NULL,
    hardwaretypeid integer NOT NULL
);

CREATE OR REPLACE FUNCTION scheduledevices_getlist("ScheduleID" integer DEFAULT NULL)
RETURNS SETOF scheduledevices
LANGUAGE sql STABLE AS $$
    SELECT * FROM scheduledevices d
    WHERE scheduledevices_getlist."ScheduleID" IS NULL OR d.scheduleid = scheduledevices_getlist."ScheduleID";
$$;

CREATE OR REPLACE FUNCTION schedules_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM scheduleparameters WHERE scheduleid = schedules_delete."ID";
    DELETE FROM scheduledevices WHERE scheduleid = schedules_delete."ID";
    DELETE FROM schedules WHERE id = schedules_delete."ID";
$$;

-- Delete inactive cards (047 DeleteInActiveCards): the operator's list of the cards seen in the
-- log since the date asked is refilled (ActiveCards_Clear, then ActiveCards_Add with batches of
-- <cd><c e="encoded" f="facility"/>...</cd>); InActiveCards_GetList gives every other card, one row
-- a card, and whether its cardholder goes with it (none of its cards was seen). cards and
-- cardholders stand in net.cardholdersimport.sql.
CREATE TABLE IF NOT EXISTS activecards (
    operatorid        integer NOT NULL,
    encodedcardnumber bigint NOT NULL,
    facilitycode      smallint NOT NULL
);

CREATE OR REPLACE FUNCTION activecards_clear("OperatorID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM activecards WHERE operatorid = activecards_clear."OperatorID";
$$;

CREATE OR REPLACE FUNCTION activecards_add("OperatorID" integer, "xml" text)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO activecards(operatorid, encodedcardnumber, facilitycode)
    SELECT activecards_add."OperatorID", (xpath('/c/@e', c))[1]::text::bigint, (xpath('/c/@f', c))[1]::text::smallint
    FROM unnest(xpath('/cd/c', activecards_add."xml"::xml)) AS c;
$$;

CREATE OR REPLACE FUNCTION inactivecards_getlist("OperatorID" integer)
RETURNS TABLE (id integer, firstname text, lastname text, employeeid text, cardholderwillbedeleted boolean,
    cardid integer, cardnumber smallint, encodedcardnumber bigint, facilitycode smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    WITH seen AS (
        SELECT c.id, EXISTS (SELECT 1 FROM activecards a WHERE a.operatorid = inactivecards_getlist."OperatorID"
            AND a.encodedcardnumber = c.encodedcardnumber AND a.facilitycode = c.facilitycode) AS active
        FROM cards c)
    SELECT h.id, coalesce(h.firstname, '')::text, coalesce(h.lastname, '')::text, coalesce(h.employeeid, '')::text,
        NOT EXISTS (SELECT 1 FROM cards o JOIN seen so ON so.id = o.id WHERE o.cardholderid = h.id AND so.active),
        c.id, c.cardnumber, c.encodedcardnumber, c.facilitycode
    FROM cards c JOIN seen s ON s.id = c.id JOIN cardholders h ON h.id = c.cardholderid
    WHERE NOT s.active
    ORDER BY h.id, c.cardnumber;
END;
$$;

-- Cardholder export (047 CardholderExport): besides cardholders_getlist and cards_getlist
-- (net.cardholdersimport.sql), the cardholders' images and custom-field values, in CardholderID
-- order as the export walks them beside the cardholders.
CREATE TABLE IF NOT EXISTS cardholderimages (
    cardholderid integer NOT NULL,
    imagetypeid  integer NOT NULL,
    filename     text NOT NULL
);

CREATE OR REPLACE FUNCTION cardholderimages_getlist("CardholderID" integer DEFAULT NULL, "imageTypeID" integer DEFAULT NULL)
RETURNS SETOF cardholderimages
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardholderimages i
    WHERE (cardholderimages_getlist."CardholderID" IS NULL OR i.cardholderid = cardholderimages_getlist."CardholderID")
      AND (cardholderimages_getlist."imageTypeID" IS NULL OR i.imagetypeid = cardholderimages_getlist."imageTypeID")
    ORDER BY i.cardholderid, i.imagetypeid;
$$;

CREATE OR REPLACE FUNCTION cardholdercustomfielddatas_getlist("CardholderID" integer DEFAULT NULL)
RETURNS TABLE (cardholderid integer, fieldid integer, value text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT d.cardholderid, d.fieldid, d.value FROM cardholdercustomfielddatas d
    WHERE cardholdercustomfielddatas_getlist."CardholderID" IS NULL OR d.cardholderid = cardholdercustomfielddatas_getlist."CardholderID"
    ORDER BY d.cardholderid, d.fieldid;
END;
$$;

-- A schedule saved by the web server (049 SchedulerTaskHelper.SaveSchedule): Schedules_Add answers
-- the new ID; on an update the old parameters and devices are deleted (ParamName, ObjectID and
-- ObjectTypeID left out = all of them) and written again, one ScheduleParameters_Update per
-- parameter. A group's hardware type comes from Groups_GetList. 015 leaves a null value out (a once
-- schedule has no RunEvery dates, a periodic one no RunOnceOn), so those parameters have defaults, and
-- the ones after them too, as PostgreSQL asks (the table's defaults).
CREATE OR REPLACE FUNCTION schedules_add("TenantID" integer, "ScheduleTypeID" integer, "Enabled" boolean, "TimeZone" text DEFAULT NULL,
    "RunOnce" boolean DEFAULT false, "RunOnceOn" timestamp DEFAULT NULL, "DeleteOnSuccess" boolean DEFAULT false,
    "RunEveryStartDate" timestamp DEFAULT NULL, "RunEveryEndDate" timestamp DEFAULT NULL, "RecurrenceType" integer DEFAULT 0,
    "RecurrenceOnDay" integer DEFAULT 0, "DayOfWeek" integer DEFAULT 0, "Month" integer DEFAULT 0, "RunEveryDayOfMonth" smallint DEFAULT NULL,
    "RunEveryDay" smallint DEFAULT NULL, "RunEveryOccursOnce" integer DEFAULT 0, "RunEveryOccursOnceAt" timestamp DEFAULT NULL,
    "RunEveryOccursEveryTimePeriod" smallint DEFAULT NULL, "RunEveryOccursEveryStartAt" timestamp DEFAULT NULL,
    "RunEveryOccursEveryEndAt" timestamp DEFAULT NULL, "Notification" text DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO schedules(tenantid, scheduletypeid, enabled, timezone, runonce, runonceon, deleteonsuccess, runeverystartdate,
        runeveryenddate, recurrencetype, recurrenceonday, dayofweek, month, runeverydayofmonth, runeveryday, runeveryoccursonce,
        runeveryoccursonceat, runeveryoccurseverytimeperiod, runeveryoccurseverystartat, runeveryoccurseveryendat, notification)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21)
    RETURNING id;
$$;

CREATE OR REPLACE FUNCTION schedules_update("ID" integer, "TenantID" integer, "ScheduleTypeID" integer, "Enabled" boolean, "TimeZone" text DEFAULT NULL,
    "RunOnce" boolean DEFAULT false, "RunOnceOn" timestamp DEFAULT NULL, "DeleteOnSuccess" boolean DEFAULT false,
    "RunEveryStartDate" timestamp DEFAULT NULL, "RunEveryEndDate" timestamp DEFAULT NULL, "RecurrenceType" integer DEFAULT 0,
    "RecurrenceOnDay" integer DEFAULT 0, "DayOfWeek" integer DEFAULT 0, "Month" integer DEFAULT 0, "RunEveryDayOfMonth" smallint DEFAULT NULL,
    "RunEveryDay" smallint DEFAULT NULL, "RunEveryOccursOnce" integer DEFAULT 0, "RunEveryOccursOnceAt" timestamp DEFAULT NULL,
    "RunEveryOccursEveryTimePeriod" smallint DEFAULT NULL, "RunEveryOccursEveryStartAt" timestamp DEFAULT NULL,
    "RunEveryOccursEveryEndAt" timestamp DEFAULT NULL, "Notification" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE schedules SET tenantid = $2, scheduletypeid = $3, enabled = $4, timezone = $5, runonce = $6, runonceon = $7,
        deleteonsuccess = $8, runeverystartdate = $9, runeveryenddate = $10, recurrencetype = $11, recurrenceonday = $12,
        dayofweek = $13, month = $14, runeverydayofmonth = $15, runeveryday = $16, runeveryoccursonce = $17,
        runeveryoccursonceat = $18, runeveryoccurseverytimeperiod = $19, runeveryoccurseverystartat = $20,
        runeveryoccurseveryendat = $21, notification = $22
    WHERE id = $1;
$$;

CREATE OR REPLACE FUNCTION scheduleparameters_update("ScheduleID" integer, "ParamID" integer, "ParamName" text, "ParamValue" text)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM scheduleparameters WHERE scheduleid = $1 AND paramname = $3;
    INSERT INTO scheduleparameters(scheduleid, paramid, paramname, paramvalue) VALUES ($1, $2, $3, $4);
$$;

CREATE OR REPLACE FUNCTION scheduleparameters_delete("ScheduleID" integer, "ParamName" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM scheduleparameters WHERE scheduleid = $1 AND ($2 IS NULL OR paramname = $2);
$$;

CREATE OR REPLACE FUNCTION scheduledevices_add("ScheduleID" integer, "ObjectID" integer, "ObjectTypeID" integer, "HardwareTypeID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO scheduledevices(scheduleid, objectid, objecttypeid, hardwaretypeid) VALUES ($1, $2, $3, $4);
$$;

CREATE OR REPLACE FUNCTION scheduledevices_delete("ScheduleID" integer, "ObjectID" integer DEFAULT NULL, "ObjectTypeID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM scheduledevices
    WHERE scheduleid = $1 AND ($2 IS NULL OR objectid = $2) AND ($3 IS NULL OR objecttypeid = $3);
$$;

-- Device groups (016 Group): GlobalObjectTypeID is the kind of device the group holds.
CREATE TABLE IF NOT EXISTS groups (
    id                 serial PRIMARY KEY,
    name               text NOT NULL,
    description        text,
    tenantid           integer NOT NULL DEFAULT 0,
    globalobjecttypeid integer NOT NULL DEFAULT 0,
    grouptype          integer NOT NULL DEFAULT 0
);

CREATE OR REPLACE FUNCTION groups_getlist("ID" integer DEFAULT NULL, "GlobalObjectTypeID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF groups
LANGUAGE sql STABLE AS $$
    SELECT * FROM groups g
    WHERE ($1 IS NULL OR g.id = $1) AND ($2 IS NULL OR g.globalobjecttypeid = $2)
    ORDER BY g.id;
$$;

CREATE OR REPLACE FUNCTION groups_add("Name" text, "GlobalObjectTypeID" integer, "TenantID" integer, "Description" text DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO groups(name, globalobjecttypeid, tenantid, description) VALUES ($1, $2, $3, $4) RETURNING id;
$$;

-- Grouped operator commands (016 ScheduleGrouped): a named pair of schedules, one starting and
-- one ending the command.
CREATE TABLE IF NOT EXISTS schedulesgrouped (
    id              serial PRIMARY KEY,
    name            text NOT NULL,
    startscheduleid integer,
    endscheduleid   integer
);

CREATE OR REPLACE FUNCTION schedulesgrouped_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF schedulesgrouped
LANGUAGE sql STABLE AS $$
    SELECT * FROM schedulesgrouped g WHERE $1 IS NULL OR g.id = $1 ORDER BY g.id;
$$;

-- A door's emergency schedules (SchedulerHolder.EmergencyModeChanged): locking the door enables
-- them, unlocking disables them.
CREATE TABLE IF NOT EXISTS dcddoorsemergencyschedules (
    doorid     integer NOT NULL,
    scheduleid integer NOT NULL,
    PRIMARY KEY (doorid, scheduleid)
);

CREATE OR REPLACE FUNCTION dcddoorsemergencyschedules_getlist("DoorID" integer)
RETURNS TABLE (scheduleid integer)
LANGUAGE sql STABLE AS $$
    SELECT d.scheduleid FROM dcddoorsemergencyschedules d WHERE d.doorid = $1 ORDER BY d.scheduleid;
$$;

-- Salto doors (016 SaltoDoor), read for a door's tenants (FENRIVEXActions.OpenDoor).
CREATE TABLE IF NOT EXISTS saltodoors (
    id             serial PRIMARY KEY,
    tenantid       integer NOT NULL DEFAULT 0,
    alttenantid    integer,
    controllerid   integer NOT NULL DEFAULT 0,
    name           text,
    description    text,
    hardwareid     text,
    hardwaredoorid text,
    datahash       text,
    locationcode   text,
    roomid         text,
    cylindertype   integer
);

CREATE OR REPLACE FUNCTION saltodoors_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL)
RETURNS SETOF saltodoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM saltodoors d WHERE ($1 IS NULL OR d.id = $1) AND ($3 IS NULL OR d.controllerid = $3) ORDER BY d.id;
$$;

-- Cardholder import (049 ImportCardholdersHelper.ProcessImages): a cardholder's image of a type
-- is replaced (imageTypeID left out = all of the cardholder's images).
CREATE OR REPLACE FUNCTION cardholderimages_delete("CardholderID" integer, "imageTypeID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM cardholderimages WHERE cardholderid = $1 AND ($2 IS NULL OR imagetypeid = $2);
$$;

CREATE OR REPLACE FUNCTION cardholderimages_add("CardholderID" integer, "ImageTypeID" integer, "FileName" text)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO cardholderimages(cardholderid, imagetypeid, filename) VALUES ($1, $2, $3);
$$;

-- Search for changes (schedule -2, SearchChangesSchedule): the cardholder changes logged by
-- CardsViewLog_Add (net.cardholdersimport.sql), oldest first; each is deleted once handled.
CREATE OR REPLACE FUNCTION cardsviewlog_getlist()
RETURNS TABLE (id uuid, cardholderid integer, firstname text, lastname text, middlename text, tenantsstring text, commandid integer)
LANGUAGE sql STABLE AS $$
    SELECT l.id, l.cardholderid, coalesce(l.firstname, ''), coalesce(l.lastname, ''), coalesce(l.middlename, ''),
        coalesce(l.tenantsstring, ''), l.commandid
    FROM cardsviewlog l ORDER BY l.dateadd;
$$;

CREATE OR REPLACE FUNCTION cardsviewlog_delete("ID" uuid)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM cardsviewlog WHERE id = $1;
$$;

-- New date started (schedule -1, NewDateStartedSchedule), its daily steps:
-- Cards_CheckCardAging: the active cards whose expiration date has passed are made inactive;
-- answers how many (more than 0: the controllers are told to resolve the cards).
CREATE OR REPLACE FUNCTION cards_checkcardaging()
RETURNS integer
LANGUAGE sql AS $$
    WITH aged AS (
        UPDATE cards SET active = false
        WHERE active AND expirationdate IS NOT NULL AND expirationdate < now()
        RETURNING 1)
    SELECT count(*)::integer FROM aged;
$$;

-- Holidays_Delete: a one-time holiday past its date that asks to be removed.
CREATE OR REPLACE FUNCTION holidays_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM holidays WHERE id = $1;
$$;

-- VisitorTenant_NewYearClear (1 January, with visitor management): the visitors invited by
-- cardholders are forgotten.
CREATE OR REPLACE FUNCTION visitortenant_newyearclear()
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM visitortenants;
$$;

-- RebuldIndexes: every table of the database is reindexed.
CREATE OR REPLACE FUNCTION rebuldindexes()
RETURNS void
LANGUAGE plpgsql AS $$
DECLARE t text;
BEGIN
    FOR t IN SELECT tablename FROM pg_tables WHERE schemaname = current_schema() LOOP
        EXECUTE format('REINDEX TABLE %I', t);
    END LOOP;
END;
$$;
