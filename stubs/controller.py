#!/usr/bin/env python3
"""Stand-in for the modulator's controller, a device that is not rebuilt here.

Usage: controller.py FOLDER [PORT]
Opens a pseudo-terminal in raw mode, links it as FOLDER/COM<PORT> (COM1 by default), prints each
command that it receives, keeps the harmonic from 1F and 2F, and answers F? with the nominal
frequency times the harmonic, then CR."""
import os, pty, sys, tty

NOMINAL_HZ = 50000
folder = sys.argv[1]
link = os.path.join(folder, "COM" + (sys.argv[2] if len(sys.argv) > 2 else "1"))
master, slave = pty.openpty()  # the slave stays open here, so the master never reads EOF between commands
tty.setraw(slave)  # no CR/LF translation and no echo
os.makedirs(folder, exist_ok=True)
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)
print("listening on", link, flush=True)
harmonic = 1
pending = b""
while True:
    pending += os.read(master, 256)
    while b"\r" in pending:
        command, pending = pending.split(b"\r", 1)
        text = command.decode("latin-1")
        print(text, flush=True)
        if text in ("1F", "2F"):
            harmonic = int(text[0])
        elif text == "F?":
            os.write(master, b"%d\r" % (NOMINAL_HZ * harmonic))
