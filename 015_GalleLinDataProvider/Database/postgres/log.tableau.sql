-- 050 Tableau's DoorsSwipes plugin (054) through HisLogDataReader (049), what it reads from a company log
-- database: the access-control events (its query over Events and the lookup tables) and the archives of the
-- period (LogDatabases_GetList: archived log databases, LogFiles_GetList: zipped log files).

-- eventtypes, objecttypes, eventcategories and events stand in log.routingmanager.sql (loaded first);
-- the events' server time offset (minutes) besides.
ALTER TABLE events ADD COLUMN IF NOT EXISTS servertimeoffset smallint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS hardwaretypes (
    id integer,
    name text
);

CREATE TABLE IF NOT EXISTS logdatabases (
    id               serial PRIMARY KEY,
    connectionstring varchar(500) NOT NULL,
    datefrom         timestamp NOT NULL,
    dateto           timestamp NOT NULL,
    dateadded        timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION logdatabases_getlist("StartDate" timestamp DEFAULT NULL, "EndDate" timestamp DEFAULT NULL)
RETURNS SETOF logdatabases
LANGUAGE sql STABLE AS $$
    SELECT * FROM logdatabases t
    WHERE (logdatabases_getlist."EndDate" IS NULL OR t.datefrom <= logdatabases_getlist."EndDate")
      AND (logdatabases_getlist."StartDate" IS NULL OR t.dateto >= logdatabases_getlist."StartDate")
    ORDER BY t.datefrom;
$$;

CREATE TABLE IF NOT EXISTS logfiles (
    id        serial PRIMARY KEY,
    filename  varchar(150) NOT NULL,
    datefrom  timestamp NOT NULL,
    dateto    timestamp NOT NULL,
    daterange text,
    dateadded timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION logfiles_getlist("StartDate" timestamp DEFAULT NULL, "EndDate" timestamp DEFAULT NULL)
RETURNS SETOF logfiles
LANGUAGE sql STABLE AS $$
    SELECT * FROM logfiles t
    WHERE (logfiles_getlist."EndDate" IS NULL OR t.datefrom <= logfiles_getlist."EndDate")
      AND (logfiles_getlist."StartDate" IS NULL OR t.dateto >= logfiles_getlist."StartDate")
    ORDER BY t.datefrom;
$$;
