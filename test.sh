#!/usr/bin/env bash
# Builds, starts the applet on 127.0.0.1:${PORT:-8090} with start.sh, runs the tests against it and stops it.
set -e
cd "$(dirname "$0")"
export PORT=${PORT:-8090}
./start.sh --no-serve
dotnet build tests -nologo -v q
setsid ./start.sh > run/start.log 2>&1 &
trap "kill -- -$! 2>/dev/null" EXIT
for i in $(seq 120); do curl -sf -o /dev/null "http://127.0.0.1:$PORT/ManageEntitlementType.aspx" && break; sleep 1; done
dotnet test tests --no-build -nologo
