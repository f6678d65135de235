#!/usr/bin/env bash
# Builds the site and starts it on a fresh database: MariaDB, the SQL Server stand-in
# (stubs/sqlserver), fastcgi-mono-server4 and nginx, all on 127.0.0.1. Installs what is missing.
# Leaves them running on http://127.0.0.1:8080/login.aspx; scripts/stop.sh stops them.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
run=$root/run
"$root/scripts/stop.sh"

if ! command -v mcs >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null \
	|| ! command -v mariadbd >/dev/null || ! /usr/bin/python3 -c 'import pymysql' 2>/dev/null; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel mono-fastcgi-server4 nginx-light mariadb-server python3-pymysql
fi

dotnet build "$root/src/GeneralTaskList.csproj" -nologo -v quiet

rm -rf "$run" && mkdir -p "$run"
mariadb-install-db --no-defaults --user=root --datadir="$run/mysql" --auth-root-authentication-method=normal >"$run/mysql-install.log" 2>&1
mariadbd --no-defaults --user=root --datadir="$run/mysql" --socket="$run/mysql.sock" --skip-networking \
	--max-connections=5000 --log-error="$run/mysql.log" >/dev/null 2>&1 </dev/null &
echo $! >"$run/mysql.pid"
for i in $(seq 60); do [ -S "$run/mysql.sock" ] && break; sleep 0.5; done
mariadb --no-defaults -S "$run/mysql.sock" -u root -e 'CREATE DATABASE tasklist CHARACTER SET utf8mb4'
mariadb --no-defaults -S "$run/mysql.sock" -u root tasklist <"$root/db/tasklist.sql"

/usr/bin/python3 "$root/stubs/sqlserver/tds_server.py" --port 14330 --database tasklist --mysql-socket "$run/mysql.sock" \
	>"$run/sqlserver.log" 2>&1 </dev/null &
echo $! >"$run/sqlserver.pid"

fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:9000 >"$run/mono.log" 2>&1 </dev/null &
echo $! >"$run/mono.pid"

sed "s|SRC|$root/src|; s|RUN|$run|g" "$root/conf/nginx.conf" >"$run/nginx.conf"
nginx -p "$run" -c "$run/nginx.conf" >"$run/nginx.log" 2>&1 </dev/null &
echo $! >"$run/nginx-main.pid"

for i in $(seq 120); do
	curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/login.aspx 2>/dev/null | grep -q 200 && { echo "Site: http://127.0.0.1:8080/login.aspx"; exit 0; }
	sleep 1
done
echo "The site did not answer; see $run/*.log" >&2
exit 1
