#!/bin/sh
# Builds a signed APK from the template in shell/, the same steps as packpackage.bat:
#   packpackage.sh PACKAGE_ID COURSE FOLDER "APP NAME" "ICON"   (ICON may be empty)
# The APK is written to FOLDER/APP NAME.apk; a failing step stops the script.
set -e
here=$(cd "$(dirname "$0")" && pwd)
jar=${ANDROID_JAR:-/usr/share/android-framework-res/framework-res.apk}
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT

cp -R "$here/shell/." "$work/"
mkdir -p "$work/res/values" "$work/assets"
# The name is quoted so that aapt takes an apostrophe or a leading @ as text.
printf '<?xml version="1.0" encoding="utf-8"?>\n<resources><string name="app_name">"%s"</string></resources>\n' "$4" > "$work/res/values/strings.xml"
cp "$2" "$work/assets/"
if [ -n "$5" ]; then cp "$5" "$work/res/drawable/icon.png"; fi

aapt package -f -M "$work/AndroidManifest.xml" -S "$work/res" -A "$work/assets" -I "$jar" \
    --rename-manifest-package "$1" -F "$work/unaligned.apk"
zipalign -f 4 "$work/unaligned.apk" "$work/aligned.apk"
keystore="$here/genapk.keystore"
if [ ! -f "$keystore" ]; then
    keytool -genkeypair -keystore "$keystore" -storepass genapkshell -keypass genapkshell -alias genapk \
        -keyalg RSA -keysize 2048 -validity 10000 -dname "CN=GenApkShell"
fi
apksigner sign --ks "$keystore" --ks-pass pass:genapkshell --v4-signing-enabled false \
    --out "$3/$4.apk" "$work/aligned.apk"
