#!/usr/bin/env bash
# Builds and starts everything on a fresh database, runs the tests against the site, then stops it.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
trap '"$root/scripts/stop.sh"' EXIT
"$root/scripts/start.sh"
dotnet test "$root/tests/GeneralTaskList.Tests/GeneralTaskList.Tests.csproj" -nologo
