#!/usr/bin/env bash
# Starts the backend and analytics stand-in (stubs/Server), then the game (example/); the server stops with the game.
cd "$(dirname "$0")"
dotnet build Game.sln --nologo -v q -clp:ErrorsOnly || exit 1
dotnet stubs/Server/bin/Debug/net10.0/Server.dll 5391 & server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > /dev/tcp/127.0.0.1/5391) 2>/dev/null; do sleep 0.1; done
dotnet example/bin/Debug/net10.0/Example.dll "$@"
