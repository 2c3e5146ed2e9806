#!/usr/bin/env bash
# Builds the win32 stand-in into the folder given (default: stubs/win32/lib) under the names that
# Mono probes for.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here/lib}
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -o "$out/libkernel32.so" "$here/win32.c" -lOSMesa
for n in user32 gdi32 opengl32; do cp "$out/libkernel32.so" "$out/lib$n.so"; done
