#!/usr/bin/env python3
"""Stands in for the serial valve amplifier that
GalraVia.Hardware SerialCommunicationService talks to (RS-232, 8N1).

It opens a pseudo-terminal in raw mode, prints the path of its device side (and links it to
--link PATH when given) and answers the protocol from its own parameter table, filled from the
device type's entry in devices.json (which mirrors the device catalogue):

  NAME\r\n        -> NAME=value\r\n<        (unknown name: PNA\r\n<)
  NAME=VAL\r\n    -> stored and echoed; a refused value echoes the value kept
  0xF1 (byte)     -> "0xF1=" 0xF1 "\r\n<"   oscilloscope mode on
  0xF2 (byte)     -> 20-byte frames every --frame-ms until 0xF7
  0xF7 (byte)     -> streaming stops, then one 0xF7 byte
  0xF8 (byte)     -> ignored (unit signal)

Named actions of the type (store to EEPROM, factory settings, reset, error acknowledge) act
on the table, the enable register sets the state; the EEPROM is the JSON file --eeprom, so
stored parameters survive a restart of the stand-in, registers do not. Without --type the line stays silent: a port with no
device. Ends on SIGTERM/SIGINT or when its stdin pipe closes.
"""
import argparse
import json
import os
import select
import signal
import stat
import sys
import time
import tty

HERE = os.path.dirname(os.path.abspath(__file__))
REPLY_END = b"\r\n<"


def crc16(data):
    """CRC-16/CCITT-FALSE of the bytes."""
    crc = 0xFFFF
    for byte in data:
        crc ^= byte << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) if crc & 0x8000 else crc << 1
            crc &= 0xFFFF
    return crc


class Device:
    def __init__(self, spec, eeprom_path, fault):
        self.parameters = dict(spec["parameters"])
        self.registers = spec.get("registers", {})
        self.parameters.update(self.registers)
        self.factory = {name: str(p["value"]) for name, p in self.parameters.items()}
        self.values = {name: str(v) for name, v in spec.get("values", {}).items()}
        self.actions = spec.get("actions", {})
        self.status = spec.get("status", {})
        self.checksums = spec.get("checksum", [])
        self.stream = spec.get("stream", {})
        self.eeprom_path = eeprom_path
        self.fault = str(fault)
        self.streaming = False
        self.ram = self.load()

    # EEPROM: the factory table overlaid with what was stored.
    def load(self):
        ram = dict(self.factory)
        if self.eeprom_path and os.path.exists(self.eeprom_path):
            with open(self.eeprom_path) as f:
                ram.update({k: v for k, v in json.load(f).items() if k in ram and k not in self.registers})
        return ram

    def store(self):
        if self.eeprom_path:
            with open(self.eeprom_path, "w") as f:
                json.dump({k: v for k, v in self.ram.items() if k not in self.registers}, f)

    def accepts(self, name, value):
        p = self.parameters[name]
        if "values" in p:
            return value in [str(v) for v in p["values"]]
        if "min" not in p:
            return True
        try:
            number = float(value)
        except ValueError:
            return False
        return p["min"] <= number <= p["max"]

    @property
    def enabled(self):
        return self.ram.get(self.status.get("enable")) != "0"

    def checksum(self):
        text = ";".join(f"{k}={self.ram[k]}" for k in sorted(self.ram) if k not in self.registers)
        return f"{crc16(text.encode()):04X}"

    def read(self, name):
        """Current value of a name, or None when the device does not know it."""
        if name in self.ram:
            return self.ram[name]
        if name == self.status.get("state"):
            return "1" if self.enabled else "0"
        if name == self.status.get("error"):
            return self.fault
        if name in self.checksums:
            return self.checksum()
        return self.values.get(name)

    def act(self, action):
        if action == "store":
            self.store()
        elif action == "factory":
            self.ram.update({k: v for k, v in self.factory.items() if k not in self.registers})
        elif action == "reset":
            self.ram = self.load()
            self.streaming = False
        elif action == "acknowledge":
            self.fault = "0"

    def text(self, line):
        name, sep, value = line.partition("=")
        if name in self.actions:
            self.act(self.actions[name])
            return f"{name}={value}"
        if sep and name in self.ram:
            if self.accepts(name, value):
                self.ram[name] = value
            return f"{name}={self.ram[name]}"
        current = self.read(name)
        return "PNA" if current is None else f"{name}={current}"

    def frame(self):
        """20 bytes as OscilloscopeDataModel reads them: [2] bit 0 enabled, bit 1 fault;
        CMD1, CMD2, MonA, MonB as 16-bit values split in high/low nibbles over 4 bytes each,
        negative ones in two's complement; [19] bit 0 fault."""
        data = bytearray(20)
        data[0] = 0x55
        faulty = self.fault != "0"
        data[2] = (1 if self.enabled else 0) | (2 if faulty else 0)
        for index, field in zip((3, 7, 11, 15), ("CMD1", "CMD2", "MonA", "MonB")):
            try:
                number = int(float(self.read(self.stream.get(field, "")) or 0))
            except ValueError:
                number = 0
            number = max(-32767, min(32767, number))
            number &= 0xFFFF
            high, low = number >> 8, number & 0xFF
            data[index:index + 4] = bytes((high & 0xF0, high & 0x0F, low & 0xF0, low & 0x0F))
        data[19] = 1 if faulty else 0
        return bytes(data)


def main():
    parser = argparse.ArgumentParser(description="Simulated serial valve on a pseudo-terminal")
    parser.add_argument("--type", help="device type code (M), optionally CODE:VERSION; none: silent port")
    parser.add_argument("--config", default=os.path.join(HERE, "devices.json"))
    parser.add_argument("--link", help="create a symlink to the pseudo-terminal at this path")
    parser.add_argument("--eeprom", help="JSON file that keeps the stored parameters")
    parser.add_argument("--fault", default="0", help="error code pending at power-up")
    parser.add_argument("--frame-ms", type=int, default=20, help="oscilloscope frame period")
    args = parser.parse_args()

    device = None
    if args.type:
        with open(args.config) as f:
            types = json.load(f)["types"]
        code, _, version = args.type.partition(":")
        spec = next(t for t in types if t["values"]["M"] == code and (not version or t["values"]["V"] == version))
        device = Device(spec, args.eeprom, args.fault)

    master, slave = os.openpty()
    tty.setraw(slave)
    path = os.ttyname(slave)
    if args.link:
        if os.path.lexists(args.link):
            os.remove(args.link)
        os.symlink(path, args.link)

    def stop(*_):
        if args.link and os.path.islink(args.link):
            os.remove(args.link)
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print(path, flush=True)

    watch = [master]
    if stat.S_ISFIFO(os.fstat(0).st_mode):
        watch.append(0)
    line = bytearray()
    next_frame = 0.0
    while True:
        streaming = device is not None and device.streaming
        timeout = max(0.0, next_frame - time.monotonic()) if streaming else None
        ready, _, _ = select.select(watch, [], [], timeout)
        if 0 in ready and not os.read(0, 1024):
            stop()
        if streaming and time.monotonic() >= next_frame:
            os.write(master, device.frame())
            next_frame = time.monotonic() + args.frame_ms / 1000.0
        if master not in ready:
            continue
        if device is None:
            os.read(master, 4096)
            continue
        for byte in os.read(master, 4096):
            if byte >= 0xF0 and not line:
                if byte == 0xF1:
                    os.write(master, b"0xF1=\xf1" + REPLY_END)
                elif byte == 0xF2:
                    device.streaming = True
                    next_frame = 0.0
                elif byte == 0xF7:
                    device.streaming = False
                    os.write(master, b"\xf7")
                continue
            if byte == 0x0A:
                text = line.decode("utf-8", "replace").rstrip("\r")
                line.clear()
                if text:
                    os.write(master, device.text(text).encode("utf-8") + REPLY_END)
            else:
                line.append(byte)


if __name__ == "__main__":
    main()
