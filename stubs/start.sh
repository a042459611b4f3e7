#!/usr/bin/env bash
# Starts the program against the stand-ins: builds, starts the contacts web service stand-in on
# 127.0.0.1:$PORT, points the program's WebSite setting at it, names the sample Outlook and Google
# files, and starts the program with mono. Where there is no display: xvfb-run -a bash stubs/start.sh
set -eu
cd "$(dirname "$0")/.."
PORT=${PORT:-5080}
dotnet build ContactsImport.sln -v q -nologo
mono stubs/ContactsService/bin/Debug/net48/ContactsService.exe "$PORT" &
trap 'kill $!' EXIT
sed -i "s|key=\"WebSite\" value=\"[^\"]*\"|key=\"WebSite\" value=\"http://127.0.0.1:$PORT/WebService/General/\"|" src/bin/Debug/net48/ContactsImport.exe.config
export OUTLOOK_CONTACTS_FILE="$PWD/stubs/Outlook/contacts.json"
export GOOGLE_PEOPLE_FILE="$PWD/stubs/PeopleService/people.json"
LANG=${LANG:-C.UTF-8} MONO_IOMAP=all mono src/bin/Debug/net48/ContactsImport.exe
