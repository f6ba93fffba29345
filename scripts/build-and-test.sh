#!/usr/bin/env bash
# Builds every project of the solution, starts the local services the tests use, and runs the
# xunit tests under Mono, inside Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build UcfeSuite.sln -m
for s in scripts/services/*.sh; do [ -e "$s" ] && bash "$s"; done
xvfb-run -a dotnet test tests/UcfeSuite.Tests.csproj --no-build
