-- External-task manager (020/030 host): what its start reads from the master database.
-- ExTasksHolder.InitInternal/InitCustomer -> IMillenniumMaster.Companies_GetListAsync(ID) (null = every company);
-- the licence (LicenseHelper/FossKey) reads the company through Companies_GetList as well.
CREATE TABLE IF NOT EXISTS companies (
    id            serial PRIMARY KEY,
    name          varchar(150) NOT NULL,
    databasename  varchar(150) NOT NULL,
    historicallog varchar(150) NOT NULL,
    dateadd       timestamp NOT NULL DEFAULT now(),
    dateupdate    timestamp NOT NULL DEFAULT now(),
    data          text,
    allowedports  text
);

-- Npgsql (compat mode) passes parameters by their quoted names: "ID" := $1, so the parameter keeps its case.
CREATE OR REPLACE FUNCTION companies_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF companies
LANGUAGE sql STABLE AS $$
    SELECT * FROM companies c
    WHERE $1 IS NULL OR c.id = $1
    ORDER BY c.id;
$$;
