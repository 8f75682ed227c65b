#!/usr/bin/env bash
# Builds every project into bin/ and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Cylerio.slnx -nologo -v quiet
export MONO_IOMAP=all
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/NpSvcs.Tests.dll -noshadow
