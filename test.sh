#!/bin/bash
# Builds every assembly into bin/ and runs all tests (tests/bin/*.Tests.dll) under Mono,
# inside Xvfb so the Windows Forms tests have a display. Prints "N passed, N failed".
set -e
cd "$(dirname "$0")"
dotnet build Locura.slnx -nologo -v:q
export MONO_IOMAP=all
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
xvfb-run -a mono "$runner" tests/bin/*.Tests.dll -noappdomain -xml tests/bin/results.xml
code=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
root = ET.parse('tests/bin/results.xml').getroot()
passed = sum(int(a.get('passed')) for a in root.iter('assembly'))
failed = sum(int(a.get('failed')) + int(a.get('errors', 0)) for a in root.iter('assembly'))
print(f'{passed} passed, {failed} failed')
PY
exit $code
