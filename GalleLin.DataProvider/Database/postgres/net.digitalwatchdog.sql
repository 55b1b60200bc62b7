-- Digital Watchdog ExTask (018 DigitalWatchDogCCTV): what a camera sync uses in a company database.
-- CCTVSettings_GetList (also MellaTor's, 038: options as Name/Value rows): the server's address, login and password (rows by
-- CCTVOption name, e.g. 'DigitalWatchDog_Address'), the tenant for new cameras (SelectedTenantId) and
-- the active flag; Tenants_GetList(ID): whether that tenant still stands; CCTVCameras_GetList(CCTVType
-- = DigitalWatchDog) (table and function in net.dahua.sql, loaded before this file), then
-- CCTVCameras_Update / CCTVCameras_Delete. Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS cctvsettings (
    name  varchar(50) PRIMARY KEY,
    value text
);
CREATE OR REPLACE FUNCTION cctvsettings_getlist("Name" varchar DEFAULT NULL)
RETURNS SETOF cctvsettings
LANGUAGE sql STABLE AS $$
    SELECT * FROM cctvsettings t WHERE cctvsettings_getlist."Name" IS NULL OR t.name = cctvsettings_getlist."Name";
$$;

CREATE TABLE IF NOT EXISTS tenants (
    id                       integer PRIMARY KEY,
    name                     varchar(150),
    description              varchar(150),
    masteraccesslevelallowed boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION tenants_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF tenants
LANGUAGE sql STABLE AS $$
    SELECT * FROM tenants t WHERE $1 IS NULL OR t.id = $1 ORDER BY t.id;
$$;

CREATE OR REPLACE FUNCTION cctvcameras_update("ID" integer, "Name" text, "Description" text DEFAULT NULL, "TenantID" integer DEFAULT 0,
    "Extra" text DEFAULT NULL, "DoorID" integer DEFAULT NULL, "DoorObjectTypeID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE cctvcameras SET name = $2, description = $3, tenantid = $4, extra = $5, doorid = $6, doorobjecttypeid = $7
    WHERE id = $1;
$$;
CREATE OR REPLACE FUNCTION cctvcameras_add("Name" text, "Description" text DEFAULT NULL, "CCTVType" integer DEFAULT 0, "TenantID" integer DEFAULT 0,
    "Extra" text DEFAULT NULL, "DoorID" integer DEFAULT NULL, "DoorObjectTypeID" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO cctvcameras (name, description, cctvtype, tenantid, extra, doorid, doorobjecttypeid)
    VALUES ($1, $2, $3, $4, $5, $6, $7) RETURNING id;
$$;
CREATE OR REPLACE FUNCTION cctvcameras_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM cctvcameras WHERE id = $1;
$$;
