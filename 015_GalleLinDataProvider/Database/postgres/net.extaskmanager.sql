-- External-task manager (020/030 host): what its start reads from a company database, behind the
-- licence gate. ExTaskLicenseHelper.GetAllowedExTasks -> IMillenniumNet.ExTasks_GetListAsync():
-- the ExTask types the company has, with the module name (extaskmodules/<name>.dll) and class.
CREATE TABLE IF NOT EXISTS extasks (
    id        integer PRIMARY KEY,
    name      varchar(150) NOT NULL,
    isenabled boolean NOT NULL DEFAULT true,
    class     varchar(250) NOT NULL
);

CREATE OR REPLACE FUNCTION extasks_getlist()
RETURNS SETOF extasks
LANGUAGE sql STABLE AS $$
    SELECT * FROM extasks ORDER BY id;
$$;
