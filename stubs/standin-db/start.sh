#!/usr/bin/env bash
# STAND-IN: starts the PostgreSQL stand-in of the voice-mail server's directory database.
# Listens on the loopback addresses only, on port UCDB_PORT (default 9088), with password logins.
# Login: uclogin / ucpassword. Databases: UnityDirDb (schema.sql), UnityDynDb, UnityMbxDb1.
# "start.sh --reset" reloads schema.sql (fresh sample rows) into a running stand-in.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${UCDB_PORT:-9088}
data=${UCDB_DATA:-/tmp/ucdb-standin}
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
run() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
load() { run "$bin/psql" -q -v ON_ERROR_STOP=1 -h "$data" -p "$port" -U uclogin -d unitydirdb -f - < "$here/schema.sql" >/dev/null; }

if run "$bin/pg_isready" -q -h "$data" -p "$port"; then
  [ "${1:-}" = "--reset" ] && load
  echo "stand-in database running on port $port"
  exit 0
fi

rm -rf "$data" && mkdir -p "$data"
[ "$(id -u)" = 0 ] && chown postgres "$data"
run "$bin/initdb" -D "$data/pg" -U postgres --auth-local=trust --auth-host=scram-sha-256 >/dev/null
run "$bin/pg_ctl" -s -w -D "$data/pg" -l "$data/log" \
  -o "-c listen_addresses='127.0.0.1,::1' -p $port -k $data -c password_encryption=scram-sha-256" start
run "$bin/psql" -q -h "$data" -p "$port" -U postgres -d postgres >/dev/null <<SQL
CREATE ROLE uclogin LOGIN PASSWORD 'ucpassword';
CREATE DATABASE unitydirdb OWNER uclogin;
CREATE DATABASE unitydyndb OWNER uclogin;
CREATE DATABASE unitymbxdb1 OWNER uclogin;
SQL
load
echo "stand-in database started on port $port"
