"""Stand-in for the ZALRERA heat meter (EvvoVia plug-in, folder EvvoVia, through ZALRERA.MBus):
an M-Bus meter (maker ZAL, version byte 40) whose settings and values are fields of one matrix.
The matrix layout (identifier, type, row, column, lock level) is the plug-in's own data-point table
EvvoVia/src/Properties/ZALRERA.csv; the values are the data entry's "fields" (identifier ->
the cells after the identifier, without the trailing ';', lists with '|' between their elements).

Commands (SND_UD, CI 51; ZALRERA.MBus LLMatrixParser / SelbeRia):
  0F 02 <column> <row>            read field: answered at once by an RSP_UD with one record
                                  (DIF 0D, VIF 7F) holding the field text, last character first:
                                  type;lock level;current lock level;row;column;identifier;cells...;
  0F 03 <column> <row> <len> <ascii value;>  write field: stored (E5) when the field has a lock
                                  level and the current level reaches it (current <= field level),
                                  else no answer; "MBus Prim" / "MBus Sek" change the addresses
  0F 0B <level>                   current lock level (0-4; 4 user, 3 service)
  0F <other>                      acknowledged (E5)
  08 7E / 7F / 7C / 7D            select standard / service / logger / event data for REQ_UD2
  02 7C 0D "Logger-Number" <n 16 bit>  select record n of the logger (1-293 hourly, 1001-1600
                                  daily, 2001-2190 monthly) or the event log (3001-4662)
  04 6D <type F>                  clock (core)
REQ_UD2 after a logger selection: 10 records (number, volume, energy, negative energy, flow, power,
T cold, T hot, dT, time point); after an event selection: 3 records (number, event code, time).
Past the last record: time 01.01.2000 00:00 and event code 0. SND_NKE ends the selection.
Data entry: "family": "zalrera", "fields", "lock" (current level, default 4), "events" [[code,
"YYYY-MM-DD HH:MM"], ...] newest first, "logger" {"hourly": n, "daily": n, "monthly": n},
"volume" (litres), "energy" (kWh) for the logger records.
"""
import datetime
import os

import meter

TABLE = os.path.join(meter.HERE, '..', '..', 'EvvoVia', 'src', 'Properties', 'ZALRERA.csv')
# index of the cell (after the identifier) that a write stores, by field type
VALUE = {'3': 2, '4': 0, '5': 0, '6': 2, '7': 1, '8': 2, '9': 0, 'A': 0, 'B': 1, 'D': 2, 'E': 0}
SELECT = {0x7E: 'standard', 0x7F: 'service', 0x7C: 'logger', 0x7D: 'event'}
UNUSED = '2000-01-01 00:00'


class Meter(meter.Meter):
    def __init__(self, entry, bus):
        super().__init__(entry, bus)
        entry.setdefault('lock', 4)
        entry.setdefault('fields', {})
        self.select = 'standard'
        self.record = 0
        self.table = {}
        with open(TABLE, encoding='latin-1') as f:
            for line in f.read().splitlines()[1:]:
                cells = line.split(';')
                if len(cells) >= 5 and cells[0].strip():
                    self.table[(int(cells[2]), int(cells[3]))] = (cells[0], cells[1], int(cells[4]))

    def cells(self, ident, ftype):
        e = self.entry
        if ident == 'Date Now':
            return [self.clock().strftime('%d.%m.%y')]
        if ident == 'Time Now':
            return [self.clock().strftime('%H:%M')]
        if ident == 'MBus Prim':
            return ['0', '250', str(e['primary']), '']
        if ident in ('MBus Sek', 'SerialNumber'):
            return [str(e['secondary'])]
        if ident == 'Status':
            return ['0', '255', str(e['status']), '']
        text = e['fields'].get(ident)
        return [] if text is None else text.split(';')

    def field(self, row, col):
        page = self.table.get((row, col))
        if page is None:
            return '0;'
        ident, ftype, level = page
        head = [ftype, '%d' % level, '%d' % self.entry['lock'], str(row), str(col), ident]
        return ';'.join(head + self.cells(ident, ftype)).replace('|', '\xa2') + ';'

    def store(self, row, col, text):
        page = self.table.get((row, col))
        if page is None:
            return None
        ident, ftype, level = page
        value = text.split(';')[0]
        if level == 0 or self.entry['lock'] > level or ftype not in VALUE:
            meter.log('meter %s: field %s locked' % (self.entry['secondary'], ident))
            return None
        if ident == 'MBus Prim':
            self.bus.after_answer(lambda: self.write_record(b'\x01', b'\x7a', bytes([int(value)])))
        elif ident == 'MBus Sek':
            self.bus.after_answer(lambda: self.write_record(b'\x0c', b'\x79', meter.bcd(int(value), 4)))
        else:
            cells = self.cells(ident, ftype)
            while len(cells) <= VALUE[ftype]:
                cells.append('')
            cells[VALUE[ftype]] = value
            self.entry['fields'][ident] = ';'.join(cells)
            self.changed('field %s = %s' % (ident, value))
        return meter.E5

    def snd_nke(self):
        self.select, self.record = 'standard', 0
        return super().snd_nke()

    def snd_ud(self, ci, data):
        if ci == 0x51 and data[:1] == b'\x0f' and len(data) >= 2:
            if data[1] == 0x02 and len(data) >= 4:
                text = self.field(data[3], data[2])
                return self.rsp_ud(self.encode_record({'dif': '0D', 'vif': '7F', 'value': text}))
            if data[1] == 0x03 and len(data) >= 5:
                return self.store(data[3], data[2], bytes(data[5:5 + data[4]]).decode('latin-1'))
            if data[1] == 0x0B and len(data) >= 3:
                self.entry['lock'] = data[2]
                self.changed('lock level %d' % data[2])
            return meter.E5
        if ci == 0x51 and len(data) == 2 and data[0] == 0x08 and data[1] in SELECT:
            self.select, self.record = SELECT[data[1]], 0
            return meter.E5
        if ci == 0x51 and data[:3] == b'\x02\x7c\x0d' and len(data) >= 18:
            self.record = int.from_bytes(data[16:18], 'little')
            return meter.E5
        return super().snd_ud(ci, data)

    def logger_records(self, n):
        for kind, first, hours in (('hourly', 1, 1), ('daily', 1001, 24), ('monthly', 2001, 720)):
            if first <= n < first + 1000:
                break
        k = n - first
        now = self.clock().replace(minute=0, second=0, microsecond=0)
        if kind == 'daily':
            now = now.replace(hour=0)
        elif kind == 'monthly':
            now = now.replace(hour=0, day=1)
        if k >= int(self.entry.get('logger', {}).get(kind, 0)):
            when, h = UNUSED, 0
        else:
            when = now - datetime.timedelta(hours=k * hours)
            if kind == 'monthly':
                y, m = divmod(now.year * 12 + now.month - 1 - k, 12)
                when = now.replace(year=y, month=m + 1)
            when, h = when.strftime('%Y-%m-%d %H:%M'), k * hours
        e = self.entry
        recs = [('02', '7F', n), ('0C', '13', max(0, int(e.get('volume', 0)) - 50 * h)),
                ('0C', '06', max(0, int(e.get('energy', 0)) - 3 * h)), ('8C40', '06', int(e.get('energy_neg', 0))),
                ('0B', '3B', 1234 + 10 * (k % 5)), ('0B', '2D', 125 + k % 3), ('0A', '5E', 451 - k % 4),
                ('0A', '5A', 702 + k % 4), ('0A', '62', 251 + 2 * (k % 4)), ('04', '6D', when)]
        return b''.join(self.encode_record({'dif': d, 'vif': v, 'value': x}) for d, v, x in recs)

    def event_records(self, n):
        events = self.entry.get('events', [])
        code, when = events[n - 3001] if 0 <= n - 3001 < len(events) else (0, UNUSED)
        recs = [('02', '7F', n), ('01', 'FD17', code), ('04', '6D', when)]
        return b''.join(self.encode_record({'dif': d, 'vif': v, 'value': x}) for d, v, x in recs)

    def req_ud2(self):
        if self.select == 'logger' and self.record:
            return self.rsp_ud(self.logger_records(self.record))
        if self.select == 'event' and self.record:
            return self.rsp_ud(self.event_records(self.record))
        return super().req_ud2()
