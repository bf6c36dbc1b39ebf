#!/usr/bin/env bash
# Builds the program, runs it under Mono against a new empty registry folder, and checks what it
# printed and the COM registration it wrote there.
set -u
cd "$(dirname "$0")"
dotnet build src -nologo -v q || exit 1
reg=$(mktemp -d)
trap 'rm -rf "$reg"' EXIT
out=$(MONO_REGISTRY_PATH=$reg mono src/bin/Debug/net48/RegisterOxygeneX64.exe)
key="$reg/ClassesRoot/clsid/{3a176f54-4595-432a-93bb-341bfbd6859c}"
class=BranoMex.Oxygene.VisualStudio.ExpressionEvaluator.OxygeneExpressionEvaluator
failed=0
check() { # values.xml, value name, value
  tr -d '\n' < "$1" 2>/dev/null | grep -qF "<value name=\"$2\"type=\"string\">$3</value>" ||
    { echo "not in $1: '$2' = $3"; failed=1; }
}
[ "$out" = "Expression evaluator COM registration, version 5.2.0.1
  Process bitness: 64-bit
  The expression evaluator's COM registration was written." ] || { echo "printed: $out"; failed=1; }
check "$key/values.xml" "" "$class"
check "$key/inprocserver32/values.xml" "" mscoree.dll
check "$key/inprocserver32/values.xml" ThreadingModel Both
check "$key/inprocserver32/values.xml" Class "$class"
check "$key/inprocserver32/values.xml" Assembly "BranoMex.Oxygene.VisualStudio.ExpressionEvaluator, Version=5.2.0.1, Culture=neutral, PublicKeyToken=3df3cad1b7aa5098"
check "$key/inprocserver32/values.xml" RuntimeVersion v2.0.50727
check "$key/progid/values.xml" "" "$class"
if [ $failed = 0 ]; then echo "1 passed, 0 failed"; else echo "0 passed, 1 failed"; exit 1; fi
