#!/usr/bin/env bash
# Starts MariaDB, the outside systems' stand-in (127.0.0.1:5090) and the back end (127.0.0.1:5080).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/mariadb.sh
dotnet build Wms.slnx -v q -nologo
dotnet run --no-build --project stubs/Wcs &
trap 'kill $! 2>/dev/null' EXIT
dotnet run --no-build --project src
