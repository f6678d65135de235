#!/usr/bin/env bash
# Stops by process id what scripts/start.sh started.
run=$(cd "$(dirname "$0")/.." && pwd)/run
for f in nginx-main mono sqlserver mysql; do
	[ -f "$run/$f.pid" ] && kill "$(cat "$run/$f.pid")" 2>/dev/null
	rm -f "$run/$f.pid"
done
sleep 1
exit 0
