#!/bin/bash
# Stops the portal started by start-portal.sh (its nginx and its fastcgi-mono-server4, by their pid files)
# and waits until both have exited, so that a start right after it does not find the old one answering.
RUN="${PORTAL_RUN:-/tmp/ucfe-portal}"
for f in "$RUN/nginx.pid" "$RUN/fastcgi.pid"; do
    [ -f "$f" ] || continue
    pid="$(cat "$f")"
    kill "$pid" 2>/dev/null
    for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
done
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
