#!/usr/bin/env bash
# Starts the site: MariaDB (building the database from db/ when it is missing), the SQL Server
# stand-in (stubs/SqlServer), fastcgi-mono-server4 on src/ and nginx, all on 127.0.0.1.
#   ./start.sh               start, print the address, stop everything on Ctrl-C
#   ./start.sh --background  start and return
#   ./start.sh stop          stop what a start started (by process id)
# Settings (environment, with defaults): EDU_WEB_PORT=8080 EDU_FCGI_PORT=9000 EDU_DB_PORT=3307
# EDU_TDS_PORT=1533 (the port named in src/Web.config).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
run=$root/.run
export EDU_WEB_PORT=${EDU_WEB_PORT:-8080} EDU_FCGI_PORT=${EDU_FCGI_PORT:-9000}
export EDU_DB_PORT=${EDU_DB_PORT:-3307} EDU_TDS_PORT=${EDU_TDS_PORT:-1533}
export EDU_DB_SOCKET=$run/mariadb.sock

stop() {
  for name in nginx fastcgi sqlserver mariadb; do
    f=$run/$name.pid
    [ -f "$f" ] || continue
    pid=$(cat "$f"); rm -f "$f"
    kill "$pid" 2>/dev/null || continue
    for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
  done
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi

wait_for() { # command, what
  for _ in $(seq 150); do eval "$1" >/dev/null 2>&1 && return 0; sleep 0.2; done
  echo "start.sh: $2 did not come up (see $run/*.log)" >&2; stop; exit 1
}

mkdir -p "$run/tmp" "$root/src/UpLoad/StuPhoto" "$root/src/UpLoad/Tools/Export"
stop
dotnet build "$root/EduPlate.csproj" -nologo -v q
dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -nologo -v q -o "$run/sqlserver"

fresh=0
if [ ! -d "$run/mariadb" ]; then
  mariadb-install-db --user=root --datadir="$run/mariadb" --auth-root-authentication-method=socket >"$run/mariadb-install.log" 2>&1
  fresh=1
fi
mariadbd --no-defaults --user=root --datadir="$run/mariadb" --socket="$EDU_DB_SOCKET" \
  --port="$EDU_DB_PORT" --bind-address=127.0.0.1 --pid-file="$run/mariadbd.pid" --tmpdir="$run/tmp" \
  --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci >"$run/mariadb.log" 2>&1 &
echo $! >"$run/mariadb.pid"
wait_for "mariadb --socket='$EDU_DB_SOCKET' -uroot -e 'select 1'" MariaDB
if [ "$fresh" = 1 ] || [ "${EDU_FRESH_DB:-0}" = 1 ] || \
   [ -z "$(mariadb --socket="$EDU_DB_SOCKET" -uroot -N -e "show databases like 'eduplate'")" ]; then
  "$root/db/load.sh"
fi

dotnet "$run/sqlserver/SqlServer.dll" >"$run/sqlserver.log" 2>&1 &
echo $! >"$run/sqlserver.pid"
wait_for "bash -c 'echo >/dev/tcp/127.0.0.1/$EDU_TDS_PORT'" "the SQL Server stand-in"

MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$root/src/" \
  /socket=tcp:127.0.0.1:"$EDU_FCGI_PORT" >"$run/fastcgi.log" 2>&1 &
echo $! >"$run/fastcgi.pid"
wait_for "bash -c 'echo >/dev/tcp/127.0.0.1/$EDU_FCGI_PORT'" fastcgi-mono-server4

mkdir -p "$run/nginx"
cat >"$run/nginx.conf" <<CONF
daemon off;
worker_processes 1;
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx/access.log;
  client_body_temp_path $run/nginx/body; fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy; uwsgi_temp_path $run/nginx/uwsgi; scgi_temp_path $run/nginx/scgi;
  client_max_body_size 50m;
  server {
    listen 127.0.0.1:$EDU_WEB_PORT;
    charset utf-8;
    root $root/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$EDU_FCGI_PORT;
    }
  }
}
CONF
nginx -c "$run/nginx.conf" -p "$run/nginx" >"$run/nginx.log" 2>&1 &
echo $! >"$run/nginx.pid"
wait_for "bash -c 'echo >/dev/tcp/127.0.0.1/$EDU_WEB_PORT'" nginx

echo "EduPlate is up: http://127.0.0.1:$EDU_WEB_PORT/Login.aspx"
if [ "${1:-}" != --background ]; then
  trap 'stop; exit 0' INT TERM
  while true; do sleep 1; done
fi
