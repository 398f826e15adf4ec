#!/bin/sh
# Stand-in for the Windows batch file updater.bat (fetched from the CDN), as a sh script.
# Run from <launcher>/_updater/: copies the downloaded launcher files in ./cache/ over the launcher folder (..).
cd "$(dirname "$0")" || exit 1

if [ ! -d cache ]; then
    echo "updater.bat: no cache folder in $(pwd)" >&2
    exit 1
fi

# replace the launcher's files with the new ones (the folder's structure kept)
cp -R cache/. .. || exit 1
echo "updater.bat: copied $(find cache -type f | wc -l) files over $(cd .. && pwd)/"
