#!/usr/bin/env bash
# Builds everything and runs the tests, on a clean checkout on a new machine too.
set -euo pipefail
cd "$(dirname "$0")"
. ./mono-env.sh
dotnet test tests/QuantAnalyzer.Tests
