#!/usr/bin/env bash
# Installs MariaDB if missing and starts a private server on 127.0.0.1:3307 (lower_case_table_names=1),
# with the database and user that src/appsettings.json names. Does nothing if it already runs.
set -euo pipefail
DIR="${WMS_DB_DIR:-/tmp/wms-mariadb}"
PORT=3307
if ! command -v mariadbd >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if mariadb-admin --socket="$DIR/sock" -uroot ping >/dev/null 2>&1; then exit 0; fi
if [ ! -d "$DIR/data/mysql" ]; then
  mkdir -p "$DIR"
  mariadb-install-db --user=root --datadir="$DIR/data" --auth-root-authentication-method=normal >"$DIR/install.log" 2>&1
fi
mariadbd --user=root --datadir="$DIR/data" --socket="$DIR/sock" --port=$PORT --bind-address=127.0.0.1 \
  --lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci >"$DIR/server.log" 2>&1 &
for _ in $(seq 60); do
  mariadb-admin --socket="$DIR/sock" -uroot ping >/dev/null 2>&1 && break
  sleep 1
done
mariadb --socket="$DIR/sock" -uroot -e "CREATE DATABASE IF NOT EXISTS wms CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS 'wms'@'127.0.0.1' IDENTIFIED BY 'wms'; CREATE USER IF NOT EXISTS 'wms'@'localhost' IDENTIFIED BY 'wms';
  GRANT ALL ON *.* TO 'wms'@'127.0.0.1'; GRANT ALL ON *.* TO 'wms'@'localhost';"
