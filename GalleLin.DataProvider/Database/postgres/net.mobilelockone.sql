-- MobileLockOne communicator (041 MLOMillenniumNet): what its start and a lock command read and
-- write in a company database. APIClientManager reads the cloud credentials (Name/Value rows, Name
-- = 025's MobileLockOne.ConfigurationOption: 1 ClientID, 2 ClientSecret, 3 Username, 4 Password as
-- MD5) and saves the token it gets; DeviceMap.Init reads the gateways and locks (columns named as
-- 016's MobileLockOneGateway/MobileLockOneLock). Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS mobilelockoneconfiguration (
    name  integer PRIMARY KEY,
    value text
);
CREATE OR REPLACE FUNCTION mobilelockone_configurationgetlist()
RETURNS TABLE ("Name" integer, "Value" text)
LANGUAGE sql STABLE AS $$
    SELECT name, value FROM mobilelockoneconfiguration;
$$;
CREATE OR REPLACE FUNCTION mobilelockone_saveconfigurationoption("Name" integer, "Value" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO mobilelockoneconfiguration (name, value)
    VALUES (mobilelockone_saveconfigurationoption."Name", mobilelockone_saveconfigurationoption."Value")
    ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value;
$$;

CREATE TABLE IF NOT EXISTS mobilelockonegateways (
    id          integer PRIMARY KEY,
    name        text NOT NULL,
    tenantid    integer NOT NULL DEFAULT 0,
    description text,
    macaddress  text,
    type        integer NOT NULL DEFAULT 0,
    networkname text,
    locks       integer NOT NULL DEFAULT 0,
    online      boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION mobilelockonegateways_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mobilelockonegateways
LANGUAGE sql STABLE AS $$
    SELECT * FROM mobilelockonegateways t WHERE mobilelockonegateways_getlist."ID" IS NULL OR t.id = mobilelockonegateways_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS mobilelockonelocks (
    id                integer PRIMARY KEY,
    name              text NOT NULL,
    tenantid          integer NOT NULL DEFAULT 0,
    alttenantid       integer,
    description       text,
    locknumber        text,
    macaddress        text,
    hasgateway        boolean NOT NULL DEFAULT false,
    featurevalue      text,
    lockdata          text,
    timezonerawoffset integer NOT NULL DEFAULT 0,
    online            boolean
);
CREATE OR REPLACE FUNCTION mobilelockonelocks_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF mobilelockonelocks
LANGUAGE sql STABLE AS $$
    SELECT * FROM mobilelockonelocks t WHERE mobilelockonelocks_getlist."ID" IS NULL OR t.id = mobilelockonelocks_getlist."ID";
$$;

CREATE OR REPLACE FUNCTION mobilelockone_getconfigurationoption("option" integer)
RETURNS TABLE ("Name" integer, "Value" text)
LANGUAGE sql STABLE AS $$
    SELECT name, value FROM mobilelockoneconfiguration WHERE name = $1;
$$;

-- Gateways and locks as the cloud's synchronisation adds, updates and deletes them (id: the cloud's
-- id; a lock's tenant is set when it is added).
CREATE OR REPLACE FUNCTION mobilelockonegateways_add("ID" integer, "TenantID" integer DEFAULT NULL,
    "Name" text DEFAULT NULL, "Description" text DEFAULT NULL, "MacAddress" text DEFAULT NULL,
    "Type" smallint DEFAULT NULL, "NetworkName" text DEFAULT NULL, "OnLine" boolean DEFAULT NULL,
    "Locks" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO mobilelockonegateways (id, tenantid, name, description, macaddress, type, networkname, online, locks)
    VALUES ($1, coalesce($2, 0), $3, $4, $5, coalesce($6, 0), $7, coalesce($8, false), coalesce($9, 0))
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION mobilelockonegateways_update("ID" integer, "TenantID" integer DEFAULT NULL,
    "Name" text DEFAULT NULL, "Description" text DEFAULT NULL, "MacAddress" text DEFAULT NULL,
    "Type" smallint DEFAULT NULL, "NetworkName" text DEFAULT NULL, "OnLine" boolean DEFAULT NULL,
    "Locks" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE mobilelockonegateways SET tenantid = coalesce($2, 0), name = $3, description = $4, macaddress = $5, type = coalesce($6, 0),
        networkname = $7, online = coalesce($8, false), locks = coalesce($9, 0)
    WHERE id = $1;
$$;
CREATE OR REPLACE FUNCTION mobilelockonegateways_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mobilelockonegateways WHERE id = $1;
$$;

CREATE OR REPLACE FUNCTION mobilelockonelock_add("ID" integer, "Name" text DEFAULT NULL, "LockNumber" text DEFAULT NULL,
    "Description" text DEFAULT NULL, "MacAddress" text DEFAULT NULL, "FeatureValue" text DEFAULT NULL,
    "HasGateway" boolean DEFAULT NULL, "LockData" text DEFAULT NULL, "TimezoneRawOffset" integer DEFAULT NULL,
    "AltTenantID" integer DEFAULT NULL, "OnLine" boolean DEFAULT NULL, "TenantID" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO mobilelockonelocks (id, name, locknumber, description, macaddress, featurevalue, hasgateway, lockdata, timezonerawoffset,
        alttenantid, online, tenantid)
    VALUES ($1, $2, $3, $4, $5, $6, coalesce($7, false), $8, coalesce($9, 0), $10, $11, coalesce($12, 0))
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION mobilelockonelock_update("ID" integer, "Name" text DEFAULT NULL,
    "LockNumber" text DEFAULT NULL, "Description" text DEFAULT NULL, "MacAddress" text DEFAULT NULL,
    "FeatureValue" text DEFAULT NULL, "HasGateway" boolean DEFAULT NULL, "LockData" text DEFAULT NULL,
    "TimezoneRawOffset" integer DEFAULT NULL, "AltTenantID" integer DEFAULT NULL, "OnLine" boolean DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE mobilelockonelocks SET name = $2, locknumber = $3, description = $4, macaddress = $5, featurevalue = $6,
        hasgateway = coalesce($7, false), lockdata = $8, timezonerawoffset = coalesce($9, 0), alttenantid = $10, online = $11
    WHERE id = $1;
$$;
CREATE OR REPLACE FUNCTION mobilelockonelock_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mobilelockonelocks WHERE id = $1;
$$;

-- A cardholder's app account on the lock cloud.
CREATE TABLE IF NOT EXISTS mobilelockonecardholders (
    cardholderid integer PRIMARY KEY,
    login        text,
    username     text,
    password     text,
    remoteunlock boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION mobilelockonecardholders_getlist("CardholderID" integer DEFAULT NULL)
RETURNS TABLE ("CardholderID" integer, "Login" text, "Username" text, "Password" text, "RemoteUnlock" boolean)
LANGUAGE sql STABLE AS $$
    SELECT cardholderid, login, username, password, remoteunlock FROM mobilelockonecardholders
    WHERE $1 IS NULL OR cardholderid = $1;
$$;
CREATE OR REPLACE FUNCTION mobilelockonecardholders_update("CardholderID" integer, "Login" text DEFAULT NULL,
    "Username" text DEFAULT NULL, "Password" text DEFAULT NULL, "RemoteUnlock" boolean DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO mobilelockonecardholders (cardholderid, login, username, password, remoteunlock) VALUES ($1, $2, $3, $4, coalesce($5, false))
    ON CONFLICT (cardholderid) DO UPDATE SET login = EXCLUDED.login, username = EXCLUDED.username, password = EXCLUDED.password,
        remoteunlock = EXCLUDED.remoteunlock;
$$;
CREATE OR REPLACE FUNCTION mobilelockonecardholders_delete("CardholderID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mobilelockonecardholders WHERE cardholderid = $1;
$$;
CREATE OR REPLACE FUNCTION mobilelockonecardholders_getfullname("Username" text)
RETURNS TABLE ("FirstName" text, "LastName" text, "MiddleName" text)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT c.firstname::text, c.lastname::text, c.middlename::text
    FROM mobilelockonecardholders m JOIN cardholders c ON c.id = m.cardholderid
    WHERE m.username = $1 LIMIT 1;
END;
$$;

-- A card (or an app user's eKey) downloaded to a lock: its id on the lock.
CREATE TABLE IF NOT EXISTS mobilelockonecardmap (
    lockid     integer NOT NULL,
    cardid     integer NOT NULL,
    lockcardid integer NOT NULL,
    PRIMARY KEY (lockid, cardid)
);
CREATE OR REPLACE FUNCTION mobilelockonecardmap_getlist("LockID" integer)
RETURNS TABLE ("CardID" integer, "LockCardID" integer)
LANGUAGE sql STABLE AS $$
    SELECT cardid, lockcardid FROM mobilelockonecardmap WHERE lockid = $1;
$$;
CREATE OR REPLACE FUNCTION mobilelockonecardmap_update("LockID" integer, "CardID" integer DEFAULT NULL,
    "LockCardID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO mobilelockonecardmap (lockid, cardid, lockcardid) VALUES ($1, $2, $3)
    ON CONFLICT (lockid, cardid) DO UPDATE SET lockcardid = EXCLUDED.lockcardid;
$$;
-- No lock card id: every card of the lock.
CREATE OR REPLACE FUNCTION mobilelockonecardmap_delete("LockID" integer, "LockCardID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mobilelockonecardmap WHERE lockid = $1 AND ($2 IS NULL OR lockcardid = $2);
$$;

CREATE TABLE IF NOT EXISTS mobilelockoneekeymap (
    lockid     integer NOT NULL,
    cardid     integer NOT NULL,
    lockekeyid integer NOT NULL,
    PRIMARY KEY (lockid, cardid)
);
CREATE OR REPLACE FUNCTION mobilelockoneekeymap_getlist("LockID" integer)
RETURNS TABLE ("CardID" integer, "LockEKeyID" integer)
LANGUAGE sql STABLE AS $$
    SELECT cardid, lockekeyid FROM mobilelockoneekeymap WHERE lockid = $1;
$$;
CREATE OR REPLACE FUNCTION mobilelockoneekeymap_update("LockID" integer, "CardID" integer DEFAULT NULL,
    "LockEKeyID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO mobilelockoneekeymap (lockid, cardid, lockekeyid) VALUES ($1, $2, $3)
    ON CONFLICT (lockid, cardid) DO UPDATE SET lockekeyid = EXCLUDED.lockekeyid;
$$;
CREATE OR REPLACE FUNCTION mobilelockoneekeymap_delete("lockID" integer, "lockEKeyID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM mobilelockoneekeymap WHERE lockid = $1 AND ($2 IS NULL OR lockekeyid = $2);
$$;

-- What a lock gets: the access levels on it (access level objects of AccessLevelObjectType.Door 1
-- and HardwareType.MobileLockOne 16) with each card holding them and the card's activation on that level ...
CREATE OR REPLACE FUNCTION mobilelockoneaccesslevel_gettodownload("ControllerID" integer)
RETURNS TABLE ("AccessLevelID" integer, "AccessLevelActivationTime" timestamp, "AccessLevelExpirationTime" timestamp,
    "TimePeriodID" integer, "DoorID" integer, "CardID" integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT o.accesslevelid, cal.activationtime, cal.expirationtime, coalesce(o.timeperiodid, 0), o.objectid, c.id
    FROM accesslevelobjects o
    JOIN cardaccesslevels cal ON cal.accesslevelid = o.accesslevelid
    JOIN cards c ON c.id = cal.cardid AND c.active
    WHERE o.objecttypeid = 1 AND o.hardwaretypeid = 16 AND o.objectid = $1;
END;
$$;
-- ... those cards (only those of app users, for eKeys) ...
CREATE OR REPLACE FUNCTION mobilelockonecard_gettodownloadlist("LockID" integer,
    "FENRIVEXCardholdersOnly" boolean DEFAULT false)
RETURNS TABLE ("ID" integer, "Card" bigint, "PINCode" integer, "FacilityCode" integer, "Active" boolean, "Activation" timestamp,
    "Expiration" timestamp, "RemoteUnlock" boolean)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT c.id, c.cardnumber::bigint, coalesce(c.pincode, 0), c.facilitycode::integer, c.active,
        coalesce(c.activationdate, '2000-01-01'), coalesce(c.expirationdate, '2099-01-01'), coalesce(m.remoteunlock, false)
    FROM cards c LEFT JOIN mobilelockonecardholders m ON m.cardholderid = c.cardholderid
    WHERE c.id IN (SELECT a."CardID" FROM mobilelockoneaccesslevel_gettodownload($1) a)
      AND (NOT coalesce($2, false) OR m.cardholderid IS NOT NULL);
END;
$$;
-- ... and the time periods of those access levels, item by item (Days: bit n for day n,
-- timeperioditemdays.daytypeid 0 Sunday ... 6 Saturday); the locks a time period is on.
CREATE OR REPLACE FUNCTION mobilelockonetimeperiod_gettodownload("ControllerID" integer)
RETURNS TABLE ("TimePeriodName" text, "TimePeriodID" integer, "TimePeriodItemID" integer, "TimeFrom" timestamp, "TimeTo" timestamp, "Days" smallint)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT (SELECT t.name FROM timeperiods t WHERE t.id = i.timeperiodid LIMIT 1), i.timeperiodid, i.id, i.timefrom, i.timeto,
        coalesce((SELECT bit_or(1 << d.daytypeid) FROM timeperioditemdays d WHERE d.timeperioditemid = i.id AND d.daytypeid BETWEEN 0 AND 6), 0)::smallint
    FROM timeperioditems i
    WHERE i.timeperiodid IN (SELECT o.timeperiodid FROM accesslevelobjects o WHERE o.objecttypeid = 1 AND o.hardwaretypeid = 16 AND o.objectid = $1);
END;
$$;
CREATE OR REPLACE FUNCTION mobilelockonetimeperiod_getlocks("TimePeriodID" integer)
RETURNS TABLE ("LockID" integer)
LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    SELECT DISTINCT o.objectid FROM accesslevelobjects o WHERE o.objecttypeid = 1 AND o.hardwaretypeid = 16 AND o.timeperiodid = $1;
END;
$$;
