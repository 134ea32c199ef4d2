#!/usr/bin/env bash
# The start command: builds, lays the install folder out in the working folder work/ (kept between
# runs, so saved settings and banner counts persist) and runs the terminal example there.
# Usage: ./run.sh HISTORY [REQUEST...]
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
history="$(realpath "${1:?usage: run.sh HISTORY [REQUEST...]}")"
shift
. "$here/mono-env.sh"
dotnet build "$here/example/TerminalHost" -nologo -v q >&2
mkdir -p "$here/work"
"$here/install.sh" "$here/work"
# The terminal's Files folder stands beside its Libraries folder; the window makes it the working
# folder. Under Mono "<library folder>/..\Files" is one name inside the library's folder.
ln -sfn "$here/work" "$here/example/TerminalHost/bin/Debug/net48/..\\Files"
cd "$here/work"
mono "$here/example/TerminalHost/bin/Debug/net48/TerminalHost.exe" "$history" "$@"
