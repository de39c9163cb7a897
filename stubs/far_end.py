#!/usr/bin/env python3
"""Stand-in for the other computer at the far end of the serial line (see README).

Reads each "dd.MM.yyyy HH:mm:ss" line that Synchronizer sends, sets its own clock from it (an
offset kept here: this machine's clock is not touched), prints the time it set and answers with
one line of its own clock in the same format. Stopping it is how the link is lost.
"""
import signal
import sys
from datetime import datetime

FORMAT = "%d.%m.%Y %H:%M:%S"
signal.signal(signal.SIGINT, signal.SIG_DFL)  # Ctrl-C stops it without a traceback

with open(sys.argv[1], "r+b", buffering=0) as line:
    for received in line:
        offset = datetime.strptime(received.decode().strip(), FORMAT) - datetime.now()
        own_clock = (datetime.now() + offset).strftime(FORMAT)
        print("set", own_clock, flush=True)
        line.write(own_clock.encode() + b"\n")
