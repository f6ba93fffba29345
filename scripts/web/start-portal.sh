#!/bin/bash
# Starts the web portal (007 GestionCFE) on http://127.0.0.1:${PORTAL_PORT:-8080}/ :
# lays out the site as ASP.NET expects (bin/ with the dlls, Views/, Content/, Web.config,
# Global.asax), runs it under fastcgi-mono-server4 and puts nginx in front.
# Build first: dotnet build GestionCFE/GestionCFE.csproj. Idempotent; stop with stop-portal.sh.
set -e
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
PORT="${PORTAL_PORT:-8080}"
FCGI_PORT="${PORTAL_FCGI_PORT:-9010}"
RUN="${PORTAL_RUN:-/tmp/ucfe-portal}"
SRC="$ROOT/GestionCFE"
BIN="$(ls -d "$SRC"/bin/${UCFE_SLOT:+$UCFE_SLOT/}Debug/net48 2>/dev/null | head -1)"
[ -f "$BIN/GestionCFE.dll" ] || { echo "GestionCFE.dll not built (dotnet build GestionCFE/GestionCFE.csproj)" >&2; exit 1; }
if curl -sf -o /dev/null "http://127.0.0.1:$PORT/Content/Site.css"; then echo "portal already running on port $PORT"; exit 0; fi
SITE="$RUN/site"
mkdir -p "$SITE/bin" "$SITE/App_Data/logs"
cp -r "$SRC/Views" "$SRC/Content" "$SRC/Web.config" "$SRC/Global.asax" "$SITE/"
cp "$BIN"/*.dll "$SITE/bin/"
cat > "$RUN/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/tmp;
  fastcgi_temp_path $RUN/tmp;
  proxy_temp_path $RUN/tmp;
  uwsgi_temp_path $RUN/tmp;
  scgi_temp_path $RUN/tmp;
  server {
    listen 127.0.0.1:$PORT;
    underscores_in_headers on;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
    root $SITE;
  }
}
CONF
mkdir -p "$RUN/tmp"
nohup fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI_PORT /printlog=true > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 60); do
  curl -sf -o /dev/null "http://127.0.0.1:$PORT/Content/Site.css" && { echo "portal on http://127.0.0.1:$PORT/"; exit 0; }
  sleep 1
done
echo "portal did not answer; see $RUN/fastcgi.log" >&2; exit 1
