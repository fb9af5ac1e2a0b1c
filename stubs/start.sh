#!/usr/bin/env bash
# Builds the program and the stand-in for the operators' sites, starts the stand-in on port 8461,
# puts Config.xml (the proxy pointed at the stand-in) beside the program, then starts the program.
set -e
cd "$(dirname "$0")/.."
dotnet build src
dotnet build stubs
cp stubs/Config.xml src/bin/Debug/net48/Config.xml
mono stubs/bin/Debug/net48/Stubs.exe 8461 &
trap "kill $!" EXIT
mono src/bin/Debug/net48/FreeSMS.exe
