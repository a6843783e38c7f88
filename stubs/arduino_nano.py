#!/usr/bin/env python3
"""STAND-IN: not the Arduino Nano's firmware. No Arduino can be attached here, so this script
opens a pseudo-terminal, links its slave at the path given (default /dev/ttyUSB0, which Mono
lists as a serial port) and answers each command that the PC sends with the lines that the
firmware sends back, each ending in \\r\\n. Each read is taken as one command, since the PC
writes its commands with no line end."""
import os
import pty
import signal
import sys
import tty

REPLIES = {
    "PCReady": "ArduinoReady",
    "RESET": "ArduinoReady",
    "ABORT": "stop",
    "setVerbosity": "verbosityConfirmed",
    "setPrecondition": "preconParamsReceived",
    "runPreconditioning": "preconditioningComplete",
    "checkAtmoCal": "pressuresCalibrated",
    "setElectrodes": "startSending",
    "electrodeSet": "setReceived",
    "electrodePairsComplete": "electrodePairsReceived",
    "runParams": "paramsReceived",
    "runBioimpedance": "bioimpedanceComplete",
    "runReady": "requestBioParams",
}


def readings(pressure_hpa):
    """The pressure readings that the firmware reports once it has set pressure_hpa."""
    lines = ["%s: %d" % (name, pressure_hpa) for name in
             ("propsetpressure", "desiredprobepressure", "desiredproppressure",
              "currentprobepressure", "laterprobepressure")]
    return lines + ["laterproppressure: %.1f" % (pressure_hpa / 10.0)]


def answer(command):
    name, _, args = command.partition("/")
    try:
        if name == "setPropHectoPascals":
            return readings(int(args)) + ["setPropComplete"]
        if name == "muxHoldHectoPascals":
            return readings(int(args.split(",")[1])) + ["muxHoldComplete"]
    except (IndexError, ValueError):
        pass
    else:
        if name in REPLIES:
            return [REPLIES[name]]
    return ["ERROR: unknown command " + command]


def main():
    link = sys.argv[1] if len(sys.argv) > 1 else "/dev/ttyUSB0"
    master, slave = pty.openpty()
    # The slave stays open here too, so the master keeps working while the PC reopens the port.
    tty.setraw(slave)
    if os.path.islink(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        while True:
            command = os.read(master, 1024).decode("ascii", "replace").strip()
            if command:
                reply = "".join(line + "\r\n" for line in answer(command))
                os.write(master, reply.encode("ascii"))
    finally:
        os.remove(link)


if __name__ == "__main__":
    main()
