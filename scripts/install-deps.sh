#!/usr/bin/env bash
# Installs from Debian what the build, the tests and the programs need; skips what is there.
set -euo pipefail
need=()
for p in mono-complete xvfb xauth mariadb-server nginx mono-fastcgi-server4; do
  dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
