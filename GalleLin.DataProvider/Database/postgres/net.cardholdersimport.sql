-- Cardholder import (049 Services/CardholdersImport, run by the 008 hot-folder ExTask and the
-- scheduler's import) and the GalneTo ExTask (042): what they read and write in a company database.
-- 008 ConfigReader -> AutoImportConfig_GetList, AutoImportFieldsConfig_GetList; CardholderImport ->
-- CustomerOptions_GetList, CardsViewLog_Add; CardholdersCommon -> CardholderFieldNames_GetList;
-- DropDownEntitiesHelper -> CardholderDropDownEntities_GetList/_Add; AccessLevelsHelper ->
-- AccessLevels_GetList/_Add; ImportCardsHelper -> Cards_GetList/_Add/_Update/_Delete,
-- CardAccessLevels_CardholderImportHelper/_AddUpdate/_Delete, CardFormats_GetList;
-- ImportCardholdersHelper -> Cardholders_GetList/_Add/_Update/_Delete, CardholderTenants_GetList/_Add,
-- CardholderCustomFieldDatas_Update; GalneTo Wildcard -> also CardAccessLevels_GetList.
-- Parameters by 015's quoted names; a parameter 015 leaves out when its value is null has a default.
-- Result columns named as 016's entities (015 maps them by name, ignoring case).

-- Name: GalleLin.Common.CardholderImportConfig by name (AutoImportConfig_Add stores Name.ToString()).
CREATE TABLE IF NOT EXISTS autoimportconfig (
    name  text PRIMARY KEY,
    value text
);
CREATE OR REPLACE FUNCTION autoimportconfig_getlist()
RETURNS SETOF autoimportconfig
LANGUAGE sql STABLE AS $$
    SELECT * FROM autoimportconfig;
$$;

CREATE TABLE IF NOT EXISTS autoimportfieldsconfig (
    card             smallint NOT NULL DEFAULT 0,
    systemcolumnid   integer NOT NULL,
    systemcolumnname text,
    usercolumnid     integer NOT NULL,
    usercolumnname   text
);
CREATE OR REPLACE FUNCTION autoimportfieldsconfig_getlist()
RETURNS SETOF autoimportfieldsconfig
LANGUAGE sql STABLE AS $$
    SELECT * FROM autoimportfieldsconfig ORDER BY usercolumnid;
$$;

-- The company's options, read by every host (the files after this one rely on it).
-- name: the option's name as 015 passes it (GalleLin.Common.CustomerOption, e.g. 'SmtpServer').
CREATE TABLE IF NOT EXISTS customeroptions (
    name text,
    value text
);
CREATE OR REPLACE FUNCTION customeroptions_getlist("Name" text DEFAULT NULL)
RETURNS SETOF customeroptions
LANGUAGE sql STABLE AS $$
    SELECT * FROM customeroptions t WHERE customeroptions_getlist."Name" IS NULL OR t.name = customeroptions_getlist."Name";
$$;

CREATE TABLE IF NOT EXISTS cardsviewlog (
    id            uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    cardholderid  integer NOT NULL,
    commandid     integer NOT NULL,
    firstname     text,
    lastname      text,
    middlename    text,
    tenantsstring text,
    dateadd       timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION cardsviewlog_add("CardholderID" integer, "CommandID" integer, "FirstName" text DEFAULT NULL,
    "LastName" text DEFAULT NULL, "MiddleName" text DEFAULT NULL, "TenantsString" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO cardsviewlog(cardholderid, commandid, firstname, lastname, middlename, tenantsstring)
    VALUES ("CardholderID", "CommandID", "FirstName", "LastName", "MiddleName", "TenantsString");
$$;

-- ID: the field's number (GalleLin.Common.CardholderField); screen 2 holds the card fields.
CREATE TABLE IF NOT EXISTS cardholderfieldnames (
    id                integer PRIMARY KEY,
    defaultfieldname  text NOT NULL,
    displayfieldname  text NOT NULL,
    screennumber      smallint NOT NULL DEFAULT 1,
    orderby           smallint NOT NULL DEFAULT 0,
    fieldtypeid       integer NOT NULL DEFAULT 0,
    exportimportorder integer NOT NULL DEFAULT 0,
    visibility        boolean NOT NULL DEFAULT true,
    visitorvisibility boolean NOT NULL DEFAULT true
);
CREATE OR REPLACE FUNCTION cardholderfieldnames_getlist()
RETURNS SETOF cardholderfieldnames
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardholderfieldnames ORDER BY screennumber, orderby, id;
$$;

CREATE TABLE IF NOT EXISTS cardholderdropdownentities (
    id      serial PRIMARY KEY,
    fieldid integer NOT NULL,
    name    text
);
CREATE OR REPLACE FUNCTION cardholderdropdownentities_getlist()
RETURNS SETOF cardholderdropdownentities
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardholderdropdownentities ORDER BY id;
$$;
CREATE OR REPLACE FUNCTION cardholderdropdownentities_add("Name" text, "FieldID" integer)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO cardholderdropdownentities(fieldid, name) VALUES ("FieldID", "Name") RETURNING id;
$$;

CREATE TABLE IF NOT EXISTS accesslevels (
    id                         serial PRIMARY KEY,
    name                       text NOT NULL,
    description                text,
    tenantid                   integer NOT NULL DEFAULT 0,
    assaabloyaccessleveltypeid integer NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION accesslevels_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL)
RETURNS TABLE (id integer, name text, description text, tenantid integer, assaabloyaccessleveltypeid integer, cardholderscount integer)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.name, a.description, a.tenantid, a.assaabloyaccessleveltypeid,
           0
    FROM accesslevels a
    WHERE accesslevels_getlist."ID" IS NULL OR a.id = accesslevels_getlist."ID"
    ORDER BY a.id;
$$;
CREATE OR REPLACE FUNCTION accesslevels_add("Name" text, "Description" text DEFAULT NULL, "TenantID" integer DEFAULT 0,
    "AssaAbloyAccessLevelTypeID" integer DEFAULT 0, "CardholdersCount" integer DEFAULT 0)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO accesslevels(name, description, tenantid, assaabloyaccessleveltypeid)
    VALUES ("Name", "Description", "TenantID", "AssaAbloyAccessLevelTypeID") RETURNING id;
$$;

CREATE TABLE IF NOT EXISTS cardformats (
    id         integer PRIMARY KEY,
    name       text,
    cardtypeid smallint NOT NULL DEFAULT 0
);
CREATE OR REPLACE FUNCTION cardformats_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF cardformats
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardformats t WHERE cardformats_getlist."ID" IS NULL OR t.id = cardformats_getlist."ID" ORDER BY t.id;
$$;

CREATE TABLE IF NOT EXISTS cardholders (
    id                 serial PRIMARY KEY,
    firstname          varchar(150),
    lastname           varchar(150),
    middlename         varchar(50),
    employeeid         varchar(150),
    sex                varchar(1),
    address1           varchar(150),
    address2           varchar(150),
    city               varchar(150),
    state              varchar(50),
    zip                varchar(20),
    phone              varchar(150),
    birthday           timestamp,
    primarylocation    integer,
    department         integer,
    employeeclass      integer,
    masterarea         varchar(150),
    supervisor         varchar(150),
    issuedate          timestamp,
    employmentdate     timestamp,
    companyemail       varchar(150),
    internalphone      varchar(150),
    comment1           text,
    adashunt           boolean,
    vehiclemodel       varchar(150),
    vehiclecolor       varchar(150),
    vehicleyear        varchar(150),
    licenseplateno     varchar(150),
    badgedate          timestamp,
    reissuedate        timestamp,
    parkingdesignation integer,
    parkingassignment  integer,
    comment2           text,
    tenantsstring      varchar(1000),
    email              text,
    cardholdertype     integer NOT NULL DEFAULT 0,
    company            text,
    notes              text,
    position           text,
    street             text,
    county             text,
    postalcode         text,
    countrycode        text,
    dateofbirth        timestamp,
    datefrom           timestamp,
    dateto             timestamp,
    reference          text,
    buildingname       text,
    roomnumber         text,
    emailaddress       text,
    dateadd            timestamp NOT NULL DEFAULT now(),
    dateupdate         timestamp NOT NULL DEFAULT now()
);
CREATE OR REPLACE FUNCTION cardholders_getlist("ID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "Letter" integer DEFAULT NULL,
    "EmployeeID" text DEFAULT NULL, "FirstName" text DEFAULT NULL, "LastName" text DEFAULT NULL, "RowsToRead" integer DEFAULT 2147483647,
    "cardholdersType" integer DEFAULT NULL)
RETURNS SETOF cardholders
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardholders c
    WHERE (cardholders_getlist."ID" IS NULL OR c.id = cardholders_getlist."ID")
      AND (cardholders_getlist."EmployeeID" IS NULL OR c.employeeid = cardholders_getlist."EmployeeID")
      AND (cardholders_getlist."FirstName" IS NULL OR c.firstname = cardholders_getlist."FirstName")
      AND (cardholders_getlist."LastName" IS NULL OR c.lastname = cardholders_getlist."LastName")
      AND (cardholders_getlist."cardholdersType" IS NULL OR c.cardholdertype = cardholders_getlist."cardholdersType")
    ORDER BY c.id
    LIMIT cardholders_getlist."RowsToRead";
$$;
-- ReturnID: 015's output parameter, filled from the result's column of that name.
-- The form without TenantsString and CardholderType goes, so that a database loaded before keeps one cardholders_add.
DROP FUNCTION IF EXISTS cardholders_add(text, text, text, text, text, integer, timestamp, timestamp, text, timestamp, integer, text, text, text,
    text, text, text, text, timestamp, boolean, text, text, text, boolean, integer, text, boolean, text, integer, boolean, text, boolean);
CREATE OR REPLACE FUNCTION cardholders_add("EmployeeID" text DEFAULT NULL, "FirstName" text DEFAULT NULL, "MiddleName" text DEFAULT NULL,
    "LastName" text DEFAULT NULL, "Company" text DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "DateFrom" timestamp DEFAULT NULL,
    "DateTo" timestamp DEFAULT NULL, "Notes" text DEFAULT NULL, "DateOfBirth" timestamp DEFAULT NULL, "Department" integer DEFAULT NULL,
    "Position" text DEFAULT NULL, "Street" text DEFAULT NULL, "County" text DEFAULT NULL, "City" text DEFAULT NULL, "State" text DEFAULT NULL,
    "PostalCode" text DEFAULT NULL, "CountryCode" text DEFAULT NULL, "EditDate" timestamp DEFAULT NULL, "IsDeleted" boolean DEFAULT NULL,
    "Reference" text DEFAULT NULL, "BuildingName" text DEFAULT NULL, "RoomNumber" text DEFAULT NULL, "IsHostUser" boolean DEFAULT NULL,
    "LockCount" integer DEFAULT NULL, "EmergencyInformation" text DEFAULT NULL, "SuppressPartialBlockingAlarms" boolean DEFAULT NULL,
    "CCTVVoipID" text DEFAULT NULL, "CCTVDefaultCamera" integer DEFAULT NULL, "CCTVOperatorControl" boolean DEFAULT NULL,
    "EmailAddress" text DEFAULT NULL, "isALocker" boolean DEFAULT NULL, "TenantsString" text DEFAULT NULL, "CardholderType" integer DEFAULT 0)
RETURNS TABLE ("ReturnID" integer)
LANGUAGE sql AS $$
    INSERT INTO cardholders(employeeid, firstname, middlename, lastname, company, datefrom, dateto, notes, dateofbirth, department,
        position, street, county, city, state, postalcode, countrycode, reference, buildingname, roomnumber, emailaddress, tenantsstring, cardholdertype)
    VALUES ("EmployeeID", "FirstName", "MiddleName", "LastName", "Company", "DateFrom", "DateTo", "Notes", "DateOfBirth", "Department",
        "Position", "Street", "County", "City", "State", "PostalCode", "CountryCode", "Reference", "BuildingName", "RoomNumber", "EmailAddress",
        "TenantsString", "CardholderType")
    RETURNING id;
$$;
-- Every field is sent on each call (a null one is left out, so it becomes NULL): a full overwrite.
CREATE OR REPLACE FUNCTION cardholders_update("ID" integer, "FirstName" text DEFAULT NULL, "LastName" text DEFAULT NULL,
    "EmployeeID" text DEFAULT NULL, "MiddleName" text DEFAULT NULL, "Sex" text DEFAULT NULL, "Address1" text DEFAULT NULL,
    "Address2" text DEFAULT NULL, "City" text DEFAULT NULL, "State" text DEFAULT NULL, "Zip" text DEFAULT NULL, "Phone" text DEFAULT NULL,
    "BirthDay" timestamp DEFAULT NULL, "PrimaryLocation" integer DEFAULT NULL, "Department" integer DEFAULT NULL,
    "EmployeeClass" integer DEFAULT NULL, "MasterArea" text DEFAULT NULL, "Supervisor" text DEFAULT NULL, "IssueDate" timestamp DEFAULT NULL,
    "EmploymentDate" timestamp DEFAULT NULL, "CompanyEMail" text DEFAULT NULL, "InternalPhone" text DEFAULT NULL, "Comment1" text DEFAULT NULL,
    "AdaShunt" boolean DEFAULT NULL, "VehicleModel" text DEFAULT NULL, "VehicleColor" text DEFAULT NULL, "VehicleYear" text DEFAULT NULL,
    "LicensePlateNo" text DEFAULT NULL, "BadgeDate" timestamp DEFAULT NULL, "ReIssueDate" timestamp DEFAULT NULL,
    "ParkingDesignation" integer DEFAULT NULL, "ParkingAssignment" integer DEFAULT NULL, "Comment2" text DEFAULT NULL,
    "TenantsString" text DEFAULT NULL, "EMail" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE cardholders SET firstname = "FirstName", lastname = "LastName", employeeid = "EmployeeID", middlename = "MiddleName",
        sex = "Sex", address1 = "Address1", address2 = "Address2", city = "City", state = "State", zip = "Zip", phone = "Phone",
        birthday = "BirthDay", primarylocation = "PrimaryLocation", department = "Department", employeeclass = "EmployeeClass",
        masterarea = "MasterArea", supervisor = "Supervisor", issuedate = "IssueDate", employmentdate = "EmploymentDate",
        companyemail = "CompanyEMail", internalphone = "InternalPhone", comment1 = "Comment1", adashunt = "AdaShunt",
        vehiclemodel = "VehicleModel", vehiclecolor = "VehicleColor", vehicleyear = "VehicleYear", licenseplateno = "LicensePlateNo",
        badgedate = "BadgeDate", reissuedate = "ReIssueDate", parkingdesignation = "ParkingDesignation",
        parkingassignment = "ParkingAssignment", comment2 = "Comment2", tenantsstring = "TenantsString", email = "EMail",
        dateupdate = now()
    WHERE id = "ID";
$$;

CREATE TABLE IF NOT EXISTS cards (
    id                serial PRIMARY KEY,
    cardholderid      integer NOT NULL,
    cardnumber        smallint NOT NULL,
    encodedcardnumber bigint NOT NULL DEFAULT 0,
    printednumber     text,
    facilitycode      smallint NOT NULL DEFAULT 0,
    cardformat        integer NOT NULL DEFAULT 0,
    active            boolean NOT NULL DEFAULT true,
    activationdate    timestamp,
    expirationdate    timestamp,
    badgetype         integer,
    cardclass         integer,
    pincode           integer,
    issuecode         integer,
    assaabloyuserflag integer NOT NULL DEFAULT 0
);
-- AccessLevelNameID: the card's access-level slot (CardholderField.Card_AccessLevel0 and on).
CREATE TABLE IF NOT EXISTS cardaccesslevels (
    cardid            integer NOT NULL,
    accesslevelid     integer NOT NULL,
    accesslevelnameid integer NOT NULL,
    tenantid          integer NOT NULL DEFAULT 0,
    activationtime    timestamp,
    expirationtime    timestamp,
    PRIMARY KEY (cardid, accesslevelnameid, tenantid)
);
CREATE OR REPLACE FUNCTION cards_getlist("CardholderID" integer DEFAULT NULL, "CardFormat" integer DEFAULT NULL, "FacilityCode" smallint DEFAULT NULL,
    "EncodedCardNumber" bigint DEFAULT NULL, "ID" integer DEFAULT NULL)
RETURNS SETOF cards
LANGUAGE sql STABLE AS $$
    SELECT * FROM cards c
    WHERE (cards_getlist."CardholderID" IS NULL OR c.cardholderid = cards_getlist."CardholderID")
      AND (cards_getlist."CardFormat" IS NULL OR c.cardformat = cards_getlist."CardFormat")
      AND (cards_getlist."FacilityCode" IS NULL OR c.facilitycode = cards_getlist."FacilityCode")
      AND (cards_getlist."EncodedCardNumber" IS NULL OR c.encodedcardnumber = cards_getlist."EncodedCardNumber")
      AND (cards_getlist."ID" IS NULL OR c.id = cards_getlist."ID")
    ORDER BY c.cardholderid, c.cardnumber;
$$;
CREATE OR REPLACE FUNCTION cards_add("CardholderID" integer, "CardNumber" smallint, "EncodedCardNumber" bigint DEFAULT 0,
    "PrintedNumber" text DEFAULT NULL, "FacilityCode" smallint DEFAULT 0, "CardFormat" integer DEFAULT 0, "Active" boolean DEFAULT true,
    "ActivationDate" timestamp DEFAULT NULL, "ExpirationDate" timestamp DEFAULT NULL, "BadgeType" integer DEFAULT NULL,
    "CardClass" integer DEFAULT NULL, "PINCode" integer DEFAULT NULL, "IssueCode" integer DEFAULT NULL, "AssaAbloyUserFlag" integer DEFAULT 0)
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO cards(cardholderid, cardnumber, encodedcardnumber, printednumber, facilitycode, cardformat, active, activationdate,
        expirationdate, badgetype, cardclass, pincode, issuecode, assaabloyuserflag)
    VALUES ("CardholderID", "CardNumber", "EncodedCardNumber", "PrintedNumber", "FacilityCode", "CardFormat", "Active", "ActivationDate",
        "ExpirationDate", "BadgeType", "CardClass", "PINCode", "IssueCode", "AssaAbloyUserFlag")
    RETURNING id;
$$;
CREATE OR REPLACE FUNCTION cards_update("ID" integer, "CardholderID" integer, "CardNumber" smallint, "EncodedCardNumber" bigint DEFAULT 0,
    "PrintedNumber" text DEFAULT NULL, "FacilityCode" smallint DEFAULT 0, "CardFormat" integer DEFAULT 0, "Active" boolean DEFAULT true,
    "ActivationDate" timestamp DEFAULT NULL, "ExpirationDate" timestamp DEFAULT NULL, "BadgeType" integer DEFAULT NULL,
    "CardClass" integer DEFAULT NULL, "PINCode" integer DEFAULT NULL, "IssueCode" integer DEFAULT NULL, "AssaAbloyUserFlag" integer DEFAULT 0)
RETURNS void
LANGUAGE sql AS $$
    UPDATE cards SET cardholderid = "CardholderID", cardnumber = "CardNumber", encodedcardnumber = "EncodedCardNumber",
        printednumber = "PrintedNumber", facilitycode = "FacilityCode", cardformat = "CardFormat", active = "Active",
        activationdate = "ActivationDate", expirationdate = "ExpirationDate", badgetype = "BadgeType", cardclass = "CardClass",
        pincode = "PINCode", issuecode = "IssueCode", assaabloyuserflag = "AssaAbloyUserFlag"
    WHERE id = "ID";
$$;
-- The number of cards deleted (a card's access levels go with it).
CREATE OR REPLACE FUNCTION cards_delete("ID" integer DEFAULT NULL, "CardholderID" integer DEFAULT NULL, "CardNumber" integer DEFAULT NULL)
RETURNS integer
LANGUAGE sql AS $$
    WITH gone AS (
        DELETE FROM cards c
        WHERE (cards_delete."ID" IS NULL OR c.id = cards_delete."ID")
          AND (cards_delete."CardholderID" IS NULL OR c.cardholderid = cards_delete."CardholderID")
          AND (cards_delete."CardNumber" IS NULL OR c.cardnumber = cards_delete."CardNumber")
          AND (cards_delete."ID" IS NOT NULL OR cards_delete."CardholderID" IS NOT NULL)
        RETURNING c.id),
    levels AS (DELETE FROM cardaccesslevels l USING gone WHERE l.cardid = gone.id)
    SELECT count(*)::integer FROM gone;
$$;

-- With the card's cardholder, in cardholder order: the cardholder export reads them beside its cardholders.
CREATE OR REPLACE FUNCTION cardaccesslevels_getlist("CardID" integer DEFAULT NULL, "CardholderID" integer DEFAULT NULL)
RETURNS TABLE (cardid integer, accesslevelid integer, accesslevelnameid integer, tenantid integer, activationtime timestamp, expirationtime timestamp, cardholderid integer)
LANGUAGE sql STABLE AS $$
    SELECT l.cardid, l.accesslevelid, l.accesslevelnameid, l.tenantid, l.activationtime, l.expirationtime, c.cardholderid
    FROM cardaccesslevels l JOIN cards c ON c.id = l.cardid
    WHERE (cardaccesslevels_getlist."CardID" IS NULL OR l.cardid = cardaccesslevels_getlist."CardID")
      AND (cardaccesslevels_getlist."CardholderID" IS NULL OR c.cardholderid = cardaccesslevels_getlist."CardholderID")
    ORDER BY c.cardholderid, l.cardid, l.accesslevelnameid;
$$;
CREATE OR REPLACE FUNCTION cardaccesslevels_cardholderimporthelper()
RETURNS TABLE (cardholderid integer, cardid integer, accesslevelnameid integer, tenantid integer, accesslevelid integer, cardnumber smallint)
LANGUAGE sql STABLE AS $$
    SELECT c.cardholderid, l.cardid, l.accesslevelnameid, l.tenantid, l.accesslevelid, c.cardnumber
    FROM cardaccesslevels l JOIN cards c ON c.id = l.cardid;
$$;
CREATE OR REPLACE FUNCTION cardaccesslevels_addupdate("CardID" integer, "AccessLevelID" integer, "AccessLevelNameID" integer,
    "TenantID" integer DEFAULT 0, "ActivationTime" timestamp DEFAULT NULL, "ExpirationTime" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO cardaccesslevels(cardid, accesslevelid, accesslevelnameid, tenantid, activationtime, expirationtime)
    VALUES ("CardID", "AccessLevelID", "AccessLevelNameID", "TenantID", "ActivationTime", "ExpirationTime")
    ON CONFLICT (cardid, accesslevelnameid, tenantid) DO UPDATE
    SET accesslevelid = EXCLUDED.accesslevelid, activationtime = EXCLUDED.activationtime, expirationtime = EXCLUDED.expirationtime;
$$;
-- Identified by card, slot and tenant; the level and dates passed along do not matter.
CREATE OR REPLACE FUNCTION cardaccesslevels_delete("CardID" integer, "AccessLevelID" integer DEFAULT NULL, "AccessLevelNameID" integer DEFAULT NULL,
    "TenantID" integer DEFAULT 0, "ActivationTime" timestamp DEFAULT NULL, "ExpirationTime" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM cardaccesslevels l
    WHERE l.cardid = "CardID" AND l.accesslevelnameid = "AccessLevelNameID" AND l.tenantid = "TenantID";
$$;

CREATE TABLE IF NOT EXISTS cardholdertenants (
    cardholderid integer NOT NULL,
    tenantid     integer NOT NULL,
    PRIMARY KEY (cardholderid, tenantid)
);
CREATE OR REPLACE FUNCTION cardholdertenants_getlist("ID" integer, "OperatorID" integer DEFAULT NULL)
RETURNS SETOF cardholdertenants
LANGUAGE sql STABLE AS $$
    SELECT * FROM cardholdertenants t WHERE t.cardholderid = cardholdertenants_getlist."ID" ORDER BY t.tenantid;
$$;
CREATE OR REPLACE FUNCTION cardholdertenants_add("CardholderID" integer, "TenantID" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO cardholdertenants(cardholderid, tenantid) VALUES ("CardholderID", "TenantID") ON CONFLICT DO NOTHING;
$$;

CREATE TABLE IF NOT EXISTS cardholdercustomfielddatas (
    cardholderid integer NOT NULL,
    fieldid      integer NOT NULL,
    value        text,
    PRIMARY KEY (cardholderid, fieldid)
);
CREATE OR REPLACE FUNCTION cardholdercustomfielddatas_update("CardholderID" integer, "FieldID" integer, "Value" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO cardholdercustomfielddatas(cardholderid, fieldid, value) VALUES ("CardholderID", "FieldID", "Value")
    ON CONFLICT (cardholderid, fieldid) DO UPDATE SET value = EXCLUDED.value;
$$;

-- A cardholder goes with its cards, their access levels, its tenants and custom fields.
CREATE OR REPLACE FUNCTION cardholders_delete("ID" integer)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM cardaccesslevels l USING cards c WHERE c.id = l.cardid AND c.cardholderid = "ID";
    DELETE FROM cards WHERE cardholderid = "ID";
    DELETE FROM cardholdertenants WHERE cardholderid = "ID";
    DELETE FROM cardholdercustomfielddatas WHERE cardholderid = "ID";
    DELETE FROM cardholders WHERE id = "ID";
$$;
