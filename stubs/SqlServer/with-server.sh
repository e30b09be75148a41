#!/usr/bin/env bash
# Part of the stand-in for Microsoft SQL Server (no real SQL Server can run here): runs COMMAND with the
# stand-in listening on 127.0.0.1:14333, backed by a private PostgreSQL cluster that is removed afterwards.
# Usage (from the repository root): bash stubs/SqlServer/with-server.sh COMMAND...
set -u
export LC_ALL=C
SQL_PORT=14333
WAIT=120
if [ $# -eq 0 ]; then echo "usage: bash stubs/SqlServer/with-server.sh COMMAND..." >&2; exit 2; fi
ROOT=$(pwd)
TMP=$(mktemp -d /tmp/sqlstandin.XXXXXX)
SERVER_PID=""
PG_CTL=""

die() { echo "with-server: $*" >&2; exit 1; }
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

cleanup() {
    if [ -n "$SERVER_PID" ] && kill -0 "$SERVER_PID" 2>/dev/null; then
        kill "$SERVER_PID" 2>/dev/null
        for _ in $(seq 50); do kill -0 "$SERVER_PID" 2>/dev/null || break; sleep 0.1; done
        kill -9 "$SERVER_PID" 2>/dev/null
    fi
    if [ -n "$PG_CTL" ] && [ -f "$TMP/data/postmaster.pid" ]; then
        as_postgres "$PG_CTL" stop -D "$TMP/data" -m fast -w -t 60 >/dev/null 2>&1
    fi
    rm -rf "$TMP"
}
trap cleanup EXIT
trap 'exit 130' INT
trap 'exit 143' TERM

# PostgreSQL server binaries
find_bin() { ls -d /usr/lib/postgresql/*/bin/"$1" 2>/dev/null | sort -V | tail -n 1; }
if [ -z "$(find_bin initdb)" ] || [ -z "$(find_bin pg_ctl)" ]; then
    { apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql; } >"$TMP/apt.log" 2>&1 \
        || { cat "$TMP/apt.log" >&2; die "could not install postgresql"; }
fi
INITDB=$(find_bin initdb); PG_CTL=$(find_bin pg_ctl)
[ -n "$INITDB" ] && [ -n "$PG_CTL" ] || die "initdb/pg_ctl not found under /usr/lib/postgresql/*/bin"
id postgres >/dev/null 2>&1 || die "no 'postgres' user (is the postgresql package installed?)"

# private cluster: trust auth, 127.0.0.1 only, socket in the temp folder
port_in_use() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
PG_PORT=55432
while port_in_use "$PG_PORT"; do PG_PORT=$((PG_PORT + 1)); [ "$PG_PORT" -lt 55532 ] || die "no free port for PostgreSQL"; done
mkdir -p "$TMP/sock"
chown -R postgres "$TMP" 2>/dev/null || [ "$(id -u)" != 0 ] || die "cannot give $TMP to the postgres user"
as_postgres "$INITDB" -D "$TMP/data" -U postgres --auth=trust -E UTF8 --locale=C >"$TMP/initdb.log" 2>&1 \
    || { cat "$TMP/initdb.log" >&2; die "initdb failed"; }
as_postgres "$PG_CTL" start -D "$TMP/data" -l "$TMP/pg.log" -w -t "$WAIT" \
    -o "-c listen_addresses=127.0.0.1 -p $PG_PORT -k $TMP/sock -c fsync=off -c max_connections=200" >/dev/null 2>&1 \
    || { cat "$TMP/pg.log" >&2; die "PostgreSQL did not start"; }

# build and start the stand-in
port_in_use "$SQL_PORT" && die "port $SQL_PORT is already in use"
dotnet build "$ROOT/stubs/SqlServer" -c Release -v q -nologo >"$TMP/build.log" 2>&1 \
    || { grep -E "error|Error" "$TMP/build.log" >&2 || cat "$TMP/build.log" >&2; die "building the stand-in failed"; }
DLL="$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll"
[ -f "$DLL" ] || die "$DLL not found after the build"
SCRIPTS=()
# database/, then the procedures of the accounting stand-in (stubs/Accounting)
for f in "$ROOT"/database/*.sql "$ROOT"/stubs/Accounting/*.sql; do [ -f "$f" ] && SCRIPTS+=("$f"); done
LOAD=()
# the second database, Inventory2, has the same schema: the DAL's InsertToOtherDB copies rows into it
[ ${#SCRIPTS[@]} -gt 0 ] && LOAD=(--load "${SCRIPTS[@]}" --also-into Inventory2)
dotnet "$DLL" --port "$SQL_PORT" --pg "Host=127.0.0.1;Port=$PG_PORT;Username=postgres;Database=postgres" "${LOAD[@]}" \
    >"$TMP/server.out" 2> >(tee "$TMP/server.err" >&2) </dev/null &
SERVER_PID=$!
for _ in $(seq $((WAIT * 10))); do
    grep -qx ready "$TMP/server.out" 2>/dev/null && break
    if ! kill -0 "$SERVER_PID" 2>/dev/null; then
        wait "$SERVER_PID"; rc=$?
        cat "$TMP/server.out" >&2
        die "the stand-in exited with code $rc before it was ready"
    fi
    sleep 0.1
done
grep -qx ready "$TMP/server.out" || { cat "$TMP/server.out" >&2; die "the stand-in was not ready after ${WAIT}s"; }

"$@"
exit $?
