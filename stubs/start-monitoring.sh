#!/bin/bash
# Starts Monitoring on this machine: the HTTP stand-in (stubs/server: the vendor's server, which is
# also the licence server and refuses every licence; the VAT register; ARES; the events data) on
# 127.0.0.1 with a data folder of its own, Monitoring.exe.config pointed at it (the outside hosts'
# base URLs and the program's own data folder), then Monitoring.exe under Mono and Xvfb.
#   stubs/start-monitoring.sh [DATA_DIR]      (build first: dotnet build Monitoring.sln)
set -euo pipefail
cd "$(dirname "$0")/.."
DATA="$(realpath -m "${1:-${TMPDIR:-/tmp}/monitoring-data}")"
[ $# -gt 0 ] && shift
PORT="${PORT:-8765}"
BIN=Monitoring/bin/Debug/net48
mkdir -p "$DATA/server" "$DATA/BusinessData"
python3 stubs/server/server.py --port "$PORT" --data "$DATA/server" &
SERVER=$!
trap 'kill $SERVER' EXIT
URL="http://127.0.0.1:$PORT"
set_key() { sed -i "s#<add key=\"$1\" value=\"[^\"]*\"#<add key=\"$1\" value=\"$2\"#" "$BIN/Monitoring.exe.config"; }
set_key Server_syleLin "$URL/monitoringapp/"
set_key CheckConnectionPage "$URL/monitoringapp/"
set_key AdisRegURL "$URL"
set_key AdisRwsURL "$URL"
set_key AresURL "$URL/ares"
set_key DataPath "$DATA/BusinessData"
# The program knows another instance of itself by the process name; under Mono each program's process
# is named after the runtime's file, so the runtime runs as a copy named Monitoring.
RUNTIME="$DATA/runtime/Monitoring"
[ -x "$RUNTIME" ] || { mkdir -p "$DATA/runtime"; cp "$(readlink -f "$(command -v mono)")" "$RUNTIME"; }
export MONO_IOMAP=all LC_ALL=C.UTF-8
xvfb-run -a -s "-screen 0 1280x1024x24" "$RUNTIME" "$BIN/Monitoring.exe" "$@"
