#!/bin/sh
# Stand-in for the Windows batch file movefile.bat, as a sh script.
# Run from <launcher>/_updater/: moves what was unzipped into ../_temp/GameData/ (all but temp.zip and the
# pkg_NN parts) into the game folder named by GameDir= in ../playersetting.ini, replacing files.
cd "$(dirname "$0")" || exit 1
cd .. || exit 1
strLauncherDir=$(pwd)

# game folder: GameDir= of playersetting.ini; relative to the launcher folder; default ROO_PC/ as the launcher's
strGameDir=$(grep -E '^GameDir=' playersetting.ini 2>/dev/null | tail -n 1 | cut -d = -f 2- | tr -d '\r' | tr '\\' '/')
if [ -z "$strGameDir" ]; then
    strGameDir=ROO_PC/
fi
case "$strGameDir" in
    /*) ;;
    *) strGameDir="$strLauncherDir/$strGameDir" ;;
esac
strGameDir=${strGameDir%/}

cd _temp/GameData || exit 1
mkdir -p "$strGameDir" || exit 1

# every file but temp.zip and the parts (top level only), to the same relative path in the game folder
find . -type f ! -path ./temp.zip ! -path ./temp.zip.part ! -path './pkg_[0-9][0-9]' ! -path './pkg_[0-9][0-9][0-9]' -exec sh -c '
    strDest=$1
    shift
    for strFile in "$@"; do
        strFile=${strFile#./}
        mkdir -p "$strDest/$(dirname "$strFile")" && mv -f "$strFile" "$strDest/$strFile" || exit 1
    done
' sh "$strGameDir" {} + || exit 1

# the emptied folders
find . -depth -type d ! -name . -exec rmdir {} \; 2>/dev/null

# on Windows an .exe needs no mode bit; here the unzipped ro.exe stand-in may have lost its exec bit
if [ -f "$strGameDir/ro.exe" ]; then
    chmod +x "$strGameDir/ro.exe"
fi
echo "movefile.bat: moved the unzipped game files into $strGameDir/"
