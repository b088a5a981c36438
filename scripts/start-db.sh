#!/usr/bin/env bash
# Installs Debian's PostgreSQL when it is missing, starts its cluster on 127.0.0.1:5432 and creates
# the role and the database gmlparser (password gmlparser) with src/GMLParser/schema.sql loaded.
# The example and the tests connect through GMLPARSER_DB, whose default points here.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi

version=$(ls /usr/lib/postgresql | sort -V | tail -n 1)
if [ ! -d "/etc/postgresql/$version/main" ]; then
    pg_createcluster "$version" main
fi
pg_ctlcluster "$version" main status >/dev/null 2>&1 ||
    pg_ctlcluster "$version" main start -- -o "-c listen_addresses=127.0.0.1 -c port=5432"
until pg_isready -q -h 127.0.0.1 -p 5432; do sleep 1; done

as_postgres() { (cd /tmp && runuser -u postgres -- psql -p 5432 -v ON_ERROR_STOP=1 -qtA "$@"); }
[ -n "$(as_postgres -c "SELECT 1 FROM pg_roles WHERE rolname = 'gmlparser'")" ] ||
    as_postgres -c "CREATE ROLE gmlparser LOGIN PASSWORD 'gmlparser'"
[ -n "$(as_postgres -c "SELECT 1 FROM pg_database WHERE datname = 'gmlparser'")" ] ||
    as_postgres -c "CREATE DATABASE gmlparser OWNER gmlparser"
PGPASSWORD=gmlparser PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -p 5432 -U gmlparser -d gmlparser -v ON_ERROR_STOP=1 -q \
    -f src/GMLParser/schema.sql
