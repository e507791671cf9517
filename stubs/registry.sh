#!/usr/bin/env bash
# Stand-in for the Windows registry key HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion, which
# PassportPC reads DisplayVersion from. Mono keeps HKLM as files under $MONO_REGISTRY_PATH
# (default /etc/mono/registry); this writes DisplayVersion = VERSION from /etc/os-release there.
set -euo pipefail
version=$(. /etc/os-release && echo "${VERSION:-}")
key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/microsoft/windows nt/currentversion"
mkdir -p "$key"
printf '<values><value name="DisplayVersion" type="string">%s</value></values>\n' "$version" > "$key/values.xml"
