#!/usr/bin/env bash
# Builds the solution and runs the tests on the local PostgreSQL.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/postgres.sh
dotnet test StrategyCenter.sln
