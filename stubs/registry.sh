#!/usr/bin/env bash
# Stand-in for the Windows registry keys PassportPC reads: DisplayVersion under
# HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion, and the full video memory size in the driver key
# of each card the WMI stand-in lists. Mono keeps HKLM as files under $MONO_REGISTRY_PATH (default
# /etc/mono/registry); this writes them there from the files under $WMI_ROOT (default /), as the WMI
# stand-in reads them.
set -euo pipefail
root="${WMI_ROOT:-}"
machine="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine"
version=$(. "$root/etc/os-release" && echo "${VERSION:-}")
key="$machine/software/microsoft/windows nt/currentversion"
mkdir -p "$key"
printf '<values><value name="DisplayVersion" type="string">%s</value></values>\n' "$version" > "$key/values.xml"

# The card's PNPDeviceID (PCI\ and its slot) names its Enum key, whose Driver value names the display
# class key that holds HardwareInformation.qwMemorySize.
display='{4d36e968-e325-11ce-bfc1-08002be10318}'
for card in "$root"/sys/class/drm/card*; do
    number=${card##*/card}
    [[ $number =~ ^[0-9]+$ ]] || continue
    slot=$(sed -n 's/^PCI_SLOT_NAME=//p' "$card/device/uevent" 2>/dev/null || true)
    vram=$(cat "$card/device/mem_info_vram_total" 2>/dev/null || true)
    [[ -n $slot && -n $vram ]] || continue
    index=$(printf '%04d' "$number")
    key="$machine/system/currentcontrolset/enum/pci/$slot"
    class="$machine/system/currentcontrolset/control/class/$display/$index"
    mkdir -p "$key" "$class"
    printf '<values><value name="Driver" type="string">%s</value></values>\n' "$display\\$index" > "$key/values.xml"
    printf '<values><value name="HardwareInformation.qwMemorySize" type="qword">%s</value></values>\n' "$vram" > "$class/values.xml"
done
