#!/bin/bash
# Builds the program and starts it under Mono: ./run.sh [file]
set -e
here="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$here/src/INE.csproj" -c Release -v q -nologo >/dev/null
export MONO_IOMAP=all
export PATH="$here/stubs/bin:$PATH"
if [ -z "$DISPLAY" ]; then
	Xvfb :99 -screen 0 1400x900x24 >/dev/null 2>&1 &
	export DISPLAY=:99
	sleep 1
fi
file=""
[ -n "$1" ] && file="$(cd "$(dirname "$1")" && pwd)/$(basename "$1")"
cd "$here/src/bin/Release/net48"
exec mono INE.exe ${file:+"$file"}
