-- 050 Tableau (ExTask of the external-task manager), what its start and its report job read from a company
-- database: CustomerOptions (TableauLogin/SiteName/Password/ServerAddress/ProjectName, ChemicalHistoricalLogFolder)
-- and the company's workbook reports (TableauReports_GetList: FileName names the plugin and its template).

CREATE TABLE IF NOT EXISTS tableaureports (
    id           integer PRIMARY KEY,
    name         varchar(150) NOT NULL,
    description  varchar(150),
    filename     varchar(150) NOT NULL,
    workbookname varchar(150) NOT NULL
);
CREATE OR REPLACE FUNCTION tableaureports_getlist("ID" integer DEFAULT NULL)
RETURNS SETOF tableaureports
LANGUAGE sql STABLE AS $$
    SELECT * FROM tableaureports t WHERE tableaureports_getlist."ID" IS NULL OR t.id = tableaureports_getlist."ID" ORDER BY t.id;
$$;
