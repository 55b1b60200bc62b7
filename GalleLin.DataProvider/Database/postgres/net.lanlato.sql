-- Lanlato communicator (002 LanlatoMillenniumNet): what its start reads from a company database.
-- SslTcpServer.Start reads the server options (Name/Value rows, 015 _Lanlato_ReadConfigurationItem:
-- ServerIP, ServerPort, ServerEncryption, ServerCertificate as Base64, ServerPassword); DeviceMap.Init
-- reads the hubs and locks (columns named as 016's LanlatoHub/LanlatoLock). Functions the start
-- calls whose rows this schema does not hold (cards, card formats, time periods) are not defined:
-- the start logs their failure and goes on. Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS lanlatoconfiguration (
    name text PRIMARY KEY,
    value text
);
-- One setting by its name (Lanlato_GetConfigurationOption), or all of them.
DROP FUNCTION IF EXISTS lanlato_configurationgetlist();
CREATE OR REPLACE FUNCTION lanlato_configurationgetlist("Name" text DEFAULT NULL)
RETURNS TABLE ("Name" text, "Value" text)
LANGUAGE sql STABLE AS $$
    SELECT c.name, c.value FROM lanlatoconfiguration c WHERE $1 IS NULL OR c.name = $1;
$$;

CREATE TABLE IF NOT EXISTS lanlatohubs (
    id integer PRIMARY KEY,
    tenantid integer NOT NULL DEFAULT 0,
    name text,
    description text,
    online boolean,
    deviceid text,
    macaddress text,
    locks integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION lanlatohubs_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF lanlatohubs
LANGUAGE sql STABLE AS $$
    SELECT * FROM lanlatohubs t WHERE lanlatohubs_getlist."ID" IS NULL OR t.id = lanlatohubs_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS lanlatolocks (
    id integer PRIMARY KEY,
    tenantid integer NOT NULL DEFAULT 0,
    alttenantid integer,
    controllerid integer NOT NULL DEFAULT 0,
    name text,
    online boolean,
    deviceid text,
    macaddress text
);
CREATE OR REPLACE FUNCTION lanlatolocks_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF lanlatolocks
LANGUAGE sql STABLE AS $$
    SELECT * FROM lanlatolocks t WHERE lanlatolocks_getlist."ID" IS NULL OR t.id = lanlatolocks_getlist."ID";
$$;

-- A server option saved (Name/Value as the start reads them).
CREATE OR REPLACE FUNCTION lanlato_configurationupdate("Name" text, "Value" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO lanlatoconfiguration (name, value) VALUES ($1, $2)
    ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value;
$$;

-- Hubs and locks as the hub's device list adds, updates and deletes them (id: the device's id; an
-- update carries no name, tenant or hub, which stay as they are).
CREATE OR REPLACE FUNCTION lanlatohubs_add("ID" integer, "TenantID" integer DEFAULT NULL, "Name" text DEFAULT NULL,
    "Description" text DEFAULT NULL, "OnLine" boolean DEFAULT NULL, "DeviceID" text DEFAULT NULL,
    "MacAddress" text DEFAULT NULL, "Locks" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO lanlatohubs (id, tenantid, name, description, online, deviceid, macaddress, locks)
    VALUES ($1, coalesce($2, 0), $3, $4, $5, $6, $7, coalesce($8, 0))
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION lanlatohubs_update("ID" integer, "TenantID" integer DEFAULT NULL, "Name" text DEFAULT NULL,
    "Description" text DEFAULT NULL, "OnLine" boolean DEFAULT NULL, "DeviceID" text DEFAULT NULL,
    "MacAddress" text DEFAULT NULL, "Locks" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE lanlatohubs SET name = coalesce($3, name), description = coalesce($4, description), online = $5, deviceid = $6,
        macaddress = $7, locks = coalesce($8, 0)
    WHERE id = $1;
$$;
CREATE OR REPLACE FUNCTION lanlatohubs_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM lanlatohubs WHERE id = $1;
$$;

CREATE OR REPLACE FUNCTION lanlatolock_add("ID" integer, "AltTenantID" integer DEFAULT NULL,
    "ControllerID" integer DEFAULT NULL, "Name" text DEFAULT NULL, "OnLine" boolean DEFAULT NULL,
    "DeviceID" text DEFAULT NULL, "MacAddress" text DEFAULT NULL, "TenantID" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO lanlatolocks (id, tenantid, alttenantid, controllerid, name, online, deviceid, macaddress)
    VALUES ($1, coalesce($8, 0), $2, coalesce($3, 0), $4, $5, $6, $7)
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION lanlatolock_update("ID" integer, "AltTenantID" integer DEFAULT NULL,
    "ControllerID" integer DEFAULT NULL, "Name" text DEFAULT NULL, "OnLine" boolean DEFAULT NULL,
    "DeviceID" text DEFAULT NULL, "MacAddress" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE lanlatolocks SET alttenantid = $2, controllerid = coalesce(nullif($3, 0), controllerid), name = coalesce($4, name), online = $5,
        deviceid = $6, macaddress = $7
    WHERE id = $1;
$$;
CREATE OR REPLACE FUNCTION lanlatolock_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM lanlatolocks WHERE id = $1;
$$;
