#!/usr/bin/env bash
# Installs (from Debian's packages) and starts PostgreSQL on loopback, with the role the shipped
# settings use (ultra/ultra). The services' schema is created by Database/create-databases.sh.
set -euo pipefail
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver main" || pg_createcluster "$ver" main >/dev/null
pg_ctlcluster "$ver" main start 2>/dev/null || true
for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -qtAc \"select 1 from pg_roles where rolname='ultra'\"" | grep -q 1 \
  || su postgres -c "psql -qc \"create role ultra login superuser password 'ultra'\""
