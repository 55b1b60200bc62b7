-- Reports (044 ReportRunner with 045's report data, 047 ReportExecutionSchedule): the report lists the
-- report screens read (categories, types, what an operator level may run), the report queries
-- (rpt_*) and the record of each scheduled report run (reportscheduled).
-- Parameters by 015's quoted names; result columns named as the 016 models' properties.

-- One row per scheduled report run (016 ReportScheduled): the file written, the e-mail's result, the error.
CREATE TABLE IF NOT EXISTS reportscheduled (
    id              serial PRIMARY KEY,
    reportid        integer NOT NULL,
    scheduledtaskid integer NOT NULL,
    operatorid      integer NOT NULL DEFAULT 0,
    reportresult    varchar(255),
    emailresult     varchar(1000),
    error           varchar(1000),
    renderstart     timestamp NOT NULL,
    renderend       timestamp NOT NULL
);

CREATE OR REPLACE FUNCTION reportscheduled_add("ReportID" integer, "ScheduledTaskID" integer, "OperatorID" integer DEFAULT 0,
    "ReportResult" text DEFAULT NULL, "EmailResult" text DEFAULT NULL, "Error" text DEFAULT NULL, "RenderStart" timestamp DEFAULT now(),
    "RenderEnd" timestamp DEFAULT now())
RETURNS integer
LANGUAGE sql AS $$
    INSERT INTO reportscheduled(reportid, scheduledtaskid, operatorid, reportresult, emailresult, error, renderstart, renderend)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8) RETURNING id;
$$;

CREATE OR REPLACE FUNCTION reportscheduled_getlist("ID" integer DEFAULT NULL, "From" timestamp DEFAULT NULL, "To" timestamp DEFAULT NULL,
    "ReportID" integer DEFAULT NULL, "OperatorID" integer DEFAULT NULL, "ScheduledTaskID" integer DEFAULT NULL)
RETURNS SETOF reportscheduled
LANGUAGE sql STABLE AS $$
    SELECT * FROM reportscheduled r
    WHERE ($1 IS NULL OR r.id = $1) AND ($2 IS NULL OR r.renderstart >= $2) AND ($3 IS NULL OR r.renderstart <= $3)
      AND ($4 IS NULL OR r.reportid = $4) AND ($5 IS NULL OR r.operatorid = $5) AND ($6 IS NULL OR r.scheduledtaskid = $6)
    ORDER BY r.renderstart DESC;
$$;

CREATE OR REPLACE FUNCTION reportscheduled_delete("ID" integer DEFAULT NULL, "To" timestamp DEFAULT NULL)
RETURNS void
LANGUAGE sql AS $$
    DELETE FROM reportscheduled r WHERE ($1 IS NULL OR r.id = $1) AND ($2 IS NULL OR r.renderstart <= $2);
$$;
