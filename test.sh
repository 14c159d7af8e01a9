#!/usr/bin/env bash
# Installs what the build and the tests need (Debian packages), builds the library, the
# stand-ins and the tests, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-devel libmono-system-windows-forms4.0-cil socat gcc libc6-dev xvfb xauth fonts-wqy-microhei"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    sudo=""
    [ "$(id -u)" = 0 ] || sudo=sudo
    $sudo apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq $missing >/dev/null
fi

# Lets Mono's SerialPort open a pseudo-terminal (stubs/modemlines.c).
mkdir -p build
gcc -shared -fPIC -O2 -o build/modemlines.so stubs/modemlines.c -ldl

# Lets the daily logs' paths with backslashes stay as they are.
export MONO_IOMAP=all
dotnet build examples/VermesExample -v quiet -nologo
LD_PRELOAD="$PWD/build/modemlines.so" xvfb-run -a dotnet test tests "$@"
