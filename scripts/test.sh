#!/usr/bin/env bash
# Builds and starts everything on a fresh database, runs the tests against the site, then stops it.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
trap '"$root/scripts/stop.sh"' EXIT
"$root/scripts/start.sh"
dotnet test "$root/tests/GeneralTaskList.Tests/GeneralTaskList.Tests.csproj" -nologo | tee "$root/run/test.log"
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 passed, \1 failed/p' "$root/run/test.log"
