#!/usr/bin/env bash
# Starts the API stand-in, then the device stand-in with the app; the API stops when the device quits.
set -euo pipefail
cd "$(dirname "$0")"
port="${PORT:-5080}"
dotnet build QuavoFen.sln -v q -nologo
dotnet stubs/QuavoFen.Api/bin/Debug/net10.0/QuavoFen.Api.dll "http://127.0.0.1:$port/" > /tmp/quavofen-api.log 2>&1 &
api=$!
trap 'kill $api' EXIT
until curl -s "http://127.0.0.1:$port/api/general/ping" > /dev/null; do sleep 0.2; done
QUAVOFEN_API_URL="http://127.0.0.1:$port/" dotnet stubs/QuavoFen.Device/bin/Debug/net10.0/QuavoFen.Device.dll
