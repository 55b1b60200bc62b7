#!/usr/bin/env bash
# Creates the services' PostgreSQL databases and loads the schema files in postgres/:
# master*.sql into the Master database, net*.sql into each company database, log*.sql into each
# company log database. Files use CREATE ... IF NOT EXISTS / CREATE OR REPLACE, so loading twice
# is harmless.
# usage: create-databases.sh [company-database [company-log-database]]
set -euo pipefail
dir="$(cd "$(dirname "$0")" && pwd)/postgres"
export PGHOST="${PGHOST:-127.0.0.1}" PGUSER="${PGUSER:-ultra}" PGPASSWORD="${PGPASSWORD:-ultra}"
create() {
  psql -d postgres -qtAc "select 1 from pg_database where datname = '$1'" | grep -q 1 \
    || psql -d postgres -qc "create database \"$1\""
}
load() {
  local db="$1"; shift
  for f in "$@"; do [ -f "$f" ] && psql -v ON_ERROR_STOP=1 -q -d "$db" -f "$f"; done
  return 0
}
master="MillenniumMaster"; net="${1:-MillenniumNet - Prototype}"; log="${2:-MillenniumLog - Prototype}"
create "$master"; create "$net"; create "$log"
shopt -s nullglob
load "$master" "$dir"/master*.sql
load "$net" "$dir"/net*.sql
load "$log" "$dir"/log*.sql
