-- MellaTor ExTask (038, with 039 SoltaVo): what its plate reads, camera sync and face collections use in a company
-- database besides the cameras (cctvcameras, net.dahua.sql) and settings (cctvsettings, net.digitalwatchdog.sql),
-- both loaded before this file. A plate read at a camera with a door -> Cardholders_Search(EmployeeID = the plate,
-- '_' for each unread character, CardholderType = Vehicle): the car, whose first card goes to the door.
-- Columns named as 016's entities; parameters by 015's quoted names.

-- cardholders and cards: as net.cardholdersimport.sql defines them (loaded before this file).
-- OnlyDisabled: cardholders with no active card. OperatorID (015's other Cardholders_Search forms always send it)
-- is taken and not used.
DROP FUNCTION IF EXISTS cardholders_search(integer, text, integer, integer, boolean);
CREATE OR REPLACE FUNCTION cardholders_search("ID" integer DEFAULT NULL, "EmployeeID" text DEFAULT NULL,
    "CardholderType" integer DEFAULT NULL, "MaxRowsToRead" integer DEFAULT 2147483647, "OnlyDisabled" boolean DEFAULT false,
    "OperatorID" integer DEFAULT NULL)
RETURNS SETOF cardholders
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardholders c
    WHERE (cardholders_search."ID" IS NULL OR c.id = cardholders_search."ID")
      AND (cardholders_search."EmployeeID" IS NULL OR c.employeeid LIKE cardholders_search."EmployeeID")
      AND (cardholders_search."CardholderType" IS NULL OR c.cardholdertype = cardholders_search."CardholderType")
      AND (NOT cardholders_search."OnlyDisabled" OR NOT EXISTS (SELECT 1 FROM cards k WHERE k.cardholderid = c.id AND k.active))
    ORDER BY c.id
    LIMIT cardholders_search."MaxRowsToRead";
$$;

-- 1 when no other camera (than ID) bears the name.
CREATE OR REPLACE FUNCTION cctvcameras_validatename("Name" text, "ID" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM cctvcameras t WHERE t.name = cctvcameras_validatename."Name"
        AND (cctvcameras_validatename."ID" IS NULL OR t.id <> cctvcameras_validatename."ID")) THEN 0 ELSE 1 END;
$$;

CREATE OR REPLACE FUNCTION cctvsettings_update("Name" varchar, "Value" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO cctvsettings (name, value) VALUES (cctvsettings_update."Name", cctvsettings_update."Value")
    ON CONFLICT (name) DO UPDATE SET value = EXCLUDED.value;
$$;

-- The cameras that send faces, and the cardholder groups recognised by face (OpenDoor: their face opens the door).
CREATE TABLE IF NOT EXISTS cctvfacereccameras (
    cameraid integer PRIMARY KEY
);
CREATE OR REPLACE FUNCTION cctvfacereccameras_getlist("OperatorID" integer DEFAULT NULL)
RETURNS SETOF cctvfacereccameras
LANGUAGE sql STABLE AS $$
    SELECT * FROM cctvfacereccameras t ORDER BY t.cameraid;
$$;

CREATE TABLE IF NOT EXISTS cctvfacereccardholders (
    groupid  integer PRIMARY KEY,
    opendoor boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION cctvfacereccardholders_getlist("OperatorID" integer DEFAULT NULL)
RETURNS SETOF cctvfacereccardholders
LANGUAGE sql STABLE AS $$
    SELECT * FROM cctvfacereccardholders t ORDER BY t.groupid;
$$;
