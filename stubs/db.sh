#!/usr/bin/env bash
# Stand-in for the maker's database server (SQL Server behind its web services): starts
# PostgreSQL on 127.0.0.1:5432 when it isn't running, makes the SQL Server built-ins that the
# screens' SQL uses, and with a table prefix and a year loads schema.sql for them.
# Usage: stubs/db.sh [prefix year]    (prefix is <school>_<user>, as userinfo[1]_userinfo[3])
set -e
cd "$(dirname "$0")/.."
PGDATA=${PGDATA:-/var/tmp/app-pgdata}
export PGOPTIONS="-c client_min_messages=warning"
BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
as_postgres() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/sh -c "$1"; else sh -c "$1"; fi; }
if ! "$BIN/pg_isready" -q -h 127.0.0.1 -p 5432; then
	if [ ! -f "$PGDATA/PG_VERSION" ]; then
		mkdir -p "$PGDATA"
		[ "$(id -u)" = 0 ] && chown postgres "$PGDATA"
		as_postgres "'$BIN/initdb' -D '$PGDATA' -U postgres -A trust -E UTF8 --locale=C.UTF-8 >/dev/null"
	fi
	as_postgres "'$BIN/pg_ctl' -D '$PGDATA' -l '$PGDATA/log' -o '-h 127.0.0.1 -p 5432 -k /tmp' -w start >/dev/null"
fi
psql -q -h 127.0.0.1 -U postgres -v ON_ERROR_STOP=1 <<'SQL'
create or replace function len(text) returns integer as 'select length($1)' language sql immutable;
do $$ begin
	create operator + (leftarg = text, rightarg = text, function = textcat);
exception when duplicate_function then null;
end $$;
SQL
if [ $# -ge 2 ]; then
	psql -q -h 127.0.0.1 -U postgres -v ON_ERROR_STOP=1 -v prefix="$1" -v year="$2" -f schema.sql
fi
