#!/usr/bin/env bash
# Starts PrivaTor against a meter stand-in of stubs/ and says what to enter in its main window:
#   stubs/start.sh tcp   Modbus TCP: modbus_meter.py on 127.0.0.1:5020
#   stubs/start.sh rtu   Modbus RTU: modbus_meter.py on a socat pty pair
#   stubs/start.sh mbus  M-Bus: mbus_meter.py on a socat pty pair
# The serial channels run the program with libptyfix.so preloaded, since a pty has no modem lines.
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
bin=$top/src/bin/Debug/net48
[ -f "$bin/PrivaTor.exe" ] || dotnet build "$top/src"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
preload=
case "${1:-}" in
tcp)
    /usr/bin/python3 "$top/stubs/modbus_meter.py" tcp 5020 &
    echo "Channel SocketTCP, IP 127.0.0.1, TCP port 5020, address 1, model Modbus_Meter"
    ;;
rtu | mbus)
    socat pty,raw,echo=0,link=/tmp/privator-ttyA pty,raw,echo=0,link=/tmp/privator-ttyB &
    while [ ! -e /tmp/privator-ttyB ]; do sleep 0.1; done
    if [ "$1" = rtu ]; then
        /usr/bin/python3 "$top/stubs/modbus_meter.py" rtu /tmp/privator-ttyB &
        echo "Channel Com, port /tmp/privator-ttyA, 9600 None 8 1, address 1, model Modbus_Meter"
    else
        /usr/bin/python3 "$top/stubs/mbus_meter.py" /tmp/privator-ttyB &
        echo "Channel Mbus, port /tmp/privator-ttyA, address 1, model MBus_Meter"
    fi
    preload=LD_PRELOAD=$bin/libptyfix.so
    ;;
*)
    echo "usage: $0 tcp|rtu|mbus" >&2
    exit 2
    ;;
esac
cd "$bin"
env $preload MONO_IOMAP=all mono PrivaTor.exe
