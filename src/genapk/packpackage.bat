@echo off
rem Builds a signed APK from the template in shell\, the same steps as packpackage.sh:
rem   packpackage.bat PACKAGE_ID COURSE FOLDER "APP NAME" "ICON"   (ICON may be empty)
rem The APK is written to FOLDER\APP NAME.apk; a failing step stops the script.
rem ANDROID_JAR names the android.jar (or framework-res.apk) that aapt links against.
setlocal
set "here=%~dp0"
if "%ANDROID_JAR%"=="" (
    echo ANDROID_JAR is not set
    exit /b 1
)
set "work=%TEMP%\genapk_%RANDOM%%RANDOM%"

xcopy /e /i /q "%here%shell" "%work%" >nul || goto fail
mkdir "%work%\res\values" "%work%\assets" 2>nul
rem The name is quoted so that aapt takes an apostrophe or a leading @ as text.
> "%work%\res\values\strings.xml" echo ^<?xml version="1.0" encoding="utf-8"?^>
>> "%work%\res\values\strings.xml" echo ^<resources^>^<string name="app_name"^>"%~4"^</string^>^</resources^>
copy /y "%~2" "%work%\assets\" >nul || goto fail
if not "%~5"=="" copy /y "%~5" "%work%\res\drawable\icon.png" >nul || goto fail

aapt package -f -M "%work%\AndroidManifest.xml" -S "%work%\res" -A "%work%\assets" -I "%ANDROID_JAR%" --rename-manifest-package %1 -F "%work%\unaligned.apk" || goto fail
zipalign -f 4 "%work%\unaligned.apk" "%work%\aligned.apk" || goto fail
set "keystore=%here%genapk.keystore"
if not exist "%keystore%" (
    keytool -genkeypair -keystore "%keystore%" -storepass genapkshell -keypass genapkshell -alias genapk -keyalg RSA -keysize 2048 -validity 10000 -dname "CN=GenApkShell" || goto fail
)
call apksigner sign --ks "%keystore%" --ks-pass pass:genapkshell --v4-signing-enabled false --out "%~3\%~4.apk" "%work%\aligned.apk" || goto fail
rmdir /s /q "%work%"
exit /b 0

:fail
rmdir /s /q "%work%" 2>nul
exit /b 1
