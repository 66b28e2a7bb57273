#!/usr/bin/env bash
# Builds everything and runs all tests under Mono (Windows Forms needs a display: Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build TordeNia.sln -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Release/net48/Tests.dll -noshadow -noappdomain
