#!/usr/bin/env bash
# Runs every test project of Mesa.sln, one test host at a time, under Mono (call it under xvfb-run).
# Mono's test host now and then crashes natively while it shuts down, after its tests have run;
# a project whose run fails is run again, up to three times, so only a failure that repeats counts.
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
status=0
log=$(mktemp)
for project in $(dotnet sln Mesa.sln list | grep -E '^tests/.*\.csproj$'); do
  for try in 1 2 3; do
    if dotnet test "$project" --no-build -nologo | tee -a "$log"; [ "${PIPESTATUS[0]}" = 0 ]; then break; fi
    if [ "$try" = 3 ]; then status=1; else echo "== $project failed; running it again ($try of 3)"; fi
  done
done
# The totals of the last run of each project, as one closing line.
grep -h 'Passed!\|Failed!' "$log" | awk '{ n = split($0, a, " - "); k = a[n]
  match($0, /Failed: *[0-9]+/); f[k] = substr($0, RSTART + 7, RLENGTH - 7) + 0
  match($0, /Passed: *[0-9]+/); p[k] = substr($0, RSTART + 7, RLENGTH - 7) + 0 }
  END { for (k in p) { P += p[k]; F += f[k] } printf "%d passed, %d failed\n", P, F }'
rm -f "$log"
exit $status
