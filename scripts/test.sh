#!/usr/bin/env bash
# Builds the solution and runs the tests on the local PostgreSQL.
set -euo pipefail
cd "$(dirname "$0")/.."
export STRATEGYCENTER_INITIAL_ADMIN_PASSWORD="${STRATEGYCENTER_INITIAL_ADMIN_PASSWORD-@test001}"
bash scripts/postgres.sh
dotnet test StrategyCenter.sln
