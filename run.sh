#!/usr/bin/env bash
# Builds the solution and runs it under Mono on the stand-ins in stubs/.
#   bash run.sh                runs the tests (mode test, the default)
#   bash run.sh tester         starts ObleTixTester
#   bash run.sh example [CSV]  starts the example program on /dev/ttyUSB0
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

if [ "$mode" = tester ]; then
  exec mono ObleTixTester/bin/Debug/net48/ObleTixTester.exe
fi

# The Arduino's stand-in on /dev/ttyUSB0, and the modem lines that Mono sets when it opens it.
gcc -shared -fPIC -o stubs/modemlines.so stubs/modemlines.c -ldl
python3 stubs/arduino_nano.py /dev/ttyUSB0 &
nano=$!
trap 'kill $nano 2>/dev/null || true' EXIT
for _ in $(seq 50); do [ -e /dev/ttyUSB0 ] && break; sleep 0.1; done
preload="$PWD/stubs/modemlines.so"

case "$mode" in
  test) LD_PRELOAD="$preload" dotnet test ObleTix.sln --no-build ;;
  example) LD_PRELOAD="$preload" mono examples/ObleTixExample/bin/Debug/net48/ObleTixExample.exe /dev/ttyUSB0 ${2:+"$2"} ;;
  *) echo "unknown mode: $mode (test, tester or example [CSV])" >&2; exit 2 ;;
esac
