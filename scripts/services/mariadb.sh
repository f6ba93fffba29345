#!/usr/bin/env bash
# Starts MariaDB on 127.0.0.1 if it is not running, then creates the test database ucfe_test, its
# user ucfe (password ucfe) and the schema of 010's MySqlDatabaseChannel. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")/../.."

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld
  chown mysql:mysql /run/mysqld
  if [ ! -d /var/lib/mysql/mysql ]; then
    mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  fi
  setsid mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 < /dev/null &
  for _ in $(seq 1 60); do
    mariadb-admin ping --silent >/dev/null 2>&1 && break
    sleep 1
  done
  mariadb-admin ping --silent >/dev/null
fi

mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS ucfe_test CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'ucfe'@'127.0.0.1' IDENTIFIED BY 'ucfe';
CREATE USER IF NOT EXISTS 'ucfe'@'localhost' IDENTIFIED BY 'ucfe';
GRANT ALL PRIVILEGES ON ucfe_test.* TO 'ucfe'@'127.0.0.1';
GRANT ALL PRIVILEGES ON ucfe_test.* TO 'ucfe'@'localhost';
FLUSH PRIVILEGES;
SQL

mariadb ucfe_test < Trx.Communication.Channels.Database/sql/MySqlDatabaseChannel.sql
