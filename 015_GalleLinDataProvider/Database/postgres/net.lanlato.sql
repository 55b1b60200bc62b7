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
CREATE OR REPLACE FUNCTION lanlato_configurationgetlist()
RETURNS TABLE ("Name" text, "Value" text)
LANGUAGE sql STABLE AS $$
    SELECT name, value FROM lanlatoconfiguration;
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
