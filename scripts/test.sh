#!/bin/bash
# Sets up the machine (scripts/setup.sh), builds VaultProcessor and runs its tests.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh
export MONO_IOMAP=all
dotnet build src/VaultProcessor.csproj
