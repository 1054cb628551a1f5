#!/usr/bin/env bash
# Starts ESMon2026 here, without Windows: the program through the launcher (DataReceived), with
# the modem-line shim (LD_PRELOAD) and the font map (FONTCONFIG_FILE), in the background; then
# the controller simulator for MODEL in the foreground, whose typed lines go to the program.
# When the controller ends (Ctrl-C), the program is ended too. Needs a display; headless:
#   xvfb-run -a bash stubs/run.sh "KCL-2000A/W"
set -eu
cd "$(dirname "$0")/.."
root=$PWD
model="${1:-KCL-2000A/W}"
[ -f stubs/ttyshim.so ] || cc -shared -fPIC -o stubs/ttyshim.so stubs/ttyshim.c -ldl
dotnet build -c Release -v q --nologo stubs/SerialLauncher/SerialLauncher.csproj >/dev/null
(cd stubs/SerialLauncher/bin/Release/net48 &&
    LD_PRELOAD="$root/stubs/ttyshim.so" FONTCONFIG_FILE="$root/stubs/fonts.conf" exec mono SerialLauncher.exe) &
app=$!
trap 'kill $app 2>/dev/null' EXIT
python3 stubs/controller.py --model "$model"
