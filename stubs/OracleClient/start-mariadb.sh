#!/usr/bin/env bash
# Stand-in for the Oracle database: MariaDB on 127.0.0.1:3306 (the OracleClient stand-in runs it in
# sql_mode ORACLE), with the database and user lanviren that mlconf/LocalServerConfiguration.xml names.
# Installs mariadb-server when missing and starts it when not running; running it twice is harmless.
set -e
if ! command -v mariadb-admin >/dev/null 2>&1 || ! [ -x /usr/sbin/mariadbd ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
  service mariadb start || (mysqld_safe --bind-address=127.0.0.1 --port=3306 >/dev/null 2>&1 &)
fi
for i in $(seq 1 60); do
  mariadb-admin ping >/dev/null 2>&1 && break
  sleep 1
done
mariadb-admin ping
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS lanviren;
CREATE USER IF NOT EXISTS 'lanviren'@'localhost' IDENTIFIED BY 'lanviren';
CREATE USER IF NOT EXISTS 'lanviren'@'127.0.0.1' IDENTIFIED BY 'lanviren';
GRANT ALL PRIVILEGES ON lanviren.* TO 'lanviren'@'localhost';
GRANT ALL PRIVILEGES ON lanviren.* TO 'lanviren'@'127.0.0.1';
SQL
