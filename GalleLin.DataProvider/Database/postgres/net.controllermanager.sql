-- Controller manager (010 CommunicatorsHolder): what its command pump reads from a company
-- database. A command on a group -> IMillenniumNet.GroupObjects_GetListAsync(GroupID): the group's
-- members, each with its hardware type and object type. Parameters by 015's quoted names.
CREATE TABLE IF NOT EXISTS groupobjects (
    groupid        integer NOT NULL,
    objectid       integer NOT NULL,
    hardwaretypeid integer NOT NULL,
    objecttypeid   integer NOT NULL,
    PRIMARY KEY (groupid, objectid, hardwaretypeid, objecttypeid)
);

CREATE OR REPLACE FUNCTION groupobjects_getlist("GroupID" integer DEFAULT NULL, "HardwareTypeID" integer DEFAULT NULL)
RETURNS SETOF groupobjects
LANGUAGE sql STABLE AS $$
    SELECT * FROM groupobjects g
    WHERE (groupobjects_getlist."GroupID" IS NULL OR g.groupid = groupobjects_getlist."GroupID")
      AND (groupobjects_getlist."HardwareTypeID" IS NULL OR g.hardwaretypeid = groupobjects_getlist."HardwareTypeID");
$$;

-- GroupObjects_Add: a member added to a group.
CREATE OR REPLACE FUNCTION groupobjects_add("GroupID" integer, "ObjectID" bigint, "ObjectTypeID" integer, "HardwareType" integer)
RETURNS void
LANGUAGE sql AS $$
    INSERT INTO groupobjects(groupid, objectid, objecttypeid, hardwaretypeid) VALUES ($1, $2, $3, $4);
$$;
