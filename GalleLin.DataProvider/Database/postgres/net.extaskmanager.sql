-- External-task manager (020/030 host): what its start reads from a company database, behind the
-- licence gate. ExTaskLicenseHelper.GetAllowedExTasks -> IMillenniumNet.ExTasks_GetListAsync():
-- the ExTask types the company has, with the module and the class the holder loads from it. The holder
-- opens Path.ChangeExtension(extaskmodules/<name>, ".dll"), which cuts a dotted name's last part, so a
-- module is named by its file, <assembly>.dll.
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

-- The modules the external-task manager's host ships in extaskmodules/ (id = ExTaskType).
INSERT INTO extasks (id, name, isenabled, class) VALUES
    (3,  'GalleLin.ExTasks.GalneTo.dll',             true, 'GalleLin.ExTasks.GalneTo.ExTask'),
    (6,  'GalleLin.ExTasks.RaveNotification.dll',    true, 'GalleLin.ExTasks.RaveNotification.ExTask'),
    (7,  'GalleLin.ExTasks.CardholdersImport.dll',   true, 'GalleLin.ExTasks.CardholdersImport.ExTask'),
    (11, 'GalleLin.ExTasks.Intercom2N.dll',          true, 'GalleLin.ExTasks.Intercom2N.ExTask'),
    (12, 'GalleLin.ExTasks.DigitalWatchDogCCTV.dll', true, 'GalleLin.ExTasks.DigitalWatchDogCCTV.ExTask'),
    (19, 'GalleLin.ExTasks.MellaTor.dll',            true, 'GalleLin.ExTasks.MellaTor.ExTask'),
    (20, 'GalleLin.ExTasks.Tableau.dll',             true, 'GalleLin.ExTasks.Tableau.ExTask'),
    (21, 'GalleLin.ExTasks.Dahua.dll',               true, 'GalleLin.ExTasks.Dahua.ExTask')
ON CONFLICT (id) DO NOTHING;
