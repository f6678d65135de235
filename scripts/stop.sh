#!/usr/bin/env bash
# Stops by process id what scripts/start.sh started, and waits until they have ended.
run=$(cd "$(dirname "$0")/.." && pwd)/run
pids=""
for f in nginx-main mono sqlserver mysql; do
	[ -f "$run/$f.pid" ] && pids="$pids $(cat "$run/$f.pid")"
	rm -f "$run/$f.pid"
done
[ -n "$pids" ] && kill $pids 2>/dev/null
for pid in $pids; do
	for i in $(seq 60); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
done
exit 0
