#!/bin/bash
# Installs what is missing, builds, and serves the report on http://localhost:8080/:
# MariaDB (data in .run/db), fastcgi-mono-server4 on 127.0.0.1:9000 and nginx in front of it.
set -e
cd "$(dirname "$0")"
ROOT=$PWD RUN=$PWD/.run
command -v fastcgi-mono-server4 nginx mariadbd >/dev/null || {
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-fastcgi-server4 nginx-light mariadb-server
} >/dev/null
dotnet build src
mkdir -p "$RUN"
# Stops what an earlier run started.
for strName in nginx mono db; do
    if [ -f "$RUN/$strName.pid" ]; then
        iPid=$(cat "$RUN/$strName.pid")
        kill "$iPid" 2>/dev/null || true
        while kill -0 "$iPid" 2>/dev/null; do sleep 0.2; done
        rm -f "$RUN/$strName.pid"
    fi
done
[ -d "$RUN/db/mysql" ] || mariadb-install-db --user=root --datadir="$RUN/db" >/dev/null
mariadbd --user=root --datadir="$RUN/db" --socket="$RUN/db.sock" --pid-file="$RUN/db.pid" --log-error="$RUN/db.log" \
    --bind-address=127.0.0.1 --port=3307 --sql-mode=NO_BACKSLASH_ESCAPES &
until mariadb-admin --socket="$RUN/db.sock" ping >/dev/null 2>&1; do kill -0 $! || exit 1; sleep 0.5; done
mariadb --socket="$RUN/db.sock" <<SQL
CREATE DATABASE IF NOT EXISTS pgwdb;
CREATE USER IF NOT EXISTS 'pgw'@'localhost' IDENTIFIED BY 'pgw';
GRANT ALL ON pgwdb.* TO 'pgw'@'localhost';
SQL
mariadb --socket="$RUN/db.sock" pgwdb < db/schema.sql
fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 >"$RUN/mono.log" 2>&1 &
echo $! > "$RUN/mono.pid"
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$RUN/nginx.conf"
until curl -sf -o /dev/null http://localhost:8080/FundAllocationReport.aspx; do kill -0 "$(cat "$RUN/mono.pid")" || exit 1; sleep 1; done
echo "Started: http://localhost:8080/SignIn.ashx?UserId=..."
