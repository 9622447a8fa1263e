#!/usr/bin/env bash
# Builds a fresh database from db/: schema, procedures (proc_*.sql), seed.
# Settings: EDU_DB_SOCKET (MariaDB's socket, as root), EDU_DB_NAME, EDU_DB_USER, EDU_DB_PASSWORD.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
sock=${EDU_DB_SOCKET:-$here/../.run/mariadb.sock}
name=${EDU_DB_NAME:-eduplate}
user=${EDU_DB_USER:-edu}
pass=${EDU_DB_PASSWORD:-edu}
sql() { mariadb --socket="$sock" -uroot --default-character-set=utf8mb4 "$@"; }
sql <<SQL
DROP DATABASE IF EXISTS \`$name\`;
CREATE DATABASE \`$name\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS '$user'@'127.0.0.1' IDENTIFIED BY '$pass';
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$pass';
GRANT ALL ON \`$name\`.* TO '$user'@'127.0.0.1';
GRANT ALL ON \`$name\`.* TO '$user'@'localhost';
SQL
for f in "$here"/schema.sql "$here"/proc_*.sql "$here"/seed.sql; do
  sql "$name" < "$f"
done
