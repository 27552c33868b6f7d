#!/usr/bin/env python3
"""Stand-in for the SensorPal board (a test double, NOT the board's firmware).

Speaks UARTWrapper's serial framing (DeviceCommunication/UARTWrapper.cs) on one end of a pty pair, so the host
code can be run without the board.  Started and stopped by board.sh next to this file; stdlib only.

Frames: host -> board  7E.. FF 00 00 Esc(LE u32 cmd, LE i32 len, data) Esc(LE u16 crc) 7E
        board -> host  7E Esc(addr 00, control 0000, version 0, LE u32 status, LE u32 N, payload) Esc(LE u16 crc) 7E
Esc() turns 7E/7D into 7D, b & 0xDF; crc = CRC-16/CCITT-FALSE over the escaped bytes before it.

Answers:
  READ_VERSION (0)      OK, payload 00000000 + four ASCII digits 1234
  DEFINE (1)            OK, payload code 0, index 0; the data (the encoded measurement options) is kept and written
                        to --options FILE; its header is LE i32 version, size, technique id
  START (2)             OK, code 0; the measurement runs from point 0
  GET_RESULTS (3)       OK (with --busy: BUSY while points remain after this answer); up to --per-answer points (default 4) not yet sent, each as F float32 LE values; payload =
                        LE u32 word count (2 per float) + 28 zero bytes + floats, so a float is never split
  TERMINATE (4)         OK, code 0; the measurement stops
  GET_STATUS (5)        OK, code 0 + status 1 (running) while points remain unsent, else 0 (complete)
  any other command     UNIMPLEMENTED (1), N = 0;   bad CRC: CRC_FAILED (5), N = 0
  --markers N opens each answer with N markers; --short answers every command with a status-only frame (no N, no data).
Values: float k of point p (p counts from 0 over the measurement, --points points in all, default 10) is
  100 * t + p + k / 10   (t = technique id from the options, 0 if none), rounded to float32.
F = floats per point that the technique's handler reads (unknown technique or no options: 2).
"""
import argparse
import os
import struct
import sys
import termios
import tty

MARKER, ESCAPE = 0x7E, 0x7D
OK, UNIMPLEMENTED, CRC_FAILED, BUSY = 0, 1, 5, 7
# floats per point by technique id; a dict picks the variant by the options' size (MeasureWare / AD5940Basic)
FLOATS = {0: {40: 3, 36: 2}, 1: 3, 3: 6, 4: 6, 5: 6, 6: 6, 7: 2, 8: 5, 9: {40: 2, 64: 5}, 10: {48: 2, 76: 5},
          11: 2, 12: 2, 13: 6}


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) if crc & 0x8000 else (crc << 1)
            crc &= 0xFFFF
    return crc


def escape(data):
    out = bytearray()
    for b in data:
        out += bytes((ESCAPE, b & 0xDF)) if b in (MARKER, ESCAPE) else bytes((b,))
    return bytes(out)


def frame(status, payload=b'', short=False):
    header = struct.pack('<II', 0, status) if short else struct.pack('<III', 0, status, len(payload))
    body = escape(bytes(3) + header + payload)
    return bytes((MARKER,)) + body + escape(struct.pack('<H', crc16(body))) + bytes((MARKER,))


class Board:
    def __init__(self, args):
        self.args = args
        self.options = b''
        self.running = False
        self.sent = 0

    def technique(self):
        return struct.unpack_from('<i', self.options, 8)[0] if len(self.options) >= 12 else None

    def floats_per_point(self):
        f = FLOATS.get(self.technique(), 2)
        return f.get(struct.unpack_from('<i', self.options, 4)[0], 2) if isinstance(f, dict) else f

    def results(self):
        n = min(self.args.per_answer, self.args.points - self.sent) if self.running else 0
        t, f = self.technique() or 0, self.floats_per_point()
        values = [100 * t + p + k / 10 for p in range(self.sent, self.sent + n) for k in range(f)]
        self.sent += n
        return struct.pack('<I', 2 * len(values)) + bytes(28) + struct.pack('<%df' % len(values), *values)

    def answer(self, body):
        tokens, i = [], 0
        while i < len(body):
            n = 2 if body[i] == ESCAPE and i + 1 < len(body) else 1
            tokens.append(body[i:i + n])
            i += n
        if len(tokens) < 2:
            return frame(CRC_FAILED)
        wire = b''.join(tokens[:-2])
        raw = bytes(t[-1] | 0x20 if len(t) == 2 else t[0] for t in tokens)
        if struct.unpack('<H', raw[-2:])[0] != crc16(wire) or len(raw) < 13:
            return frame(CRC_FAILED)
        cmd, length = struct.unpack_from('<Ii', raw, 3)
        if cmd == 0:
            return frame(OK, bytes(4) + b'1234')
        if cmd == 1:
            self.options, self.running, self.sent = raw[11:11 + length], False, 0
            if self.args.options:
                with open(self.args.options + '.tmp', 'wb') as f:
                    f.write(self.options)
                os.replace(self.args.options + '.tmp', self.args.options)
            return frame(OK, bytes(8))
        if cmd == 2:
            self.running, self.sent = True, 0
            return frame(OK, bytes(4))
        if cmd == 3:
            results = self.results()
            return frame(BUSY if self.args.busy and self.sent < self.args.points else OK, results)
        if cmd == 4:
            self.running = False
            return frame(OK, bytes(4))
        if cmd == 5:
            return frame(OK, struct.pack('<II', 0, 1 if self.running and self.sent < self.args.points else 0))
        return frame(UNIMPLEMENTED)

    def serve(self, fd):
        body, inframe = bytearray(), False
        while True:
            data = os.read(fd, 4096)
            if not data:
                return
            for b in data:
                if b == MARKER:
                    if inframe and body:
                        answer = frame(OK, short=True) if self.args.short else self.answer(bytes(body))
                        os.write(fd, bytes((MARKER,)) * (self.args.markers - 1) + answer)
                        body = bytearray()
                    inframe = True
                elif inframe:
                    body.append(b)


def main():
    p = argparse.ArgumentParser(description='Stand-in for the SensorPal board on a pty.')
    p.add_argument('device', help='device end of the pty pair')
    p.add_argument('--points', type=int, default=10, help='points per measurement')
    p.add_argument('--per-answer', type=int, default=4, help='most points in one GET_RESULTS answer')
    p.add_argument('--options', help='file that receives the data of each DEFINE')
    p.add_argument('--busy', action='store_true', help='GET_RESULTS answers BUSY, with the data, while points remain')
    p.add_argument('--markers', type=int, default=1, help='markers that open each answer')
    p.add_argument('--short', action='store_true', help='answer every command with a status-only frame')
    args = p.parse_args()
    fd = os.open(args.device, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd, termios.TCSANOW)  # TCSANOW: TCSAFLUSH would drop a command that has already arrived
    print('ready', flush=True)
    Board(args).serve(fd)


if __name__ == '__main__':
    sys.exit(main())
