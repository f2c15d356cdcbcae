#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, Capstone for the disassembler stand-in), builds the solution
# and runs the tests under xvfb-run.
# Ends on a line "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v xvfb-run >/dev/null || need+=(xvfb xauth)
[ -e /usr/include/capstone/capstone.h ] || need+=(libcapstone-dev)
if [ ${#need[@]} -gt 0 ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q "${need[@]}"
fi
dotnet build ElreVia.sln -nologo -v q -clp:ErrorsOnly
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
xvfb-run -a ./run "$runner" tests/bin/Debug/Tests.dll -noshadow -noappdomain | tee tests/bin/results.txt
set -e
line=$(grep -E "Total: [0-9]+" tests/bin/results.txt | tail -1)
num() { echo "$line" | sed -E "s/.*$1: ([0-9]+).*/\1/"; }
total=$(num Total); failed=$(num Failed); errors=$(num Errors); skipped=$(num Skipped)
grep -F "[FAIL]" tests/bin/results.txt || true
echo "$((total - failed - errors - skipped)) passed, $((failed + errors)) failed"
[ "$((failed + errors))" = 0 ] && [ "$total" -gt 0 ]
