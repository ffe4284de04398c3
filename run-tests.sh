#!/usr/bin/env bash
# Installs what is missing (Debian packages), builds everything and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in mono-devel xvfb xauth libgdiplus fp-utils-3.2.2 gcc xchm; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
export MONO_IOMAP=all
dotnet build IECollector.slnx
xvfb-run -a dotnet test IECollector.slnx --no-build
