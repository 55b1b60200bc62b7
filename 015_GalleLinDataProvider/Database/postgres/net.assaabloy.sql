-- AssaAbloy communicator (003 AssaAbloyDb over IMillenniumNet): what its start, a door command and a
-- DSR callback read from a company database. The start loads the controllers (one DSR each, reached at
-- ipaddress:ipport), each controller's device map (object id and type -> the DSR's address of it) and
-- its readers and doors, and marks each loaded controller in the controller map; a reader/door command
-- finds its controller by the door or reader; a callback's access point finds its door through the
-- reader. Columns named as 016's models (015 maps by name); parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS assaabloycontrollers (
    id            integer PRIMARY KEY,
    name          text,
    description   text,
    tenantid      integer NOT NULL DEFAULT 0,
    online        boolean NOT NULL DEFAULT true,
    ipaddress     text,
    ipport        smallint,
    pollperiod    smallint,
    timezoneid    text,
    useencryption boolean NOT NULL DEFAULT false
);
CREATE OR REPLACE FUNCTION assaabloycontrollers_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF assaabloycontrollers
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloycontrollers t WHERE assaabloycontrollers_getlist."ID" IS NULL OR t.id = assaabloycontrollers_getlist."ID";
$$;

-- A controller the communicator has loaded, and when.
CREATE TABLE IF NOT EXISTS assaabloycontrollermap (
    id       integer PRIMARY KEY,
    download timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION assaabloycontrollermap_update("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO assaabloycontrollermap (id) VALUES (assaabloycontrollermap_update."ID")
    ON CONFLICT (id) DO UPDATE SET download = now();
$$;

-- type: an ObjectType (or one of 003's Settings.AssaAbloyHardwareType) as int.
CREATE TABLE IF NOT EXISTS assaabloydevicemap (
    controllerid integer NOT NULL,
    id           integer NOT NULL,
    type         integer NOT NULL,
    address      uuid NOT NULL,
    download     timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (controllerid, id, type)
);
CREATE OR REPLACE FUNCTION assaabloydevicemap_getlist("ControllerID" integer DEFAULT NULL, "Type" integer DEFAULT NULL)
RETURNS SETOF assaabloydevicemap
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloydevicemap t
    WHERE (assaabloydevicemap_getlist."ControllerID" IS NULL OR t.controllerid = assaabloydevicemap_getlist."ControllerID")
      AND (assaabloydevicemap_getlist."Type" IS NULL OR t.type = assaabloydevicemap_getlist."Type");
$$;

-- address: the reader's access point id on the DSR.
CREATE TABLE IF NOT EXISTS assaabloyreaders (
    id               integer PRIMARY KEY,
    name             text,
    description      text,
    controllerid     integer NOT NULL,
    address          uuid NOT NULL,
    serialnumber     text,
    accesspointtype  integer NOT NULL DEFAULT 0,
    readertype       integer NOT NULL DEFAULT 0,
    firmwareversion  text,
    firmwaretampered boolean NOT NULL DEFAULT false,
    confirmed        boolean NOT NULL DEFAULT true,
    online           boolean NOT NULL DEFAULT true
);
CREATE OR REPLACE FUNCTION assaabloyreaders_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL)
RETURNS SETOF assaabloyreaders
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloyreaders t
    WHERE (assaabloyreaders_getlist."ID" IS NULL OR t.id = assaabloyreaders_getlist."ID")
      AND (assaabloyreaders_getlist."ControllerID" IS NULL OR t.controllerid = assaabloyreaders_getlist."ControllerID");
$$;

CREATE TABLE IF NOT EXISTS assaabloydoors (
    id           integer PRIMARY KEY,
    name         text,
    description  text,
    tenantid     integer NOT NULL DEFAULT 0,
    controllerid integer NOT NULL,
    readerid     integer NOT NULL,
    unlocktime   integer NOT NULL DEFAULT 5,
    dateupdate   timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION assaabloydoors_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ControllerID" integer DEFAULT NULL)
RETURNS SETOF assaabloydoors
LANGUAGE sql STABLE AS $$
    SELECT * FROM assaabloydoors t
    WHERE (assaabloydoors_getlist."ID" IS NULL OR t.id = assaabloydoors_getlist."ID")
      AND (assaabloydoors_getlist."ControllerID" IS NULL OR t.controllerid = assaabloydoors_getlist."ControllerID");
$$;
