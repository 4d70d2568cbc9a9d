#!/usr/bin/env python3
"""Stand-in for the CA-DP40 itself (a device; none is connected here).

It opens a pseudo-terminal in raw mode and registers it as a Win32_SerialPort instance in the WMI
stand-in's folder ($WMI_REPOSITORY, default: the temp folder's wmi/), answers the commands the
updater sends, and prints a line for each. After `upd` and `rbt` it restarts on a new port, as the
instrument does on USB. Its instance is removed when it ends (Ctrl+C or SIGTERM)."""
import argparse
import os
import signal
import sys
import tempfile
import time
import tty


class Dp40:
    def __init__(self, args):
        self.args = args
        self.boot = args.boot
        self.restart_to = None
        self.reset()

    def reset(self):
        self.remote = self.jig = False
        self.image = self.expected = None

    def answer(self, line):
        command, *params = line.split(",")
        if command == "COM" and params in (["0"], ["1"]) and not (self.boot and params == ["1"]):
            self.remote = params == ["1"]
            return "OK00"
        if command == "opm":
            return "OK00," + ("BOOT" if self.boot else "NORMAL")
        if command == "IDO" and not self.boot:
            return f"OK00,CA-DP40,{self.args.variation},0,{self.args.version},{self.args.serial}"
        if command == "BSR":
            return "OK00," + ("1" if self.args.battery else "4")
        if command == "pwd" and params == ["85"] and self.remote:
            self.jig = True
            return "OK00"
        if command == "upd" and self.jig:
            self.restart_to = True
            return "OK00"
        if command == "pst" and self.boot:
            self.image = bytearray()
            return "OK00"
        if command == "pui" and self.image is not None and len(params) == 2:
            self.expected = (int(params[0], 16), int(params[1], 16))
            return "OK00"
        if command == "put" and self.expected and len(params) == 3 and params[0] in ("CNT", "END"):
            data = bytes.fromhex(params[2])
            if len(data) != int(params[1], 16):
                return "ER00"
            self.image += data
            if params[0] == "CNT":
                return "OK00"
            size, checksum = len(self.image), (sum(self.image) + self.expected[1]) & 0xFFFF
            print(f"image received: {size} bytes (pui: {self.expected[0]}), checksum {'matches' if checksum == 0 else 'does not match'}", flush=True)
            ok = size == self.expected[0] and checksum == 0
            self.image = self.expected = None
            return "OK00" if ok else "ER00"
        if command == "rbt":
            self.restart_to = False
            return "OK00"
        return "ER00"


def serve(dp40, folder):
    """Runs one port of the instrument until it restarts."""
    master, slave = os.openpty()
    tty.setraw(slave)
    port = os.ttyname(slave)
    instance = os.path.join(folder, "Win32_SerialPort", f"dp40_{os.getpid()}")
    with open(os.path.join(folder, f".dp40_{os.getpid()}"), "w") as file:
        file.write(f"DeviceID={port}\nPnPDeviceID=USB\\VID_132B&PID_210D\\{dp40.args.serial}\n")
    os.replace(file.name, instance)
    print(f"port {port} ({'boot loader' if dp40.boot else 'normal mode'})", flush=True)
    try:
        received = b""
        while dp40.restart_to is None:
            received += os.read(master, 8192)
            while b"\r" in received and dp40.restart_to is None:
                line, received = received.split(b"\r", 1)
                line = line.decode("ascii", "replace")
                try:
                    answer = dp40.answer(line)
                except ValueError:
                    answer = "ER00"
                os.write(master, answer.encode("ascii") + b"\r")
                shown = line if len(line) < 40 else f"{line[:13]}<{len(line) - 13 >> 1} bytes>"
                print(f"{shown} -> {answer}", flush=True)
        time.sleep(0.5)
    finally:
        os.remove(instance)
        os.close(master)
        os.close(slave)


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--version", default="Ver.1.01.0000", help="firmware version (IDO)")
    parser.add_argument("--variation", default="00100", help="variation (IDO); 00100 is a CA-DP40")
    parser.add_argument("--serial", default="10000001", help="serial number (IDO)")
    parser.add_argument("--battery", action="store_true", help="runs on battery (BSR)")
    parser.add_argument("--boot", action="store_true", help="starts in the boot loader")
    dp40 = Dp40(parser.parse_args())
    folder = os.environ.get("WMI_REPOSITORY") or os.path.join(tempfile.gettempdir(), "wmi")
    os.makedirs(os.path.join(folder, "Win32_SerialPort"), exist_ok=True)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        while True:
            serve(dp40, folder)
            print("restarting", flush=True)
            time.sleep(1)
            dp40.boot, dp40.restart_to = dp40.restart_to, None
            dp40.reset()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
