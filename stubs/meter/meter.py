#!/usr/bin/env python3
"""Meter stand-in: plays the meters on one M-Bus line for the host and the plug-ins (no real meter here).

It opens a pseudo-terminal pair, links COM<n> in the working folder (--dir) to its slave side, and
answers the frames the master sends there as the meters of one bus do, from a plain data file
(default: meters.json beside this file; the file itself is never written). Standard Python 3 only.

    python3 stubs/meter/meter.py [--port COM1] [--dir .] [--data meters.json] [--only ID,ID]

Mono's SerialPort needs the preload library to open the pseudo-terminal:
    make -C stubs/meter            (builds stubs/meter/libptyfix.so)
    LD_PRELOAD=$PWD/stubs/meter/libptyfix.so mono bin/AMBUSWinII.exe

What the core does (M-Bus, EN 13757-2/3; 8E1 on a real line; frames with checksums):
  * SND_NKE (10 40 A CS 16) -> E5; resets the frame count bit; at 253 it ends the selection.
  * SND_UD  (68 L L 68 53/73 A CI data CS 16) -> E5 (or what a family returns), and changes state:
      CI 51 records: 01 7A aa (primary address), 0C 79 BCD8 (secondary address), 07 79 ID+FFFFFF+medium,
      04 6D type F (date and time), 42 6C / 42 EC 7E / 82 01 6C / 82 01 EC 7E type G (billing date 1/2),
      any other record with the DIF/VIF of a stored record overwrites its value; CI 51 may start with
      the meter's own ID + 8 or 4 wildcard bytes (the "addressed" forms the plug-ins send);
      CI 50 [code] application reset; CI B8..BF baud rate (E5 at the old rate, then the new one);
      CI 52 ID MAN VER MED: secondary selection, 'F' nibbles / FF bytes are wildcards; a meter that
      does not match is deselected.
  * REQ_UD2 (10 5B/7B A CS 16) -> RSP_UD 68 L L 68 08 A 72 ID MAN VER MED ACC STATUS SIG records CS 16,
    built from the meter's state (primary address, ID, maker, version, medium, records, own clock).
  * Address A: 0..250 primary, 253 the selected meter(s), 254 every meter (point to point), 255
    broadcast (all take it, nobody answers). A meter only hears the line at its own baud rate.
  * Several meters answering at once collide: their bytes are ANDed (a 0 bit wins on the bus),
    identical answers (E5 E5) read as one.
  * After each change the whole state goes to <dir>/COM<n>.state.json (and a line to stderr).

How another meter family plugs in:
  1. Write stubs/meter/<family>.py. `import meter` there gives this module. Subclass meter.Meter and
     name the class `Meter`:
         import meter
         class Meter(meter.Meter):
             def snd_ud(self, ci, data):          # data: bytes after CI (the meter's own ID header,
                 if ci == 0x51 and data[:1] == b'\\x0f':    # if any, already removed)
                     ...change self.entry / self.state..., then return meter.E5
                     # or return a whole answer frame: self.rsp_ud(self.records_bytes(), ci=0x72)
                 return super().snd_ud(ci, data)  # standard handling
             def user_data(self):                 # the records part of the RSP_UD (bytes)
                 return super().user_data() + bytes.fromhex('0F...')
     Other hooks: req_ud2() (whole answer frame), snd_nke(), control(ci) (control frame).
     self.entry is the meter's dict from the data file (kept up to date and saved in the state
     file); put family fields there. Helpers: meter.bcd(), meter.type_f(), meter.type_g(),
     meter.manufacturer_code(), self.long_frame(c, ci, payload), self.changed(text).
  2. Add the meters to the data file with "family": "<family>" (default "standard" = this class).
  3. A line that does not speak M-Bus (e.g. ASCII): give the data file a top level
     "protocol": "<module>" whose module has `class Bus:` with `__init__(self, data, port)` and
     `feed(self, data: bytes, baud: int) -> bytes` (answer bytes, b'' for none; called with b''
     every 50 ms when nothing came, so a meter can stream); start a second
     stand-in on its own port with that data file (--port COM2 --data <file>).

Data file: {"meters": [{"family", "primary", "secondary" (8 digits), "manufacturer" (3 letters),
"version" (2 hex digits), "medium" (2 hex digits), "baud", "status", "records": [{"dif": "0C",
"vif": "13", "value": 12345}, ...]}]} with "dif"/"vif" as hex (DIFE/VIFE appended, e.g. "8201");
value: a number (scaled by nothing: the raw number the record carries), "now" for the clock (vif
6D), "YYYY-MM-DD" for dates (vif 6C), "YYYY-MM-DD HH:MM" for type F, a string for DIF 0D text.
"""
import argparse
import copy
import datetime
import importlib
import json
import os
import select
import signal
import struct
import sys
import termios
import time
import tty

sys.modules.setdefault('meter', sys.modules[__name__])   # families `import meter` get this module
HERE = os.path.dirname(os.path.abspath(__file__))
if HERE not in sys.path:
    sys.path.insert(0, HERE)

E5 = b'\xe5'
BAUDS = {300: termios.B300, 600: termios.B600, 1200: termios.B1200, 2400: termios.B2400,
         4800: termios.B4800, 9600: termios.B9600, 19200: termios.B19200, 38400: termios.B38400}
CI_BAUD = {0xB8: 300, 0xB9: 600, 0xBA: 1200, 0xBB: 2400, 0xBC: 4800, 0xBD: 9600, 0xBE: 19200, 0xBF: 38400}
DATA_LEN = {0: 0, 1: 1, 2: 2, 3: 3, 4: 4, 5: 4, 6: 6, 7: 8, 8: 0, 9: 1, 0xA: 2, 0xB: 3, 0xC: 4, 0xE: 6}


def log(text):
    sys.stderr.write(time.strftime('%H:%M:%S ') + text + '\n')
    sys.stderr.flush()


# ---------------------------------------------------------------- codings
def bcd(value, nbytes):
    """Number -> BCD, low byte first."""
    s = ('%0' + str(nbytes * 2) + 'd') % int(value)
    return bytes(int(s[i:i + 2], 16) for i in range(len(s) - 2, -1, -2))


def from_bcd(data):
    return int(''.join('%02X' % b for b in reversed(data)))


def manufacturer_code(text):
    text = text.upper()
    return ((ord(text[0]) - 64) << 10) | ((ord(text[1]) - 64) << 5) | (ord(text[2]) - 64)


def type_g(d):
    y = d.year % 100
    v = (d.day & 0x1F) | ((y & 0x07) << 5) | ((d.month & 0x0F) << 8) | ((y & 0x78) << 9)
    return struct.pack('<H', v)


def from_type_g(b):
    v = b[0] | b[1] << 8
    return datetime.date(2000 + (((v >> 5) & 7) | ((v >> 9) & 0x78)), (v >> 8) & 0x0F, v & 0x1F)


def type_f(t):
    return bytes([t.minute & 0x3F, t.hour & 0x1F]) + type_g(t)


def from_type_f(b):
    d = from_type_g(b[2:4])
    return datetime.datetime(d.year, d.month, d.day, b[1] & 0x1F, b[0] & 0x3F)


def split_dif_vif(data, p):
    """Reads DIF(+DIFE) and VIF(+VIFE) at p: returns (dif bytes, vif bytes, data length or None, p)."""
    start = p
    while data[p] & 0x80:
        p += 1
    p += 1
    dif = data[start:p]
    start = p
    if data[p] & 0x7F == 0x7C:   # plain text VIF
        p += 2 + data[p + 1]
    else:
        while data[p] & 0x80:
            p += 1
        p += 1
    vif = data[start:p]
    n = DATA_LEN.get(dif[0] & 0x0F)
    return dif, vif, n, p


def storage_of(dif):
    s = (dif[0] >> 6) & 1
    shift = 1
    for b in dif[1:]:
        s |= (b & 0x0F) << shift
        shift += 4
    return s


# ---------------------------------------------------------------- the standard meter
class Meter:
    """One meter on the bus: state in self.entry (the data file's dict), standard M-Bus answers."""

    def __init__(self, entry, bus):
        self.entry = entry
        self.bus = bus
        self.selected = False
        entry.setdefault('access', 0)
        entry.setdefault('status', 0)
        entry.setdefault('baud', 2400)
        entry.setdefault('clock_offset', 0)
        entry.setdefault('resets', 0)
        entry.setdefault('records', [])

    # -- identity
    @property
    def primary(self):
        return int(self.entry['primary'])

    def id_bytes(self):
        return bcd(int(self.entry['secondary']), 4)

    def header_bytes(self):
        e = self.entry
        return (self.id_bytes() + struct.pack('<H', manufacturer_code(e['manufacturer'])) +
                bytes([int(str(e['version']), 16), int(str(e['medium']), 16)]))

    def clock(self):
        return datetime.datetime.now() + datetime.timedelta(seconds=self.entry['clock_offset'])

    def changed(self, text):
        log('meter %s: %s' % (self.entry['secondary'], text))
        self.bus.save()

    def matches(self, pattern):
        """Secondary selection: 8 bytes ID MAN VER MED, 'F' nibbles and FF bytes are wildcards."""
        own = self.header_bytes()
        if len(pattern) < 8:
            return False
        for i in range(4):   # ID: nibble wildcards
            for shift in (0, 4):
                n = (pattern[i] >> shift) & 0x0F
                if n != 0x0F and n != (own[i] >> shift) & 0x0F:
                    return False
        if pattern[4:6] != b'\xff\xff' and pattern[4:6] != own[4:6]:
            return False
        for i in (6, 7):
            if pattern[i] != 0xFF and pattern[i] != own[i]:
                return False
        return True

    # -- frames
    def long_frame(self, c, ci, payload):
        body = bytes([c, self.primary & 0xFF, ci]) + payload
        return bytes([0x68, len(body), len(body), 0x68]) + body + bytes([sum(body) & 0xFF, 0x16])

    def rsp_ud(self, user_data, ci=0x72):
        e = self.entry
        e['access'] = (e['access'] + 1) & 0xFF
        head = self.header_bytes() + bytes([e['access'], e['status'] & 0xFF, 0, 0])
        return self.long_frame(0x08, ci, head + user_data)

    def encode_record(self, r):
        dif = bytes.fromhex(r['dif'])
        vif = bytes.fromhex(r['vif'])
        value = r.get('value', 0)
        code = dif[0] & 0x0F
        base = vif[0] & 0x7F
        if base == 0x6D and code == 4:
            t = self.clock() if value == 'now' else datetime.datetime.strptime(value, '%Y-%m-%d %H:%M')
            data = type_f(t)
        elif base == 0x6C and code == 2:
            data = type_g(datetime.datetime.strptime(value, '%Y-%m-%d').date())
        elif code == 0x0D:
            text = str(value).encode('latin-1')[::-1]
            data = bytes([len(text)]) + text
        elif code == 5:
            data = struct.pack('<f', float(value))
        elif code >= 9:
            data = bcd(int(value), DATA_LEN[code])
        else:
            n = DATA_LEN[code]
            data = (int(value) & ((1 << (8 * n)) - 1)).to_bytes(n, 'little') if n else b''
        return dif + vif + data

    def user_data(self):
        return b''.join(self.encode_record(r) for r in self.entry['records'])

    # -- what the meter does with a frame (None: no answer)
    def snd_nke(self):
        return E5

    def req_ud2(self):
        return self.rsp_ud(self.user_data())

    def control(self, ci):
        """Control frame (long frame with CI only, e.g. CI 50 reset or B8..BF baud rate)."""
        return self.snd_ud(ci, b'')

    def snd_ud(self, ci, data):
        e = self.entry
        if ci == 0x50:
            e['resets'] += 1
            e['last_reset'] = data.hex().upper()
            self.changed('application reset %s (%d resets)' % (data.hex(), e['resets']))
            return E5
        if ci in CI_BAUD:
            self.bus.after_answer(lambda: self.set_baud(CI_BAUD[ci]))
            return E5
        if ci != 0x51:
            return E5
        p = 0
        try:
            while p < len(data):
                if data[p] == 0x2F:
                    p += 1
                    continue
                dif, vif, n, p = split_dif_vif(data, p)
                if n is None:
                    n = 1 + data[p]
                value = data[p:p + n]
                p += n
                self.write_record(dif, vif, value)
        except IndexError:
            log('meter %s: short SND_UD data %s' % (e['secondary'], data.hex()))
        return E5

    def set_baud(self, baud):
        self.entry['baud'] = baud
        self.changed('baud rate %d' % baud)

    def write_record(self, dif, vif, value):
        e = self.entry
        base = vif[0] & 0x7F
        storage = storage_of(dif)
        if base == 0x7A:
            old = e['primary']
            e['primary'] = value[0]
            self.changed('primary address %s -> %d' % (old, value[0]))
        elif base == 0x79 and len(value) == 4:
            e['secondary'] = '%08d' % from_bcd(value)
            self.changed('secondary address %s' % e['secondary'])
        elif base == 0x79 and len(value) == 8:
            e['secondary'] = '%08d' % from_bcd(value[:4])
            e['medium'] = '%02X' % value[7]
            self.changed('secondary address %s, medium %s' % (e['secondary'], e['medium']))
        elif base == 0x6D and len(value) == 4:
            t = from_type_f(value)
            e['clock_offset'] = round((t - datetime.datetime.now()).total_seconds())
            self.changed('date and time %s' % t.strftime('%Y-%m-%d %H:%M'))
        elif base == 0x6C and len(value) == 2:
            d = from_type_g(value).strftime('%Y-%m-%d')
            for r in e['records']:
                if bytes.fromhex(r['vif'])[0] & 0x7F == 0x6C and storage_of(bytes.fromhex(r['dif'])) == storage:
                    r['value'] = d
                    break
            else:
                e['records'].append({'dif': dif.hex().upper(), 'vif': '6C', 'value': d})
            e['billing_date_%d' % storage] = d
            self.changed('billing date %d %s' % (storage, d))
        else:
            for r in e['records']:
                if bytes.fromhex(r['dif']) == dif and bytes.fromhex(r['vif']) == vif:
                    code = dif[0] & 0x0F
                    if code == 5:
                        r['value'] = struct.unpack('<f', value)[0]
                    elif code == 0x0D:
                        r['value'] = value[1:][::-1].decode('latin-1')
                    elif code >= 9:
                        r['value'] = from_bcd(value)
                    else:
                        r['value'] = int.from_bytes(value, 'little', signed=True)
                    self.changed('record %s %s = %s' % (r['dif'], r['vif'], r['value']))
                    break
            else:
                log('meter %s: record %s %s %s not known' % (e['secondary'], dif.hex(), vif.hex(), value.hex()))

    def strip_own_header(self, data):
        """CI 51 with the meter's own address first (ID + MAN VER MED, then maybe 4 more FF): remove it.
        Returns the rest, or None when the header names another meter."""
        if len(data) >= 8 and self.matches(data[:8]):
            data = data[8:]
            if len(data) > 4 and data[:4] == b'\xff\xff\xff\xff':
                data = data[4:]
            return data
        if len(data) >= 8 and data[4:8] == b'\xff\xff\xff\xff' and all(
                (b >> 4) <= 9 and (b & 15) <= 9 for b in data[:4]):
            return None
        return data


# ---------------------------------------------------------------- the bus
class Bus:
    """The meters on one line: decides who hears a frame, who answers, and merges the answers."""

    def __init__(self, data, port, state_path):
        self.data = data
        self.port = port
        self.state_path = state_path
        self.meters = []
        self.pending = []
        for entry in data['meters']:
            family = entry.get('family', 'standard')
            cls = Meter if family == 'standard' else importlib.import_module(family).Meter
            self.meters.append(cls(entry, self))
        self.save()

    def save(self):
        tmp = self.state_path + '.tmp'
        with open(tmp, 'w') as f:
            json.dump(self.data, f, indent=1, default=str)
        os.replace(tmp, self.state_path)

    def after_answer(self, action):
        self.pending.append(action)

    def feed(self, frame, baud):
        """One frame from the master -> the bytes on the line in answer (b'' for none)."""
        hearing = [m for m in self.meters if int(m.entry['baud']) == baud and not m.entry.get('silent')]
        answers = []
        if frame[0] == 0x10:
            c, a = frame[1], frame[2]
            targets = self.targets(hearing, a)
            if c & 0x4F == 0x40:
                for m in targets:
                    ans = m.snd_nke()
                    if a == 253:
                        m.selected = False
                    answers.append(ans)
            elif c & 0x4F == 0x4B:
                answers = [m.req_ud2() for m in targets]
        else:
            c, a, ci, data = frame[4], frame[5], frame[6], frame[7:-2]
            if ci == 0x52:
                for m in hearing:
                    if a in (253, 255):
                        m.selected = m.matches(data)
                        if m.selected:
                            answers.append(E5)
            else:
                for m in self.targets(hearing, a):
                    if len(frame) == 9:
                        answers.append(m.control(ci))
                        continue
                    rest = m.strip_own_header(data) if ci == 0x51 else data
                    if rest is not None:
                        answers.append(m.snd_ud(ci, rest))
            if a == 255:
                answers = []
        if frame[0] == 0x10 and a == 255:
            answers = []
        answers = [x for x in answers if x]
        if not answers:
            return b''
        if len(answers) > 1:
            log('collision of %d answers' % len(answers))
        if all(x == answers[0] for x in answers):
            return answers[0]
        n = max(len(x) for x in answers)
        out = bytearray(b'\xff' * n)
        for x in answers:
            for i, b in enumerate(x):
                out[i] &= b
        return bytes(out)

    def targets(self, hearing, a):
        if a == 254 or a == 255:
            return hearing
        if a == 253:
            return [m for m in hearing if m.selected]
        return [m for m in hearing if m.primary == a]


def read_frames(buf):
    """Cuts complete, valid frames off the front of buf; drops bytes that start none."""
    frames = []
    while buf:
        if buf[0] == 0x10:
            if len(buf) < 5:
                break
            f = bytes(buf[:5])
            if (f[1] + f[2]) & 0xFF == f[3] and f[4] == 0x16:
                frames.append(f)
                del buf[:5]
            else:
                del buf[:1]
        elif buf[0] == 0x68:
            if len(buf) < 4:
                break
            if buf[1] != buf[2] or buf[3] != 0x68:
                del buf[:1]
                continue
            n = buf[1] + 6
            if len(buf) < n:
                break
            f = bytes(buf[:n])
            if sum(f[4:-2]) & 0xFF == f[-2] and f[-1] == 0x16 and buf[1] >= 3:
                frames.append(f)
                del buf[:n]
            else:
                del buf[:1]
        else:
            del buf[:1]
    return frames


def line_baud(fd):
    speed = termios.tcgetattr(fd)[5]
    for baud, code in BAUDS.items():
        if code == speed:
            return baud
    return 0


def main():
    ap = argparse.ArgumentParser(description='M-Bus meter stand-in on a pseudo-terminal')
    ap.add_argument('--port', default='COM1')
    ap.add_argument('--dir', default='.')
    ap.add_argument('--data', default=os.path.join(HERE, 'meters.json'))
    ap.add_argument('--only', default='', help='comma-separated secondary addresses: only these meters are on the line')
    args = ap.parse_args()

    with open(args.data) as f:
        data = json.load(f)
    data = copy.deepcopy(data)
    if args.only:
        keep = set(s.strip() for s in args.only.split(','))
        data['meters'] = [m for m in data.get('meters', []) if str(m.get('secondary')) in keep]
    master, slave = os.openpty()
    tty.setraw(slave)
    link = os.path.join(args.dir, args.port)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    state_path = os.path.join(args.dir, args.port + '.state.json')
    if 'protocol' in data:
        bus = importlib.import_module(data['protocol']).Bus(data, args.port)
    else:
        bus = Bus(data, args.port, state_path)
    log('%s -> %s, %d meters' % (link, os.ttyname(slave), len(data.get('meters', []))))
    print('ready %s' % link, flush=True)

    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))   # ends through the finally below
    buf = bytearray()
    last = time.time()
    try:
        while True:
            r, _, _ = select.select([master], [], [], 0.05)
            if r:
                chunk = os.read(master, 4096)
                buf += chunk
                last = time.time()
            elif buf and time.time() - last > 0.2:
                log('dropped %s' % buf.hex())
                buf.clear()
            baud = line_baud(slave)
            if 'protocol' in data:
                out = bus.feed(bytes(buf), baud)    # b'' every 50 ms lets a meter send on its own
                buf.clear()
                if out:
                    os.write(master, out)
                continue
            for frame in read_frames(buf):
                out = bus.feed(frame, baud)
                log('%s <- %s -> %s' % (args.port, frame.hex().upper(), out.hex().upper() or '-'))
                if out:
                    time.sleep(0.02)
                    os.write(master, out)
                for action in bus.pending:
                    action()
                bus.pending = []
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(link):
            os.remove(link)


if __name__ == '__main__':
    main()
