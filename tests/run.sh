#!/usr/bin/env bash
# Runs the test suite against a private PostgreSQL cluster: installs PostgreSQL from Debian's packages
# when it is missing, starts a cluster on a free port under a temp folder, creates the database from
# DAL/Database/schema.sql and data.sql, exports BELTATRO_DB, runs dotnet test on the solution and stops the cluster.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
bin=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1 || true)
if [ -z "$bin" ] || [ ! -x "$bin/initdb" ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql
    bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
fi
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
data=$(mktemp -d /tmp/beltatro-pg.XXXXXX)
[ "$(id -u)" = 0 ] && chown postgres "$data"
as_pg "$bin/initdb" -D "$data/db" -U postgres --auth=trust -E UTF8 >/dev/null
as_pg "$bin/pg_ctl" -D "$data/db" -o "-p $port -k $data -c listen_addresses=127.0.0.1" -l "$data/log" -w start >/dev/null
trap 'as_pg "$bin/pg_ctl" -D "$data/db" -m fast stop >/dev/null; rm -rf "$data"' EXIT
psql -q -h 127.0.0.1 -p "$port" -U postgres -c 'CREATE DATABASE beltatro'
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$port" -U postgres -d beltatro -f "$top/DAL/Database/schema.sql" \
    -f "$top/DAL/Database/data.sql" >/dev/null
export BELTATRO_DB="Host=127.0.0.1;Port=$port;Username=postgres;Database=beltatro"
dotnet test "$top/BELTATRO.slnx" "$@"
