"""AMBUS IS family of the meter stand-in (AmbusIS communicator; maker AMT, version 60-6F): an
M-Bus pulse adapter whose settings live in a small memory the communicator reads and writes.

SND_UD CI=51 (the communicator puts the ID and 8 FF bytes first; the core removes them):
  0F 02 <lo> <hi> <n>   memory read: answered at once with RSP_UD + 0F <lo> <hi> <n bytes>
  0F 03 <lo> <hi> <b..> memory write;  0F 0A lock (memory 0x0E00);  0F 06, 0F 0D -> E5
  08 <vif> [vife], 48 <vif>   select the current / due-date value: the next REQ_UD2 answers only it
  04 6D, 44 6D <type F>  clock / due date;  04 03|13|6E <int32> reading;  01 7A address (core)
REQ_UD2 without a selection: reading, due-date reading, clock, due date.
Memory: 0x0002 firmware, 0x0A00 medium, 0x0C00 version byte, 0x0E00 lock, 0x1400 pulse value
(float), 0x1E00.. measuring point name (last character first); medium and version byte are the
entry's "medium" and "version".
Entry fields (besides the core's): firmware, reading, due_reading, due (YYYY-MM-DD HH:MM), pulse, name.
"""
import datetime
import struct

import meter


class Meter(meter.Meter):
    def __init__(self, entry, bus):
        super().__init__(entry, bus)
        entry.setdefault('firmware', 18)
        entry.setdefault('reading', 4711)
        entry.setdefault('due_reading', 4000)
        entry.setdefault('due', '2026-12-31 00:00')
        entry.setdefault('pulse', 1.0)
        entry.setdefault('name', 'Cellar')
        entry.setdefault('memory', {})
        self.selected_value = None

    def memory(self):
        e = self.entry
        m = bytearray(0x10000)
        for address, value in e['memory'].items():
            m[int(address, 16)] = int(value, 16)
        m[0x0002] = int(e['firmware'])
        m[0x0A00] = int(str(e['medium']), 16)
        m[0x0C00] = int(str(e['version']), 16)
        m[0x0E00] = 1 if e.get('lock') else 0
        m[0x1400:0x1404] = struct.pack('<f', float(e['pulse']))
        m[0x1E00:0x1E20] = str(e['name']).ljust(32)[:32][::-1].encode('latin-1')
        return m

    def write_memory(self, address, data):
        m = self.memory()
        m[address:address + len(data)] = data
        e = self.entry
        e['firmware'] = m[0x0002]
        e['medium'] = '%02X' % m[0x0A00]
        e['version'] = '%02X' % m[0x0C00]
        e['pulse'] = struct.unpack('<f', bytes(m[0x1400:0x1404]))[0]
        e['name'] = bytes(m[0x1E00:0x1E20])[::-1].decode('latin-1').rstrip()
        for a in range(address, address + len(data)):
            if a not in (0x0002, 0x0A00, 0x0C00, 0x0E00) and not 0x1400 <= a < 0x1404 and not 0x1E00 <= a < 0x1E20:
                e['memory']['%04X' % a] = '%02X' % m[a]
        self.changed('memory %04X = %s' % (address, data.hex().upper()))

    def record(self, dif, vif):
        e = self.entry
        due = dif & 0x40
        if vif in (0x6C, 0x6D):
            t = datetime.datetime.strptime(e['due'], '%Y-%m-%d %H:%M') if due else self.clock()
            return bytes([due | 0x04, 0x6D]) + meter.type_f(t)
        if vif & 0x80:            # pulse value (VIF with extension), as float
            return bytes([0x05, vif, 0x28]) + struct.pack('<f', float(e['pulse']))
        return bytes([due | 0x04, vif]) + int(e['due_reading' if due else 'reading']).to_bytes(4, 'little')

    def reading_vif(self):
        """VIF of the reading for the version byte's unit (low two bits): 03, 03, 13, 6E."""
        return [0x03, 0x03, 0x13, 0x6E][int(str(self.entry['version']), 16) & 3]

    def req_ud2(self):
        if self.selected_value:
            records = self.record(*self.selected_value)
            self.selected_value = None
        else:
            v = self.reading_vif()
            records = self.record(0x08, v) + self.record(0x48, v) + self.record(0x08, 0x6D) + self.record(0x48, 0x6D)
        return self.rsp_ud(records)

    def snd_nke(self):
        self.selected_value = None
        return super().snd_nke()

    def snd_ud(self, ci, d):
        e = self.entry
        if ci != 0x51:
            return super().snd_ud(ci, d)
        if d[:2] == b'\x0f\x02' and len(d) >= 5:
            address = d[2] | d[3] << 8
            return self.rsp_ud(b'\x0f' + d[2:4] + bytes(self.memory()[address:address + d[4]]))
        if d[:2] == b'\x0f\x03' and len(d) >= 5:
            self.write_memory(d[2] | d[3] << 8, d[4:])
        elif d[:2] == b'\x0f\x0a':
            e['lock'] = True
            self.changed('locked')
        elif d[:2] in (b'\x0f\x06', b'\x0f\x0d'):
            self.changed('command %s' % d.hex().upper())
        elif len(d) in (2, 3) and d[0] in (0x08, 0x48):
            self.selected_value = (d[0], d[1])
        elif d[:2] == b'\x44\x6d' and len(d) >= 6:
            e['due'] = meter.from_type_f(d[2:6]).strftime('%Y-%m-%d %H:%M')
            self.changed('due date %s' % e['due'])
        elif d[:1] == b'\x04' and d[1] in (0x03, 0x13, 0x6E) and len(d) >= 6:
            e['reading'] = int.from_bytes(d[2:6], 'little')
            self.changed('reading %d' % e['reading'])
        else:
            return super().snd_ud(ci, d)
        return meter.E5
