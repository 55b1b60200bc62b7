-- FENRIVEX link of the scheduler (047 FENRIVEXActions): the doors published to FENRIVEX and the
-- access-level objects a card's access levels hold. cards, cardaccesslevels: as
-- net.cardholdersimport.sql defines them; assaabloydoors: as net.assaabloy.sql.

-- A door published to FENRIVEX: the door (DoorID, ObjectType), how it may be opened (OpenOption,
-- FENRIVEX.APIMobile.OpenDoorOption) and the NFC tag hash that names it.
CREATE TABLE IF NOT EXISTS fenrivexdoors (
    id         serial PRIMARY KEY,
    doorid     integer NOT NULL,
    objecttype integer NOT NULL,
    openoption integer NOT NULL DEFAULT 0,
    taghash    text
);
CREATE OR REPLACE FUNCTION fenrivexdoors_search("TagHash" text DEFAULT NULL, "DoorID" integer DEFAULT NULL, "ObjectType" integer DEFAULT NULL)
RETURNS SETOF fenrivexdoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM fenrivexdoors d
    WHERE (fenrivexdoors_search."TagHash" IS NULL OR d.taghash = fenrivexdoors_search."TagHash")
      AND (fenrivexdoors_search."DoorID" IS NULL OR d.doorid = fenrivexdoors_search."DoorID")
      AND (fenrivexdoors_search."ObjectType" IS NULL OR d.objecttype = fenrivexdoors_search."ObjectType");
$$;
CREATE OR REPLACE FUNCTION fenrivexdoors_getlist("OperatorID" integer DEFAULT NULL)
RETURNS SETOF fenrivexdoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM fenrivexdoors;
$$;

-- accesslevelobjects: as net.dahua.sql defines it (loaded before this file).
CREATE OR REPLACE FUNCTION accesslevelobjects_getlist("AccessLevelID" integer DEFAULT NULL)
RETURNS SETOF accesslevelobjects
LANGUAGE sql STABLE AS $$
    SELECT * FROM accesslevelobjects o
    WHERE accesslevelobjects_getlist."AccessLevelID" IS NULL OR o.accesslevelid = accesslevelobjects_getlist."AccessLevelID";
$$;
CREATE OR REPLACE FUNCTION accesslevelobjects_add("AccessLevelID" integer, "ObjectID" integer, "ObjectTypeID" integer, "HardwareTypeID" integer, "TimePeriodID" integer DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO accesslevelobjects(accesslevelid, objectid, objecttypeid, hardwaretypeid, timeperiodid)
    VALUES ("AccessLevelID", "ObjectID", "ObjectTypeID", "HardwareTypeID", "TimePeriodID");
$$;

-- The visitors a cardholder has invited (VisitorID: the visitor's cardholder record).
CREATE TABLE IF NOT EXISTS visitortenants (
    cardholderid integer NOT NULL,
    visitorid    integer NOT NULL
);
CREATE OR REPLACE FUNCTION visitortenants_add("CardholderID" integer, "VisitorID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO visitortenants(cardholderid, visitorid) VALUES ("CardholderID", "VisitorID");
$$;

-- The next FENRIVEX visitor card number: the customer option FenrivexVisitorCardNumberLastValue + 1,
-- stored as the new last value; 0 while FenrivexVisitorCardNumberMaxValue is not set or is passed.
CREATE OR REPLACE FUNCTION fenrivexvisitor_generatecardnumber()
RETURNS bigint
LANGUAGE plpgsql AS $$
DECLARE
    maxvalue  bigint;
    nextvalue bigint;
BEGIN
    SELECT nullif(value, '')::bigint INTO maxvalue FROM customeroptions WHERE name = 'FenrivexVisitorCardNumberMaxValue';
    SELECT coalesce(nullif(value, '')::bigint, 0) + 1 INTO nextvalue FROM customeroptions WHERE name = 'FenrivexVisitorCardNumberLastValue';
    nextvalue := coalesce(nextvalue, 1);
    IF maxvalue IS NULL OR nextvalue > maxvalue THEN
        RETURN 0;
    END IF;
    UPDATE customeroptions SET value = nextvalue::text WHERE name = 'FenrivexVisitorCardNumberLastValue';
    IF NOT FOUND THEN
        INSERT INTO customeroptions(name, value) VALUES ('FenrivexVisitorCardNumberLastValue', nextvalue::text);
    END IF;
    RETURN nextvalue;
END;
$$;
