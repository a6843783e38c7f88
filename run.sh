#!/usr/bin/env bash
# Builds the solution and runs it under Mono on the stand-ins in stubs/.
#   bash run.sh                runs the tests (mode test, the default)
#   bash run.sh tester         starts ObleTixTester
set -euo pipefail
cd "$(dirname "$0")"
mode="${1:-test}"

if ! command -v mono >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi
dotnet build ObleTix.sln
# Mono keeps the Windows registry in files: the stand-in holds two serial ports.
export MONO_REGISTRY_PATH="$PWD/stubs/registry"

case "$mode" in
  test) dotnet test ObleTix.sln --no-build ;;
  tester) exec mono 002_ObleTixTester/bin/Debug/net48/ObleTixTester.exe ;;
  *) echo "unknown mode: $mode (test or tester)" >&2; exit 2 ;;
esac
