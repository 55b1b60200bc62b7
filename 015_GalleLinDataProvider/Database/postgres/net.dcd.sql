-- DCD communicator (017 DCDMillenniumNet): what its start and a door command read from a company
-- database. DCDSites_GetList reads columns 0-18 by position (015) and the rest by name; the device
-- map ties a door to its site (controller) and its address there. Functions the start calls whose
-- rows this schema does not hold return no rows. Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS dcdsites (
    id integer,
    address smallint,
    sortid integer,
    name text,
    hwoptions integer,
    timeout integer,
    lowbattery integer,
    eventlockdowntimeout integer,
    accessdeniedautoclosetimeoutms integer,
    troublesmask integer,
    relaysconflictmask integer,
    controllertohost boolean,
    ipaddress text,
    ipport smallint,
    panicbuttondevice1 integer,
    panicbuttondevice2 integer,
    panicbuttondevice1usecfgl boolean,
    panicbuttondevice2usecfgl boolean,
    dooralarmdeviceusecfgl boolean,
    online boolean,
    tenantid integer,
    timezoneid text,
    daylightsavingenabled boolean,
    useencryption boolean,
    encryptionkey text
);
CREATE OR REPLACE FUNCTION dcdsites_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF dcdsites
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcdsites t WHERE dcdsites_getlist."ID" IS NULL OR t.id = dcdsites_getlist."ID";
$$;

CREATE TABLE IF NOT EXISTS dcddevicemap (
    objectid integer,
    deviceaddr smallint,
    controllerid integer,
    controlleraddr smallint,
    owneraddr smallint,
    ownertypeid integer,
    objecttypeid integer,
    stateid smallint,
    dateupdate timestamp,
    datedownload timestamp,
    name text
);
CREATE OR REPLACE FUNCTION dcddevicemap_getlist("ObjectTypeID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL, "ObjectID" integer DEFAULT NULL)
RETURNS SETOF dcddevicemap
LANGUAGE sql STABLE AS $$
    SELECT * FROM dcddevicemap t
    WHERE (dcddevicemap_getlist."ObjectTypeID" IS NULL OR t.objecttypeid = dcddevicemap_getlist."ObjectTypeID")
      AND (dcddevicemap_getlist."ControllerID" IS NULL OR t.controllerid = dcddevicemap_getlist."ControllerID")
      AND (dcddevicemap_getlist."ObjectID" IS NULL OR t.objectid = dcddevicemap_getlist."ObjectID");
$$;
CREATE OR REPLACE FUNCTION dcddevicemap_update("ControllerID" integer, "TypeID" integer, "ObjectID" integer DEFAULT NULL, "OwnerTypeID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE dcddevicemap SET dateupdate = now()
    WHERE controllerid = dcddevicemap_update."ControllerID" AND objecttypeid = dcddevicemap_update."TypeID"
      AND (dcddevicemap_update."ObjectID" IS NULL OR objectid = dcddevicemap_update."ObjectID");
$$;

CREATE OR REPLACE FUNCTION dcdsiteevents_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer, eventtypeid integer) LANGUAGE sql STABLE AS $$ SELECT 0, 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION dcdcardformats_getlist("CardFormatID" integer DEFAULT NULL)
RETURNS TABLE (id integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION dcdholidaysmap_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION dcdtimeperiodsmap_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION dcdaccesslevelobjectsmap_getlist("SiteID" integer DEFAULT NULL)
RETURNS TABLE (siteid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
CREATE OR REPLACE FUNCTION parkinggates_getblokedlist("ObjectTypeID" smallint DEFAULT NULL)
RETURNS TABLE (objectid integer) LANGUAGE sql STABLE AS $$ SELECT 0 WHERE false; $$;
-- Called when the communicator stops, to reset its communication states; this schema keeps no
-- DCD object status, so there is nothing to reset.
CREATE OR REPLACE FUNCTION objectstatus_dcdupdate("SiteID" integer, "DCDCommunicationStatus" integer, "RCDCommunicationStatus" integer,
    "ECUCommunicationStatus" integer, "DeviceStatusCategoryID" integer)
RETURNS void LANGUAGE sql AS $$ SELECT; $$;
