-- Reports (044 ReportRunner with 045's report data, 047 ReportExecutionSchedule): the report lists the
-- report screens read (categories, types, what an operator level may run), the report queries
-- (rpt_*) and the record of each scheduled report run (reportscheduled).
-- Parameters by 015's quoted names; result columns named as the 016 models' properties.

-- One row per scheduled report run (016 ReportScheduled): the file written, the e-mail's result, the error.
CREATE TABLE IF NOT EXISTS reportscheduled (
    id              serial PRIMARY KEY,
    reportid        integer NOT NULL,
    scheduledtaskid integer NOT NULL,
    operatorid      integer NOT NULL DEFAULT 0,
    reportresult    varchar(255),
    emailresult     varchar(1000),
    error           varchar(1000),
    renderstart     timestamp NOT NULL,
    renderend       timestamp NOT NULL
);

CREATE OR REPLACE FUNCTION reportscheduled_add("ReportID" integer, "ScheduledTaskID" integer, "OperatorID" integer DEFAULT 0,
    "ReportResult" text DEFAULT NULL, "EmailResult" text DEFAULT NULL, "Error" text DEFAULT NULL, "RenderStart" timestamp DEFAULT now(),
    "RenderEnd" timestamp DEFAULT now())
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO reportscheduled(reportid, scheduledtaskid, operatorid, reportresult, emailresult, error, renderstart, renderend)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8) RETURNING id;
$$;

CREATE OR REPLACE FUNCTION reportscheduled_getlist("ID" integer DEFAULT NULL, "From" timestamp DEFAULT NULL, "To" timestamp DEFAULT NULL,
    "ReportID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ScheduledTaskID" integer DEFAULT NULL)
RETURNS SETOF reportscheduled
LANGUAGE sql STABLE AS $$
    SELECT * FROM reportscheduled r
    WHERE ($1 IS NULL OR r.id = $1) AND ($2 IS NULL OR r.renderstart >= $2) AND ($3 IS NULL OR r.renderstart <= $3)
      AND ($4 IS NULL OR r.reportid = $4) AND ($5 IS NULL OR r.operatorid = $5) AND ($6 IS NULL OR r.scheduledtaskid = $6)
    ORDER BY r.renderstart DESC;
$$;

CREATE OR REPLACE FUNCTION reportscheduled_delete("ID" integer DEFAULT NULL, "To" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM reportscheduled r WHERE ($1 IS NULL OR r.id = $1) AND ($2 IS NULL OR r.renderstart <= $2);
$$;

-- The report categories (025 ReportCategories; a category needing an optional feature names it, 025
-- OptionalFeatures) and the report types (025 ReportTypes, display names) the report screens list.
CREATE TABLE IF NOT EXISTS reportcategories (
    id              integer PRIMARY KEY,
    name            text NOT NULL,
    optionalfeature integer NOT NULL DEFAULT 0
);
INSERT INTO reportcategories(id, name, optionalfeature) VALUES
    (1, 'Cardholder Reports', 0), (2, 'Configuration Reports', 0), (3, 'Event Reports', 0), (4, 'Status Reports', 0),
    (5, 'Time & Attendance Reports', 13), (6, 'Visitors Reports', 12)
ON CONFLICT (id) DO NOTHING;

CREATE OR REPLACE FUNCTION reportcategories_getlist()
RETURNS SETOF reportcategories
LANGUAGE sql STABLE AS $$
    SELECT * FROM reportcategories ORDER BY id;
$$;

CREATE TABLE IF NOT EXISTS reporttypes (
    id         integer PRIMARY KEY,
    name       text NOT NULL,
    categoryid integer NOT NULL
);
INSERT INTO reporttypes(id, name, categoryid) VALUES
    (1, 'All Access Levels', 2),
    (2, 'Alarms History', 3),
    (3, 'Card History', 3),
    (4, 'Cardholder Access', 1),
    (5, 'Occupancy', 4),
    (6, 'Cardholders', 1),
    (7, 'Doors Configuration', 2),
    (8, 'Doors Status', 4),
    (9, 'Elevators Configuration', 2),
    (10, 'Elevators Status', 4),
    (11, 'Events Report', 3),
    (12, 'Holidays', 2),
    (13, 'Inputs Configuration', 2),
    (14, 'Inputs Status', 4),
    (15, 'Outputs Configuration', 2),
    (16, 'Outputs Status', 4),
    (18, 'Time Periods', 2),
    (19, 'Operator Level Privileges', 2),
    (20, 'Operators List', 2),
    (21, 'Alarm Routing Templates', 2),
    (22, 'Groups', 2),
    (23, 'Controllers Configuration', 2),
    (24, 'Alarms Configuration', 2),
    (25, 'Alarm Acknowledgement Templates', 2),
    (26, 'CardViewHistory', 3),
    (27, 'Doors with more than one Access Level', 2),
    (28, 'Cards with overlapped Access Levels', 1),
    (29, 'DCD Doors Status', 4),
    (30, 'DCD ECUs Status', 4),
    (31, 'DCD RCDs Status', 4),
    (32, 'DCD Controllers Status', 4),
    (33, 'Tenants', 2),
    (34, 'Schedules', 2),
    (35, 'Schedules by Devices', 2),
    (36, 'Cardholders by', 1),
    (37, 'Users by Access Group', 1),
    (38, 'Users by Access Point', 1),
    (39, 'Devices Map', 2),
    (40, 'DCD Doors by Tenant', 2),
    (41, 'User History by date range', 3),
    (42, 'DCD Door History by date range', 3),
    (43, 'Credential Code History by date range', 3),
    (44, 'Operator History by date range', 3),
    (45, 'Anti-Passback Faults Report', 5),
    (46, 'Attendance', 5),
    (47, 'Attendance 16 min', 5),
    (48, 'Employees Absent', 5),
    (49, 'Employees Present', 5),
    (50, 'Employees Overtime', 5),
    (51, 'Punch IN-OUT', 5),
    (52, 'Total Time', 5),
    (53, 'Inactive Users', 1),
    (54, 'Not used Access Levels', 2),
    (55, 'Time Periods Usage', 2),
    (56, 'Visitors', 6),
    (57, 'Visitor history by date range', 6),
    (58, 'DCD Elevators history by date range', 3),
    (59, 'DCD Floors history by date range', 3),
    (60, 'Doors/Floors by Cardholder', 1),
    (61, 'Allegion Doors History by date range', 3),
    (62, 'Atma Configuration', 2),
    (63, 'Atma History by date range', 3),
    (64, 'Atma Status', 4),
    (65, 'PM: Import Cardholders by date', 1),
    (66, 'PM: Import Events History', 3),
    (67, 'Parking Report', 4),
    (68, 'Atma Schedules', 2),
    (69, 'Cardholders (Custom)', 1)
ON CONFLICT (id) DO NOTHING;

CREATE OR REPLACE FUNCTION reporttypes_getlist("ID" integer DEFAULT NULL, "CategoryID" integer DEFAULT NULL)
RETURNS SETOF reporttypes
LANGUAGE sql STABLE AS $$
    SELECT * FROM reporttypes t WHERE ($1 IS NULL OR t.id = $1) AND ($2 IS NULL OR t.categoryid = $2) ORDER BY t.id;
$$;

-- The reports an operator level may run (the operator-level screen saves them).
CREATE TABLE IF NOT EXISTS operatorlevelreportallowed (
    operatorlevelid integer NOT NULL,
    reportid        integer NOT NULL,
    categoryid      integer NOT NULL,
    PRIMARY KEY (operatorlevelid, reportid)
);

CREATE OR REPLACE FUNCTION operatorlevelreportallowed_getlist("OperatorLevel" integer DEFAULT NULL)
RETURNS SETOF operatorlevelreportallowed
LANGUAGE sql STABLE AS $$
    SELECT * FROM operatorlevelreportallowed a WHERE $1 IS NULL OR a.operatorlevelid = $1 ORDER BY a.reportid;
$$;

-- Report queries. "From"/"To" are the report screen's text range on the name (a name from "From" up
-- to names beginning with "To"); empty means open. plpgsql, so the tables of files loaded later
-- (net.routingmanager.sql) are read at the call.
CREATE OR REPLACE FUNCTION rpt_inrange(name text, "From" text, "To" text)
RETURNS boolean
LANGUAGE sql IMMUTABLE AS $$
    SELECT (coalesce($2, '') = '' OR upper(coalesce($1, '')) >= upper($2))
       AND (coalesce($3, '') = '' OR upper(left(coalesce($1, ''), length($3))) <= upper($3));
$$;

CREATE OR REPLACE FUNCTION rpt_acknowledgementtemplates("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, priority smallint, acknowledgements smallint, primarytime timestamp, secondarytime timestamp,
    activealarmclear boolean, autoalarmclear boolean, commentrequired boolean, actionmessage text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT t.name, t.priority, t.acknowledgements, t.primarytime, t.secondarytime, coalesce(t.activealarmclear, false),
        coalesce(t.autoalarmclear, false), coalesce(t.commentrequired, false), NULL::text
    FROM acknowledgementtemplates t WHERE rpt_inrange(t.name, "From", "To") ORDER BY t.name;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_routingtemplates("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, isactive boolean, login text, timeperiod text, routinglevel text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT r.name, coalesce(r.isactive, false), o.login, p.name, coalesce(t.routinglevelid, t.routinglevel)::text
    FROM routingtemplates r
    LEFT JOIN routingtemplatestargets t ON t.routingtemplateid = r.id
    LEFT JOIN operators o ON o.id = t.operatorid
    LEFT JOIN timeperiods p ON p.id = t.timeperiodid
    WHERE rpt_inrange(r.name, "From", "To") ORDER BY r.name, o.login;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_operatorlist("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, login text, firstname text, lastname text, midname text, operatorlevelname text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT o.id, o.login, o.firstname, o.lastname, o.midname, NULL::text
    FROM operators o WHERE rpt_inrange(o.login, "From", "To") ORDER BY o.login;
END;
$$;

-- "IDs" is 015's ArrayToXml list (<ids><id>1</id>...</ids>); an empty list means all.
CREATE OR REPLACE FUNCTION rpt_ids(ids xml)
RETURNS integer[]
LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN $1 IS NULL THEN '{}'::integer[]
        ELSE ARRAY(SELECT (x::text)::integer FROM unnest(xpath('//id/text()', $1)) x) END;
$$;

-- A cardholder's drop-down value (cardholderdropdownentities) by its id.
CREATE OR REPLACE FUNCTION rpt_dropdown(id integer)
RETURNS text
LANGUAGE sql STABLE AS $$
    SELECT name FROM cardholderdropdownentities WHERE cardholderdropdownentities.id = $1;
$$;

CREATE OR REPLACE FUNCTION rpt_cardholders("IDs" xml DEFAULT NULL, "CardholderType" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, lastname text, cardformat text, cardclass text, badgetype text, department text, primarylocation text,
    employeeclass text, expirationdate timestamp, cards text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT h.id, concat_ws(', ', h.lastname, h.firstname)::text, min(f.name), min(rpt_dropdown(c.cardclass)), min(rpt_dropdown(c.badgetype)),
        rpt_dropdown(h.department), rpt_dropdown(h.primarylocation), rpt_dropdown(h.employeeclass), max(c.expirationdate),
        string_agg(c.encodedcardnumber::text, ', ' ORDER BY c.cardnumber)
    FROM cardholders h
    LEFT JOIN cards c ON c.cardholderid = h.id
    LEFT JOIN cardformats f ON f.id = c.cardformat
    WHERE (cardinality(rpt_ids("IDs")) = 0 OR h.id = ANY (rpt_ids("IDs")))
      AND ("CardholderType" IS NULL OR h.cardholdertype = "CardholderType")
    GROUP BY h.id ORDER BY h.lastname, h.firstname;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_visitors("IDs" xml DEFAULT NULL)
RETURNS TABLE (id integer, letter text, firstname text, lastname text, middlename text, employeeid text, primarylocation text, department text,
    employeeclass text, printednumber text, encodedcardnumber text, badgetype text, cardformat text, cardclass text,
    activationdate timestamp, expirationdate timestamp, active boolean, accesslevelname text, accesslevelvalue text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT h.id, upper(left(h.lastname, 1))::text, h.firstname::text, h.lastname::text, h.middlename::text, h.employeeid::text,
        rpt_dropdown(h.primarylocation), rpt_dropdown(h.department), rpt_dropdown(h.employeeclass), c.printednumber,
        c.encodedcardnumber::text, rpt_dropdown(c.badgetype), f.name, rpt_dropdown(c.cardclass), c.activationdate, c.expirationdate,
        coalesce(c.active, false), a.name, a.description
    FROM cardholders h
    LEFT JOIN cards c ON c.cardholderid = h.id
    LEFT JOIN cardformats f ON f.id = c.cardformat
    LEFT JOIN cardaccesslevels ca ON ca.cardid = c.id
    LEFT JOIN accesslevels a ON a.id = ca.accesslevelid
    WHERE h.cardholdertype = 1 AND (cardinality(rpt_ids("IDs")) = 0 OR h.id = ANY (rpt_ids("IDs")))
    ORDER BY h.lastname, h.firstname, c.cardnumber;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_cardholdersaccess("OperatorID" integer DEFAULT NULL)
RETURNS TABLE (firstname text, lastname text, middlename text, employeeid text, encodedcardnumber text, accesslevelname text, accesslevelvalue text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT h.firstname::text, h.lastname::text, h.middlename::text, h.employeeid::text, c.encodedcardnumber::text, a.name, a.description
    FROM cardholders h
    JOIN cards c ON c.cardholderid = h.id
    JOIN cardaccesslevels ca ON ca.cardid = c.id
    LEFT JOIN accesslevels a ON a.id = ca.accesslevelid
    ORDER BY h.lastname, h.firstname, c.cardnumber, a.name;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_userbyaccessgroup("AccessLevelsXml" xml DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "IsActive" boolean DEFAULT NULL)
RETURNS TABLE (cardholderid integer, firstname text, lastname text, middlename text, employeeid text, department text, cardnumber smallint,
    encodedcardnumber bigint, facilitycode smallint, cardexpiration timestamp, accesslevel text, accesslevelname text, accesslevelexpiration timestamp)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT h.id, h.firstname::text, h.lastname::text, h.middlename::text, h.employeeid::text, rpt_dropdown(h.department), c.cardnumber,
        c.encodedcardnumber, c.facilitycode, c.expirationdate, a.name, a.description, ca.expirationtime
    FROM cardaccesslevels ca
    JOIN cards c ON c.id = ca.cardid
    JOIN cardholders h ON h.id = c.cardholderid
    LEFT JOIN accesslevels a ON a.id = ca.accesslevelid
    WHERE (cardinality(rpt_ids("AccessLevelsXml")) = 0 OR ca.accesslevelid = ANY (rpt_ids("AccessLevelsXml")))
      AND ("IsActive" IS NULL OR c.active = "IsActive")
    ORDER BY a.name, h.lastname, h.firstname, c.cardnumber;
END;
$$;

-- One row per time-period item and day (015 merges an item's rows): the day's name, a holiday list's id when the item uses it.
CREATE OR REPLACE FUNCTION rpt_timeperiods("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "TenantID" integer DEFAULT NULL)
RETURNS TABLE (id integer, timeperioditemid integer, name text, timefrom timestamp, timeto timestamp, allday boolean, allholidays boolean,
    daysname text, holidaylist1 integer, holidaylist2 integer, holidaylist3 integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT p.id, i.id, p.name, i.timefrom, i.timeto, i.allday, i.allholidays,
        (ARRAY['Sunday','Monday','Tuesday','Wednesday','Thursday','Friday','Saturday'])[d.daynumber + 1],
        (SELECT l.holidaylistid FROM timeperioditemholidaylists l WHERE l.timeperioditemid = i.id AND l.holidaylistid = 1),
        (SELECT l.holidaylistid FROM timeperioditemholidaylists l WHERE l.timeperioditemid = i.id AND l.holidaylistid = 2),
        (SELECT l.holidaylistid FROM timeperioditemholidaylists l WHERE l.timeperioditemid = i.id AND l.holidaylistid = 3)
    FROM timeperiods p
    LEFT JOIN timeperioditems i ON i.timeperiodid = p.id
    LEFT JOIN timeperioditemdays d ON d.timeperioditemid = i.id
    WHERE rpt_inrange(p.name, "From", "To")
      AND ("TenantID" IS NULL OR NOT EXISTS (SELECT 1 FROM timeperiodtenants t WHERE t.timeperiodid = p.id)
           OR EXISTS (SELECT 1 FROM timeperiodtenants t WHERE t.timeperiodid = p.id AND t.tenantid = "TenantID"))
    ORDER BY p.name, i.timefrom, d.daynumber;
END;
$$;

-- The cardholders' custom fields (their names head the Cardholders report's user fields); the table
-- stands in net.routingmanager.sql, loaded later, so plpgsql.
CREATE OR REPLACE FUNCTION cardholdercustomfields_getlist()
RETURNS TABLE (id integer, name text, description text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY SELECT f.id, f.name, f.description FROM cardholdercustomfields f ORDER BY f.id;
END;
$$;

-- Alarm event definitions with the names of their templates, time periods and hot command (the
-- output's and input's device names stand in the hardware's own tables and are left empty).
CREATE OR REPLACE FUNCTION rpt_alarmeventdefinitions("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, isalarm boolean, alarmtriggerdelay integer, acknowledgementtemplate text, timeperiod text, outputname text,
    outputcommandid integer, outputtimeperiod text, inputobjecttypeid integer, inputname text, inputcommandid integer, inputtimeperiod text,
    inputdurationtime integer, routingtemplate text, camera integer, intercom integer, hotcommand text, playsound boolean)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT d.name, coalesce(d.isalarm, false), d.alarmtriggerdelay, a.name, tp.name, NULL::text, coalesce(d.outputcommandid, 0),
        otp.name, coalesce(d.inputobjecttypeid, 0), NULL::text, coalesce(d.inputcommandid, 0), itp.name, coalesce(d.inputdurationtime, 0),
        r.name, coalesce(d.cameraid, 0), coalesce(d.intercomid, 0), h.name, coalesce(d.playsoundid, 0) <> 0
    FROM alarmeventdefinitions d
    LEFT JOIN acknowledgementtemplates a ON a.id = d.acknowledgementtemplateid
    LEFT JOIN timeperiods tp ON tp.id = d.timeperiodid
    LEFT JOIN timeperiods otp ON otp.id = d.outputtimeperiodid
    LEFT JOIN timeperiods itp ON itp.id = d.inputtimeperiodid
    LEFT JOIN routingtemplates r ON r.id = d.routingtemplateid
    LEFT JOIN hotcommands h ON h.id = d.hotcommandid
    WHERE rpt_inrange(d.name, "From", "To") ORDER BY d.name;
END;
$$;

-- DCD reports over the DCD tables (net.dcd.sql): the doors' status, the doors of each tenant and site
-- with their settings, and the controllers' (sites') configuration.
CREATE OR REPLACE FUNCTION rpt_doorsstatus("OperatorID" integer DEFAULT NULL, "TenantID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL, "IDs" xml DEFAULT NULL)
RETURNS TABLE (id integer, name text, address smallint, online boolean, readertype integer, version text, isemergency boolean)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT d.id, d.name, d.address, d.online, d.readertype, NULL::text,
        coalesce((SELECT e.enableemergency FROM dcddoorsemergency e WHERE e.doorid = d.id), false)
    FROM dcddoors d
    WHERE ("TenantID" IS NULL OR d.tenantid = "TenantID") AND ("SiteID" IS NULL OR d.controllerid = "SiteID")
      AND (cardinality(rpt_ids("IDs")) = 0 OR d.id = ANY (rpt_ids("IDs")))
    ORDER BY d.name;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_doorbytenant("OperatorID" integer DEFAULT NULL, "TenantID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL)
RETURNS TABLE (tenantid integer, tenantname text, siteid integer, sitename text, id integer, name text, description text, online boolean,
    address smallint, lockdevicetype integer, readertype integer, keypadenabled boolean, doorpin integer, pinonlytimeperiod text,
    cardonlytimeperiod text, abamode integer, firstrelaymode integer, firstrelayactiveseconds smallint, firstrelayactivationtimeperiod text,
    firstrelayrexactive boolean, secondrelaymode integer, secondrelayactiveseconds smallint, secondrelayactivationtimeperiod text,
    sendrequesttoexit boolean, sendrequesttoexittimeperiod text, alarmmode integer, antipassbackmode integer, togglemode boolean,
    toggletimeperiod text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT d.tenantid, t.name::text, d.controllerid, s.name, d.id, d.name, d.description, d.online, d.address, d.lockdevicetype, d.readertype,
        d.keypadenabled, d.doorpin, (SELECT p.name FROM timeperiods p WHERE p.id = d.pinonlytimeperiod),
        (SELECT p.name FROM timeperiods p WHERE p.id = d.cardonlytimeperiod), d.abamode, d.firstrelaymode, d.firstrelayactiveseconds,
        (SELECT p.name FROM timeperiods p WHERE p.id = d.firstrelayactivationtimeperiod), d.rexactivefirstrelay, d.secondrelaymode,
        d.secondrelayactiveseconds, (SELECT p.name FROM timeperiods p WHERE p.id = d.secondrelayactivationtimeperiod), d.sendrequesttoexit,
        (SELECT p.name FROM timeperiods p WHERE p.id = d.sendrequesttoexittimeperiod), d.alarmmode, d.antipassbackmode, d.togglemode,
        (SELECT p.name FROM timeperiods p WHERE p.id = d.toggletimeperiod)
    FROM dcddoors d
    LEFT JOIN dcdsites s ON s.id = d.controllerid
    LEFT JOIN tenants t ON t.id = d.tenantid
    WHERE ("TenantID" IS NULL OR d.tenantid = "TenantID") AND ("SiteID" IS NULL OR d.controllerid = "SiteID")
    ORDER BY t.name, s.name, d.name;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_controllerconfig("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, online boolean, tenant text, address integer, ipaddress text, port smallint, daylightsavingenabled boolean,
    timezoneid text, onlinestatus integer, hardwaretypeid integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT s.name, coalesce(s.online, false), t.name::text, s.address::integer, s.ipaddress, s.ipport, coalesce(s.daylightsavingenabled, false),
        s.timezoneid, CASE WHEN s.online THEN 1 ELSE 0 END, 1
    FROM dcdsites s
    LEFT JOIN tenants t ON t.id = s.tenantid
    WHERE rpt_inrange(s.name, "From", "To") ORDER BY s.name;
END;
$$;

-- Configuration and status reports of the DCD devices (net.dcd.sql): the doors with their settings
-- (those of rpt_doorbytenant, with the Wiegand mode) on the report's tenant, site and door, where
-- null means any; the elevators with their site's elevator card formats, the elevators' status,
-- the inputs (door and elevator alarms) and the outputs (RCD relays), each on the report screen's
-- name range.
CREATE OR REPLACE FUNCTION rpt_doorsconfig("TenantID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL, "DoorID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, description text, online boolean, address smallint, lockdevicetype integer, readertype integer, keypadenabled boolean,
    doorpin integer, pinonlytimeperiod text, cardonlytimeperiod text, alarmmode integer, abamode integer, weigandmode integer,
    firstrelaymode integer, firstrelayactivationtimeperiod text, firstrelayactiveseconds smallint, firstrelayrexactive boolean,
    secondrelaymode integer, secondrelayactivationtimeperiod text, secondrelayactiveseconds smallint, sendrequesttoexit boolean,
    sendrequesttoexittimeperiod text, antipassbackmode integer, togglemode boolean, toggletimeperiod text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT b.name, b.description, b.online, b.address, b.lockdevicetype, b.readertype, b.keypadenabled, b.doorpin, b.pinonlytimeperiod,
        b.cardonlytimeperiod, b.alarmmode, b.abamode, d.weigandmode, b.firstrelaymode, b.firstrelayactivationtimeperiod,
        b.firstrelayactiveseconds, b.firstrelayrexactive, b.secondrelaymode, b.secondrelayactivationtimeperiod, b.secondrelayactiveseconds,
        b.sendrequesttoexit, b.sendrequesttoexittimeperiod, b.antipassbackmode, b.togglemode, b.toggletimeperiod
    FROM rpt_doorbytenant("OperatorID", "TenantID", "SiteID") b
    JOIN dcddoors d ON d.id = b.id
    WHERE "DoorID" IS NULL OR b.id = "DoorID"
    ORDER BY b.name;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_elevatorsconfig("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, site text, online boolean, address smallint, readertype integer, cardformat text, weigandmode integer, abamode integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT e.name, s.name, e.online, e.address, e.readertype,
        (SELECT string_agg(f.name, ', ' ORDER BY sf.rownumber) FROM dcdsiteelevatorcardformats sf JOIN cardformats f ON f.id = sf.cardformatid
         WHERE sf.siteid = e.controllerid),
        e.weigandmode, e.abamode
    FROM dcdelevators e
    LEFT JOIN dcdsites s ON s.id = e.controllerid
    WHERE rpt_inrange(e.name, "From", "To") ORDER BY e.name;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_elevatorstatus("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, address smallint, online boolean)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT e.id, e.name, e.address, e.online FROM dcdelevators e WHERE rpt_inrange(e.name, "From", "To") ORDER BY e.name;
END;
$$;

-- ObjectType DCDDoorAlarm (9) and DCDElevatorAlarm (28), HardwareType DCD (1); an elevator alarm's
-- elevator stands in the door's place.
CREATE OR REPLACE FUNCTION rpt_inputconfig("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, doorname text, number smallint, ignoretimeperiod text, shuntdelay smallint, alarmpointmode integer, ajartime smallint,
    priority smallint, objecttype integer, hardwaretype integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT i.name, i.doorname, i.number, p.name, i.shuntdelay, i.alarmpointmode, i.ajartime, i.priority, i.objecttype, 1
    FROM (SELECT a.name, d.name AS doorname, a.number, a.ignoretimeperiodid, a.shuntdelay, a.alarmpointmode, a.ajartime, a.priority, 9 AS objecttype
          FROM dcddooralarms a LEFT JOIN dcddoors d ON d.id = a.doorid
          UNION ALL
          SELECT a.name, e.name, a.number, a.ignoretimeperiodid, a.shuntdelay, 0, 0::smallint, a.priority, 28
          FROM dcdelevatoralarms a LEFT JOIN dcdelevators e ON e.id = a.elevatorid) i
    LEFT JOIN timeperiods p ON p.id = i.ignoretimeperiodid
    WHERE rpt_inrange(i.name, "From", "To") ORDER BY i.doorname, i.number;
END;
$$;

CREATE OR REPLACE FUNCTION rpt_outputconfig("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (name text, rcdname text, address smallint, mode integer, timeperiod text, timevalue smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT r.name, c.name, r.address, r.mode, p.name, r.timevalue
    FROM dcdrcdrelays r
    LEFT JOIN dcdrcds c ON c.id = r.rcdid
    LEFT JOIN timeperiods p ON p.id = r.timeperiodid
    WHERE rpt_inrange(r.name, "From", "To") ORDER BY c.name, r.address;
END;
$$;

-- Each time period on the name range with what uses it (access levels, DCD devices, alarm
-- definitions), one row per use; an unused period has an empty UsedBy.
DROP FUNCTION IF EXISTS rpt_timeperiodsusage(text, text, integer);
CREATE OR REPLACE FUNCTION rpt_timeperiodsusage("From" text DEFAULT NULL, "To" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "TenantID" integer DEFAULT NULL)
RETURNS TABLE (timeperiod text, usedby text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT p.name, u.usedby
    FROM timeperiods p
    LEFT JOIN (
        SELECT o.timeperiodid AS tp, 'Access Level: ' || a.name AS usedby FROM accesslevelobjects o JOIN accesslevels a ON a.id = o.accesslevelid
        UNION SELECT unnest(ARRAY[d.pinonlytimeperiod, d.cardonlytimeperiod, d.firstrelayactivationtimeperiod, d.secondrelayactivationtimeperiod,
            d.sendrequesttoexittimeperiod, d.toggletimeperiod]), 'Door: ' || d.name FROM dcddoors d
        UNION SELECT unnest(ARRAY[e.pinonlytimeperiod, e.cardonlytimeperiod, e.timeperiodid]), 'Elevator: ' || e.name FROM dcdelevators e
        UNION SELECT f.activetimeperiodid, 'Floor: ' || f.name FROM dcdfloors f
        UNION SELECT a.ignoretimeperiodid, 'Input: ' || a.name FROM dcddooralarms a
        UNION SELECT a.ignoretimeperiodid, 'Input: ' || a.name FROM dcdelevatoralarms a
        UNION SELECT r.timeperiodid, 'Output: ' || r.name FROM dcdrcdrelays r
        UNION SELECT unnest(ARRAY[ad.timeperiodid, ad.outputtimeperiodid, ad.inputtimeperiodid]), 'Alarm: ' || ad.name FROM alarmeventdefinitions ad
    ) u ON u.tp = p.id
    WHERE rpt_inrange(p.name, "From", "To")
      AND ("TenantID" IS NULL OR NOT EXISTS (SELECT 1 FROM timeperiodtenants t WHERE t.timeperiodid = p.id)
           OR EXISTS (SELECT 1 FROM timeperiodtenants t WHERE t.timeperiodid = p.id AND t.tenantid = "TenantID"))
    ORDER BY p.name, u.usedby;
END;
$$;

-- The cards whose access levels reach a device (an access level's object: "DeviceId" of hardware
-- type "HardwareTypeId"; a device id of 0 or less, or the "any hardware" types None (73, also named
-- AllHardware), GlobalHardware (49) and eVVAny (106), leave that filter open).
CREATE OR REPLACE FUNCTION rpt_userbyaccesspoint("OperatorID" integer DEFAULT NULL, "HardwareTypeId" integer DEFAULT NULL, "DeviceId" integer DEFAULT NULL,
    "GlobalHardwareType" integer DEFAULT NULL, "IsActive" boolean DEFAULT NULL)
RETURNS TABLE (lastname text, firstname text, middlename text, middleinitial text, employeeid text, licenseplateno text, accesslevelname text,
    timeperiodname text, cardnumber smallint, facilitycode smallint, encodedcardnumber bigint, active boolean, expired boolean)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT DISTINCT h.lastname::text, h.firstname::text, h.middlename::text, left(h.middlename, 1)::text, h.employeeid::text, h.licenseplateno::text,
        a.name, p.name, c.cardnumber, c.facilitycode, c.encodedcardnumber, c.active, coalesce(c.expirationdate < now(), false)
    FROM accesslevelobjects o
    JOIN cardaccesslevels ca ON ca.accesslevelid = o.accesslevelid
    JOIN cards c ON c.id = ca.cardid
    JOIN cardholders h ON h.id = c.cardholderid
    LEFT JOIN accesslevels a ON a.id = o.accesslevelid
    LEFT JOIN timeperiods p ON p.id = o.timeperiodid
    WHERE ("DeviceId" IS NULL OR "DeviceId" <= 0 OR o.objectid = "DeviceId")
      AND ("HardwareTypeId" IS NULL OR "HardwareTypeId" IN (49, 73, 106) OR o.hardwaretypeid = "HardwareTypeId")
      AND ("IsActive" IS NULL OR c.active = "IsActive")
    ORDER BY 1, 2, 11, 7;
END;
$$;

-- DCD doors (AccessLevelObjectType.Door 1 of HardwareType.DCD 1) that more than one access level
-- opens, one row per door and access level; and the cards that hold more than one access level opening the same door.
CREATE OR REPLACE FUNCTION rpt_doorswithoverlappedaccesslevels("OperatorID" integer DEFAULT NULL, "TenantID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL,
    "DoorID" integer DEFAULT NULL)
RETURNS TABLE (doorname text, accesslevelname text, timeperiodname text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT d.name, a.name, p.name
    FROM dcddoors d
    JOIN accesslevelobjects o ON o.objecttypeid = 1 AND o.hardwaretypeid = 1 AND o.objectid = d.id
    LEFT JOIN accesslevels a ON a.id = o.accesslevelid
    LEFT JOIN timeperiods p ON p.id = o.timeperiodid
    WHERE (SELECT count(DISTINCT o2.accesslevelid) FROM accesslevelobjects o2 WHERE o2.objecttypeid = 1 AND o2.hardwaretypeid = 1 AND o2.objectid = d.id) > 1
      AND ("TenantID" IS NULL OR d.tenantid = "TenantID") AND ("SiteID" IS NULL OR d.controllerid = "SiteID") AND ("DoorID" IS NULL OR d.id = "DoorID")
    ORDER BY d.name, a.name;
END;
$$;

-- The async form sends tenantID/controllerID/doorID/cardholderID, the sync form TenantID/SiteID/DoorID/CardholderID.
DROP FUNCTION IF EXISTS rpt_cardswithoverlappedaccesslevels(integer, integer, integer, integer, integer);
CREATE OR REPLACE FUNCTION rpt_cardswithoverlappedaccesslevels("OperatorID" integer DEFAULT NULL, "tenantID" integer DEFAULT NULL,
    "controllerID" integer DEFAULT NULL, "doorID" integer DEFAULT NULL, "cardholderID" integer DEFAULT NULL,
    "TenantID" integer DEFAULT NULL, "SiteID" integer DEFAULT NULL, "DoorID" integer DEFAULT NULL, "CardholderID" integer DEFAULT NULL)
RETURNS TABLE (firstname text, lastname text, middlename text, employeeid text, encodedcardnumber bigint, doorid integer, doorname text,
    accesslevelid integer, accesslevelname text, timeperiodid integer, timeperiodname text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT h.firstname::text, h.lastname::text, h.middlename::text, h.employeeid::text, c.encodedcardnumber, d.id, d.name, o.accesslevelid, a.name,
        o.timeperiodid, p.name
    FROM cards c
    JOIN cardholders h ON h.id = c.cardholderid
    JOIN cardaccesslevels ca ON ca.cardid = c.id
    JOIN accesslevelobjects o ON o.accesslevelid = ca.accesslevelid AND o.objecttypeid = 1 AND o.hardwaretypeid = 1
    JOIN dcddoors d ON d.id = o.objectid
    LEFT JOIN accesslevels a ON a.id = o.accesslevelid
    LEFT JOIN timeperiods p ON p.id = o.timeperiodid
    WHERE (SELECT count(DISTINCT ca2.accesslevelid) FROM cardaccesslevels ca2
           JOIN accesslevelobjects o2 ON o2.accesslevelid = ca2.accesslevelid AND o2.objecttypeid = 1 AND o2.hardwaretypeid = 1 AND o2.objectid = d.id
           WHERE ca2.cardid = c.id) > 1
      AND (coalesce("tenantID", "TenantID") IS NULL OR d.tenantid = coalesce("tenantID", "TenantID"))
      AND (coalesce("controllerID", "SiteID") IS NULL OR d.controllerid = coalesce("controllerID", "SiteID"))
      AND (coalesce("doorID", "DoorID") IS NULL OR d.id = coalesce("doorID", "DoorID"))
      AND (coalesce("cardholderID", "CardholderID") IS NULL OR h.id = coalesce("cardholderID", "CardholderID"))
    ORDER BY h.lastname, h.firstname, c.encodedcardnumber, d.name, a.name;
END;
$$;

-- Every object's last state (objectstatus, net.routingmanager.sql), from which 045's device map
-- reads the devices' online state.
CREATE OR REPLACE FUNCTION objectstatuses_online_getlist()
RETURNS TABLE (objectid integer, objecttypeid integer, statusdatetime timestamp, eventcategoryid integer, eventtypeid smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY SELECT s.objectid, s.objecttypeid, s.time, s.eventcategoryid, s.eventtypeid::smallint FROM objectstatus s;
END;
$$;
