#!/usr/bin/env bash
# Starts Atlas Nebula on this machine (Linux, Mono) on the current DISPLAY: builds the program and
# the win32 stand-in, starts the speed-test stand-in, sets the settings and runs the program with
# mono in stubs/, where Sensors.NvidiaSmi finds the nvidia-smi stand-in.
#   ATLAS_MACHINE    the machine description (default: stubs/machine)
#   ATLAS_SPEED_URL  the speed-test server (default: the stand-in, started here on SPEED_PORT)
set -eu
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
dotnet build "$top/src/AtlasNebula.csproj" -v q -nologo >/dev/null
bash "$here/win32/build.sh" "$here/win32/lib"
export ATLAS_MACHINE=${ATLAS_MACHINE:-$here/machine}
export LD_LIBRARY_PATH="$here/win32/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
# Mono's own config sends gdi32 to libgdiplus and kernel32 to itself; without those lines it
# finds the stand-in.
export MONO_CONFIG="$here/win32/lib/mono.config"
sed '/dll="gdi32/d; /dll="i:kernel32.dll">/,/<\/dllmap>/d' /etc/mono/config > "$MONO_CONFIG"
if [ -z "${ATLAS_SPEED_URL:-}" ]; then
    port=${SPEED_PORT:-8765}
    python3 "$here/speed-server.py" "$port" --mbps "${SPEED_MBPS:-60}" &
    server=$!
    trap 'kill $server 2>/dev/null' EXIT
    export ATLAS_SPEED_URL="http://127.0.0.1:$port"
fi
mkdir -p "$HOME/Desktop"
cd "$here"
mono "$top/src/bin/Debug/net48/AtlasNebula.exe" "$@"
