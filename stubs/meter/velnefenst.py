"""Stand-in for a Velnefen ST III calculator (VelnefenST3 plug-in, folder VelnefenST3, and CalveRa; the
device classes are VelnefenLibrary's VelnefenST*.cs): an M-Bus meter (maker AMT, version byte
C0..CC) whose parameters are the cells of a page matrix (a row is a category, its column 0 names it).

Family "velnefenst" of the meter stand-in core (meter.py). Besides the standard frames of the core:
  SND_UD CI=50 [B0|05]         telegram type of the next REQ_UD2: standard, service (B0), short (05) -> E5
  SND_UD CI=51 0F <cmd> ...    manufacturer commands:
     02 <column> <row>                 -> RSP_UD header + the cell text (format: velnefenst.pages)
     03 <column> <row> <len> <value;>  -> E5 when the current lock level reaches the cell's lock level
     0B <level>                        -> E5; User (4) and Service (3) always, Program (2) from Service
                                          or Production, Production (1) from Program
     06                                -> E5 at Production: counter cells (type 4) to 0
     18 <to BCD2> <from BCD2> <issuer> -> E5 at Production: calibration seal, cells (4,9) year, (4,10) issuer
     20 22 24 / 26 28 2A 2C 2E 30      -> RSP_UD header + 0F + wM-Bus key, salt, IV / LoRa DevAddr,
                                          NwkSKey, AppSKey, DevEUI, AppEUI, AppKey
     21 23 25 / 27 29 2B 2D 2F 31 <key> -> E5 from Service on, stores the key
  REQ_UD2 -> RSP_UD with "records" (standard telegram), plus "service" records (service telegram), or
  only the "short" records (short telegram).
Data file entry: the core's fields, "records"/"service"/"short", "lock" (current lock level, default 4),
"pages" (cell file, default velnefenst.pages), "keys" {name: hex} (names in KEYS). Writes change the
state (saved by the core), so a later read shows them; a refused command gets no answer.
"""
import os

import meter

# read command -> (name, size); the write command is read + 1
KEYS = {0x20: ('wmbus_key', 16), 0x22: ('wmbus_salt', 16), 0x24: ('wmbus_iv', 16),
        0x26: ('lora_devaddr', 4), 0x28: ('lora_nwkskey', 16), 0x2A: ('lora_appskey', 16),
        0x2C: ('lora_deveui', 8), 0x2E: ('lora_appeui', 8), 0x30: ('lora_appkey', 16)}
# index of the value among the fields after the identifier, by cell type
VALUE = {'3': 2, '4': 0, '6': 2, '8': 2, 'A': 0, 'B': 2}
TELEGRAM = {b'': 'standard', b'\xb0': 'service', b'\x05': 'short'}


class Meter(meter.Meter):
    def __init__(self, entry, bus):
        super().__init__(entry, bus)
        entry.setdefault('lock', 4)
        entry.setdefault('telegram', 'standard')
        entry.setdefault('keys', {})
        if 'cells' not in entry:
            cells = {}
            path = os.path.join(meter.HERE, entry.get('pages', 'velnefenst.pages'))
            for line in open(path, encoding='latin-1'):
                if line.strip() and not line.startswith('#'):
                    head, _, tail = line.rstrip('\n').partition(';')
                    row, col, kind, lock, ident = head.split(None, 4)
                    cells['%s,%s' % (row, col)] = [kind, int(lock), ident, tail.split(';')[:-1]]
            entry['cells'] = cells

    def cell(self, row, col):
        c = self.entry['cells'].get('%d,%d' % (row, col))
        if c is None:
            return b'0;'
        head = [c[0], '%X' % c[1], '%X' % self.entry['lock'], '%X' % col, '%X' % row, c[2]]
        return (';'.join(head + c[3]) + ';').encode('latin-1').replace(b'|', b'\xa2')

    def write_cell(self, row, col, text):
        c = self.entry['cells'].get('%d,%d' % (row, col))
        if c is None or c[0] not in VALUE or c[1] == 0 or self.entry['lock'] > c[1]:
            return None
        c[3][VALUE[c[0]]] = text.decode('latin-1').split(';')[0]
        self.changed('cell [%d|%d] = %s' % (row, col, c[3][VALUE[c[0]]]))
        return meter.E5

    def set_lock(self, level):
        now = self.entry['lock']
        if level in (3, 4) or (level == 2 and now in (1, 2, 3)) or (level == 1 and now in (1, 2)):
            self.entry['lock'] = level
            self.changed('lock level %d' % level)

    def command(self, cmd, data):
        e = self.entry
        if cmd == 0x02 and len(data) >= 2:
            return self.rsp_ud(self.cell(data[1], data[0]))
        if cmd == 0x03 and len(data) >= 3:
            return self.write_cell(data[1], data[0], bytes(data[3:3 + data[2]]))
        if cmd == 0x0B and len(data) >= 1:
            self.set_lock(data[0])
            return meter.E5
        if e['lock'] == 1 and cmd == 0x06:
            for c in e['cells'].values():
                if c[0] == '4':
                    c[3][0] = '0'
            self.changed('counter reset')
            return meter.E5
        if e['lock'] == 1 and cmd == 0x18 and len(data) >= 6:
            year = int('%02X%02X' % (data[3], data[2]))
            code = data[4] | data[5] << 8
            issuer = ''.join(chr(64 + ((code >> s) & 31)) for s in (10, 5, 0))
            e['cells']['4,9'][3][2] = str(year)
            e['cells']['4,10'][2] = issuer
            self.changed('calibration seal %d by %s' % (year, issuer))
            return meter.E5
        if cmd in KEYS:
            name, size = KEYS[cmd]
            return self.rsp_ud(b'\x0f' + bytes.fromhex(e['keys'].get(name, '00' * size)))
        if cmd - 1 in KEYS and e['lock'] <= 3 and len(data) == KEYS[cmd - 1][1]:
            e['keys'][KEYS[cmd - 1][0]] = data.hex().upper()
            self.changed('%s = %s' % (KEYS[cmd - 1][0], data.hex().upper()))
            return meter.E5
        return None

    def snd_ud(self, ci, data):
        if ci == 0x50 and bytes(data) in TELEGRAM:
            self.entry['telegram'] = TELEGRAM[bytes(data)]
            self.changed('%s telegram' % self.entry['telegram'])
            return meter.E5
        if ci == 0x51 and data[:1] == b'\x0f' and len(data) >= 2:
            return self.command(data[1], data[2:])
        return super().snd_ud(ci, data)

    def user_data(self):
        e = self.entry
        records = e.get('short', []) if e['telegram'] == 'short' else e['records'] + (
            e.get('service', []) if e['telegram'] == 'service' else [])
        return b''.join(self.encode_record(r) for r in records)
