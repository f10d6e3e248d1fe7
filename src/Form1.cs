/*
 * A Windows Forms dialog collects a package id, app name, .wtppt course file and optional PNG
 * icon, then builds an APK by running a batch script through cmd. Labels and messages are picked
 * from two parallel arrays by the installed UI culture: zh-cn gets Chinese, every other culture
 * English. The constructor may prefill the course path from the first command-line argument. On a
 * valid click the form starts the script without waiting, shows the expected output path, then
 * ends its own process.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace GenApkShell
{
    public class Form1 : Form
    {
        /// <summary>
        /// InitializeComponent reads labels by index, so labels_zh and labels_en must keep the same order.
        /// </summary>
        string[] labels_zh = new string[] { "生成APK", "包名", "应用名", "WTPPT", "图标（可选）", "图标（128x128 可选）", "浏览" };
        string[] labels_en = new string[] { "Generate APK", "Package ID", "App Name", "WTPPT Embedded", "APP Icon(optional)", "App Icon (128x128) optional", "Browse" };
        /// <summary>
        /// button1_Click reads indices 0–3, 7 and 8 of whichever array res_t points to.
        /// </summary>
        string[] messages_zh = new string[] { "包名不可为空", "应用名不可为空", "WTPPT不可为空", "包名格式不正确", "图标（可选）", "图标（128x128 可选）", "浏览","wtppt路径中不可带有空格",
            "应用名或路径中不可带有特殊字符 (& | < > ^ % \")" };
        string[] messages_en = new string[] { "package name can not be blank", "App name can not be blank", "WTPPT can not be blank", "package name format is incorrect", "APP Icon(optional)", "App Icon (128x128) optional", "Browse",
            "There were blanks in the path of wtppt, it will result error. Please reset the path.",
            "App name and paths can not contain special characters (& | < > ^ % \")" };
        /// <summary>
        /// Set once in the constructor, before any click handler can read it.
        /// </summary>
        string[] res_t;

        /// <summary>
        /// These are characters cmd gives special meaning; the app name and paths reach cmd /c
        /// inside the script command line.
        /// </summary>
        static readonly char[] unsafe_chars = new char[] { '&', '|', '<', '>', '^', '%', '"' };

        public Form1(string[] args)
        {
            // The message index order must match between messages_zh and messages_en.
            if (CultureInfo.InstalledUICulture.Name.ToLower()== "zh-cn")
            {
                res_t = messages_zh;
            }
            else
            {
                res_t = messages_en;
            }

            InitializeComponent();
            if (args.Count()>0)
            {
                // Made full before the working folder changes below, so that a bare file name
                // still names the file in the folder the tool was started from.
                wtppt = Path.GetFullPath(args[0]);
                wtppt_fn.Text = wtppt;
            }
            // Makes the relative "genapk\packpackage.bat" in button1_Click resolve beside the
            // executable.
            Environment.CurrentDirectory = Application.StartupPath;
        }

        /// <summary>
        /// Only the constructor writes this; the click handler reads wtppt_fn.Text instead.
        /// </summary>
        string wtppt = "";

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            string[] res;
            if(CultureInfo.InstalledUICulture.Name.ToLower()== "zh-cn")
            {
                res = labels_zh;
            }
            else
            {
                res = labels_en;
            }
            this.icon_btn = new System.Windows.Forms.Button();
            this.genapk_btn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.icon_fn = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.app_name = new System.Windows.Forms.TextBox();
            this.wtppt_fn = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.wtppt_btn = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.l_package_id = new System.Windows.Forms.Label();
            this.packageid = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new Label();
            this.SuspendLayout();
            // 
            // icon_btn
            // 
            this.icon_btn.Location = new System.Drawing.Point(470, 148);
            this.icon_btn.Name = "icon_btn";
            this.icon_btn.Size = new System.Drawing.Size(64, 20);
            this.icon_btn.TabIndex = 4;
            this.icon_btn.Text = res[6];
            this.icon_btn.UseVisualStyleBackColor = true;
            this.icon_btn.Click += new System.EventHandler(this.button3_Click);
            // 
            // genapk_btn
            // 
            this.genapk_btn.Location = new System.Drawing.Point(221, 208);
            this.genapk_btn.Name = "genapk_btn";
            this.genapk_btn.Size = new System.Drawing.Size(96,28);
            this.genapk_btn.Text = res[0];
            this.genapk_btn.TabIndex = 5;
            this.genapk_btn.UseVisualStyleBackColor = true;
            this.genapk_btn.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(35, 153);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 12);
            this.label2.Text = res[4];
            // 
            // icon_fn
            // 
            this.icon_fn.Enabled = false;
            this.icon_fn.Location = new System.Drawing.Point(175, 148);
            this.icon_fn.Name = "icon_fn";
            this.icon_fn.Size = new System.Drawing.Size(289, 21);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(35, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 12);
            this.label1.Text = res[2];
            // 
            // app_name
            // 
            this.app_name.Location = new System.Drawing.Point(175, 67);
            this.app_name.Name = "app_name";
            this.app_name.Size = new System.Drawing.Size(158, 21);
            this.app_name.TabIndex = 2;
            // 
            // wtppt_fn
            // 
            this.wtppt_fn.Enabled = false;
            this.wtppt_fn.Location = new System.Drawing.Point(175, 104);
            this.wtppt_fn.Name = "wtppt_fn";
            this.wtppt_fn.Size = new System.Drawing.Size(289, 21);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(35, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 12);
            this.label4.Text = res[3];
            // 
            // wtppt_btn
            // 
            this.wtppt_btn.Location = new System.Drawing.Point(470, 104);
            this.wtppt_btn.Name = "wtppt_btn";
            this.wtppt_btn.Size = new System.Drawing.Size(64, 20);
            this.wtppt_btn.TabIndex = 3;
            this.wtppt_btn.Text = res[6];
            this.wtppt_btn.UseVisualStyleBackColor = true;
            this.wtppt_btn.Click += new System.EventHandler(this.button2_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(37, 175);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 12);
            this.label5.Text = "128x128 PNG";
            // 
            // l_package_id
            // 
            this.l_package_id.AutoSize = true;
            this.l_package_id.Location = new System.Drawing.Point(35, 27);
            this.l_package_id.Name = "l_package_id";
            this.l_package_id.Size = new System.Drawing.Size(0, 12);
            this.l_package_id.Text = res[1];
            // 
            // packageid
            // 
            this.packageid.Location = new System.Drawing.Point(175, 27);
            this.packageid.Name = "packageid";
            this.packageid.Size = new System.Drawing.Size(158, 21);
            this.packageid.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(359, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(197, 12);
            this.label6.Text = "(Example: com.mydomain.courses1)";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(359, 70);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(113, 12);
            this.label7.Text = "(Example: Course1)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 262);
            this.Controls.Add(this.l_package_id);
            this.Controls.Add(this.packageid);
            this.Controls.Add(this.wtppt_btn);
            this.Controls.Add(this.icon_btn);
            this.Controls.Add(this.genapk_btn);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.wtppt_fn);
            this.Controls.Add(this.icon_fn);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.app_name);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.Text = "Generate APK";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private Button icon_btn;
        private Button genapk_btn;
        private Label label2;
        private TextBox icon_fn;
        private Label label1;
        private TextBox app_name;
        private TextBox wtppt_fn;
        private Label label4;
        private Button wtppt_btn;
        private Label label5;
        private Label l_package_id;
        private TextBox packageid;
        private Label label6;
        private Label label7;

        /// <summary>
        /// Null or empty input returns false before the regex is used.
        /// </summary>
        public static bool IsMatch(string expression, string str)
        {
            Regex regex = new Regex(expression);
            if (String.IsNullOrEmpty(str))
            {
                return (false);
            }
            return (regex.IsMatch(str));
        }

        public static bool IsDomain(string str)
        {
            // The first segment starts with a letter and has at most 11 characters, and at least
            // one dotted segment must follow: "com.mydomain.courses1" passes, "course1" (no dot)
            // and "1com.x" (leading digit) fail.
            string pattern = @"^[a-zA-Z][-a-zA-Z0-9]{0,10}(\.[a-zA-Z0-9][-a-zA-Z0-9]{0,62})+$";
            return (IsMatch(pattern, str));
        }


        private void button1_Click(object sender, EventArgs e)
        {
            if (packageid.Text == "")
            {
                MessageBox.Show(res_t[0]);
                return;
            }
            // Blank input was caught just above, so this message covers format only.
            if (!IsDomain(packageid.Text))
            {
                MessageBox.Show(res_t[3]);
                return;
            }
            if (app_name.Text == "")
            {
                MessageBox.Show(res_t[1]);
                return;
            }
            if (wtppt_fn.Text == "")
            {
                MessageBox.Show(res_t[2]);
                return;
            }

            // The course path goes into the command unquoted, so a space would split it into two
            // arguments.
            if(wtppt_fn.Text.IndexOf(" ")>=0)
            {
                MessageBox.Show(res_t[7]);
                return;
            }

            if (app_name.Text.IndexOfAny(unsafe_chars) >= 0 || wtppt_fn.Text.IndexOfAny(unsafe_chars) >= 0 || icon_fn.Text.IndexOfAny(unsafe_chars) >= 0)
            {
                MessageBox.Show(res_t[8]);
                return;
            }
            

            string save_path = wtppt_fn.Text;
            // Keeps the folder of the course file, e.g. "C:\work\c1.wtppt" gives "C:\work"; the
            // APK is written there.
            save_path = save_path.Substring(0, save_path.LastIndexOf(Path.DirectorySeparatorChar));

            // Arguments are joined with single spaces and only the app name and the icon path are
            // quoted, so the course path must stay space-free (checked above). An empty icon still
            // passes "" so the fifth argument keeps its position.
            string parameter = "genapk" + Path.DirectorySeparatorChar + "packpackage.bat " + packageid.Text+" " + wtppt_fn.Text + " " + save_path + " " + "\"" + app_name.Text + "\"" + " "+"\"" + icon_fn.Text+"\"";
            // Returns at once; the script runs on its own and its result is not checked.
            Process.Start("cmd", "/c " + parameter);

            // The path is shown before the script finishes, so the file may not exist yet.
            MessageBox.Show("Save APK to " + save_path + Path.DirectorySeparatorChar + app_name.Text + ".apk");

            // Ends the process directly, without the usual form closing.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Cancelling the dialog leaves the current course path unchanged.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "WTPPT (*.wtppt)|*.wtppt";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                wtppt_fn.Text = dlg.FileName;
            }
            dlg.Dispose();

        }

        /// <summary>
        /// Cancelling leaves the icon path as it was; an empty icon path is still allowed.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "PNG (*.png)|*.png";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                icon_fn.Text = dlg.FileName;
            }
            dlg.Dispose();
        }
    }
}
