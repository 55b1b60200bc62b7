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
