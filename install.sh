#!/usr/bin/env bash
# The install step: lays the install folder MTQuantAnalyzer/ (C:\MTQuantAnalyzer on Windows) out
# in a working folder under the names the code opens under Mono, where a backslash is no separator
# and "C:" no drive: "C:\MTQuantAnalyzer//Resources//responses//x.json" is the folder
# "C:\MTQuantAnalyzer" with Resources/responses/x.json inside, and every path written with
# backslashes only is one file name in the working folder. What the program saved there (data.bin,
# settings.bin) is left as it is.
# Usage: ./install.sh WORKDIR
set -euo pipefail
src="$(cd "$(dirname "$0")" && pwd)/MTQuantAnalyzer"
work="${1:?usage: install.sh WORKDIR}"
root='C:\MTQuantAnalyzer'
mkdir -p "$work/$root/Resources/responses"
cp "$src"/Resources/responses/*.json "$work/$root/Resources/responses/"
cp "$src/Resources/templates/sqdefault_template.htm" "$work/$root\\Resources\\templates\\sqdefault_template.htm"
