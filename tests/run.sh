#!/usr/bin/env bash
# The test command: builds, starts the site on a fresh database, runs the tests, stops the site.
set -uo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
EDU_FRESH_DB=1 "$root/start.sh" --background || { "$root/start.sh" stop; exit 1; }
dotnet test "$root/tests/EduPlate.Tests/EduPlate.Tests.csproj" -nologo "$@"
rc=$?
"$root/start.sh" stop
exit $rc
