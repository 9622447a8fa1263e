#!/usr/bin/env bash
# The test command: builds, starts the site on a fresh database, runs the tests, stops the site.
set -uo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
EDU_FRESH_DB=1 "$root/start.sh" --background || { "$root/start.sh" stop; exit 1; }
out=$(mktemp)
dotnet test "$root/tests/EduPlate.Tests/EduPlate.Tests.csproj" -nologo "$@" | tee "$out"
rc=${PIPESTATUS[0]}
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/tests: \2 passed, \1 failed/p' "$out"
rm -f "$out"
"$root/start.sh" stop
exit $rc
