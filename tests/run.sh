#!/bin/bash
dotnet build src || exit 1
out=$(mktemp)
poll() { for i in {1..50}; do grep -q $1 $out && return; sleep .2; done; }
{
    poll Press
    python3 -c "import socket
b = open('tests/3x2.png', 'rb').read()
for a, x in (b'other', b), (b'alive', b'nope'), (b'alive', b):
    socket.socket(2, 2).sendto(b'/osctest/' + a + b'\0\0,b\0\0' + len(x).to_bytes(4, 'big') + x + bytes(-len(x) % 4), ('127.0.0.1', 5103))"
    poll Received
    echo
} | timeout 60 script -qec 'mono src/bin/Debug/net48/Client.exe' /dev/null >$out && [ "$(tr -d '\r' <$out | grep -o 'Client: .*\|Received .*')" = "Client: Udp
Received [127.0.0.1]: /osctest/alive Image Size: {Width=3, Height=2}" ] && echo '1 passed, 0 failed' || { cat $out; echo '0 passed, 1 failed'; exit 1; }
