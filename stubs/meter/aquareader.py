"""AquaReader family of the meter stand-in (AquaReader; maker AQR, version 01): a camera
reading head for water meters.

SND_UD CI=51 starts with ID + FF FF FF FF FF 00 00 00 (the core removes ID and 4 FF, this the rest;
a telegram for another ID is not answered). Then one record:
  0D FD 1x <n> <password, last character first>   log in at access level 5-(x-0x10): level 3
     needs no password, 2 the service and 1 the calibration password; a wrong one: silence
  0D FD 16 <n> <password>    new password of the current level (1 or 2)
  01 FD 09 <medium>,  01 FD 3A <level> reset (error code 0, standard protocol)
  8D C0 40 FD 3A 01 <type>   take a picture (type 0/1 camera 1, 2/3 camera 2)
  0C 79 <BCD ID>, 42 6C <date G>, 02 75 <minutes>: data points;  01 7A <a> primary address (core)
  Everything but the log-in and the primary address needs level 2 or 1.
CI 50 <protocol> alone: REQ_UD2 then answers protocol 0 standard, 1 service (level 2 or 1), 3 user:
  the picture, one chunk a REQ_UD2 as 0D FD 3A <n> <marker><chunk, last character first>: marker
  ',' part of a line, ';' end of a line, '.' end of the last line, then the metadata, the last
  chunk marked '!'.
Control frame CI B8..BF: baud rate (core).
Standard: 0C 13 volume [l], 0C 79 ID, 42 6C due date, 02 75 reading interval [min], 04 FD 17 error
code.  Service: 01 FD 0E firmware, 04 FD 1C baud rate, 04 FD 3A pictures taken.
Entry fields (besides the core's): volume, due (YYYY-MM-DD), interval, error, firmware,
service_password, calibration_password, pictures.
"""
import base64
import datetime

import meter


class Meter(meter.Meter):
    def __init__(self, entry, bus):
        super().__init__(entry, bus)
        entry.setdefault('volume', 98765)
        entry.setdefault('due', '2026-12-31')
        entry.setdefault('interval', 60)
        entry.setdefault('error', 0x0305)
        entry.setdefault('firmware', 17)
        entry.setdefault('service_password', 'service')
        entry.setdefault('calibration_password', 'calib')
        entry.setdefault('pictures', 0)
        self.level = 3
        self.protocol = 0
        self.chunks = []

    def take_picture(self, kind):
        """A small generated picture (20 x 16): camera 1 a grey ramp, camera 2 a checker board."""
        camera = 1 if kind < 2 else 2
        lines = []
        for y in range(16):
            if camera == 1:
                row = bytes(((x * 12 + y * 8) & 0xFF) for x in range(20))
            else:
                # two-colour layout: even bytes are the left half of the line, odd bytes the right half
                p = [255 if ((x // 4) + (y // 4)) % 2 else 40 for x in range(20)]
                row = bytes(p[j // 2] if j % 2 == 0 else p[10 + j // 2] for j in range(20))
            lines.append(base64.b64encode(row).decode('ascii'))
        meta = base64.b64encode(('CAM%d;%s;20x16' % (camera, datetime.datetime.now().strftime('%d.%m.%Y %H:%M'))).encode('ascii')).decode('ascii')
        self.chunks = []
        for i, line in enumerate(lines):
            half = len(line) // 2
            self.chunks.append(',' + line[:half][::-1])
            self.chunks.append(('.' if i == len(lines) - 1 else ';') + line[half:][::-1])
        half = len(meta) // 2
        self.chunks += [',' + meta[:half][::-1], '!' + meta[half:][::-1]]
        self.entry['pictures'] += 1
        self.changed('camera %d picture taken' % camera)

    def user_data(self):
        e = self.entry
        if self.protocol == 1:
            return (b'\x01\xfd\x0e' + bytes([int(e['firmware']) & 0xFF]) + b'\x04\xfd\x1c' + int(e['baud']).to_bytes(4, 'little')
                    + b'\x04\xfd\x3a' + int(e['pictures']).to_bytes(4, 'little'))
        if self.protocol == 3:
            chunk = (self.chunks.pop(0) if self.chunks else '!').encode('ascii')
            return b'\x0d\xfd\x3a' + bytes([len(chunk)]) + chunk
        return (b'\x0c\x13' + meter.bcd(e['volume'], 4) + b'\x0c\x79' + meter.bcd(int(e['secondary']), 4)
                + b'\x42\x6c' + meter.type_g(datetime.date.fromisoformat(e['due']))
                + b'\x02\x75' + int(e['interval']).to_bytes(2, 'little') + b'\x04\xfd\x17' + int(e['error']).to_bytes(4, 'little'))

    def snd_ud(self, ci, d):
        e = self.entry
        if ci == 0x50 and len(d) == 1:
            if d[0] > 3 or (d[0] in (1, 2, 3) and self.level > 2):
                return None
            self.protocol = d[0]
            return meter.E5
        if ci != 0x51:
            return super().snd_ud(ci, d)
        if d[:4] == b'\xff\x00\x00\x00':
            d = d[4:]
        if d[:2] == b'\x0d\xfd' and len(d) >= 4 and 0x12 <= d[2] <= 0x14:
            level, text = 5 - (d[2] - 0x10), d[4:4 + d[3]][::-1].decode('latin-1')
            if level < 3 and e['service_password' if level == 2 else 'calibration_password'] != text:
                self.changed('log-in at level %d refused' % level)
                return None
            self.level = level
        elif d[:2] == b'\x01\x7a':
            return super().snd_ud(ci, d)
        elif self.level > 2:
            return None
        elif d[:3] == b'\x0d\xfd\x16' and len(d) >= 4:
            e['service_password' if self.level == 2 else 'calibration_password'] = d[4:4 + d[3]][::-1].decode('latin-1')
            self.changed('password of level %d changed' % self.level)
        elif d[:3] == b'\x01\xfd\x09' and len(d) >= 4:
            e['medium'] = '%02X' % d[3]
            self.changed('medium %s' % e['medium'])
        elif d[:3] == b'\x01\xfd\x3a' and len(d) >= 4:
            e['error'] = 0
            self.protocol = 0
            self.changed('reset at level %d' % d[3])
        elif d[:6] == b'\x8d\xc0\x40\xfd\x3a\x01' and len(d) >= 7:
            self.take_picture(d[6])
        elif d[:2] == b'\x42\x6c' and len(d) >= 4:
            e['due'] = meter.from_type_g(d[2:4]).isoformat()
            self.changed('due date %s' % e['due'])
        elif d[:2] == b'\x02\x75' and len(d) >= 4:
            e['interval'] = int.from_bytes(d[2:4], 'little')
            self.changed('reading interval %d min' % e['interval'])
        else:
            return super().snd_ud(ci, d)
        return meter.E5
