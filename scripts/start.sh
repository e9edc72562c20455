#!/bin/bash
# Starts VaultProcessor for a local run (as root): the machine set up with a fresh Vault database holding the task rows
# of stubs/local-run.sql, the marketplace stand-in on 127.0.0.1:8086 (log: /tmp/vaultprocessor-marketplace.log, process
# id: /tmp/vaultprocessor-marketplace.pid), a Rakuten order file on the FTP server, and the window (under Xvfb on :99
# when there is no display).
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
PGPASSWORD=vault psql -q -h 127.0.0.1 -U vault -d vault -v ON_ERROR_STOP=1 -o /dev/null -f stubs/local-run.sql
install -o rakuten -m 644 stubs/rakuten-orders.txt /home/rakuten/orders/RakutenOrders.txt
pkill -F /tmp/vaultprocessor-marketplace.pid -f marketplace_server.py 2>/dev/null || true
python3 stubs/marketplace_server.py 8086 stubs/marketplace-data.json </dev/null > /tmp/vaultprocessor-marketplace.log 2>&1 &
echo $! > /tmp/vaultprocessor-marketplace.pid
dotnet build src/VaultProcessor.csproj -v q -nologo
if [ -z "${DISPLAY:-}" ]; then
    Xvfb :99 -screen 0 1024x768x24 </dev/null >/dev/null 2>&1 &
    export DISPLAY=:99
fi
MONO_IOMAP=all exec mono src/bin/Debug/net48/VaultProcessor.exe
