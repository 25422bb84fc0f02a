"""Stand-in for a Valritix MAG Smart flow meter (DorreLia plug-in, folder DorreLia, with MySmartPage
MySmartPage): an M-Bus meter (maker AMT, version byte E0) whose settings are pages of one
matrix (columns 0-9, rows 0-11; column 0 is the page menu).

M-Bus as the DeviceConnection stand-in speaks it (stubs/DeviceConnection/DeviceConnection.c);
the framing, addressing (SND_NKE, selection, CI=51 01 7A new primary address) and REQ_UD2
answers are those of the VELNEFEN master stand-in (velnefenmaster.py), the manufacturer
commands (SND_UD CI=51 0F <cmd> ..., answered by the next REQ_UD2 as 0F <answer>) are its own:
  cmd 02 <column> <row>: the page as MySmartPage MyPageFactory reads it:
     type;lock;current lock;column;row;identifier;fields...;   (header numbers hex)
  cmd 03 <column> <row> <length> <value;>: stores the value (if the meter's current lock level
     reaches the page's lock level) and answers the page as stored. Writing page (1,7) changes
     the primary address, (2,7) the secondary address, after the answer.
The pages come from dorrelia.pages (format at its top); writes change the state, so a later
read shows them. On the infrared link each meter is a link IrDA<n> of its own (IrDASearch.c):
    python3 stubs/meter/meter.py --port IrDA1 --data stubs/meter/infrared.json --only 11112222
"""
import os

from velnefenmaster import HERE, VelnefenMaster

# index of the value field (after the identifier) that a write stores, by page type
VALUE = {'2': 1, '3': 2, '4': 0, '5': 0, '6': 2, '7': 1, '8': 2, '9': 0, 'B': 2, 'C': 3}


class DorreLia(VelnefenMaster):
    """One Valritix MAG Smart: feed() takes the bytes the master wrote, send(bytes) answers."""

    def __init__(self, entry, send):
        self.primary = int(entry.get('primary', 1))
        self.secondary = int(entry.get('secondary', 22334455))
        self.maker = entry.get('maker', 'AMT')
        self.version = int(str(entry.get('version', 'E0')), 16)
        self.medium = int(str(entry.get('medium', '07')), 16)
        self.curlock = int(entry.get('curlock', 1))
        self.send = send
        self.selected = False
        self.answer = None
        self.after = None
        self.access = 0
        self.buffer = b''
        self.pages = {}
        for line in open(entry.get('pages', os.path.join(HERE, 'dorrelia.pages')), encoding='latin-1'):
            if line.strip() and not line.startswith('#'):
                head, _, tail = line.rstrip('\n').partition(';')
                words = head.split(None, 4)
                fields = tail.split(';')[:-1]
                self.pages[(int(words[0]), int(words[1]))] = [words[2], int(words[3]), words[4]] + fields

    def page(self, col, row):
        page = self.pages.get((col, row))
        if page is None:
            return b'0;'
        fields = list(page[3:])
        if (col, row) == (1, 7):
            fields[2] = str(self.primary)
        elif (col, row) == (2, 7):
            fields[2] = str(self.secondary)
        index = [int(p[5]) for (c, r), p in sorted(self.pages.items()) if r == row and p[0] == '3']
        fields = [f.split('/')[index[0]] if '/' in f and index else f for f in fields]
        head = [page[0], '%X' % page[1], '%X' % self.curlock, '%X' % col, '%X' % row, page[2]]
        return (';'.join(head + fields) + ';').encode('latin-1').replace(b'|', b'\xa2')

    def store(self, col, row, data):
        page = self.pages.get((col, row))
        value = data.split(b';')[0].decode('latin-1')
        if page is not None and page[0] in VALUE and self.curlock >= page[1]:
            page[3 + VALUE[page[0]]] = value
            if (col, row) == (1, 7):
                self.after = ('primary', int(value))
            elif (col, row) == (2, 7):
                self.after = ('secondary', int(value))
        return self.page(col, row)

    def mine(self, address):
        # FE: every meter answers on a point-to-point link (the infrared head)
        return address == 0xFE or VelnefenMaster.mine(self, address)

    def long(self, c, a, ci, data):
        """Date/time (04 6D, type F) and billing date (42 6C or 82 01 6C, type G) set the date
        pages, baud rate (CI B8-BF) and application reset (CI 50) are acknowledged; to the
        broadcast address FF without an answer."""
        if not (self.mine(a) or a == 0xFF) or not (ci == 0x50 or 0xB8 <= ci <= 0xBF or (
                ci == 0x51 and data[:2] in (b'\x04\x6d', b'\x42\x6c', b'\x82\x01'))):
            return VelnefenMaster.long(self, c, a, ci, data)
        if ci == 0x51:
            d = data[-4:] if data[1] == 0x6d else b'\0\0' + data[-2:]
            year = (d[2] >> 5) | ((d[3] & 0xF0) >> 1)
            self.pages[(1, 1 if data[1] == 0x6d else 2)][3] = '%02d.%02d.%02d' % (d[2] & 0x1F, d[3] & 0x0F, year)
            if data[1] == 0x6d:
                self.pages[(2, 1)][3] = '%02d:%02d' % (d[1] & 0x1F, d[0] & 0x3F)
        if a != 0xFF:
            self.send(b'\xe5')

    def command(self, cmd, data):
        if cmd == 0x02 and len(data) >= 2:
            return self.page(data[0], data[1])
        if cmd == 0x03 and len(data) >= 3:
            return self.store(data[0], data[1], bytes(data[3:3 + data[2]]))
        return None


try:
    import meter as core
    import velnefenmaster
except ImportError:     # run alone (below), without the stand-in core
    core = None

if core is not None:
    class Meter(velnefenmaster.Meter):
        """The Valritix MAG Smart on the stand-in core's line (data file "family": "dorrelia",
        optional "pages" and "curlock"): the core does addressing, framing and the standard
        commands (date, billing date, baud rate, reset), the pages above answer the manufacturer
        commands as on the VELNEFEN master."""

        def __init__(self, entry, bus):
            core.Meter.__init__(self, entry, bus)
            self.device = DorreLia(entry, None)
            self.answer = None


if __name__ == '__main__':
    # Runs this meter alone (without the stand-in core): python3 dorrelia.py COM7|IrDA1 [key=value...]
    # links COM7 (or IrDA1) in the working folder to a pseudo-terminal and answers on it.
    import select
    import sys
    import tty
    link = sys.argv[1] if len(sys.argv) > 1 else 'COM7'
    entry = dict(a.split('=', 1) for a in sys.argv[2:])
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    meter = DorreLia(entry, lambda data: os.write(master, data))
    try:
        while True:
            if select.select([master], [], [], 1.0)[0]:
                meter.feed(os.read(master, 512))
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(link)
