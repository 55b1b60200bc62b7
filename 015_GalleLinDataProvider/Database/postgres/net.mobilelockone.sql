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
CREATE OR REPLACE FUNCTION mobilelockone_saveconfigurationoption("Name" integer, "Value" text)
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
