#!/bin/bash
# Stops the portal started by start-portal.sh (its nginx and its fastcgi-mono-server4, by their pid files).
RUN="${PORTAL_RUN:-/tmp/ucfe-portal}"
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null
[ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
