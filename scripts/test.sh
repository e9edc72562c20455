#!/bin/bash
# Sets up the machine (scripts/setup.sh), then builds VaultProcessor and runs its tests (run as root).
# The tests start their own marketplace stand-in on 127.0.0.1:8086, so the one scripts/start.sh started is ended first;
# the window's tests run under Xvfb on :99 when there is no display.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
pkill -F /tmp/vaultprocessor-marketplace.pid -f marketplace_server.py 2>/dev/null || true
if [ -z "${DISPLAY:-}" ]; then
    Xvfb :99 -screen 0 1024x768x24 </dev/null >/dev/null 2>&1 &
    export DISPLAY=:99
fi
MONO_IOMAP=all dotnet test tests/VaultProcessor.Tests
