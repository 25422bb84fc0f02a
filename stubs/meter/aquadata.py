"""aquadata water meter family of the meter stand-in (aquadataPlugin; maker AQD, version 01).

  REQ_UD2 -> RSP_UD with: 04 13 volume [l], 04 6D clock, storage 1 (42 6C / 44 13) the last due
     date and its volume, storage 2..13 the twelve monthly logger dates and volumes, 42 EC 7E next
     due date, 0C 78 fabrication no., 0D FD 10 measuring point name, 0F <pulse value, 2 bytes low
     first> <lock byte, 55 = write protected>.
  SND_UD CI=51 (answer E5, silence when refused):
     04 13 <l>, 42 EC 7E <date G>, 04 6D <date F>, 0F <pulse lo hi> 00: refused once locked;
     0F 55: write protection;  07 79, 0C 79, 01 7A: medium and addresses (core).
Entry fields (besides the core's): fabrication, volume, pulse, lock, name, next_due (YYYY-MM-DD),
logger ([date, volume] of storage 1..13; made from volume on first start).
"""
import datetime

import meter


class Meter(meter.Meter):
    def __init__(self, entry, bus):
        super().__init__(entry, bus)
        entry.setdefault('fabrication', 12345)
        entry.setdefault('volume', 123456)
        entry.setdefault('pulse', 10)
        entry.setdefault('lock', False)
        entry.setdefault('name', 'Kitchen')
        entry.setdefault('next_due', '2027-12-31')
        if 'logger' not in entry:
            first = datetime.date.today().replace(day=1)
            entry['logger'] = []
            for s in range(1, 14):
                month_end = first - datetime.timedelta(days=1)
                entry['logger'].append([month_end.isoformat(), max(0, int(entry['volume']) - 1500 * s)])
                first = month_end.replace(day=1)

    def user_data(self):
        e = self.entry
        r = bytearray(b'\x04\x13' + int(e['volume']).to_bytes(4, 'little'))
        r += b'\x04\x6d' + meter.type_f(self.clock())
        for s, (day, volume) in enumerate(e['logger'], 1):
            dife = bytes([0x80 | ((s & 1) << 6), s >> 1]) if s > 1 else bytes([(s & 1) << 6])
            r += bytes([dife[0] | 0x02]) + dife[1:] + b'\x6c' + meter.type_g(datetime.date.fromisoformat(day))
            r += bytes([dife[0] | 0x04]) + dife[1:] + b'\x13' + int(volume).to_bytes(4, 'little')
        r += b'\x42\xec\x7e' + meter.type_g(datetime.date.fromisoformat(e['next_due']))
        r += b'\x0c\x78' + meter.bcd(e['fabrication'], 4)
        text = str(e['name']).encode('latin-1')[::-1]
        r += b'\x0d\xfd\x10' + bytes([len(text)]) + text
        r += b'\x0f' + int(e['pulse']).to_bytes(2, 'little') + (b'\x55' if e['lock'] else b'\x00')
        return bytes(r)

    def snd_ud(self, ci, d):
        e = self.entry
        if ci != 0x51:
            return super().snd_ud(ci, d)
        locked_write = d[:2] in (b'\x04\x13', b'\x04\x6d') or d[:3] == b'\x42\xec\x7e' or (d[:1] == b'\x0f' and d[1:2] != b'\x55')
        if locked_write and e['lock']:
            self.changed('write refused: write protected')
            return None
        if d[:2] == b'\x04\x13' and len(d) >= 6:
            e['volume'] = int.from_bytes(d[2:6], 'little')
            self.changed('volume %d l' % e['volume'])
        elif d[:3] == b'\x42\xec\x7e' and len(d) >= 5:
            e['next_due'] = meter.from_type_g(d[3:5]).isoformat()
            self.changed('next due date %s' % e['next_due'])
        elif d[:2] == b'\x0f\x55':
            e['lock'] = True
            self.changed('write protection set')
        elif d[:1] == b'\x0f' and len(d) >= 4:
            e['pulse'] = int.from_bytes(d[1:3], 'little')
            self.changed('pulse value %d' % e['pulse'])
        else:
            return super().snd_ud(ci, d)
        return meter.E5
