#!/usr/bin/env python3
"""Stand-in for the environmental chamber's controller (a device): a simulator on a pseudo-terminal.

It opens a pty pair and links the port end at /dev/ttyUSB-sim (or --link PATH), so that
SerialPort.GetPortNames lists it and CommForm offers it, and speaks the protocol that
MainForm's code implies for the model given by --model (CommForm's model names):

  XON+CR starts the stream, XOFF+CR stops it. While streaming, once a second, one message per
  parameter of the model in InfoDisp.Get_PrmID's order: ID letter, integer value (hundredths
  for F2 parameters), CR. Setpoints only while running, measured values always. DRC-2000 sends
  its setpoint T while running and one M message with six comma-separated values always.
  R+CR starts a run (answered R+CR), W+CR stops it (answered W+CR), and an ID letter with five
  characters and CR sets that setpoint. PS+CR is answered PS<program>,<segment>+CR (program 1,
  the segment advancing every minute while running) or PS-1+CR when stopped.

The measured values move a step each second toward their setpoints while running and back
toward a resting value when stopped. Each line typed on standard input is sent as one message
with CR (A1 raises alarm 1, C1 clears it, C clears all); several messages on one line, split by
spaces, go in one write, as replies and data can reach the program together. Each command
received is printed.
"""
import argparse
import os
import select
import signal
import sys
import time
import tty

# Parameters of each model, in InfoDisp.Get_PrmID's order.
MODELS = {
    "KCL-2000A/W": "TMOU",
    "FLI-2000A/2010A": "TML",
    "FLI-2000H/2010H": "TMOUL",
    "FLI-2000T/2010T": "TMLI",
    "FLI-2000HT/2010HT": "TMOULI",
    "LST-2000/2010": "TMOULIEFVGH",
    "NCB/NTB/PCC": "TM",
    "DRC-2000": "TM",
}
SV_LETTERS = "TLOEG"
# measured value: (its setpoint, or a fixed target while running; resting value; step a second)
PV_RULES = {"M": ("T", 2000, 50), "U": ("O", 4500, 100), "I": ("L", 0, 500),
            "F": ("E", 0, 10), "H": ("G", 0, 10), "V": (250, 0, 25)}
SV_START = {"T": 2500, "O": 6000, "L": 5000, "E": 1000, "G": 1000}
DRC_SAMPLES = 6


class Controller:
    def __init__(self, model):
        self.model = model
        self.letters = MODELS[model]
        self.streaming = False
        self.running = False
        self.run_secs = 0
        self.sv = dict(SV_START)
        if model in ("FLI-2000A/2010A", "FLI-2000H/2010H"):
            self.sv["L"] = 5          # light stage, not lux
        self.pv = {p: rule[1] for p, rule in PV_RULES.items()}
        self.drc = [2000 + 20 * k for k in range(DRC_SAMPLES)]

    @staticmethod
    def toward(value, target, step):
        return value + max(-step, min(step, target - value))

    def tick(self):
        """One second: move the measured values, then the messages to send if streaming."""
        self.run_secs = self.run_secs + 1 if self.running else 0
        for p, (src, rest, step) in PV_RULES.items():
            target = (self.sv[src] if isinstance(src, str) else src) if self.running else rest
            self.pv[p] = self.toward(self.pv[p], target, step)
        for k in range(DRC_SAMPLES):
            target = self.sv["T"] + 10 * k if self.running else 2000 + 20 * k
            self.drc[k] = self.toward(self.drc[k], target, 30 + 10 * k)
        if not self.streaming:
            return []
        msgs = []
        if self.model == "DRC-2000":
            if self.running:
                msgs.append("T%d" % self.sv["T"])
            msgs.append("M" + ",".join(str(v) for v in self.drc))
            return msgs
        for c in self.letters:
            if c in SV_LETTERS:
                if self.running:
                    msgs.append("%s%d" % (c, self.sv[c]))
            else:
                msgs.append("%s%d" % (c, self.pv[c]))
        return msgs

    def command(self, cmd):
        """Handles one received command (without its CR); returns the reply or None."""
        if cmd == "\x11":
            self.streaming = True
        elif cmd == "\x13":
            self.streaming = False
        elif cmd == "R":
            self.running = True
            return "R"
        elif cmd == "W":
            self.running = False
            return "W"
        elif cmd == "PS":
            if not self.running:
                return "PS-1"
            return "PS1,%d" % (1 + self.run_secs // 60)
        elif len(cmd) == 6 and cmd[0] in SV_LETTERS:
            try:
                self.sv[cmd[0]] = int(cmd[1:])
            except ValueError:
                pass
        return None


def main():
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--model", default="KCL-2000A/W", choices=sorted(MODELS))
    ap.add_argument("--link", default="/dev/ttyUSB-sim")
    args = ap.parse_args()

    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)
    ctl = Controller(args.model)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print("controller %s on %s (%s)" % (args.model, args.link, os.ttyname(slave)), flush=True)

    os.set_blocking(master, False)

    def send(msg):
        try:
            os.write(master, (msg + "\r").encode("ascii"))
        except BlockingIOError:
            pass                    # nobody reads the port: the message is lost, as on a line

    buf = b""
    inputs = [master, sys.stdin]
    next_tick = time.monotonic() + 1.0
    try:
        while True:
            ready, _, _ = select.select(inputs, [], [], max(0.0, next_tick - time.monotonic()))
            if master in ready:
                buf += os.read(master, 1024)
                while b"\r" in buf:
                    raw, buf = buf.split(b"\r", 1)
                    cmd = raw.decode("ascii", "replace")
                    print("<- " + {"\x11": "XON", "\x13": "XOFF"}.get(cmd, cmd), flush=True)
                    reply = ctl.command(cmd)
                    if reply is not None:
                        send(reply)
            if sys.stdin in ready:
                line = sys.stdin.readline()
                if not line:
                    inputs.remove(sys.stdin)
                elif line.strip():
                    send("\r".join(line.split()))
            if time.monotonic() >= next_tick:
                next_tick += 1.0
                for msg in ctl.tick():
                    send(msg)
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(args.link):
            os.remove(args.link)


if __name__ == "__main__":
    main()
