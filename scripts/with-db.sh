#!/usr/bin/env bash
# Runs a command against the dictionary service's PostgreSQL database on loopback: installs Debian's
# PostgreSQL when it is missing, starts it, creates the role, the database and the schema when they
# are missing (data already there stays), sets VALRELIO_DB and runs the command.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"

if ! command -v pg_lsclusters >/dev/null || [ -z "$(ls /usr/lib/postgresql 2>/dev/null)" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
if [ -z "$(pg_lsclusters -h)" ]; then
    pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -1)" main >/dev/null
fi
read -r version cluster port status _ <<<"$(pg_lsclusters -h | head -1)"
if [ "$status" != online ]; then
    pg_ctlcluster "$version" "$cluster" start
fi

as_postgres() { runuser -u postgres -- psql -p "$port" -v ON_ERROR_STOP=1 -qtA "$@"; }
if [ -z "$(as_postgres -c "SELECT 1 FROM pg_roles WHERE rolname='valrelio'")" ]; then
    as_postgres -c "CREATE ROLE valrelio LOGIN PASSWORD 'valrelio'"
fi
if [ -z "$(as_postgres -c "SELECT 1 FROM pg_database WHERE datname='valrelio'")" ]; then
    as_postgres -c "CREATE DATABASE valrelio OWNER valrelio"
fi
export PGPASSWORD=valrelio
db() { psql -h localhost -p "$port" -U valrelio -d valrelio -v ON_ERROR_STOP=1 -qtA "$@"; }
if [ "$(db -c "SELECT to_regclass('t_dic_dictionary') IS NULL")" = t ]; then
    db -f "$root/src/Schema.sql" >/dev/null
fi

export VALRELIO_DB="Host=localhost;Port=$port;Username=valrelio;Password=valrelio;Database=valrelio"
exec "$@"
