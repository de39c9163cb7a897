#!/bin/bash
# Stand-in for the serial line and the other computer (see README): a null-modem pair of ptys from
# socat, the program's end at $1 (/dev/ttyS9, so that the port list shows it) and the far end at
# $2, where far_end.py answers. Ctrl-C stops the far end, which is how the link is lost; the line
# stays, and running this again starts the far end anew.
port=${1:-/dev/ttyS9}
far=${2:-/tmp/synchronizer-far-end}
[ -e "$far" ] || setsid socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$far" &
while [ ! -e "$far" ]; do sleep 0.1; done
exec python3 "$(dirname "$0")/far_end.py" "$far"
