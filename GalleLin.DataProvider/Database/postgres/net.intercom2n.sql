-- 035 Intercom2N (ExTask of the external-task manager), what its start and its jobs read and write in a
-- company database: the units (Intercom2N_GetList; Intercom2N_SetLogID keeps the unit's log subscription,
-- Intercom2N_Update its download date), the cardholders the unit's directory is matched against
-- (Intercom2NCardholders_GetList) and pushed as (Intercom2N_GetCardholdersDownload), CustomerOptions
-- (CardholderImagesPath, Intercom2NPasswordFormat).

CREATE TABLE IF NOT EXISTS intercom2n (
    id            serial PRIMARY KEY,
    name          varchar(150) NOT NULL,
    tenantid      integer NOT NULL DEFAULT 0,
    description   varchar(150),
    online        boolean NOT NULL DEFAULT true,
    httpsprotocol boolean NOT NULL DEFAULT true,
    address       varchar(150) NOT NULL,
    login         varchar(50) NOT NULL,
    password      varchar(50) NOT NULL,
    logid         bigint NOT NULL DEFAULT 0,
    downloaded    timestamp NOT NULL DEFAULT '2000-01-01'
);
CREATE OR REPLACE FUNCTION intercom2n_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF intercom2n
LANGUAGE sql STABLE AS $$
    SELECT * FROM intercom2n t WHERE intercom2n_getlist."ID" IS NULL OR t.id = intercom2n_getlist."ID" ORDER BY t.id;
$$;
CREATE OR REPLACE FUNCTION intercom2n_setlogid("ID" integer, "LogID" bigint)
RETURNS void
LANGUAGE sql AS $$
    UPDATE intercom2n SET logid = intercom2n_setlogid."LogID" WHERE id = intercom2n_setlogid."ID";
$$;
-- 015's Intercom2N_UpdateDownloadDate sends the download date, its Intercom2N_Update the whole unit
-- (Downloaded its download date); one left out (NULL) is kept.
DROP FUNCTION IF EXISTS intercom2n_update(integer, timestamp);
CREATE OR REPLACE FUNCTION intercom2n_update("ID" integer, "DownloadDate" timestamp DEFAULT NULL, "Name" varchar DEFAULT NULL,
    "TenantID" integer DEFAULT NULL, "Description" varchar DEFAULT NULL, "Online" boolean DEFAULT NULL,
    "HttpsProtocol" boolean DEFAULT NULL, "Address" varchar DEFAULT NULL, "Login" varchar DEFAULT NULL,
    "Password" varchar DEFAULT NULL, "LogID" bigint DEFAULT NULL, "Downloaded" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE intercom2n SET downloaded = coalesce(intercom2n_update."DownloadDate", intercom2n_update."Downloaded", downloaded),
        name = coalesce(intercom2n_update."Name", name), tenantid = coalesce(intercom2n_update."TenantID", tenantid),
        description = coalesce(intercom2n_update."Description", description), online = coalesce(intercom2n_update."Online", online),
        httpsprotocol = coalesce(intercom2n_update."HttpsProtocol", httpsprotocol), address = coalesce(intercom2n_update."Address", address),
        login = coalesce(intercom2n_update."Login", login), password = coalesce(intercom2n_update."Password", password),
        logid = coalesce(intercom2n_update."LogID", logid)
    WHERE id = intercom2n_update."ID";
$$;

-- The cardholders each unit serves, with what its directory and the PBX get of them.
CREATE TABLE IF NOT EXISTS intercom2ncardholders (
    intercom2nid   integer NOT NULL,
    cardholderid   integer NOT NULL,
    firstname      varchar(50),
    middlename     varchar(50),
    lastname       varchar(50),
    groupid        integer,
    companyemail   varchar(150),
    photo          varchar(250),
    phone          varchar(50),
    pin            varchar(50),
    licenseplateno varchar(50),
    followmelist   varchar(250),
    PRIMARY KEY (intercom2nid, cardholderid)
);
CREATE OR REPLACE FUNCTION intercom2ncardholders_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (cardholderid integer, firstname varchar, middlename varchar, lastname varchar, groupid integer)
LANGUAGE sql STABLE AS $$
    SELECT t.cardholderid, t.firstname, t.middlename, t.lastname, t.groupid FROM intercom2ncardholders t
    WHERE intercom2ncardholders_getlist."ID" IS NULL OR t.intercom2nid = intercom2ncardholders_getlist."ID" ORDER BY t.cardholderid;
$$;
CREATE OR REPLACE FUNCTION intercom2n_getcardholdersdownload("ID" integer)
RETURNS TABLE (firstname varchar, lastname varchar, middlename varchar, companyemail varchar, photo varchar, phone varchar,
    pin varchar, licenseplateno varchar, followmelist varchar)
LANGUAGE sql STABLE AS $$
    SELECT t.firstname, t.lastname, t.middlename, t.companyemail, t.photo, t.phone, t.pin, t.licenseplateno, t.followmelist
    FROM intercom2ncardholders t WHERE t.intercom2nid = intercom2n_getcardholdersdownload."ID" ORDER BY t.cardholderid;
$$;
