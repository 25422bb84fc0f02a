"""Stand-in for an AmfloMAG Basic/Smart flow meter (SyvoVel plug-in, folder SyvoVel), as a line
protocol of the meter stand-in core (meter.py; data file amflomag.json, "protocol": "amflomag"):

    python3 stubs/meter/meter.py --port COM5 --data stubs/meter/amflomag.json

Answers the meter's own ASCII protocol on its serial link (8E1 on the real device):
  ?          version "<name>\\r\\nDradatia Version: <version> OK", also stops the flow stream
  g          "- All Parameter -", then {tags} and {values}, ';'-separated
  L          "Linearizing Table" header, s then sends the entries {Entry: nn: speed: factor}
  f          starts the flow stream: one flow value [%] a line every 200 ms, until ?
  <T>y...x   writes parameter T (S D I O P U C F N) with the value between y and x
  Wy         stores the parameters (answered "OK")
State comes from the data entry (the first of "meters") and changes with every write, so a
later g shows it. Entry fields (defaults in brackets): name [AMFLO MAG Basic], version [1.00],
serial (mode digit 0/8/9 + 7 digits) [01234567], dn [50], gain [1.0000], offset [0], pulse [100],
cutoff [10], magic [12345], filter [3], direction (0 forward) [0], table (speed:factor,...)
[0.100:1.0120,0.500:1.0040,1.000:1.0000], flow (flow [%] the stream swings around) [50].
"""
import math
import re
import time

# parameter tags in the order the meter lists them, and the entry field of each
TAGS = [('S', 'serial'), ('D', 'dn'), ('I', 'gain'), ('O', 'offset'), ('P', 'pulse'),
        ('U', 'cutoff'), ('C', 'magic'), ('F', 'filter'), ('N', 'direction')]
DEFAULTS = {'serial': '01234567', 'dn': '50', 'gain': '1.0000', 'offset': '0', 'pulse': '100',
            'cutoff': '10', 'magic': '12345', 'filter': '3', 'direction': '0'}


class Bus:
    """One AmfloMAG on its own line: feed() takes what the plug-in wrote (b'' when nothing came)
    and returns the meter's answer and, while started, its flow stream."""

    def __init__(self, data, port):
        entry = data['meters'][0]
        self.name = entry.get('name', 'AMFLO MAG Basic')
        self.version = entry.get('version', '1.00')
        self.params = dict((key, str(entry.get(key, DEFAULTS[key]))) for _, key in TAGS)
        self.params['serial'] = self.params['serial'].rjust(8, '0')
        table = entry.get('table', '0.100:1.0120,0.500:1.0040,1.000:1.0000')
        self.table = [tuple(p.split(':')) for p in table.split(',') if ':' in p]
        self.flow = float(entry.get('flow', 50))
        self.out = bytearray()
        self.streaming = False
        self.started = self.last = 0.0
        self.pending = ''   # letter waiting for its 'y'
        self.write = None   # [letter, value] while a write command is open

    def feed(self, data, baud):
        for ch in data.decode('ascii', 'replace'):
            self.char(ch)
        now = time.time()
        if self.streaming and now - self.last >= 0.2:
            self.last = now
            value = self.flow + 5 * math.sin(now - self.started)
            self.answer('%.2f' % (value if self.params['direction'] == '0' else -value))
        out, self.out = bytes(self.out), bytearray()
        return out

    def char(self, ch):
        if self.write is not None:
            if ch == 'x':
                self.store(self.write[0], self.write[1])
                self.write = None
            else:
                self.write[1] += ch
            return
        if self.pending:
            letter, self.pending = self.pending, ''
            if ch == 'y':
                if letter == 'W':
                    self.answer('OK')
                else:
                    self.write = [letter, '']
                return
        if ch == '?':
            self.streaming = False
            self.answer('%s\r\nDradatia Version: %s OK' % (self.name, self.version))
        elif ch == 'g':
            tags = ';'.join(t for t, _ in TAGS)
            values = ';'.join(self.params[k] for _, k in TAGS)
            self.answer('- All Parameter -\r\n{%s}\r\n{%s}' % (tags, values))
        elif ch == 'L':
            self.answer('Linearizing Table')
        elif ch == 's':
            lines = ''.join('Entry: %02d: %s: %s\r\n' % (i, s, f) for i, (s, f) in enumerate(self.table))
            self.answer('{\r\n' + lines + '}')
        elif ch == 'f':
            self.streaming = True
            self.started = self.last = time.time()
        elif ch.isupper():
            self.pending = ch

    def store(self, letter, value):
        for tag, key in TAGS:
            if tag == letter:
                if key == 'serial':
                    self.params[key] = value[-8:].rjust(8, '0')
                elif key == 'gain':
                    self.params[key] = '%.4f' % float(value)
                elif key == 'magic':
                    self.params[key] = value
                else:
                    m = re.search(r'-?\d+', value.lstrip('0') or '0')
                    if m:
                        self.params[key] = str(int(m.group(0)))
                self.answer('%s=%s' % (letter, self.params[key]))

    def answer(self, text):
        self.out += (text + '\r\n').encode('ascii')
