#!/bin/bash
# Installs and starts what VaultProcessor needs on a Debian machine (run as root): Mono, Xvfb, PostgreSQL with a fresh
# Vault database made from src/VaultDbModel/VaultSchema.sql, vsftpd with the local user "rakuten", an SMTP server,
# and the "Pacific Standard Time" time-zone name that Newegg get orders asks for.
set -euo pipefail
cd "$(dirname "$0")/.."

packages="mono-complete xvfb postgresql vsftpd python3-aiosmtpd"
dpkg -s $packages >/dev/null 2>&1 || { apt-get update -q; DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages; }

[ -e "/usr/share/zoneinfo/Pacific Standard Time" ] || ln -s America/Los_Angeles "/usr/share/zoneinfo/Pacific Standard Time"

pg_lsclusters -h | grep -q '^15 main' || pg_createcluster 15 main
pg_lsclusters -h | grep -q '^15 main .* online' || pg_ctlcluster 15 main start
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
DROP DATABASE IF EXISTS vault WITH (FORCE);
SELECT 'CREATE ROLE vault LOGIN PASSWORD ''vault''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'vault')\gexec
CREATE DATABASE vault OWNER vault;
SQL
PGPASSWORD=vault psql -q -h 127.0.0.1 -U vault -d vault -v ON_ERROR_STOP=1 -f src/VaultDbModel/VaultSchema.sql

id rakuten >/dev/null 2>&1 || { useradd -m -s /bin/sh rakuten; echo rakuten:rakuten | chpasswd; }
install -d -o rakuten -g rakuten /home/rakuten/orders
pgrep -x vsftpd >/dev/null || { vsftpd scripts/vsftpd.conf </dev/null >/dev/null 2>&1 & }
pgrep -f "aiosmtpd .*2525" >/dev/null || { /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox /tmp/vaultprocessor-mail </dev/null >/dev/null 2>&1 & }
for port in 2121 2525; do
    for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
