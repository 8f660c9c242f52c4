#!/bin/bash
# Builds the program and the tests, then runs every test under Mono on an X display.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$here/INE.Tests.csproj" -v q -nologo
export MONO_IOMAP=all
export PATH="$here/../stubs/bin:$PATH"
if [ -z "$DISPLAY" ]; then
	Xvfb :98 -screen 0 1400x900x24 >/dev/null 2>&1 &
	export DISPLAY=:98
	sleep 1
fi
cd "$here/bin/Debug/net48"
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" INE.Tests.dll -noshadow
