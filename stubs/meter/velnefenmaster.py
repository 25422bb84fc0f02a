"""Stand-in for a VELNEFEN master (VELNEFENMaster plug-in, folders VELNEFENMaster/MatrixAdministrator/MyPage): an M-Bus meter
(maker AMT, version byte D0-DB) whose parameters are shown as pages of matrices.

M-Bus (EN 13757-2/-3) on its link, as the DeviceConnection stand-in speaks it:
  SND_NKE 10 40 A              -> E5
  SND_UD  CI=52 (A=FD)         selection by secondary address (4 BCD bytes, wildcards F) -> E5
  SND_UD  CI=51 01 7A <addr>   new primary address -> E5
  SND_UD  CI=51 0F <cmd> ...   manufacturer command -> E5; the next REQ_UD2 answers
          RSP_UD CI=72 <12-byte header> 0F <answer>
     cmd 02 <matrix> <channel> <column> <row>: the page as MyPage reads it:
        type;lock;current lock;flow;matrix;column;row;write column;write row;channel;
        channels;control byte;identifier;fields...;   (header fields hex, lists joined by A2)
     cmd 03 <channel> <column> <row> <length> <value;...>: writes the parameter at that write
        address (matrix 0) and answers the page as stored; control bytes 2 (address),
        3 (new matrix) and 4 (delete matrix) act on the meter.
     other commands (program mode, calibration): answer "OK".
  REQ_UD2 without a command    -> RSP_UD with the header only.
The pages come from velnefenmaster.pages (format at its top); writes change the state, so a
later read shows them. On the stand-in core's line (meter.py) the class Meter below plays it
(meters.json entry with "family": "velnefenmaster"); run alone: see the end of this file.
"""
import os

HERE = os.path.dirname(os.path.abspath(__file__))


def _bcd(value, size):
    out = bytearray()
    for _ in range(size):
        out.append((value % 10) | ((value // 10 % 10) << 4))
        value //= 100
    return bytes(out)


def _maker(code):
    value = 0
    for ch in code[:3]:
        value = (value << 5) | (ord(ch) - 64)
    return bytes([value & 0xFF, value >> 8])


class VelnefenMaster:
    """One VELNEFEN master: feed() takes the bytes the master wrote, send(bytes) answers."""

    def __init__(self, entry, send):
        self.primary = int(entry.get('primary', 5))
        self.secondary = int(entry.get('secondary', 12345678))
        self.maker = entry.get('maker', 'AMT')
        self.version = int(str(entry.get('version', 'D5')), 16)
        self.medium = int(str(entry.get('medium', '04')), 16)
        self.curlock = int(entry.get('curlock', 2))
        self.send = send
        self.selected = False
        self.answer = None      # manufacturer answer waiting for REQ_UD2
        self.after = None       # address change done once the answer is sent
        self.access = 0
        self.buffer = b''
        self.pages = {}
        path = entry.get('pages', os.path.join(HERE, 'velnefenmaster.pages'))
        for line in open(path, encoding='latin-1'):
            if line.strip() and not line.startswith('#'):
                self.load(line.rstrip('\n'))
        # matrix names (matrix 1 first), as the list page (0,0,12,6) gives them
        self.names = self.pages[(0, 0, 12, 6)]['f'][1].split('|')

    def load(self, line):
        head, _, tail = line.partition(';')
        words = head.split(None, 7)
        key = tuple(int(w) for w in words[:4])
        if words[4] == '@':
            self.pages[key] = ('@', int(words[5]), int(words[6]))
        else:
            fields = tail.split(';')
            if fields and fields[-1] == '':
                fields.pop()
            self.pages[key] = {'type': words[4], 'lock': int(words[5]), 'control': int(words[6]),
                               'id': words[7], 'f': fields}

    # ---- matrices -------------------------------------------------------------------------
    def matrices(self):
        return self.names

    def fields(self, key, page):
        """Fields after the identifier; the address pages and matrix lists show the live state."""
        f = list(page['f'])
        if key[0] == 0 and key[2] == 9 and key[3] in (1, 2):
            f[3] = str(self.primary if key[3] == 1 else self.secondary)
        if page['id'] in ('MX', 'DEL'):
            f[1] = '|'.join(self.matrices())
        return f

    def telegram(self, m, ch, col, row):
        page = self.pages.get((m, ch, row, col))
        wrow, wcol = row, col
        key = (m, ch, row, col)
        if isinstance(page, tuple):
            wrow, wcol = page[1], page[2]
            key = (0, ch, wrow, wcol)
            page = self.pages.get(key)
        if page is None:
            return b'0;'
        channels = sum(1 for c in range(16) if (m, c, row, col) in self.pages)
        head = [page['type'], '%X' % page['lock'], '%X' % self.curlock, '0', '%X' % m,
                '%X' % col, '%X' % row, '%X' % wcol, '%X' % wrow, '%X' % ch, '%X' % channels,
                '%X' % page['control'], page['id']]
        text = ';'.join(head + self.fields(key, page)) + ';'
        return text.encode('latin-1').replace(b'|', b'\xa2')

    def write(self, ch, col, row, data):
        """Stores the value text at the write address; returns the page as stored, or None."""
        key = (0, ch, row, col)
        page = self.pages.get(key)
        if not isinstance(page, dict):
            return None
        values = data.split(b';')
        if values and values[-1] == b'':
            values.pop()
        values = [v.decode('latin-1') for v in values]
        if not values:
            return None
        f, t = page['f'], page['type']
        if t == '2':
            for i, v in enumerate(values[:int(f[2])]):
                f[3 + i] = v[:int(f[1])]
        elif t in '368':
            f[3] = values[0]
        elif t == '4':
            f[2] = values[0]
        elif t == '5':
            f[1] = values[0]
        elif t == '7':
            f[2] = values[0]
        elif t == 'A':
            f[2], f[4] = values[0], values[1]
        elif t == '9':
            f[0] = values[0].replace('\xa2', '|')
        if page['control'] == 2:
            address = int(values[0])
            self.after = ('primary' if col == 1 else 'secondary', address)
        elif page['control'] == 3:
            self.new_matrix(values[0])
        elif page['control'] == 4:
            self.delete_matrix(int(values[0]) + 1)
        return self.telegram(0, ch, col, row)

    def new_matrix(self, name):
        self.names.append(name)
        self.pages[(len(self.names), 0, 0, 0)] = {'type': '1', 'lock': 0, 'control': 0, 'id': name, 'f': []}

    def delete_matrix(self, number):
        if number < 1 or number > len(self.names):
            return
        del self.names[number - 1]
        pages = {}
        for key, page in self.pages.items():
            if key[0] < number or key[0] == 0:
                pages[key] = page
            elif key[0] > number:
                pages[(key[0] - 1,) + key[1:]] = page
        self.pages = pages

    def command(self, cmd, data):
        if cmd == 0x02 and len(data) >= 4:
            return self.telegram(data[0], data[1], data[2], data[3])
        if cmd == 0x03 and len(data) >= 4:
            return self.write(data[0], data[1], data[2], bytes(data[4:4 + data[3]]))
        return b'OK'

    # ---- M-Bus ----------------------------------------------------------------------------
    def mine(self, address):
        return address == self.primary or (address == 0xFD and self.selected)

    def header(self):
        self.access = (self.access + 1) & 0xFF
        return (_bcd(self.secondary, 4) + _maker(self.maker) +
                bytes([self.version, self.medium, self.access, 0, 0, 0]))

    def long_frame(self, c, a, ci, data):
        body = bytes([c, a, ci]) + data
        return bytes([0x68, len(body), len(body), 0x68]) + body + bytes([sum(body) & 0xFF, 0x16])

    def feed(self, data):
        self.buffer += data
        while self.buffer:
            b = self.buffer
            if b[0] == 0x10:
                if len(b) < 5:
                    return
                self.short(b[1], b[2])
                self.buffer = b[5:]
            elif b[0] == 0x68:
                if len(b) < 4 or len(b) < b[1] + 6:
                    return
                n = b[1]
                self.long(b[4], b[5], b[6], b[7:4 + n])
                self.buffer = b[n + 6:]
            else:
                self.buffer = b[1:]

    def short(self, c, a):
        if c == 0x40:
            if a == self.primary or a == 0xFF:
                self.selected = False
                self.answer = None
                self.send(b'\xe5')
            elif a == 0xFD:
                self.selected = False
        elif c & 0x4F == 0x4B and self.mine(a):
            answer, self.answer = self.answer, None
            data = self.header() + (b'\x0f' + answer if answer is not None else b'')
            self.send(self.long_frame(0x08, self.primary, 0x72, data))
            if self.after:
                setattr(self, self.after[0], self.after[1])
                self.after = None

    def long(self, c, a, ci, data):
        if ci == 0x52 and a == 0xFD:
            want = data[:4].hex()
            mine = _bcd(self.secondary, 4).hex()
            self.selected = all(w in 'f' or w == h for w, h in zip(want, mine))
            if self.selected:
                self.send(b'\xe5')
        elif ci == 0x51 and self.mine(a):
            if data[:2] == b'\x01\x7a' and len(data) >= 3:
                self.send(b'\xe5')
                self.primary = data[2]
            elif data[:1] == b'\x0f' and len(data) >= 2:
                self.answer = self.command(data[1], data[2:])
                if self.answer is not None:
                    self.send(b'\xe5')


try:
    import meter as core
except ImportError:     # run alone (below), without the stand-in core
    core = None

if core is not None:
    class Meter(core.Meter):
        """The VELNEFEN master on the stand-in core's line (meters.json "family": "velnefenmaster",
        optional "pages" and "curlock"): the core does addressing and framing, the pages above
        answer the manufacturer commands; an address written through a page changes the meter's
        address once the answer is sent."""

        def __init__(self, entry, bus):
            core.Meter.__init__(self, entry, bus)
            self.device = VelnefenMaster(entry, None)
            self.answer = None

        def snd_ud(self, ci, data):
            if ci == 0x51 and data[:1] == b'\x0f' and len(data) >= 2:
                self.device.primary, self.device.secondary = self.primary, int(self.entry['secondary'])
                self.answer = self.device.command(data[1], data[2:])
                return core.E5 if self.answer is not None else None
            return core.Meter.snd_ud(self, ci, data)

        def user_data(self):
            answer, self.answer = self.answer, None
            if answer is not None:
                return b'\x0f' + answer
            return core.Meter.user_data(self)

        def req_ud2(self):
            frame = core.Meter.req_ud2(self)
            if self.device.after:
                key, value = self.device.after
                self.device.after = None
                self.bus.after_answer(lambda: self.address(key, value))
            return frame

        def address(self, key, value):
            self.entry[key] = value if key == 'primary' else '%08d' % value
            self.changed('%s address %s' % (key, self.entry[key]))


if __name__ == '__main__':
    # Runs this meter alone (without the stand-in core): python3 velnefenmaster.py COM7 [key=value...]
    # links COM7 in the working folder to a pseudo-terminal and answers on it.
    import select
    import sys
    import termios
    import tty
    link = sys.argv[1] if len(sys.argv) > 1 else 'COM7'
    entry = dict(a.split('=', 1) for a in sys.argv[2:])
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    meter = VelnefenMaster(entry, lambda data: os.write(master, data))
    try:
        while True:
            if select.select([master], [], [], 1.0)[0]:
                meter.feed(os.read(master, 512))
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(link)
