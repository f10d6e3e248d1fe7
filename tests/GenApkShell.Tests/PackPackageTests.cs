/*
 * Runs the genapk packpackage.bat script end to end and checks the APK it writes into the output
 * folder. Run starts a process in the test binary's folder and fails the test on a nonzero exit
 * code. Pack builds the script arguments in the form's order. The test packs twice into one
 * temporary folder, first with an empty icon path and then with a generated PNG.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace GenApkShell.Tests
{
    public class PackPackageTests
    {
        // Runs a program from the exe's folder and returns what it printed; it must succeed.
        static string Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // Putting the combined output in the assertion message shows the tool's errors
                // when it fails.
                Assert.True(process.ExitCode == 0, output);
                return output;
            }
        }

        // Runs the command line that Form1's Generate APK button builds.
        static void Pack(string id, string course, string folder, string name, string icon)
        {
            // Only the name and icon are quoted, so they may contain spaces; an empty icon becomes
            // a quoted empty argument.
            Run("cmd", "/c genapk" + Path.DirectorySeparatorChar + "packpackage.bat " + id + " " + course + " " + folder + " \"" + name + "\" \"" + icon + "\"");
        }

        [Fact]
        public void GenerateApkBuildsASignedApkWithTheCourseNameAndIcon()
        {
            // A random folder keeps each run's course file and APKs apart from other runs.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                string course = Path.Combine(folder, "course1.wtppt");
                File.WriteAllText(course, "course data");

                Pack("com.example.course1", course, folder, "My Course", "");
                // The APK is expected in the given folder, named after the course name with .apk
                // appended.
                string apk = Path.Combine(folder, "My Course.apk");
                // aapt's badging dump shows the package id and label that ended up in the APK.
                string badging = Run("aapt", "dump badging \"" + apk + "\"");
                Assert.Contains("package: name='com.example.course1'", badging);
                Assert.Contains("application-label:'My Course'", badging);
                using (var zip = ZipFile.OpenRead(apk))
                {
                    Assert.NotNull(zip.GetEntry("assets/course1.wtppt"));
                    // A META-INF manifest entry is taken as the sign that the APK was signed.
                    Assert.NotNull(zip.GetEntry("META-INF/MANIFEST.MF"));
                }

                string icon = Path.Combine(folder, "icon.png");
                using (var bitmap = new Bitmap(48, 48))
                {
                    bitmap.Save(icon, ImageFormat.Png);
                }
                Pack("com.example.course2", course, folder, "Course Two", icon);
                using (var zip = ZipFile.OpenRead(Path.Combine(folder, "Course Two.apk")))
                using (var stream = zip.GetEntry("res/drawable/icon.png").Open())
                using (var apkIcon = Image.FromStream(stream))
                {
                    // A 48 by 48 result shows the supplied icon was stored at its own size.
                    Assert.Equal(new Size(48, 48), apkIcon.Size);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
