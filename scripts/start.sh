#!/usr/bin/env bash
# Starts PostgreSQL, the outside-server stand-in (http://localhost:5100) and the program (http://localhost:5000).
set -euo pipefail
cd "$(dirname "$0")/.."
export STRATEGYCENTER_INITIAL_ADMIN_PASSWORD="${STRATEGYCENTER_INITIAL_ADMIN_PASSWORD-@test001}"
bash scripts/postgres.sh
dotnet build StrategyCenter.sln -v q -nologo
dotnet run --no-build --project stubs/OutsideServers &
trap 'kill $! 2>/dev/null' EXIT
for _ in $(seq 1 30); do curl -s -o /dev/null http://localhost:5100/recorded && break; sleep 1; done
dotnet run --no-build --project StrategyCenter.Api
