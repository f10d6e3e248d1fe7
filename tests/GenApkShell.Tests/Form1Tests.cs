using System.Windows.Forms;
using Xunit;

// WinForms under Mono sometimes fails to open the X display while another test runs beside it,
// so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GenApkShell.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void StartWithCourseFileShowsItInTheCourseField()
        {
            string course = "/home/user/courses/course1.wtppt";
            using (var form = new Form1(new[] { course }))
            {
                Assert.Equal(course, form.Controls.Find("wtppt_fn", true)[0].Text);
            }
            // A bare file name names the file in the folder the tool was started from.
            System.Environment.CurrentDirectory = System.IO.Path.GetTempPath();
            using (var form = new Form1(new[] { "course1.wtppt" }))
            {
                Assert.Equal(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "course1.wtppt"), form.Controls.Find("wtppt_fn", true)[0].Text);
            }
        }

        [Fact]
        public void IsDomainTakesOnlyDottedIdsWithAShortLetterFirstSegment()
        {
            Assert.True(Form1.IsDomain("com.mydomain.courses1"));
            Assert.False(Form1.IsDomain("course1"));
            Assert.False(Form1.IsDomain("abcdefghijkl.courses1"));
            Assert.False(Form1.IsDomain("1com.mydomain"));
            Assert.False(Form1.IsDomain(""));
        }
    }
}
