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
