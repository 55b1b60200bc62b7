-- Controller manager (010/022 host): what its start reads from the master database.
-- CommunicatorsHolder.Initializator/InitCustomer -> IMillenniumMaster.Companies_GetListAsync(ID)
-- (companies and companies_getlist stand in master.extaskmanager.sql) and
-- IMillenniumMaster.Communicators_GetListAsync(Enabled): each hardware type's communicator, the
-- module and the class the holder loads from it. The holder opens
-- Path.ChangeExtension(communicatordlls/<Module>, ".dll"), which cuts a dotted name's last part, so
-- a module is named by its file, <assembly>.dll.
-- Npgsql (compat mode) passes the parameters by their quoted names, so they keep 015's spelling.
CREATE TABLE IF NOT EXISTS communicators (
    id      integer PRIMARY KEY,
    module  varchar(250) NOT NULL,
    class   varchar(250) NOT NULL,
    enabled boolean NOT NULL DEFAULT true
);

CREATE OR REPLACE FUNCTION communicators_getlist("Enabled" boolean DEFAULT NULL)
RETURNS SETOF communicators
LANGUAGE sql STABLE AS $$
    SELECT * FROM communicators c
    WHERE communicators_getlist."Enabled" IS NULL OR c.enabled = communicators_getlist."Enabled"
    ORDER BY c.id;
$$;

-- The communicators in this repository (id = HardwareType).
INSERT INTO communicators (id, module, class, enabled) VALUES
    (1,  'GalleLin.Communicators.DcdCommunicator.dll',           'GalleLin.Communicators.DcdCommunicator.DcdCommunicator',                     true),
    (2,  'GalleLin.Communicators.MercuryCommunicator.dll',       'GalleLin.Communicators.MercuryCommunicator.ControllerManager',               true),
    (5,  'GalleLin.Communicators.AssaAbloyCommunicator.dll',     'GalleLin.Communicators.AssaAbloyCommunicator.AssaAbloyCommunicator',         true),
    (16, 'GalleLin.Communicators.MobileLockOneCommunicator.dll', 'GalleLin.Communicators.MobileLockOneCommunicator.MobileLockOneCommunicator', true),
    (18, 'GalleLin.Communicators.LanlatoCommunicator.dll',       'GalleLin.Communicators.LanlatoCommunicator.LanlatoCommunicator',             true)
ON CONFLICT (id) DO NOTHING;
