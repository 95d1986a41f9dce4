#!/usr/bin/env bash
# Stand-in for the update server: lays out version.txt (the version and the installer's md5sum)
# and Install_a_b_c_d.exe in a new folder and serves it with python3's http.server on 127.0.0.1.
# Usage: serve.sh INSTALLER VERSION PORT   (VERSION as a.b.c.d)
set -e
dir=$(mktemp -d)
cp "$1" "$dir/Install_${2//./_}.exe"
printf '%s\n%s\n' "$2" "$(md5sum < "$1" | cut -d' ' -f1)" > "$dir/version.txt"
echo "Serving $dir at http://127.0.0.1:$3/"
exec python3 -m http.server "$3" --bind 127.0.0.1 --directory "$dir"
