-- Scheduler (047/061 host): what its jobs read from a company log database. events, eventtypes,
-- eventtenants and alarms stand in log.routingmanager.sql (plpgsql bodies, so this file loads in
-- any order).
-- Historical-log export (GetHistoricalLogBackground) -> IMillenniumLog.HistoricalLog_Search: the
-- events of the period, named as the HistoricalLog model's properties; CategoriesFilter and Tenants
-- are comma lists (object types; the operator's tenants, an event of tenant 0 or of none is
-- everybody's), IsAlarm keeps only alarms or only other events. Parameters left out are NULL.
CREATE OR REPLACE FUNCTION historicallog_search("FromDate" timestamp, "ToDate" timestamp, "SearchString" text DEFAULT NULL,
    "CategoriesFilter" text DEFAULT NULL, "Tenants" text DEFAULT NULL, "IsAlarm" boolean DEFAULT NULL,
    "ObjectID" integer DEFAULT NULL, "ObjectTypeID" integer DEFAULT NULL)
RETURNS TABLE (id integer, eventcategoryid integer, eventid smallint, eventname text, origintypeid integer, originid integer,
    originname text, objecttypeid integer, objectid integer, objectname text, encodedcardnumber bigint, facilitycode smallint,
    parentinfo text, additionalinfo text, hardwaretypeid integer, dateadd timestamp, eventtimeoffset smallint,
    servertimeoffset smallint, alarmid integer, alarmstateid integer, ackcount smallint, acknowlegements smallint,
    cameraid integer, isalarm boolean, tenants text, mellatorclipid integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT e.id, e.eventcategoryid::integer, e.eventid, coalesce(t.eventtext, e.customtext, '')::text, e.origintypeid::integer, e.originid,
        e.originname, e.objecttypeid::integer, e.objectid, coalesce(e.objectname, '')::text, e.encodedcardnumber, e.facilitycode,
        e.parentinfo, e.additionalinfo, e.hardwaretypeid::integer, e.dateadd, coalesce(e.timeoffset, 0)::smallint, 0::smallint,
        coalesce(a.alarmid, 0), coalesce(a.alarmstate, 0), coalesce(a.ackcount, 0)::smallint, coalesce(a.acknowlegements, 0)::smallint,
        coalesce(a.cameratemplateid, 0), a.alarmid IS NOT NULL,
        coalesce((SELECT string_agg(et.tenantid::text, ',') FROM eventtenants et WHERE et.eventid = e.id), '0'),
        coalesce(a.mellatorclipid, 0)
    FROM events e
    LEFT JOIN eventtypes t ON t.eventcategoryid = e.eventcategoryid AND t.eventid = e.eventid
    LEFT JOIN alarms a ON a.eventid = e.id
    WHERE e.dateadd >= "FromDate" AND e.dateadd < "ToDate"
      AND (coalesce("CategoriesFilter", '') = '' OR e.objecttypeid::text = ANY (string_to_array("CategoriesFilter", ',')))
      AND ("Tenants" IS NULL OR NOT EXISTS (SELECT 1 FROM eventtenants et WHERE et.eventid = e.id AND et.tenantid <> 0)
           OR EXISTS (SELECT 1 FROM eventtenants et WHERE et.eventid = e.id AND et.tenantid::text = ANY (string_to_array("Tenants", ','))))
      AND ("IsAlarm" IS NULL OR (a.alarmid IS NOT NULL) = "IsAlarm")
      AND ("ObjectID" IS NULL OR e.objectid = "ObjectID")
      AND ("ObjectTypeID" IS NULL OR e.objecttypeid = "ObjectTypeID")
      AND (coalesce("SearchString", '') = '' OR concat_ws(' ', e.objectname, e.originname, e.additionalinfo, t.eventtext, e.encodedcardnumber) ILIKE '%' || "SearchString" || '%')
    ORDER BY e.dateadd, e.id;
END;
$$;

-- Delete inactive cards (DeleteInActiveCards) -> IMillenniumLog.ActiveCards_GetList: the cards
-- seen in events since the date.
CREATE OR REPLACE FUNCTION activecards_getlist("DateFrom" timestamp)
RETURNS TABLE (encodedcardnumber bigint, facilitycode smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT DISTINCT e.encodedcardnumber, coalesce(e.facilitycode, 0::smallint)
    FROM events e
    WHERE e.dateadd >= "DateFrom" AND e.encodedcardnumber IS NOT NULL;
END;
$$;

-- Historical-log archive (047 HistoricalLogArchiveSchedule): HistoricalLog_GetList gives the events
-- of the period with the columns the schedule reads by name; HistoricalLog_Delete then removes the
-- archived events (the dates of the first and last one, both included) and records the zip they
-- went into (FileName; none when nothing was written) in logfiles (log.tableau.sql), from where
-- the reports read archived events back.
CREATE OR REPLACE FUNCTION historicallog_getlist("StartDate" timestamp, "EndDate" timestamp)
RETURNS TABLE ("ID" integer, "EventCategoryID" smallint, "EventID" smallint, "EventName" text, "OriginTypeID" smallint,
    "OriginID" integer, "OriginName" text, "ObjectTypeID" smallint, "ObjectID" integer, "ObjectName" text,
    "EncodedCardNumber" bigint, "FacilityCode" smallint, "ParentInfo" text, "AdditionalInfo" text, "HardwareTypeID" smallint,
    "DateAdd" timestamp, "EventTimeOffset" smallint, "ServerTimeOffset" smallint, "AlarmID" integer, "AlarmStateID" integer,
    "AckCount" smallint, "Acknowlegements" smallint, "CameraID" integer, "IsAlarm" boolean, "Tenants" text, "MellaTorClipID" integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT e.id, e.eventcategoryid, e.eventid, coalesce(t.eventtext, e.customtext, '')::text, e.origintypeid, e.originid,
        e.originname, coalesce(e.objecttypeid, 0::smallint), coalesce(e.objectid, 0), coalesce(e.objectname, '')::text,
        e.encodedcardnumber, e.facilitycode, e.parentinfo, e.additionalinfo, coalesce(e.hardwaretypeid, 0::smallint), e.dateadd,
        coalesce(e.timeoffset, 0::smallint), coalesce(e.servertimeoffset, 0::smallint), coalesce(a.alarmid, 0), coalesce(a.alarmstate, 0),
        coalesce(a.ackcount, 0::smallint), coalesce(a.acknowlegements, 0::smallint), coalesce(a.cameratemplateid, 0),
        a.alarmid IS NOT NULL,
        coalesce((SELECT string_agg(et.tenantid::text, ',') FROM eventtenants et WHERE et.eventid = e.id), '0'),
        coalesce(a.mellatorclipid, 0)
    FROM events e
    LEFT JOIN eventtypes t ON t.eventcategoryid = e.eventcategoryid AND t.eventid = e.eventid
    LEFT JOIN alarms a ON a.eventid = e.id
    WHERE e.dateadd >= "StartDate" AND e.dateadd < "EndDate"
    ORDER BY e.dateadd, e.id;
END;
$$;

CREATE OR REPLACE FUNCTION historicallog_delete("StartDate" timestamp, "EndDate" timestamp, "FileName" text DEFAULT NULL)
RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM eventtenants WHERE eventid IN (SELECT id FROM events WHERE dateadd BETWEEN "StartDate" AND "EndDate");
    DELETE FROM events WHERE dateadd BETWEEN "StartDate" AND "EndDate";
    IF "FileName" IS NOT NULL THEN
        INSERT INTO logfiles(filename, datefrom, dateto) VALUES ("FileName", "StartDate", "EndDate");
    END IF;
END;
$$;

-- New date started (047 NewDateStartedSchedule): an archive file older than the company keeps
-- them, or gone from its folder, is forgotten; the log database's tables are reindexed.
CREATE OR REPLACE FUNCTION logfiles_delete("ID" integer)
RETURNS void
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM logfiles WHERE id = "ID";
END;
$$;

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

-- Operator-history report (047 GetHistoricalLogBackground.rpt_OperatorHistoryByDate): the events
-- of the period (both ends left out) made by an operator, made on an operator, or filed under one
-- ("Operator <login>" in AdditionalInfo), as the report reads them from an archive file.
-- Operators: <Root><row OperatorID=".." OperatorName=".."/></Root>, none = every operator;
-- Tenants: <Root><row ID=".."/></Root>, the operator's tenants (an event of tenant 0 or of none is
-- everybody's).
CREATE OR REPLACE FUNCTION rpt_operatorhistorybydate("FromDate" timestamp, "ToDate" timestamp, "Operators" xml, "Tenants" xml)
RETURNS TABLE (eventname text, originname text, objectname text, encodedcardnumber bigint, facilitycode smallint,
    additionalinfo text, dateadd timestamp, eventtimeoffset smallint, servertimeoffset smallint)
LANGUAGE plpgsql STABLE AS $$
DECLARE
    ids integer[] := ARRAY(SELECT (xpath('/row/@OperatorID', r))[1]::text::integer FROM unnest(xpath('/Root/row', "Operators")) r);
    logins text[] := ARRAY(SELECT (xpath('/row/@OperatorName', r))[1]::text FROM unnest(xpath('/Root/row', "Operators")) r);
    tenantids integer[] := ARRAY(SELECT (xpath('/row/@ID', r))[1]::text::integer FROM unnest(xpath('/Root/row', "Tenants")) r);
BEGIN
    RETURN QUERY
    SELECT coalesce(t.eventtext, e.customtext, '')::text, e.originname, coalesce(e.objectname, '')::text, e.encodedcardnumber,
        e.facilitycode, e.additionalinfo, e.dateadd, coalesce(e.timeoffset, 0::smallint), coalesce(e.servertimeoffset, 0::smallint)
    FROM events e
    LEFT JOIN eventtypes t ON t.eventcategoryid = e.eventcategoryid AND t.eventid = e.eventid
    WHERE e.dateadd > "FromDate" AND e.dateadd < "ToDate"
      AND (NOT EXISTS (SELECT 1 FROM eventtenants et WHERE et.eventid = e.id AND et.tenantid <> 0)
           OR EXISTS (SELECT 1 FROM eventtenants et WHERE et.eventid = e.id AND et.tenantid = ANY (tenantids)))
      AND ((e.objecttypeid = 25 AND (cardinality(ids) = 0 OR e.objectid = ANY (ids)))
           OR (e.origintypeid = 25 AND (cardinality(ids) = 0 OR e.originid = ANY (ids)))
           OR (e.additionalinfo ILIKE 'Operator %'
               AND (cardinality(logins) = 0 OR trim(substr(e.additionalinfo, 10)) = ANY (logins))))
    ORDER BY e.dateadd, e.id;
END;
$$;
