#!/usr/bin/env bash
# Starts/stops the stand-in for the SensorPal board (board.py, a test double, not the firmware) on a socat pty pair.
#
#   board.sh start PORT [--no-board | board.py options]   e.g. board.sh start /dev/ttyS90 --points 6 --options /tmp/o.bin
#   board.sh stop PORT
#   board.sh build                                         builds ptyioctl.so (also done by start)
#
# PORT: the host end, a symlink to the pty, named /dev/ttyS<n> (or /dev/ttyUSB<n>) so Mono's SerialPort.GetPortNames()
#   lists it; use a different PORT per test project (they run in parallel). Needs root for /dev.
# board.py options: --points N (points per measurement, default 10), --per-answer M (points per GET_RESULTS answer,
#   default 4), --options FILE (each DEFINE's data, i.e. the encoded measurement options, is written there),
#   --busy, --markers N, --short (answers framed as the board may also send them; see board.py).
# --no-board: only the pty pair, nobody answers on the device end.
# The host process must run with LD_PRELOAD=<this folder>/ptyioctl.so, or Mono's SerialPort.Open fails on the pty
#   (ENOTTY on the modem-line ioctls). board.targets does that for a test project.
# start returns once the stand-in listens; its log is in the state folder (board.log, socat.log).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
cmd="${1:-}"; port="${2:-}"

build() {
    [ -f "$here/ptyioctl.so" ] || gcc -shared -fPIC -o "$here/ptyioctl.so" "$here/ptyioctl.c" -ldl
}

stop() {
    local pid
    for f in board socat; do
        if [ -f "$state/$f.pid" ]; then
            pid="$(cat "$state/$f.pid")"
            kill "$pid" 2>/dev/null || true
            for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
        fi
    done
    [ -L "$port" ] && rm -f "$port"
    rm -rf "$state"
}

wait_for() {  # condition, what
    for _ in $(seq 100); do eval "$1" && return 0; sleep 0.05; done
    echo "board.sh: $2 did not come up; see $state" >&2
    exit 1
}

case "$cmd" in
build) build; exit 0 ;;
start|stop) [ -n "$port" ] || { echo "usage: $0 start|stop PORT" >&2; exit 2; } ;;
*) echo "usage: $0 start PORT [--no-board | board.py options] | stop PORT | build" >&2; exit 2 ;;
esac
state="/tmp/sensorpal-board${port//\//-}"
stop
[ "$cmd" = stop ] && exit 0

build
shift 2
mkdir -p "$state"
setsid socat -d -d "pty,raw,echo=0,link=$port" "pty,raw,echo=0,link=$state/device" \
    </dev/null >"$state/socat.log" 2>&1 &
echo $! >"$state/socat.pid"
wait_for '[ -e "$port" ] && [ -e "$state/device" ]' "socat pty pair"
if [ "${1:-}" != --no-board ]; then
    setsid python3 "$here/board.py" "$state/device" "$@" </dev/null >"$state/board.log" 2>&1 &
    echo $! >"$state/board.pid"
    wait_for 'grep -q ready "$state/board.log"' "board.py"
fi
echo "$port"
