#!/usr/bin/env bash
# Builds the example host if needed and starts it with the stand-ins; commands come from standard
# input, for example: ./start.sh < examples/session.txt
set -euo pipefail
cd "$(dirname "$0")"
dotnet build examples/Host/Host.csproj -c Release -nologo -v q >/dev/null
exec xvfb-run -a mono examples/Host/bin/Release/net48/Host.exe
