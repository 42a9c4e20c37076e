#!/usr/bin/python3
"""Stand-in for an M-Bus electricity meter (a device, not rebuilt) on a serial port (a socat pty
here), for the frames that CMeterDataDeal and CMbusConverter send.

    mbus_meter.py DEVICE [ADDRESS]     primary address 1 unless given

At its primary address it answers with E5 a valid SND_UD that sets a register and applies it:
CI 51 with 01 7A (primary address) or 04 79 (meter number, BCD), CI B8..BD (baud rate code),
A6 (parity and stop bit), A7 CT1, A8 CT2, A9 PT1, AA PT2, AD (system type); also the select
frame CI AE. It answers REQ_UD2 with an RSP_UD (C 08, CI 72, the fixed header with its
identification number) holding one data record per register.
"""
import sys

import serial

# register code: (DIF, VIF and VIFE of its record, data bytes)
REGISTERS = {
    0xA6: (0x01, b"\xff\x26", 1),
    0xA7: (0x0A, b"\xff\x27", 2),
    0xA8: (0x01, b"\xff\x28", 1),
    0xA9: (0x0B, b"\xff\x29", 3),
    0xAA: (0x0A, b"\xff\x2a", 2),
    0xAD: (0x01, b"\xff\x2d", 1),
}

address = int(sys.argv[2]) if len(sys.argv) > 2 else 1
ident = bytes([0x78, 0x56, 0x34, 0x12])  # 12345678 in BCD, least significant byte first
baud_code = 0xBB
values = {0xA6: b"\x00", 0xA7: b"\x00\x01", 0xA8: b"\x05", 0xA9: b"\x00\x01\x00", 0xAA: b"\x00\x01",
          0xAD: b"\x01"}
access_no = 0


def long_frame(body):
    return bytes([0x68, len(body), len(body), 0x68]) + body + bytes([sum(body) & 0xFF, 0x16])


def rsp_ud():
    global access_no
    access_no = (access_no + 1) & 0xFF
    body = bytes([0x08, address, 0x72]) + ident + bytes([0x00, 0x00, 0x01, 0x02, access_no, 0x00, 0x00, 0x00])
    body += bytes([0x01, 0x7A, address]) + b"\x0c\x79" + ident + bytes([0x01, 0xFD, 0x1C, baud_code])
    for code, (dif, vif, _) in REGISTERS.items():
        body += bytes([dif]) + vif + values[code]
    return long_frame(body)


def snd_ud(ci, data):
    """Applies a SND_UD; returns True when it is one this meter takes."""
    global address, ident, baud_code
    if ci == 0x51 and data[:2] == b"\x01\x7a" and len(data) == 3:
        address = data[2]
    elif ci == 0x51 and data[:2] == b"\x04\x79" and len(data) == 6:
        ident = data[2:]
    elif 0xB8 <= ci <= 0xBD and not data:
        baud_code = ci
    elif ci in REGISTERS and len(data) == REGISTERS[ci][2]:
        values[ci] = data
    else:
        return ci == 0xAE
    return True


def answer(frame):
    """The reply to one whole frame, or None."""
    if frame[0] == 0x10:
        c, a = frame[1], frame[2]
        if c in (0x5B, 0x7B) and a == address:
            return rsp_ud()
    else:
        c, a, ci, data = frame[4], frame[5], frame[6], frame[7:-2]
        if c in (0x53, 0x73) and a == address and snd_ud(ci, data):
            return b"\xe5"
    return None


def main():
    port = serial.Serial(sys.argv[1], 2400, parity=serial.PARITY_NONE, timeout=0.05)
    buf = b""
    while True:
        buf += port.read(port.in_waiting or 1)
        while buf:
            if buf[0] == 0x10:
                size, body = 5, buf[1:3]
            elif buf[0] == 0x68 and len(buf) >= 4 and buf[1] == buf[2] and buf[3] == 0x68:
                size, body = 6 + buf[1], buf[4:4 + buf[1]]
            elif buf[0] == 0x68 and len(buf) < 4:
                break
            else:
                buf = buf[1:]
                continue
            if len(buf) < size:
                break
            frame, buf = buf[:size], buf[size:]
            if frame[-1] == 0x16 and frame[-2] == sum(body) & 0xFF:
                reply = answer(frame)
                if reply:
                    port.write(reply)
            else:
                buf = frame[1:] + buf


if __name__ == "__main__":
    main()
