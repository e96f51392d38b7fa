#!/usr/bin/env bash
# Builds the tab, makes its SQLite database when it is missing, serves src/ with fastcgi-mono-server4
# behind nginx on 127.0.0.1 and prints the page's address. Ctrl-C stops the two servers it started.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9000}
run="$root/run"
{ command -v fastcgi-mono-server4 && command -v nginx && command -v sqlite3; } >/dev/null || { apt-get update -qq &&
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete sqlite3 mono-fastcgi-server4 nginx-light; }
mkdir -p "$run/tmp" "$root/src/App_Data"
dotnet build "$root/src/UserPanel.csproj" -nologo -v quiet
db="$root/src/App_Data/ixlelin.db"
[ -f "$db" ] || cat "$root/stubs/ixlelin.sql" "$root/src/UID02808C.sql" | sqlite3 "$db"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log $run/access.log;
  client_body_temp_path $run/tmp/body;
  fastcgi_temp_path $run/tmp/fastcgi;
  proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi;
  scgi_temp_path $run/tmp/scgi;
  server {
    listen 127.0.0.1:$port;
    root $root/src;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF
fastcgi-mono-server4 --applications=/:"$root/src" --socket=tcp:127.0.0.1:$fcgi > "$run/fastcgi.log" 2>&1 &
mono_pid=$!
nginx -p "$run" -e "$run/error.log" -c "$run/nginx.conf" &
nginx_pid=$!
trap 'kill $nginx_pid $mono_pid 2>/dev/null' EXIT INT TERM
echo "Open http://127.0.0.1:$port/UID02808C.aspx?ZZLiveBlock=LB-DEMO"
wait
