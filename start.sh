#!/usr/bin/env bash
# Starts the program against the stand-in database: the database is started if it is not running,
# the program is built, then run under Mono with the stand-in notepad.exe first on the PATH.
set -euo pipefail
cd "$(dirname "$0")"
stubs/standin-db/start.sh
dotnet build Calranex.UnityConnection.AliasExtensionUpdate -c Release -v q -nologo
cd Calranex.UnityConnection.AliasExtensionUpdate/bin/Release/net48
PATH="$OLDPWD/stubs/notepad:$PATH" MONO_IOMAP=all exec mono CalranexUnityConnectionAliasExtensionUpdate.exe
