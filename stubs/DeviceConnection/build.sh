#!/bin/sh
# Builds the native stand-ins for DeviceConnection.dll and IrDASearch.dll (see the top of
# DeviceConnection.c and IrDASearch.c) into the given folders (default: bin/ beside the host
# and the DorreLia plug-in folder, where Mono looks for the libraries of the assembly that
# imports them).
set -e
cd "$(dirname "$0")"
OUT="${*:-../../bin ../../bin/plugins/DorreLia}"
mkdir -p build
# Each library binds its own functions to itself (-Bsymbolic, hidden helpers): Mono loads
# them into one process, where a call could otherwise reach the other library's copy.
CFLAGS="-shared -fPIC -O2 -Wall -fvisibility=hidden -Wl,-Bsymbolic"
gcc $CFLAGS -o build/libDeviceConnection.so DeviceConnection.c
gcc $CFLAGS -o build/libIrDASearch.so IrDASearch.c DeviceConnection.c
for dir in $OUT; do
  mkdir -p "$dir"
  # a new file, not an overwrite: a running program keeps the library it has loaded
  rm -f "$dir/libDeviceConnection.so" "$dir/libIrDASearch.so"
  cp build/libDeviceConnection.so build/libIrDASearch.so "$dir/"
done
