#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono.
#   bash run.sh                runs the tests (mode test, the default)
set -euo pipefail
cd "$(dirname "$0")"
mode="${1:-test}"

if ! command -v mono >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
dotnet build ObleTix.sln

case "$mode" in
  test) dotnet test ObleTix.sln --no-build ;;
  *) echo "unknown mode: $mode" >&2; exit 2 ;;
esac
