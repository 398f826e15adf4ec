#!/bin/sh
# Stand-in for the Windows batch file copyb.bat (`copy /b pkg_00+pkg_01+... temp.zip`), as a sh script.
# Run from <launcher>/_updater/: joins ../_temp/GameData/pkg_00, pkg_01, ... in order into ../_temp/GameData/temp.zip.
cd "$(dirname "$0")" || exit 1
cd ../_temp/GameData || exit 1

# the parts, in number order (pkg_00, pkg_01, ... pkg_99, pkg_100, ...)
kParts=$(ls | grep -E '^pkg_[0-9]+$' | sort -t _ -k 2 -n)
if [ -z "$kParts" ]; then
    echo "copyb.bat: no pkg_NN parts in $(pwd)" >&2
    exit 1
fi

rm -f temp.zip.part
for strPart in $kParts; do
    cat "$strPart" >> temp.zip.part || exit 1
done
mv -f temp.zip.part temp.zip || exit 1
echo "copyb.bat: joined $(echo $kParts | wc -w) parts into temp.zip"
