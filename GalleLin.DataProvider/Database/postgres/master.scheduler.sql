-- Scheduler and the other services' licence (049 FossKey.UpdateCompany): the company's name,
-- allowed ports and licence data are written back; one left out (NULL) is kept (the licence
-- passes only Data). companies stands in master.extaskmanager.sql.
CREATE OR REPLACE FUNCTION companies_update("ID" integer, "Name" text DEFAULT NULL, "AllowedPorts" text DEFAULT NULL, "Data" text DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    UPDATE companies SET name = coalesce($2, name), allowedports = coalesce($3, allowedports), data = coalesce($4, data), dateupdate = now() WHERE id = $1;
$$;
