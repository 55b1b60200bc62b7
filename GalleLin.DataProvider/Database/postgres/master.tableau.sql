-- 050 Tableau (ExTask of the external-task manager), what its report job reads from the master database: the
-- global workbook reports (a request's IsGlobalReport; TableauReports_GetList on the master context; FileName
-- names the plugin and its template), as net.tableau.sql holds a company's own.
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
