/*
 * Checks the road-price, standard-lot and similar-area map layers that each city folder stores as
 * shapefile triples (.SHP, .SHX, .DBF), and writes its findings to logs. The Start button runs one
 * of two passes. CheckStart walks five-digit city folders under the chosen folder, writes a
 * Shift_JIS .log into each, and can repair attributes. CheckStart_Kernel, chosen by /kernel, walks
 * prefecture folders and then city folders, and fills four shared CSV files. Both passes call a
 * per-layer checker that validates files and shape type, then hands the attribute table to one of
 * three field checkers chosen by mode 0, 1 or 2. Everything runs on the UI thread, and
 * Application.DoEvents between steps lets the Cancel button set a flag that IsCancel turns into a
 * prompt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Drawing.Imaging;

using System.Data.OleDb;

namespace RsnKChk
{
    /// <summary>
    /// Holds both the window state and all of the checking logic. The check methods read the check
    /// boxes and radio buttons directly and change button visibility as they go, so they have to
    /// run on the UI thread that owns the form, as they do when called from btnStart_Click.
    /// </summary>
    public class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Caption for the message boxes this form shows. The two log-file error boxes in
        /// CheckStart use the literal caption RsnKChk instead, so changing this constant does not
        /// change those two.
        /// </summary>
        public const string APP_NAME = "固定資産税路線価ﾁｪｯｸﾌﾟﾛｸﾞﾗﾑ";
        /// <summary>
        /// Connection-string prefix. Every caller appends the full path of an .mdb file directly
        /// after Data Source=, so the path must be the last part of the string. It is used for
        /// RsnK.mdb in the folder from the ini file and for RsnCDImage.mdb in the program folder.
        /// </summary>
        public const string MDB_PROVIDER = "Provider=Microsoft.Jet.OLEDB.4.0;Persist Security Info=False;Data Source=";
        /// <summary>
        /// Margin added on every side of a city's registered extent in IsConvert2 and IsConvert3,
        /// in the plane-coordinate units that XYtoHEIMEN returns. Example: converted edges left
        /// 5000 and right 9000 become 4000 and 10000, and top 2000 and bottom 7000 become 1000 and
        /// 8000.
        /// </summary>
        public const double D_HANI_RANGE = 1000;
        /// <summary>
        /// Bare ini file name given to GetPrivateProfileString in frmMain_Load. Because no folder
        /// is attached, the lookup follows the rule described where it is read.
        /// </summary>
        public const string RSN_INI = "ROSEN.ini";

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.Button btnSelectRootFolder;

        /// <summary>
        /// Folder that holds RsnK.mdb, taken from the SET/Path entry of the ini file at load.
        /// OpenCity and IsConvert3 append \RsnK.mdb to it. When the entry is empty, the program
        /// exits before this field is set.
        /// </summary>
        private string m_strBasePath;
        /// <summary>
        /// Root folder that both checks scan. At load it is the program folder, so pressing Start
        /// without choosing a folder scans the program's own subfolders. It changes only when the
        /// folder dialog returns OK.
        /// </summary>
        private string m_strCheckPath;
        /// <summary>
        /// Cancel request flag. Each run clears it before its first step, the Cancel button raises
        /// it, and IsCancel reads it between layers. It is left raised after a run ends, and the
        /// next run clears it again before any IsCancel call.
        /// </summary>
        private bool m_bCancel;
        /// <summary>
        /// Time point chosen by the radio buttons: 1, 2 or 3. It is set only at the start of
        /// CheckStart_Kernel and read by the three *_Kernel attribute checkers to decide which
        /// JITEN_n columns are range-checked and which pairs are compared.
        /// </summary>
        private int m_Jiten;
        /// <summary>
        /// Set when the program is started with /kernel: 開始 then runs CheckStart_Kernel.
        /// </summary>
        private bool m_bKernel;

        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Counts top-level folders: city folders in CheckStart and prefecture folders in
        /// CheckStart_Kernel. Each run resets it to 0 at the end.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;
        /// <summary>
        /// Shows the city code and the layer being checked. DoEvents after each update lets the new
        /// text paint before the layer starts.
        /// </summary>
        private System.Windows.Forms.Label lblInfo1;
        /// <summary>
        /// When ticked, CheckStart takes the quiet branch: it writes no section headers or no-error
        /// lines, and it deletes a city's log when that city's total is zero. It is disabled while
        /// a run is in progress.
        /// </summary>
        private System.Windows.Forms.CheckBox chkLogFile;
        /// <summary>
        /// Hidden by the designer. Each run shows it in place of Start and Close, and its click
        /// only raises m_bCancel.
        /// </summary>
        private System.Windows.Forms.Button cmdCancel;
        /// <summary>
        /// Read by CheckRosen at the start of each layer. When ticked, bad ANG, POINT, GAIRO_F,
        /// HYOTK_F and YOUTO values are overwritten and the .DBF is saved. It is not disabled
        /// during a run, so a change takes effect from the next layer.
        /// </summary>
        private System.Windows.Forms.CheckBox chkRepair;
        /// <summary>
        /// Hidden unless the form is built with /kernel. Its three radio buttons supply m_Jiten
        /// when CheckStart_Kernel begins, and rdoJiten1 is checked by default.
        /// </summary>
        private System.Windows.Forms.GroupBox grpJiten;
        private System.Windows.Forms.RadioButton rdoJiten3;
        private System.Windows.Forms.RadioButton rdoJiten2;
        private System.Windows.Forms.RadioButton rdoJiten1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// Reads one string value from an ini file into a caller-allocated buffer, where nSize
        /// counts characters. With CharSet.Auto the marshalled width follows the platform. That is
        /// why frmMain_Load sizes the buffer with SystemDefaultCharSize and reads it back with
        /// PtrToStringAuto.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, IntPtr lpReturnedString, int nSize, string lpFileName);


        /// <summary>
        /// Parameterless constructor used by the designer, and chained first by frmMain(bool). Used
        /// alone, it leaves m_bKernel false, so Start runs CheckStart.
        /// </summary>
        public frmMain()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Under mono, the caption that Text gives this form without a control box is taken
            // out of its client area when the window is made; setting the size again keeps it.
            this.ClientSize = this.ClientSize;
        }

        /// <summary>
        /// With bKernel, the window shows the time points of the batch check in place of the two
        /// check boxes, which the batch check does not read.
        /// </summary>
        public frmMain(bool bKernel)
            : this()
        {
            // Kept for btnStart_Click, which runs CheckStart_Kernel instead of CheckStart when
            // this is true.
            m_bKernel = bKernel;
            // The designer creates grpJiten hidden, so this assignment is the only place it
            // becomes visible.
            grpJiten.Visible = bKernel;
            chkLogFile.Visible = !bKernel;
            chkRepair.Visible = !bKernel;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null because InitializeComponent creates no container. The child
            // controls are released by base.Dispose through the form's Controls collection.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.label1 = new System.Windows.Forms.Label();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnSelectRootFolder = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblInfo1 = new System.Windows.Forms.Label();
            this.chkLogFile = new System.Windows.Forms.CheckBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.chkRepair = new System.Windows.Forms.CheckBox();
            this.grpJiten = new System.Windows.Forms.GroupBox();
            this.rdoJiten3 = new System.Windows.Forms.RadioButton();
            this.rdoJiten2 = new System.Windows.Forms.RadioButton();
            this.rdoJiten1 = new System.Windows.Forms.RadioButton();
            this.grpJiten.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "フォルダ：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFolder
            // 
            this.txtFolder.Location = new System.Drawing.Point(56, 8);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Size = new System.Drawing.Size(352, 19);
            this.txtFolder.TabIndex = 1;
            // 
            // btnSelectRootFolder
            // 
            this.btnSelectRootFolder.Location = new System.Drawing.Point(412, 8);
            this.btnSelectRootFolder.Name = "btnSelectRootFolder";
            this.btnSelectRootFolder.Size = new System.Drawing.Size(20, 19);
            this.btnSelectRootFolder.TabIndex = 2;
            this.btnSelectRootFolder.Text = "...";
            this.btnSelectRootFolder.Click += new System.EventHandler(this.btnSelectRootFolder_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStart.Location = new System.Drawing.Point(104, 139);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "開始";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClose.Location = new System.Drawing.Point(280, 139);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "閉じる";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(8, 48);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(424, 23);
            this.progressBar1.TabIndex = 5;
            // 
            // lblInfo1
            // 
            this.lblInfo1.Location = new System.Drawing.Point(8, 32);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new System.Drawing.Size(424, 16);
            this.lblInfo1.TabIndex = 7;
            // 
            // chkLogFile
            // 
            this.chkLogFile.Location = new System.Drawing.Point(8, 80);
            this.chkLogFile.Name = "chkLogFile";
            this.chkLogFile.Size = new System.Drawing.Size(305, 24);
            this.chkLogFile.TabIndex = 8;
            this.chkLogFile.Text = "エラーなしの時にログファイルを作らない";
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdCancel.Location = new System.Drawing.Point(192, 139);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 9;
            this.cmdCancel.Text = "中止";
            this.cmdCancel.Visible = false;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // chkRepair
            // 
            this.chkRepair.Location = new System.Drawing.Point(8, 106);
            this.chkRepair.Name = "chkRepair";
            this.chkRepair.Size = new System.Drawing.Size(200, 24);
            this.chkRepair.TabIndex = 10;
            this.chkRepair.Text = "エラーを自動修正する";
            // 
            // grpJiten
            // 
            this.grpJiten.Controls.Add(this.rdoJiten3);
            this.grpJiten.Controls.Add(this.rdoJiten2);
            this.grpJiten.Controls.Add(this.rdoJiten1);
            this.grpJiten.Location = new System.Drawing.Point(192, 80);
            this.grpJiten.Name = "grpJiten";
            this.grpJiten.Size = new System.Drawing.Size(235, 49);
            this.grpJiten.TabIndex = 11;
            this.grpJiten.TabStop = false;
            this.grpJiten.Text = "時点選択";
            this.grpJiten.Visible = false;
            // 
            // rdoJiten3
            // 
            this.rdoJiten3.AutoSize = true;
            this.rdoJiten3.Location = new System.Drawing.Point(153, 21);
            this.rdoJiten3.Name = "rdoJiten3";
            this.rdoJiten3.Size = new System.Drawing.Size(53, 16);
            this.rdoJiten3.TabIndex = 2;
            this.rdoJiten3.Text = "時点3";
            this.rdoJiten3.UseVisualStyleBackColor = true;
            // 
            // rdoJiten2
            // 
            this.rdoJiten2.AutoSize = true;
            this.rdoJiten2.Location = new System.Drawing.Point(89, 21);
            this.rdoJiten2.Name = "rdoJiten2";
            this.rdoJiten2.Size = new System.Drawing.Size(53, 16);
            this.rdoJiten2.TabIndex = 1;
            this.rdoJiten2.Text = "時点2";
            this.rdoJiten2.UseVisualStyleBackColor = true;
            // 
            // rdoJiten1
            // 
            this.rdoJiten1.AutoSize = true;
            this.rdoJiten1.Checked = true;
            this.rdoJiten1.Location = new System.Drawing.Point(24, 21);
            this.rdoJiten1.Name = "rdoJiten1";
            this.rdoJiten1.Size = new System.Drawing.Size(53, 16);
            this.rdoJiten1.TabIndex = 0;
            this.rdoJiten1.TabStop = true;
            this.rdoJiten1.Text = "時点1";
            this.rdoJiten1.UseVisualStyleBackColor = true;
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(440, 169);
            this.ControlBox = false;
            this.Controls.Add(this.grpJiten);
            this.Controls.Add(this.chkRepair);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.chkLogFile);
            this.Controls.Add(this.lblInfo1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnSelectRootFolder);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "路線価等業務管理システム論理チェックプログラム";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.grpJiten.ResumeLayout(false);
            this.grpJiten.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The [STAThread] attribute above is required, because FolderBrowserDialog needs a
            // single-threaded apartment. The switch /kernel starts the batch check.
            Application.Run(new frmMain(Array.IndexOf(args, "/kernel") >= 0));
        }


        /// <summary>
        /// Lets the user pick the root folder to scan. The dialog opens at the current
        /// m_strCheckPath, and Cancel leaves both the field and the text box unchanged.
        /// </summary>
        private void btnSelectRootFolder_Click(object sender, System.EventArgs e)
        {
            try
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();

                // Preselects the last chosen folder, or the program folder before any choice, so
                // repeated runs start from the same place.
                dlg.SelectedPath = m_strCheckPath;
                dlg.ShowNewFolderButton = false;
                dlg.Description = "ﾌｫﾙﾀﾞを選択して下さい。";

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // txtFolder is read-only, so this handler is the only code that changes what
                    // it shows, and the text always matches m_strCheckPath after a successful
                    // pick.
                    m_strCheckPath = dlg.SelectedPath;
                    txtFolder.Text = m_strCheckPath;
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or showing the dialog is shown with a stop icon. The
                // previous path stays in effect.
                MessageBox.Show(ex.Message, APP_NAME, MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }

        }

        //	開始ボタンのイベント
        private void btnStart_Click(object sender, System.EventArgs e)
        {
            // Any exception that escapes CheckStart ends up in the catch below as a message box,
            // and the idle buttons come back. Examples are a cast failure inside IsConvert3 or an
            // unreadable check folder.
            string strMsg = null;
            // Starts with None so the comparison below works only on a real answer from the
            // confirmation box.
            DialogResult retDB = DialogResult.None;

            try
            {
                // Confirmation before a run. Answering No returns without touching any control or
                // flag.
                strMsg = "ﾁｪｯｸﾌﾟﾛｸﾞﾗﾑを開始します。よろしいですか(Y/N)";
                retDB = MessageBox.Show(strMsg, APP_NAME,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (retDB == DialogResult.No)
                {
                    return;
                }

                //チェック開始
                if (m_bKernel)
                {
                    // Batch pass chosen at construction by /kernel. It writes CSV files in the
                    // root folder instead of per-city .log files.
                    CheckStart_Kernel();
                }
                else
                {
                    // Interactive pass that writes one .log per five-digit city folder and honours
                    // the repair and log check boxes.
                    CheckStart();
                }
            }
            catch (Exception ex)
            {
                // Both check methods hide Start and Close before their loops. This catch brings
                // them back after an escaped exception, so the window is not left showing only the
                // Cancel button.
                MessageBox.Show(ex.Message, APP_NAME, MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                //	ウィンドウの編集ボタンを押した時の設定
                chkLogFile.Enabled = true;
                btnStart.Visible = true;
                btnClose.Visible = true;
                cmdCancel.Visible = false;
                m_bCancel = true;
                lblInfo1.Text = "";
                // Clearing the bar here matches what the end of a normal run does, so the next run
                // starts from an empty bar.
                progressBar1.Value = 0;
            }
        }

        /// <summary>
        /// チェックを開始
        /// </summary>
        private void CheckStart()
        {
            // Runs the interactive check over every five-digit folder directly under
            // m_strCheckPath, in the order Directory.GetDirectories returns them. Each city's
            // layers are checked in a fixed order and written to that folder's own .log file.
            DataTable dt;
            string[] strDirs;
            string strCityCode = null;
            string[] strPath;
            string strLogFile = null;
            string strWork = null;
            string strMsg = null;
            short sKei;
            double dLeft;
            double dTop;
            double dRight;
            double dBottom;
            FileStream fs = null;
            StreamWriter sw = null;
            // Snapshot of chkLogFile at the start, taken before the box is disabled. True selects
            // the quiet branch, which counts findings and deletes logs that end with zero.
            bool bLogFileOut = chkLogFile.Checked;
            // Per-city sum of CheckRosen results. The quiet branch resets it at each city and
            // compares it with zero before deleting the log.
            int nErrCnt = 0;
            // Set by each IsCancel call. After the loop it decides between the cancelled and
            // finished messages.
            bool bCancel = false;

            //市区町村管理テーブルを取得
            dt = OpenCity();
            // OpenCity has already shown any message. Returning here happens before any button is
            // hidden, so the window stays idle and usable.
            if (dt == null)
            {
                return;
            }

            // From here until the end of the run only the Cancel button is shown. Each early
            // return below restores Start and Close itself.
            m_bCancel = false;
            chkLogFile.Enabled = false;
            btnStart.Visible = false;
            btnClose.Visible = false;
            cmdCancel.Visible = true;
            //
            //指定ﾌｫﾙﾀﾞの直下ﾌｫﾙﾀﾞを取得
            strDirs = Directory.GetDirectories(m_strCheckPath);
            //ｸﾞﾗﾌが進行するﾊﾞｰに設定する値の範囲を設定
            progressBar1.Minimum = 0;
            // The bar counts every subfolder, including ones skipped because their names are not
            // city codes. It therefore still reaches its maximum at the end of the loop.
            progressBar1.Value = 0;
            // Maximum equals the folder count, and Value is raised by one per folder, so Value
            // never passes Maximum.
            progressBar1.Maximum = strDirs.Length;
            //
            foreach (string strDir in strDirs)
            {
                //ｸﾞﾗﾌが進行するﾊﾞｰの値を設定
                progressBar1.Value = progressBar1.Value + 1;
                //
                Application.DoEvents();
                //フォルダ名を取得
                strPath = strDir.Split('\\', '/');
                // The folder's own name: a path ending in \12345 yields 12345. Splitting on both
                // separators handles paths written with either slash.
                strCityCode = strPath[strPath.Length - 1];
                // The split array is only needed for the name and is released at once.
                strPath = null;
                //
                if (strCityCode.Length == 5 && IsNumeric(strCityCode, false))
                {
                    // Only names of exactly five characters that all pass IsNumeric reach here,
                    // and other folders get no log. The log sits inside the city folder and takes
                    // its name, e.g. 12345\12345.log.
                    strLogFile = string.Format("{0}\\{1}.log", strDir, strCityCode);
                    // The old log is deleted first, so opening in Append mode below starts an
                    // empty file for this run.
                    if (File.Exists(strLogFile))
                    {
                        try
                        {
                            // A delete failure, for example a log held open elsewhere, stops the
                            // whole run rather than mixing old and new findings.
                            File.Delete(strLogFile);
                        }
                        catch (Exception e)
                        {
                            // The message shows the exception text and stack trace under the
                            // RsnKChk caption.
                            strMsg = "";
                            strMsg += "\n" + e.Message;
                            strMsg += "\n" + e.StackTrace;
                            System.Windows.Forms.MessageBox.Show(strMsg, "RsnKChk", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            //	ウィンドウの編集ボタンを押した時の設定
                            chkLogFile.Enabled = true;
                            // This return bypasses the end-of-run code, so the idle buttons, label
                            // and bar are restored here.
                            btnStart.Visible = true;
                            btnClose.Visible = true;
                            cmdCancel.Visible = false;
                            m_bCancel = true;
                            lblInfo1.Text = "";
                            progressBar1.Value = 0;
                            return;
                        }
                    }
                    try
                    {
                        // FileShare.Read lets another program view the log while it is being
                        // written.
                        fs = new FileStream(strLogFile,
                           FileMode.Append, FileAccess.Write, FileShare.Read);
                    }
                    catch (Exception e)
                    {
                        strMsg = "";
                        strMsg += "\n" + e.Message;
                        strMsg += "\n" + e.StackTrace;
                        // Opening the log can fail, for example on a read-only folder. The run
                        // stops with the same reset as a failed delete.
                        System.Windows.Forms.MessageBox.Show(strMsg, "RsnKChk", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        //	ウィンドウの編集ボタンを押した時の設定
                        chkLogFile.Enabled = true;
                        btnStart.Visible = true;
                        btnClose.Visible = true;
                        cmdCancel.Visible = false;
                        m_bCancel = true;
                        lblInfo1.Text = "";
                        progressBar1.Value = 0;
                        return;
                    }

                    //エンコードを「Shift_JIS」にしてStreamWriterオブジェクトを作成
                    Encoding enc = Encoding.GetEncoding("Shift_JIS");
                    // The writer wraps fs, so closing sw later also closes the underlying stream.
                    sw = new StreamWriter(fs, enc);
                    // AutoFlush together with the Flush inside WriteLineLog puts each line on disk
                    // as it is written, so the log is complete up to the last finished step if the
                    // run stops.
                    sw.AutoFlush = true;

                    // IsConvert3 finds the city in RsnK.mdb and returns its coordinate system and
                    // widened extent. It returns false when no generation lists the city or the
                    // database cannot be read. That city gets only this one line, and its log is
                    // kept even in quiet mode, because the delete check below sits in the other
                    // branch.
                    if (!IsConvert3(strCityCode, out sKei, out dLeft, out dTop, out dRight, out dBottom))
                    {
                        // The only line this city's log receives on the not-found path.
                        WriteLineLog(sw, "地図の登録情報が見つかりません。地図がｲﾝｽﾄｰﾙされているか確認して下さい。");
                        sw.Flush();
                        // Closed right away because no layer is checked for this city.
                        sw.Close();
                        sw = null;
                        fs.Close();
                        fs = null;
                    }
                    else
                    {
                        //路線価線のﾁｪｯｸ
                        if (!bLogFileOut)
                        {
                            // IsCancel is asked before every layer. A Yes leaves the foreach, so
                            // no later city is checked and the current layer sequence stops where
                            // it is.
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            // The label names the city and the layer, and DoEvents paints it and
                            // handles a pending Cancel click before the layer starts.
                            strWork = string.Format("{0}の路線価線をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            // Section header in the log. CheckRosen's findings for this layer
                            // follow it, and a zero result adds the no-error line under it.
                            WriteLineLog(sw, "-路線価線-");
                            //路線価線ファイルのﾁｪｯｸ
                            if (CheckRosen(0, strDir, "ROSN_LIN", sKei, strCityCode, MapShape.AmConstantKind.shpPolyLine, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                // Written only when CheckRosen counted nothing for this layer, so
                                // each section ends either with findings or with this line.
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }

                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            //矢印ﾚｲﾔをﾁｪｯｸする
                            strWork = string.Format("{0}の路線価矢印をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            WriteLineLog(sw, "-路線価矢印-");
                            //路線価矢印ﾌｧｲﾙのﾁｪｯｸ
                            if (CheckRosen(0, strDir, "ROSN_SYM", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }

                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            //番号ﾚｲﾔをﾁｪｯｸする
                            strWork = string.Format("{0}の路線価番号をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            WriteLineLog(sw, "-路線価番号-");
                            //路線価番号ﾌｧｲﾙのﾁｪｯｸ
                            if (CheckRosen(0, strDir, "ROSN_ANN", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }

                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            //標準宅地ﾚｲﾔをﾁｪｯｸする
                            strWork = string.Format("{0}の標準宅地をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            WriteLineLog(sw, "-標準宅地シンボル-");
                            //標準宅地点ﾌｧｲﾙのﾁｪｯｸ
                            if (CheckRosen(1, strDir, "HYOJ_SYM", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }

                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            //番号ﾚｲﾔをﾁｪｯｸする
                            strWork = string.Format("{0}の標準宅地番号をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            WriteLineLog(sw, "-標準宅地番号-");
                            //標準宅地番号ﾌｧｲﾙのﾁｪｯｸ
                            if (CheckRosen(1, strDir, "HYOJ_ANN", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }

                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            //状況類似地域範囲ﾌｧｲﾙのﾁｪｯｸ
                            strWork = string.Format("{0}の状況類似地域をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            WriteLineLog(sw, "-状況類似地域-");
                            //状況類似地域範囲ﾌｧｲﾙのﾁｪｯｸ
                            if (CheckRosen(2, strDir, "JYOU_LIN", sKei, strCityCode, MapShape.AmConstantKind.shpPolygon, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }

                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }

                            //状況類似地域番号ﾌｧｲﾙのﾁｪｯｸ
                            strWork = string.Format("{0}の状況類似地域番号をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            WriteLineLog(sw, "-状況類似地域番号-");
                            //状況類似地域番号ﾌｧｲﾙのﾁｪｯｸ
                            if (CheckRosen(2, strDir, "JYOU_ANN", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom) == 0)
                            {
                                WriteLineLog(sw, "ｴﾗｰはありませんでした。");
                            }
                        }
                        else
                        {
                            // Quiet branch: the same seven layers in the same order, with no
                            // section headers or no-error lines. Only CheckRosen's findings reach
                            // the log, and their sum decides whether the log survives.
                            nErrCnt = 0;
                            //路線価線のﾁｪｯｸ
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の路線価線をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            // Each result is added to the city total, so any finding in any layer
                            // keeps the log.
                            nErrCnt += CheckRosen(0, strDir, "ROSN_LIN", sKei, strCityCode, MapShape.AmConstantKind.shpPolyLine, sw, dLeft, dTop, dRight, dBottom);

                            //矢印ﾚｲﾔをﾁｪｯｸする
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の路線価矢印をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            //路線価矢印ﾌｧｲﾙのﾁｪｯｸ
                            nErrCnt += CheckRosen(0, strDir, "ROSN_SYM", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom);

                            //番号ﾚｲﾔをﾁｪｯｸする
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の路線価番号をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            //路線価番号ﾌｧｲﾙのﾁｪｯｸ
                            nErrCnt += CheckRosen(0, strDir, "ROSN_ANN", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom);

                            //標準宅地ﾚｲﾔをﾁｪｯｸする
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の標準宅地をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            //標準宅地点ﾌｧｲﾙのﾁｪｯｸ
                            nErrCnt += CheckRosen(1, strDir, "HYOJ_SYM", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom);

                            //番号ﾚｲﾔをﾁｪｯｸする
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の標準宅地番号をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            //標準宅地番号ﾌｧｲﾙのﾁｪｯｸ
                            nErrCnt += CheckRosen(1, strDir, "HYOJ_ANN", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom);

                            //状況類似地域範囲ﾌｧｲﾙのﾁｪｯｸ
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の状況類似地域をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            //状況類似地域範囲ﾌｧｲﾙのﾁｪｯｸ
                            nErrCnt += CheckRosen(2, strDir, "JYOU_LIN", sKei, strCityCode, MapShape.AmConstantKind.shpPolygon, sw, dLeft, dTop, dRight, dBottom);

                            //状況類似地域番号ﾌｧｲﾙのﾁｪｯｸ
                            bCancel = IsCancel();
                            if (bCancel)
                            {
                                break;
                            }
                            strWork = string.Format("{0}の状況類似地域番号をチェック中...", strCityCode);
                            lblInfo1.Text = strWork;
                            Application.DoEvents();
                            //状況類似地域番号ﾌｧｲﾙのﾁｪｯｸ
                            nErrCnt += CheckRosen(2, strDir, "JYOU_ANN", sKei, strCityCode, MapShape.AmConstantKind.shpPoint, sw, dLeft, dTop, dRight, dBottom);
                        }

                        // The writer and stream are closed after each city so the log is released
                        // before the next folder. Setting them to null keeps the check after the
                        // loop from closing them a second time.
                        sw.Flush();
                        sw.Close();
                        sw = null;
                        fs.Close();
                        fs = null;

                        // Example: with chkLogFile ticked, a city whose seven calls return 0, 0,
                        // 0, 0, 0, 0, 0 loses its log. A repair is counted as a finding, so a
                        // repaired city keeps its log.
                        if ((bLogFileOut) && (nErrCnt == 0))
                        {
                            File.Delete(strLogFile);
                        }
                    }
                }
            }

            // A cancel leaves the loop with the city's log still open.
            if (sw != null)
            {
                // Only a cancel leaves sw set here. Closing the writer and then the stream
                // releases the file.
                sw.Close();
                fs.Close();
            }

            // The table from OpenCity is released once every folder has been processed or the run
            // was cancelled.
            dt.Dispose();

            // After a cancel, IsCancel has already restored the idle buttons, so only a message is
            // needed. After a full pass the buttons are restored below.
            if (bCancel)
            {
                MessageBox.Show("中止しました。", APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("終了しました。", APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                //	ウィンドウの編集ボタンを押した時の設定
                chkLogFile.Enabled = true;
                btnStart.Visible = true;
                btnClose.Visible = true;
                cmdCancel.Visible = false;
                // Left raised until the next run clears it at its start.
                m_bCancel = true;
            }
            // Both outcomes clear the status label and bar, so the window looks the same after a
            // cancel as after a finish.
            lblInfo1.Text = "";
            progressBar1.Value = 0;

        }

        /// <summary>
        /// 登録範囲（ミリ単位）の取得
        /// </summary>
        /// <param name="dt">都市データテーブル</param>
        /// <param name="strCityCode">都市コード</param>
        /// <param name="sKei">座標系</param>
        /// <param name="nLeft">登録範囲左側</param>
        /// <param name="nTop">登録範囲上側</param>
        /// <param name="nRight">登録範囲右側</param>
        /// <param name="nBottom">登録範囲下側</param>
        /// <returns></returns>
        private bool IsConvert(DataTable dt, string strCityCode, out short sKei, out int nLeft, out int nTop, out int nRight, out int nBottom)
        {
            // Looks a city up in a preloaded table and returns its coordinate system and
            // registered extent, each multiplied by 10. The city code is inserted into the Select
            // filter without quotes, so 12345 gives CODE=12345. When several rows match, the first
            // is used. The casts to short and int need cells boxed as exactly those types; any
            // other type throws InvalidCastException.
            string strQuery;
            DataRow[] dr;
            // Every out value is zeroed first so all of them are defined on the not-found return.
            nLeft = nTop = nRight = nBottom = 0;
            sKei = 0;

            //検索条件を作る
            strQuery = string.Format("CODE={0}", strCityCode);

            //検索して
            dr = dt.Select(strQuery);

            //見つからなければエラー
            if (dr.Length == 0)
            {
                // No matching row: the caller receives false with zeroed outputs.
                return false;
            }

            //座標系を取得
            sKei = (short)dr[0]["座標系"];

            //登録情報を取得
            nLeft = (int)dr[0]["登録範囲LEFT"] * 10;
            // Each stored edge is multiplied by 10, e.g. a TOP of 2500 becomes 25000. Int
            // arithmetic limits a stored edge to about 214 million before the product overflows.
            nTop = (int)dr[0]["登録範囲TOP"] * 10;
            nRight = (int)dr[0]["登録範囲RIGHT"] * 10;
            nBottom = (int)dr[0]["登録範囲BOTTOM"] * 10;

            return true;
        }

        /// <summary>
        /// 登録範囲（メートル単位）の取得
        /// </summary>
        /// <param name="dt">都市データテーブル</param>
        /// <param name="strCityCode">都市コード</param>
        /// <param name="sKei">座標系</param>
        /// <param name="dLeft">登録範囲左側</param>
        /// <param name="dTop">登録範囲上側</param>
        /// <param name="dRight">登録範囲右側</param>
        /// <param name="dBottom">登録範囲下側</param>
        /// <returns></returns>
        private bool IsConvert2(DataTable dt, string strCityCode, out short sKei, out double dLeft, out double dTop, out double dRight, out double dBottom)
        {
            // Same lookup as IsConvert, but turns the extent into plane coordinates. The corners
            // (LEFT, TOP) and (RIGHT, BOTTOM), each multiplied by 10, pass first through
            // CMapConvert.ConvertMap and then through XYtoHEIMEN for the row's coordinate system.
            // The result is widened by D_HANI_RANGE on every side.
            string strQuery;
            DataRow[] dr;
            int nLeft, nTop;
            int nMapLeft = 0;
            int nMapTop = 0;
            int nMapRight = 0;
            int nMapBottom = 0;

            // One converter instance serves both corners.
            ActiveMap.Map.MapObject.CMapConvert clsMapConv = new ActiveMap.Map.MapObject.CMapConvert();

            // Zeroed so every out value is defined on the not-found return.
            dLeft = dTop = dRight = dBottom = 0;
            sKei = 0;

            //検索条件を作る
            strQuery = string.Format("CODE={0}", strCityCode);

            //検索して
            dr = dt.Select(strQuery);

            //見つからなければエラー
            if (dr.Length == 0)
            {
                // No row has this code: false, with zeroed outputs.
                return false;
            }

            //座標系を取得
            sKei = (short)dr[0]["座標系"];

            //登録情報を取得
            nLeft = (int)dr[0]["登録範囲LEFT"] * 10;
            nTop = (int)dr[0]["登録範囲TOP"] * 10;
            // ConvertMap writes its results through the ref arguments, which is why the four map
            // variables start at 0. It has to run before XYtoHEIMEN, which takes these converted
            // values.
            clsMapConv.ConvertMap(nLeft, nTop, ref nMapLeft, ref nMapTop);

            // nLeft and nTop are reused to carry the second corner, RIGHT and BOTTOM.
            nLeft = (int)dr[0]["登録範囲RIGHT"] * 10;
            nTop = (int)dr[0]["登録範囲BOTTOM"] * 10;
            clsMapConv.ConvertMap(nLeft, nTop, ref nMapRight, ref nMapBottom);

            // Both corners use the coordinate system sKei read from the same row, so they end up
            // in one plane system.
            ActiveMap.Map.MapObject.CMapCalc.XYtoHEIMEN(nMapLeft, nMapTop, sKei, ref dLeft, ref dTop);
            ActiveMap.Map.MapObject.CMapCalc.XYtoHEIMEN(nMapRight, nMapBottom, sKei, ref dRight, ref dBottom);

            //1000メートルの範囲を広げる
            dLeft = dLeft - D_HANI_RANGE;
            dTop = dTop - D_HANI_RANGE;
            dRight = dRight + D_HANI_RANGE;
            dBottom = dBottom + D_HANI_RANGE;

            return true;
        }

        /// <summary>
        /// 登録範囲（メートル単位）の取得
        /// </summary>
        /// <param name="strCityCode">都市コード</param>
        /// <param name="sKei">座標系</param>
        /// <param name="dLeft">登録範囲左側</param>
        /// <param name="dTop">登録範囲上側</param>
        /// <param name="dRight">登録範囲右側</param>
        /// <param name="dBottom">登録範囲下側</param>
        /// <returns></returns>
        private bool IsConvert3(string strCityCode, out short sKei, out double dLeft, out double dTop, out double dRight, out double dBottom)
        {
            // Finds a city's extent in RsnK.mdb without a preloaded table. It lists the
            // generations in AttMdb by Identity in descending order and loads each
            // MAP_VIEW<Identity> table in turn. It stops at the first row whose CODE, or failing
            // that 統廃合CODE, equals the city code. That row is converted as in IsConvert2. The
            // result is false when the database cannot be opened, a query fails, or no generation
            // lists the city.
            string strQuery;
            DataTable dt = null;
            DataTable dtIdentity = null;
            DataRow[] dr;
            int nLeft, nTop;
            int nMapLeft = 0;
            int nMapTop = 0;
            int nMapRight = 0;
            int nMapBottom = 0;
            ActiveMap.Map.MapObject.CMapConvert clsMapConv = new ActiveMap.Map.MapObject.CMapConvert();
            // Result flag. It becomes true only after a matching row has been converted, so every
            // early return reports false.
            bool bInst = false;

            dLeft = dTop = dRight = dBottom = 0;
            sKei = 0;

            //データベースのﾊﾟｽを作る
            OleDbConnection conn = new OleDbConnection();
            // The folder comes from the ini entry and the file name is fixed.
            conn.ConnectionString = MDB_PROVIDER + m_strBasePath + "\\RsnK.mdb";
            try
            {
                // Only an OleDbException is caught and reported here. Any other exception type
                // propagates to btnStart_Click's message box.
                conn.Open();
            }
            catch (OleDbException)
            {
                MessageBox.Show("選択されたドライブにはファイル「RsnK.mdb」が存在しません。", APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // bInst is still false, so CheckStart writes the map-not-found line for this city
                // after the message box closes.
                return bInst;
            }

            //世代の一覧を新しい順に取得する
            strQuery = "SELECT Identity FROM AttMdb ORDER BY Identity DESC";
            dtIdentity = new DataTable();
            OleDbDataAdapter adapter1 = new OleDbDataAdapter();
            adapter1.SelectCommand = conn.CreateCommand();
            adapter1.SelectCommand.CommandText = strQuery;
            try
            {
                // A failure here closes the connection and returns false without a message.
                adapter1.Fill(dtIdentity);
            }
            catch (Exception)
            {
                adapter1.Dispose();
                conn.Close();
                conn.Dispose();
                conn = null;
                return bInst;
            }


            //各世代のMAP_VIEWをループで回して

            for (int i = 0; i < dtIdentity.Rows.Count; i++)
            {
                // The table name is built from the Identity text, so Identity 3 gives MAP_VIEW3.
                // If that table cannot be read, Fill throws and the search ends with false instead
                // of moving on to the next generation.
                strQuery = "SELECT * FROM MAP_VIEW" + (string)dtIdentity.Rows[i][0];
                dt = new DataTable();
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                adapter.SelectCommand = conn.CreateCommand();
                adapter.SelectCommand.CommandText = strQuery;
                try
                {
                    adapter.Fill(dt);
                }
                catch (Exception)
                {
                    adapter.Dispose();
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                    return bInst;
                }
                // The adapter is released per generation, and the connection stays open for the
                // next query.
                adapter.Dispose();

                //検索条件を作る
                strQuery = string.Format("CODE={0}", strCityCode);

                //検索して
                dr = dt.Select(strQuery);

                //見つからなければ統廃合CODEで探す
                if (dr.Length == 0)
                {
                    // Fallback: the same code is looked up in the 統廃合CODE column, so a row is
                    // found when the code appears only there.
                    strQuery = string.Format("統廃合CODE={0}", strCityCode);
                    dr = dt.Select(strQuery);

                    if (dr.Length == 0)
                    {
                        // Neither column matches in this generation. Its table is released and the
                        // next generation in the sorted order is tried.
                        dt.Dispose();
                        continue;
                    }
                }

                //座標系を取得
                sKei = (short)dr[0]["座標系"];

                //登録情報を取得
                nLeft = (int)dr[0]["登録範囲LEFT"] * 10;
                nTop = (int)dr[0]["登録範囲TOP"] * 10;
                clsMapConv.ConvertMap(nLeft, nTop, ref nMapLeft, ref nMapTop);

                nLeft = (int)dr[0]["登録範囲RIGHT"] * 10;
                nTop = (int)dr[0]["登録範囲BOTTOM"] * 10;
                clsMapConv.ConvertMap(nLeft, nTop, ref nMapRight, ref nMapBottom);

                ActiveMap.Map.MapObject.CMapCalc.XYtoHEIMEN(nMapLeft, nMapTop, sKei, ref dLeft, ref dTop);
                ActiveMap.Map.MapObject.CMapCalc.XYtoHEIMEN(nMapRight, nMapBottom, sKei, ref dRight, ref dBottom);

                //1000メートルの範囲を広げる
                dLeft = dLeft - D_HANI_RANGE;
                dTop = dTop - D_HANI_RANGE;
                dRight = dRight + D_HANI_RANGE;
                dBottom = dBottom + D_HANI_RANGE;

                // Setting the flag and breaking means the first generation in the sorted order
                // that lists the city wins, and later ones are not read.
                bInst = true;
                break;
            }

            // The connection is closed on both the found and not-found paths.
            dtIdentity.Dispose();
            conn.Close();
            conn.Dispose();
            conn = null;

            return bInst;
        }

        /// <summary>
        /// 市区町村テーブルをオープンする
        /// </summary>
        /// <returns></returns>
        private DataTable OpenCity()
        {
            // Loads the whole MAP_INSTALL table from RsnK.mdb. If the connection fails, it shows a
            // message and returns null. If the query fails, it returns null without a message. On
            // success the connection is closed before the filled table is returned.
            string strQuery;

            //データベースのﾊﾟｽを作る
            OleDbConnection conn = new OleDbConnection();
            // Same path rule as IsConvert3: the ini folder followed by \RsnK.mdb.
            conn.ConnectionString = string.Format("{0}{1}\\RsnK.mdb", MDB_PROVIDER, m_strBasePath);
            try
            {
                conn.Open();
            }
            catch (OleDbException)
            {
                MessageBox.Show("選択されたドライブにはファイル「RosenH12.mdb」が存在しません。", APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            // SQLを作る
            strQuery = "SELECT * FROM MAP_INSTALL";
            DataTable dt = new DataTable();
            OleDbDataAdapter adapter = new OleDbDataAdapter();
            adapter.SelectCommand = conn.CreateCommand();
            adapter.SelectCommand.CommandText = strQuery;
            try
            {
                // The table is filled in full, so its size grows with MAP_INSTALL.
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                adapter.Dispose();
                conn.Close();
                conn.Dispose();
                conn = null;
                return null;
            }
            adapter.Dispose();
            conn.Close();
            conn.Dispose();
            conn = null;
            // The caller owns the returned table and disposes it at the end of CheckStart.
            return dt;
        }

        /// <summary>
        /// 数値判定
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="bPeriod"></param>
        /// <returns></returns>
        private bool IsNumeric(string strValue, bool bPeriod)
        {
            // Empty text returns false. Every character must satisfy Char.IsNumber, which accepts
            // any Unicode numeric character, so full-width digits such as '１２３' pass. With bPeriod
            // true, '.' is also allowed any number of times and in any position, so '1..2' and '.'
            // pass. Signs, commas and spaces never pass.
            char[] values;
            bool bAns = true;

            if (strValue.Length == 0)
            {
                return false;
            }

            values = strValue.ToCharArray();
            foreach (char value in values)
            {
                if (!Char.IsNumber(value))
                {
                    if (bPeriod)
                    {
                        if (value == '.')
                        {
                            continue;
                        }
                        bAns = false;
                        break;
                    }
                    else
                    {
                        bAns = false;
                        break;
                    }
                }
            }

            return bAns;
        }

        /// <summary>
        /// シェープ・属性データのチェック
        /// </summary>
        /// <param name="nMode">0:路線価 1:標準宅地 2:状況類似</param>
        /// <param name="strFolder"></param>
        /// <param name="strName"></param>
        /// <param name="sKei"></param>
        /// <param name="strCode"></param>
        /// <param name="sType"></param>
        /// <param name="sw"></param>
        /// <param name="dLeft"></param>
        /// <param name="dTop"></param>
        /// <param name="dRight"></param>
        /// <param name="dBottom"></param>
        /// <returns></returns>
        private int CheckRosen(int nMode, string strFolder, string strName, short sKei, string strCode, short sType, StreamWriter sw, double dLeft, double dTop, double dRight, double dBottom)
        {
            // Checks one layer named strName in a city folder and returns its number of findings,
            // writing each one to sw. The .SHP, .SHX and .DBF must all exist, the .SHP must open,
            // the .DBF must load, the header box must lie inside the extent, the shape type must
            // match sType or be null, and the shape count must equal the row count. The first
            // failure after the existence checks, except the box test, ends the check. Then the
            // checker for nMode runs, and with repair on, a changed table is saved.
            string strPath;
            string strFile;
            bool bNoFile = false;
            MapShape.AmShape clsShape = null;
            DataTable dt = null;
            MapShape.ShapePolyLines clsPolyLines = null;
            MapShape.ShapePoints clsPoints = null;
            MapShape.ShapePolygons clsPolygons = null;
            int nErrCnt = 0;
            // One CdBase object loads the .DBF into dt and later writes it back. The checkers edit
            // dt's rows in place, so the save uses the same object that produced them.
            dBaseCtrl.CdBase db = new dBaseCtrl.CdBase();
            // Read once per layer. Because the box stays enabled during a run, ticking it mid-run
            // affects only layers that start afterwards.
            bool bRepair = chkRepair.Checked;
            bool bUpdate = false;

            //ﾌｧｲﾙが存在するか？
            strPath = string.Format("{0}\\{1}.SHP", strFolder, strName);
            // All three existence tests run before returning, so a folder without this layer logs
            // up to three lines and counts 3.
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, string.Format("{0}.SHPファイルが存在しません。", strName));
                nErrCnt++;
            }
            strPath = string.Format("{0}\\{1}.SHX", strFolder, strName);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, string.Format("{0}.SHXファイルが存在しません。", strName));
                nErrCnt++;
            }
            strPath = string.Format("{0}\\{1}.DBF", strFolder, strName);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, string.Format("{0}.DBFファイルが存在しません。", strName));
                nErrCnt++;
            }

            //いずれかのﾌｧｲﾙが存在しなかったら終了
            if (bNoFile)
            {
                // Nothing is opened when any of the three files is missing.
                return nErrCnt;
            }

            //ﾌｧｲﾙ名を作り直す
            strFile = string.Format("{0}.SHP", strName);

            //図形ﾌｧｲﾙのｵｰﾌﾟﾝ
            strPath = string.Format("{0}\\{1}.SHP", strFolder, strName);
            clsShape = new MapShape.AmShape();
            try
            {
                // If opening fails, one line is logged, one finding is counted, and nothing else
                // is checked.
                clsShape.OpenShapeFile(strPath);
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルをオープンできません。", strFile));
                nErrCnt++;
                return nErrCnt;
            }

            //DBﾌｧｲﾙを取得
            try
            {
                strPath = string.Format("{0}\\{1}.DBF", strFolder, strName);
                // A load failure is reported as attributes not readable, and the check ends with
                // one more finding.
                dt = db.OpenDatabase(strPath);
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルの属性を取得できません。", strFile));
                nErrCnt++;
                return nErrCnt;
            }

            // A file whose shape type is null skips the box test and goes straight to the type
            // checks.
            if (clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
            {
                strPath = string.Format("{0}\\{1}.SHP", strFolder, strName);
                // IsBoundingBox reads the header box straight from disk. A false result, including
                // an unreadable header, is counted, but checking goes on.
                if (!IsBoundingBox(strPath, sKei, dLeft, dTop, dRight, dBottom))
                {
                    // The two strings are joined with nothing between them, so the line starts
                    // with the file name followed by the message text.
                    WriteLineLog(sw, strFile, "ファイルは市町村領域に収まっていません。");
                    nErrCnt++;
                }
            }

            // Points are expected. Any other non-null type ends the check with one more finding,
            // and a null type returns the count so far without checking attributes.
            if (sType == MapShape.AmConstantKind.shpPoint)
            {
                if (clsShape.ShapeType != MapShape.AmConstantKind.shpPoint && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルはシェープの種類がポイントではありません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }

                if (clsShape.ShapeType == MapShape.AmConstantKind.shpNull)
                {
                    return nErrCnt;
                }

                clsPoints = clsShape.ShapePoints;
                // Shapes and attribute rows are paired by position, so the counts must agree
                // before any row is checked. For example, 120 points and 119 rows stop here with
                // one finding.
                if (clsPoints.ShapePointsData.Count != dt.Rows.Count)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }
            }
            else if (sType == MapShape.AmConstantKind.shpPolyLine)
            {
                // Same pattern for polylines: a wrong type counts and stops, and a null type
                // returns quietly.
                if (clsShape.ShapeType != MapShape.AmConstantKind.shpPolyLine && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルはシェープの種類がポリラインではありません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }

                if (clsShape.ShapeType == MapShape.AmConstantKind.shpNull)
                {
                    return nErrCnt;
                }

                clsPolyLines = clsShape.ShapePolyLines;
                // The polyline count must equal the row count for the same positional pairing.
                if (clsPolyLines.ShapePolyLinesData.Count != dt.Rows.Count)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }
            }
            else if (sType == MapShape.AmConstantKind.shpPolygon)
            {
                // Same pattern for polygons.
                if (clsShape.ShapeType != MapShape.AmConstantKind.shpPolygon && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルはシェープの種類がポリゴンではありません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }

                if (clsShape.ShapeType == MapShape.AmConstantKind.shpNull)
                {
                    return nErrCnt;
                }

                clsPolygons = clsShape.ShapePolygones;
                // The polygon count must equal the row count before any attribute is checked.
                if (clsPolygons.PolygonsData.Count != dt.Rows.Count)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }
            }

            // From here messages name the .DBF, because the remaining checks concern attributes.
            strFile = string.Format("{0}.DBF", strName);
            // 0 selects road price, 1 standard lot and 2 similar area. Any other value skips the
            // attribute checks and leaves bUpdate false.
            switch (nMode)
            {
                case 0:     // 0:路線価
                    nErrCnt += CheckRosenDB(dt, strFile, sw, bRepair, out bUpdate);
                    break;
                case 1:     // 1:標準宅地
                    nErrCnt += CheckHyojunDB(dt, strFile, sw, bRepair, out bUpdate);
                    break;
                case 2:     // 2:状況類似
                    nErrCnt += CheckRuijiDB(dt, strFile, sw, bRepair, out bUpdate);
                    break;
            }

            if (bRepair)
            {
                // Saved only when repair is on and a checker changed at least one row. Until this
                // call the edits exist only in dt.
                if (bUpdate == true)
                {
                    // ファイルに書き込む
                    strPath = string.Format("{0}\\{1}.DBF", strFolder, strName);
                    db.WriteDatabase(strPath);
                }
            }

            return nErrCnt;
        }

        /// <summary>
        /// Editに記述されているｵﾌﾞｼﾞｪｸﾄ（路線価線）をﾁｪｯｸする
        /// </summary>
        /// <param name="strFolder"></param>
        /// <param name="strCode"></param>
        /// <param name="strLogFile"></param>
        /// <param name="nLeft"></param>
        /// <param name="nTop"></param>
        /// <param name="nRight"></param>
        /// <param name="nBottom"></param>
        private void CheckRosenLine(string strFolder, string strCode, string strLogFile, int nLeft, int nTop, int nRight, int nBottom)
        {
            // Checks ROSN_LIN on its own. It opens the log by path and writes its own header, then
            // runs the existence, open, attribute, type and count tests, and finally calls
            // CheckRosenDB with repair off. Attributes come from clsShape.ShapeDb instead of
            // CdBase. Nothing is returned, and the log is closed on every return path.
            string strPath;
            string strFile;
            FileStream fs = null;
            StreamWriter sw = null;
            bool bNoFile = false;
            MapShape.AmShape clsShape = null;
            DataTable dt = null;
            MapShape.ShapePolyLines clsPolyLines = null;

            //ﾌｧｲﾙをｵｰﾌﾟﾝする
            fs = new FileStream(strLogFile,
                FileMode.Append, FileAccess.Write, FileShare.Read);

            //エンコードを「Shift_JIS」にしてStreamWriterオブジェクトを作成
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            sw = new StreamWriter(fs, enc);
            sw.AutoFlush = true;

            WriteLineLog(sw, "-路線価線-");

            //ﾌｧｲﾙが存在するか？
            strPath = string.Format("{0}\\ROSN_LIN.SHP", strFolder);
            // As in CheckRosen, all three files are tested before giving up, but nothing is
            // counted here.
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_LIN.SHPファイルが存在しません。");
            }
            strPath = string.Format("{0}\\ROSN_LIN.SHX", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_LIN.SHXファイルが存在しません。");
            }
            strPath = string.Format("{0}\\ROSN_LIN.DBF", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_LIN.DBFファイルが存在しません。");
            }

            //いずれかのﾌｧｲﾙが存在しなかったら終了
            if (bNoFile)
            {
                // Every early return flushes and closes the writer and the stream, so the log is
                // not left locked for the next caller.
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            //ﾌｧｲﾙ名を作り直す
            strFile = "ROSN_LIN.SHP";

            //路線価線図形ﾌｧｲﾙのｵｰﾌﾟﾝ
            strPath = string.Format("{0}\\ROSN_LIN.SHP", strFolder);
            clsShape = new MapShape.AmShape();
            try
            {
                // An open failure is logged and ends the check.
                clsShape.OpenShapeFile(strPath);
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルをオープンできません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            //DBﾌｧｲﾙを取得
            try
            {
                // Attributes come from the shape object's own table here, unlike CheckRosen, which
                // reads the .DBF through CdBase.
                dt = clsShape.ShapeDb;
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルの属性を取得できません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            // A null-type file passes this test and goes on to the count comparison, unlike in
            // CheckRosen, where it returns early.
            if (clsShape.ShapeType != MapShape.AmConstantKind.shpPolyLine && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
            {
                WriteLineLog(sw, string.Format("{0}ファイルはシェープの種類がポリラインではありません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            clsPolyLines = clsShape.ShapePolyLines;
            // The count test pairs shapes and rows by position, as in CheckRosen.
            if (clsPolyLines.ShapePolyLinesData.Count != dt.Rows.Count)
            {
                WriteLineLog(sw, string.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            // The three-argument overload runs with repair off, so dt is not changed.
            CheckRosenDB(dt, strFile, sw);

            // The normal end closes the log the same way as the early returns.
            sw.Flush();
            sw.Close();
            sw = null;
            fs.Close();
            fs = null;

        }

        /// <summary>
        /// Editに記述されているｵﾌﾞｼﾞｪｸﾄ（路線価矢印）をﾁｪｯｸする
        /// </summary>
        /// <param name="strFolder"></param>
        /// <param name="strCode"></param>
        /// <param name="strLogFile"></param>
        /// <param name="nLeft"></param>
        /// <param name="nTop"></param>
        /// <param name="nRight"></param>
        /// <param name="nBottom"></param>
        private void CheckRosenSymbol(string strFolder, string strCode, string strLogFile, int nLeft, int nTop, int nRight, int nBottom)
        {
            // Same sequence as CheckRosenLine, applied to the ROSN_SYM files, which hold points.
            string strPath;
            // Like CheckRosenLine, this opens the log itself and closes it on every exit.
            string strFile;
            FileStream fs = null;
            StreamWriter sw = null;
            bool bNoFile = false;
            MapShape.AmShape clsShape = null;
            DataTable dt = null;
            MapShape.ShapePoints clsPoints = null;

            //ﾌｧｲﾙをｵｰﾌﾟﾝする
            fs = new FileStream(strLogFile,
                FileMode.Append, FileAccess.Write, FileShare.Read);

            //エンコードを「Shift_JIS」にしてStreamWriterオブジェクトを作成
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            sw = new StreamWriter(fs, enc);
            sw.AutoFlush = true;

            // Header line written before any of the checks for this layer.
            WriteLineLog(sw, "-路線価線矢印-");

            //ﾌｧｲﾙが存在するか？
            strPath = string.Format("{0}\\ROSN_SYM.SHP", strFolder);
            // Each missing file is logged, and the method returns after the third test if any was
            // missing.
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_SYM.SHPファイルが存在しません。");
            }
            strPath = string.Format("{0}\\ROSN_SYM.SHX", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_SYM.SHXファイルが存在しません。");
            }
            strPath = string.Format("{0}\\ROSN_SYM.DBF", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_SYM.DBFファイルが存在しません。");
            }

            //いずれかのﾌｧｲﾙが存在しなかったら終了
            if (bNoFile)
            {
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            //ﾌｧｲﾙ名を作り直す
            strFile = "ROSN_SYM.SHP";

            //矢印ｼﾝﾎﾞﾙ図形ﾌｧｲﾙのｵｰﾌﾟﾝ
            strPath = string.Format("{0}\\ROSN_SYM.SHP", strFolder);
            clsShape = new MapShape.AmShape();
            try
            {
                // An open failure is logged and ends the check.
                clsShape.OpenShapeFile(strPath);
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルをオープンできません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            //DBﾌｧｲﾙを取得
            try
            {
                // Attributes come from clsShape.ShapeDb, as in CheckRosenLine.
                dt = clsShape.ShapeDb;
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルの属性を取得できません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            // A null-type file passes and is then compared by count.
            if (clsShape.ShapeType != MapShape.AmConstantKind.shpPoint && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
            {
                WriteLineLog(sw, string.Format("{0}ファイルはシェープの種類がポイントではありません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            clsPoints = clsShape.ShapePoints;
            // Point count against row count, the same positional pairing as elsewhere.
            if (clsPoints.ShapePointsData.Count != dt.Rows.Count)
            {
                WriteLineLog(sw, string.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            // Checked with repair off, with the ROSN_SYM name passed as the file name.
            CheckRosenDB(dt, strFile, sw);

            sw.Flush();
            sw.Close();
            sw = null;
            fs.Close();
            fs = null;

        }

        /// <summary>
        /// Editに記述されているｵﾌﾞｼﾞｪｸﾄ（路線価番号注記）をﾁｪｯｸする
        /// </summary>
        /// <param name="strFolder"></param>
        /// <param name="strCode"></param>
        /// <param name="strLogFile"></param>
        /// <param name="nLeft"></param>
        /// <param name="nTop"></param>
        /// <param name="nRight"></param>
        /// <param name="nBottom"></param>
        private void CheckRosenText(string strFolder, string strCode, string strLogFile, int nLeft, int nTop, int nRight, int nBottom)
        {
            // Runs the CheckRosenLine sequence against the ROSN_ANN files, including a polyline
            // type test, and writes its own header line.
            string strPath;
            string strFile;
            FileStream fs = null;
            StreamWriter sw = null;
            bool bNoFile = false;
            MapShape.AmShape clsShape = null;
            DataTable dt = null;
            MapShape.ShapePolyLines clsPolyLines = null;

            //ﾌｧｲﾙをｵｰﾌﾟﾝする
            fs = new FileStream(strLogFile,
                FileMode.Append, FileAccess.Write, FileShare.Read);

            //エンコードを「Shift_JIS」にしてStreamWriterオブジェクトを作成
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            sw = new StreamWriter(fs, enc);
            sw.AutoFlush = true;

            WriteLineLog(sw, "-路線価線矢印-");

            //ﾌｧｲﾙが存在するか？
            strPath = string.Format("{0}\\ROSN_ANN.SHP", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_ANN.SHPファイルが存在しません。");
            }
            strPath = string.Format("{0}\\ROSN_ANN.SHX", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_ANN.SHXファイルが存在しません。");
            }
            strPath = string.Format("{0}\\ROSN_ANN.DBF", strFolder);
            if (!File.Exists(strPath))
            {
                bNoFile = true;
                WriteLineLog(sw, "ROSN_ANN.DBFファイルが存在しません。");
            }

            //いずれかのﾌｧｲﾙが存在しなかったら終了
            if (bNoFile)
            {
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            //ﾌｧｲﾙ名を作り直す
            strFile = "ROSN_ANN.SHP";

            //路線価番号注記図形ﾌｧｲﾙのｵｰﾌﾟﾝ
            strPath = string.Format("{0}\\ROSN_ANN.SHP", strFolder);
            clsShape = new MapShape.AmShape();
            try
            {
                // An open failure is logged and ends the check.
                clsShape.OpenShapeFile(strPath);
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルをオープンできません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            //DBﾌｧｲﾙを取得
            try
            {
                dt = clsShape.ShapeDb;
            }
            catch (Exception)
            {
                WriteLineLog(sw, string.Format("{0}ファイルの属性を取得できません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            if (clsShape.ShapeType != MapShape.AmConstantKind.shpPolyLine && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
            {
                WriteLineLog(sw, string.Format("{0}ファイルはシェープの種類がポリラインではありません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            clsPolyLines = clsShape.ShapePolyLines;
            // Polyline count against row count before the attribute check.
            if (clsPolyLines.ShapePolyLinesData.Count != dt.Rows.Count)
            {
                WriteLineLog(sw, string.Format("{0}ファイルは図形と属性のレコード数が一致しません。", strFile));
                sw.Flush();
                sw.Close();
                sw = null;
                fs.Close();
                fs = null;
                return;
            }

            // Checked with repair off, with the .SHP name passed as the file name.
            CheckRosenDB(dt, strFile, sw);

            sw.Flush();
            sw.Close();
            sw = null;
            fs.Close();
            fs = null;

        }

        /// <summary>
        /// 路線価の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private int CheckRosenDB(DataTable dt, string strFile, StreamWriter sw)
        {
            // Passes bRepair false, so dt is never changed and the update flag stays false.
            bool bUpdate = false;

            return CheckRosenDB(dt, strFile, sw, false, out bUpdate);
        }

        /// <summary>
        /// 路線価の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private int CheckRosenDB(DataTable dt, string strFile, StreamWriter sw, bool bRepair, out bool bUpdate)
        {
            // Checks every row of a road-price table and returns the number of findings written to
            // sw. ROSEN_N must exist and hold text in each row, and a row with an empty or
            // non-text ROSEN_N is logged and skipped. Other fields are checked only when their
            // column exists: ANG and POINT for the arrow and number files, then ROSEN_K, GAIRO_F
            // and YOUTO, and the three JITEN rates when all three columns exist. With bRepair,
            // ANG, POINT, GAIRO_F and YOUTO are overwritten and bUpdate is set, while ROSEN_K and
            // JITEN are only reported.
            bool bColumn = false;
            string strFix;
            int i;
            string strID;
            int nValue = 0;
            int nErrCnt = 0;

            double dValue1 = 0;
            double dValue2 = 0;

            string strColNm = null;
            string strWork = null;

            bool bErrFlg = false;
            

            // Starts false, and any repair below sets it true for the caller.
            bUpdate = false;

            //路線コードのﾁｪｯｸ
            bColumn = false;
            // Column names are upper-cased before the comparison, so a column named rosen_n also
            // passes this test.
            strFix = "ROSEN_N";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                WriteLineLog(sw, string.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strFix));
                nErrCnt++;
                // Without the key column no row is checked, and one finding is returned.
                return nErrCnt;
            }

            for (i = 0; i < dt.Rows.Count; i++)
            {
                //路線コードのﾁｪｯｸ
                try
                {
                    // A DBNull or non-text cell makes the cast throw, and the catch logs the value
                    // as invalid before moving to the next row.
                    strID = (string)dt.Rows[i][strFix];
                    if (strID.Length == 0)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                        // An empty number skips the rest of this row, so other bad fields in the
                        // row are not reported.
                        continue;
                    }
                }
                catch (Exception)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, (i + 1).ToString(), strFix));
                    nErrCnt++;
                    continue;
                }

                //路線価矢印・路線価番号の角度のﾁｪｯｸ
                if (strFile.ToUpper() == "ROSN_SYM.DBF" || strFile.ToUpper() == "ROSN_ANN.DBF")
                {
                    // strFile is the .DBF name built by CheckRosen, so these comparisons select
                    // the layer by file name. The angle must be at least 0 and below 360, and a
                    // null or empty cell is accepted. For example, 359.9 passes, while 360, -1 and
                    // abc fail.
                    strColNm = "ANG";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        // DBNull is skipped here, which leaves strWork empty, so a null angle is
                        // treated like an empty one and passes.
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if (dValue1 < 0 || dValue1 >= 360)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                // The repair writes 0 and logs the old text in the message. It
                                // still counts as a finding, so CheckStart keeps the log in quiet
                                // mode.
                                dt.Rows[i][strColNm] = 0;
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒0)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                // Without repair the row is only reported, and dt is unchanged.
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上360未満の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //路線価番号のﾁｪｯｸ
                if (strFile.ToUpper() == "ROSN_ANN.DBF")
                {
                    // POINT applies only to the number file and must be a whole number from 1 to
                    // 9, with empty accepted. The repair writes 5. For example, 0, 10 and 3.0
                    // fail, because int parsing rejects a decimal point.
                    strColNm = "POINT";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (int.TryParse(strWork, out nValue) == true)
                            {
                                if (nValue < 1 || nValue > 9)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = 5;
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒5)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が1～9の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }


                //価格のﾁｪｯｸ
                strColNm = "ROSEN_K";
                // When the column exists, ROSEN_K must be present and be a positive whole number.
                // Null, empty, 0, negative and decimal values each count once and are never
                // repaired. For example, 150000 passes and 150000.5 fails.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    // Null and empty give the not-entered message, and anything else gets the
                    // range test below.
                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue <= 0)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // Parse failures and values of 0 or less share this message.
                            WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0より大きい数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                            nErrCnt++;
                        }
                    }
                }

                //街路区分のﾁｪｯｸ
                strColNm = "GAIRO_F";
                // GAIRO_F must be present and be 1 or 2. The repair writes an empty string and
                // logs the old value, e.g. (3⇒).
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 1 || nValue > 2)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = "";
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が1～2の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //用途地区のﾁｪｯｸ（400～419）
                strColNm = "YOUTO";
                // YOUTO must be present and be a whole number from 400 to 419 inclusive, so 400
                // and 419 pass and 420 fails. The repair writes an empty string.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 400 || nValue > 419)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = "";
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が400～419の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }

                        }
                    }
                }

                //                                                              複数時点が有る場合のみ
                if (dt.Columns.Contains("JITEN_1") && 
                    dt.Columns.Contains("JITEN_2") &&
                    dt.Columns.Contains("JITEN_3"))
                {
                    //時点修正率1のﾁｪｯｸ（0～1のみ有効）
                    strColNm = "JITEN_1";
                    // The JITEN block runs only when all three columns exist, so a file with
                    // JITEN_1 alone gets none of these tests. Each rate must be from 0 to 1
                    // inclusive, empty and null pass, and nothing is repaired.
                    strWork = null;
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        // dValue1 holds JITEN_1 only for this range test; the ordering tests below
                        // parse the cells again.
                        if (double.TryParse(strWork, out dValue1) == true)
                        {
                            if (dValue1 < 0 || dValue1 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }

                    //時点修正率2のﾁｪｯｸ（0～1のみ有効）
                    strColNm = "JITEN_2";
                    // JITEN_2 gets the same 0-to-1 test, parsed into dValue2.
                    strWork = null;
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue2) == true)
                        {
                            if (dValue2 < 0 || dValue2 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }

                    //時点修正率3のﾁｪｯｸ（0～1のみ有効）
                    strColNm = "JITEN_3";
                    // JITEN_3 gets the same test, reusing dValue1.
                    strWork = null;
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue1) == true)
                        {
                            if (dValue1 < 0 || dValue1 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }

                    // 時点修正率1～3の大小チェック
                    // 時点修正率1の値と時点修正率2の値を比較し、時点修正率2の方が大きくならないようにチェックを行います。
                    // 時点修正率2の値と時点修正率3の値を比較し、時点修正率3の方が大きくならないようにチェックを行います。
                    if ((dt.Rows[i].IsNull("JITEN_1") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_1"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (double.TryParse(dt.Rows[i]["JITEN_1"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2)
                    {
                        // Logged when JITEN_2 is greater than JITEN_1 and both are non-empty and
                        // parse; a range failure does not suppress it. For example, 0.90 and 0.95
                        // log here, and 0.5 and 1.5 log a range finding and this one.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (i + 1).ToString(), "JITEN_2", "JITEN_1"));
                        nErrCnt++;
                    }
                    if ((dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_3") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_3"].ToString()) == false) &&
                       (double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_3"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2)
                    {
                        // Same rule one step down. For example, rates 0.9, 0.9, 0.8 give no
                        // finding, and 0.9, 0.8, 0.85 give one here.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (i + 1).ToString(), "JITEN_3", "JITEN_2"));
                        nErrCnt++;
                    }
                }

            }

            // The total includes repairs as well as reports.
            return nErrCnt;
        }

        /// <summary>
        /// 標準宅地の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private int CheckHyojunDB(DataTable dt, string strFile, StreamWriter sw)
        {
            // Passes bRepair false, so dt is not changed.
            bool bUpdate = false;

            return CheckHyojunDB(dt, strFile, sw, false, out bUpdate);
        }

        /// <summary>
        /// 標準宅地の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private int CheckHyojunDB(DataTable dt, string strFile, StreamWriter sw, bool bRepair, out bool bUpdate)
        {
            // Standard-lot version of CheckRosenDB. HYOTK_N is the required key. ANG applies to
            // HYOJ_SYM and HYOJ_ANN and POINT to HYOJ_ANN. Then come HYOTA_K as a positive whole
            // number, SYOZAI as non-empty, HYOTK_F as 1 or 2 (repairable), YOUTO from 400 to 419
            // (repairable), and the JITEN rates.
            bool bColumn = false;
            string strFix;
            int i;
            string strID;
            int nValue = 0;
            int nErrCnt = 0;

            double dValue1 = 0;
            double dValue2 = 0;

            string strColNm = null;
            string strWork = null;

            bool bErrFlg = false;
            

            bUpdate = false;

            //標準宅地番号のﾁｪｯｸ
            bColumn = false;
            // Column names are upper-cased before the comparison, so a lower-case field name also
            // passes.
            strFix = "HYOTK_N";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                WriteLineLog(sw, string.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strFix));
                nErrCnt++;
                // Without the key column no row is checked, and one finding is returned.
                return nErrCnt;
            }

            for (i = 0; i < dt.Rows.Count; i++)
            {
                //標準宅地番号のﾁｪｯｸ
                try
                {
                    // Only the cast is inside the try here; the empty test follows it. The effect
                    // is the same as in CheckRosenDB: a bad or empty key skips the row.
                    strID = (string)dt.Rows[i][strFix];
                }
                catch (Exception)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, (i + 1).ToString(), strFix));
                    nErrCnt++;
                    continue;
                }
                if (strID.Length == 0)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strFix));
                    nErrCnt++;
                    continue;
                }

                //標準宅地矢印・標準宅地番号の角度のﾁｪｯｸ
                if (strFile.ToUpper() == "HYOJ_SYM.DBF" || strFile.ToUpper() == "HYOJ_ANN.DBF")
                {
                    // Same angle rule as the road-price files: from 0 up to but not including 360,
                    // and a repair writes 0.
                    strColNm = "ANG";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if (dValue1 < 0 || dValue1 >= 360)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = 0;
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒0)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上360未満の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //標準宅地番号のﾁｪｯｸ
                if (strFile.ToUpper() == "HYOJ_ANN.DBF")
                {
                    // POINT on the number file: whole numbers 1 to 9, and a repair writes 5.
                    strColNm = "POINT";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (int.TryParse(strWork, out nValue) == true)
                            {
                                if (nValue < 1 || nValue > 9)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = 5;
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒5)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が1～9の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //標準宅地-価格のﾁｪｯｸ
                strColNm = "HYOTA_K";
                // HYOTA_K must be present and be a positive whole number, and it is never
                // repaired.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue <= 0)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0より大きい数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                            nErrCnt++;
                        }
                    }
                }

                //標準宅地-所在のﾁｪｯｸ
                strColNm = "SYOZAI";
                // SYOZAI is tested only for presence. Any text, even a single space, passes.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                }

                //標準宅地フラグのﾁｪｯｸ
                strColNm = "HYOTK_F";
                // HYOTK_F must be present and be 1 or 2, and a repair writes an empty string.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 1 || nValue > 2)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = "";
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が1～2の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }

                        }
                    }
                }

                //用途地区のﾁｪｯｸ
                strColNm = "YOUTO";
                // YOUTO uses the same 400 to 419 rule and repair as in the road-price files.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 400 || nValue > 419)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = "";
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が400～419の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //                                                              複数時点が有る場合のみ
                if (dt.Columns.Contains("JITEN_1") && 
                    dt.Columns.Contains("JITEN_2") &&
                    dt.Columns.Contains("JITEN_3"))
                {
                    //時点修正率1のﾁｪｯｸ（0～1のみ有効）
                    strColNm = "JITEN_1";
                    // Same JITEN rules as CheckRosenDB: all three columns are needed, each rate
                    // must be from 0 to 1, and nothing is repaired.
                    strWork = null;
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue1) == true)
                        {
                            if (dValue1 < 0 || dValue1 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }

                    //時点修正率2のﾁｪｯｸ（0～1のみ有効）
                    strColNm = "JITEN_2";
                    strWork = null;
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue2) == true)
                        {
                            if (dValue2 < 0 || dValue2 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }

                    //時点修正率3のﾁｪｯｸ（0～1のみ有効）
                    strColNm = "JITEN_3";
                    strWork = null;
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue1) == true)
                        {
                            if (dValue1 < 0 || dValue1 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                        nErrCnt++;
                    }

                    // 時点修正率1～3の大小チェック
                    // 時点修正率1の値と時点修正率2の値を比較し、時点修正率2の方が大きくならないようにチェックを行います。
                    // 時点修正率2の値と時点修正率3の値を比較し、時点修正率3の方が大きくならないようにチェックを行います。
                    if ((dt.Rows[i].IsNull("JITEN_1") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_1"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (double.TryParse(dt.Rows[i]["JITEN_1"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2)
                    {
                        // Example: JITEN_1 0.7 and JITEN_2 0.8 give this finding, and 0.8 with 0.8
                        // gives none.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (i + 1).ToString(), "JITEN_2", "JITEN_1"));
                        nErrCnt++;
                    }
                    if ((dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_3") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_3"].ToString()) == false) &&
                       (double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_3"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2)
                    {
                        // JITEN_3 above JITEN_2 is reported the same way, with no check of the
                        // time point.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (i + 1).ToString(), "JITEN_3", "JITEN_2"));
                        nErrCnt++;
                    }
                }

            }

            // The count includes both reports and repairs.
            return nErrCnt;
        }

        /// <summary>
        /// 状況類似の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private int CheckRuijiDB(DataTable dt, string strFile, StreamWriter sw)
        {
            // Passes bRepair false, so dt is not changed.
            bool bUpdate = false;

            return CheckRuijiDB(dt, strFile, sw, false, out bUpdate);
        }

        /// <summary>
        /// 状況類似の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        private int CheckRuijiDB(DataTable dt, string strFile, StreamWriter sw, bool bRepair, out bool bUpdate)
        {
            // Similar-area version. Both JKONO and YOUTO must exist as columns, or one finding is
            // returned before any row. YOUTO is read as text and tested with IsNumeric and
            // Convert.ToInt16 rather than int.TryParse, and it has no repair. ANG and POINT apply
            // only to JYOU_ANN, and the JITEN rates follow the other checkers.
            bool bColumn = false;
            string strFix;
            int i;
            string strID;
            int nValue = 0;
            int nErrCnt = 0;

            double dValue1 = 0;
            double dValue2 = 0;

            short sValue = 0;
            string strColNm = null;
            string strWork = null;

            bool bErrFlg = false;

            bUpdate = false;

            //状況類似地域番号のﾁｪｯｸ
            bColumn = false;
            // Column names are upper-cased before the comparison, as in the other checkers.
            strFix = "JKONO";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                WriteLineLog(sw, string.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strFix));
                nErrCnt++;
                return nErrCnt;
            }

            bColumn = false;
            // YOUTO is also required here, unlike in the road-price and standard-lot checkers,
            // where it is optional.
            strFix = "YOUTO";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                WriteLineLog(sw, string.Format("{0}ファイルに{1}フィールドがありません。この項目は必須項目です。", strFile, strFix));
                nErrCnt++;
                return nErrCnt;
            }

            for (i = 0; i < dt.Rows.Count; i++)
            {
                //状況類似地域番号のﾁｪｯｸ
                strFix = "JKONO";
                try
                {
                    // A DBNull or non-text JKONO throws, and the row is logged as invalid and
                    // skipped.
                    strID = (string)dt.Rows[i][strFix];
                    if (strID.Length == 0)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                        continue;
                    }
                }
                catch (Exception)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, (i + 1).ToString(), strFix));
                    nErrCnt++;
                    continue;
                }

                //用途地区のﾁｪｯｸ（400～419）
                strFix = "YOUTO";
                try
                {
                    // YOUTO is cast to text. A DBNull or numeric cell throws, and the outer catch
                    // logs it as invalid, but unlike JKONO the row's other checks still run.
                    strID = (string)dt.Rows[i][strFix];
                    if (strID.Length == 0)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が入っていません。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                    }
                    else if (!IsNumeric(strID, false))
                    {
                        // IsNumeric rejects signs, letters, spaces and decimal points, so 40a and
                        // 401.0 are logged as containing non-digits.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値に数字以外の文字が入っています。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                    }
                    else
                    {
                        try
                        {
                            // Full-width digits pass IsNumeric but make ToInt16 throw, and so does
                            // anything above 32767. Both land in the catch with the non-digit
                            // message. For example, 401 passes, ４０１ and 99999 reach the catch, and
                            // 420 fails the range test.
                            sValue = Convert.ToInt16(strID);
                            if (sValue < 400 || sValue > 419)
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が用途地区コード400～419ではありません。", strFile, (i + 1).ToString(), strFix));
                                nErrCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値に数字以外の文字が入っています。", strFile, (i + 1).ToString(), strFix));
                            nErrCnt++;
                        }
                    }
                }
                catch (Exception)
                {
                    WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が不正です。", strFile, (i + 1).ToString(), strFix));
                    nErrCnt++;
                }

                //状況類似地域番号の角度のﾁｪｯｸ
                if (strFile.ToUpper() == "JYOU_ANN.DBF")
                {
                    // ANG on JYOU_ANN only: from 0 up to but not including 360, and a repair
                    // writes 0.
                    strColNm = "ANG";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if (dValue1 < 0 || dValue1 >= 360)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = 0;
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒0)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上360未満の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //状況類似地域番号の基準位置のﾁｪｯｸ
                if (strFile.ToUpper() == "JYOU_ANN.DBF")
                {
                    // POINT on JYOU_ANN only: 1 to 9, and a repair writes 5.
                    strColNm = "POINT";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (int.TryParse(strWork, out nValue) == true)
                            {
                                if (nValue < 1 || nValue > 9)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            if (bRepair)
                            {
                                dt.Rows[i][strColNm] = 5;
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値を修正しました。({3}⇒5)", strFile, (i + 1).ToString(), strColNm, strWork));
                                nErrCnt++;
                                bUpdate = true;
                            }
                            else
                            {
                                WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が1～9の数値ではありません。", strFile, (i + 1).ToString(), strColNm));
                                nErrCnt++;
                            }
                        }
                    }
                }

                //                                                              複数時点が有る場合のみ
                if (dt.Columns.Contains("JITEN_1") && 
                    dt.Columns.Contains("JITEN_2") &&
                    dt.Columns.Contains("JITEN_3"))
                {
                    //時点修正率1のﾁｪｯｸ（0～1のみ有効）
                    strFix = "JITEN_1";
                    // JITEN rules as in the other checkers, using strFix for the column name.
                    strWork = null;
                    if (dt.Rows[i].IsNull(strFix) == false)
                    {
                        strWork = dt.Rows[i][strFix].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue1) == true)
                        {
                            if (dValue1 < 0 || dValue1 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                    }

                    //時点修正率2のﾁｪｯｸ（0～1のみ有効）
                    strFix = "JITEN_2";
                    strWork = null;
                    if (dt.Rows[i].IsNull(strFix) == false)
                    {
                        strWork = dt.Rows[i][strFix].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue2) == true)
                        {
                            if (dValue2 < 0 || dValue2 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                    }

                    //時点修正率3のﾁｪｯｸ（0～1のみ有効）
                    strFix = "JITEN_3";
                    strWork = null;
                    if (dt.Rows[i].IsNull(strFix) == false)
                    {
                        strWork = dt.Rows[i][strFix].ToString();
                    }

                    bErrFlg = false;
                    if (!string.IsNullOrEmpty(strWork))
                    {
                        if (double.TryParse(strWork, out dValue1) == true)
                        {
                            if (dValue1 < 0 || dValue1 > 1)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }
                    }

                    if (bErrFlg)
                    {
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が0以上1以下の数値ではありません。", strFile, (i + 1).ToString(), strFix));
                        nErrCnt++;
                    }

                    // 時点修正率1～3の大小チェック
                    // 時点修正率1の値と時点修正率2の値を比較し、時点修正率2の方が大きくならないようにチェックを行います。
                    // 時点修正率2の値と時点修正率3の値を比較し、時点修正率3の方が大きくならないようにチェックを行います。
                    if ((dt.Rows[i].IsNull("JITEN_1") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_1"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (double.TryParse(dt.Rows[i]["JITEN_1"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2)
                    {
                        // Same ordering rule: JITEN_2 above JITEN_1 is one finding.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (i + 1).ToString(), "JITEN_2", "JITEN_1"));
                        nErrCnt++;
                    }
                    if ((dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_3") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_3"].ToString()) == false) &&
                       (double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_3"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2)
                    {
                        // JITEN_3 above JITEN_2 is one finding.
                        WriteLineLog(sw, string.Format("{0}ファイルの行{1}の{2}の値が{3}の値を超えています。", strFile, (i + 1).ToString(), "JITEN_3", "JITEN_2"));
                        nErrCnt++;
                    }
                }

            }

            // The count includes both reports and repairs.
            return nErrCnt;
        }

        /// <summary>
        /// ログ書込み
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="strs"></param>
        private void WriteLineLog(StreamWriter sw, params string[] strs)
        {
            // Joins all the given strings with no separator, writes them as one line and flushes.
            // At least one string is required, because strs[0] is read first. For example, (sw,
            // "A.SHP", "text") writes A.SHPtext.
            string strLog = strs[0];

            for (int i = 1; i < strs.Length; i++)
            {
                strLog += strs[i];
            }

            sw.WriteLine(strLog);
            // The flush puts each line on disk at once, including lines written to the CSV
            // exception log, which has no AutoFlush set.
            sw.Flush();
        }

        /// <summary>
        /// 指定矩形内に収まっていることを確認する
        /// </summary>
        /// <param name="strFile">ﾌｧｲﾙﾊﾟｽ</param>
        /// <param name="dLeft">矩形左座標</param>
        /// <param name="dTop">矩形上座標</param>
        /// <param name="dRight">矩形右座標</param>
        /// <param name="dBottom">矩形下座標</param>
        /// <returns></returns>
        private bool IsBoundingBox(string strFile, short sKei, double dLeft, double dTop, double dRight, double dBottom)
        {
            // Reads the bounding box from the shapefile header and checks that it lies strictly
            // inside the given box. Any failure to find, open or read the file returns false,
            // which CheckRosen reports as outside the municipal area.
            FileStream fs = null;
            BinaryReader br = null;
            ActiveMap.Map.MapObject.CMapConvert clsMapConv = new ActiveMap.Map.MapObject.CMapConvert();

            //ﾌｧｲﾙが存在しなければﾁｪｯｸ終了
            if (!File.Exists(strFile))
            {
                // CheckRosen has already checked that the file exists, so this is a second guard.
                return false;
            }

            //ﾌｧｲﾙをｵｰﾌﾟﾝする
            try
            {
                // Read-only access with FileShare.Read, so the file can stay open elsewhere for
                // reading.
                fs = new FileStream(strFile,
                    FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception)
            {
                return false;
            }
            //
            //バイナリー読込みｵﾌﾞｼﾞｪｸﾄの作成
            try
            {
                br = new BinaryReader(fs);
            }
            catch (Exception)
            {
                fs.Close();
                return false;
            }
            // The header stores Xmin, Ymin, Xmax and Ymax as little-endian doubles starting at
            // byte 36, and BinaryReader reads little-endian in that order.
            try
            {
                //ｼｪｰﾌﾟﾌｧｲﾙのBounding boxはFileHeaderの36ﾊﾞｲﾄ目から記録されている
                br.BaseStream.Seek(36, SeekOrigin.Begin);
            }
            catch (Exception)
            {
                br.Close();
                fs.Close();
                return false;
            }
            //
            //データ取得
            double dMinLeft, dMinBottom, dMaxRight, dMaxTop;
            try
            {
                // A file shorter than 68 bytes makes one of these reads throw, which returns
                // false.
                dMinLeft = br.ReadDouble();         // Left
                dMinBottom = br.ReadDouble();       // Bottom
                dMaxRight = br.ReadDouble();        // Right
                dMaxTop = br.ReadDouble();          // Top
            }
            catch (Exception)
            {
                br.Close();
                fs.Close();
                return false;
            }

            // The reader and stream are closed before the comparison, so the file is released
            // whatever the result.
            br.Close();
            fs.Close();

            // dTop is compared with the file's minimum y and dBottom with its maximum, and every
            // comparison is strict. Example: a box of -6000, -4000, 4000, 5000 contains a file
            // with Xmin -5000, Ymin -3000, Xmax 3000, Ymax 4000. A file edge exactly on a box edge
            // gives false.
            if (dLeft < dMinLeft && dTop < dMinBottom && dRight > dMaxRight && dBottom > dMaxTop)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 終了ﾎﾞﾀﾝが押された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Asks before exiting. The button is hidden while a check runs, so this is reached
            // only between runs.
            string strMsg = null;
            DialogResult retDB = DialogResult.None;

            strMsg = "終了しますか？";
            retDB = MessageBox.Show(strMsg, APP_NAME,
                MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            if (retDB == DialogResult.Yes)
            {
                // Closes every form and ends the Application.Run loop started in Main.
                Application.Exit();
            }
        }

        /// <summary>
        /// 中止ボタンの押したイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Only raises the flag. The run sees it at its next IsCancel call, which comes between
            // layers, so a layer already in progress finishes first.
            m_bCancel = true;
        }

        /// <summary>
        /// 中止かどうかのチェック
        /// </summary>
        /// <returns></returns>
        private bool IsCancel()
        {
            // Called between files. The Cancel button only raises m_bCancel, and the question is
            // asked here. Answering No lowers the flag, so only a later press asks again.
            // Answering Yes restores the idle buttons here, and that is why the
            // callers' cancel paths reset only the label and the bar.
            string strMsg = null;
            // Starts as None so only an actual answer counts.
            DialogResult retDB = DialogResult.None;

            //ﾌﾗｸﾞがたってなかったら何もしない
            if (!m_bCancel)
            {
                // Fast path used before every layer when no cancel was requested.
                return false;
            }

            strMsg = "中止しますか？";
            retDB = MessageBox.Show(strMsg, APP_NAME,
                MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            if (retDB == DialogResult.Yes)
            {
                chkLogFile.Enabled = true;
                btnStart.Visible = true;
                btnClose.Visible = true;
                cmdCancel.Visible = false;
                // Kept raised, and the next run clears it at its start.
                m_bCancel = true;
                return true;
            }

            m_bCancel = false;
            return false;
        }

        /// <summary>
        /// フォームロードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            // GetPrivateProfileString is given a bare file name, so Windows looks for ROSEN.ini in
            // the Windows directory, not in the program folder. The empty default makes a missing
            // file, section or key read as an empty string. The size 256 counts characters, so
            // the buffer is 256 characters of the width CharSet.Auto marshals.
            IntPtr retIP = Marshal.AllocHGlobal(256 * Marshal.SystemDefaultCharSize);

            // Section SET, key Path. The value is the folder that holds RsnK.mdb.
            GetPrivateProfileString("SET", "Path", "", retIP, 256, RSN_INI);

            string szRet = Marshal.PtrToStringAuto(retIP);
            // The buffer is freed right after copying, because the managed string does not depend
            // on it.
            Marshal.FreeHGlobal(retIP);

            if (szRet.Length == 0)
            {
                // The message mentions RsnK.mdb because the ini entry is what locates that
                // database.
                MessageBox.Show("初期化に失敗しました。RsnK.mdbファイルが見つかりません。", APP_NAME,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Application.Exit from Load ends the message loop, and the return keeps
                // m_strBasePath unset.
                Application.Exit();
                return;
            }

            m_strBasePath = szRet;

            // The default scan root is the program folder until the user picks another.
            m_strCheckPath = System.Windows.Forms.Application.StartupPath;
        }

        /// <summary>
        /// チェックを開始
        /// </summary>
        private void CheckStart_Kernel()
        {
            // Batch check across prefecture folders. It builds a city-code lookup from
            // RsnCDImage.mdb next to the program and creates four CSV logs in the root folder. For
            // each prefecture folder and each city folder in it, it runs seven layers through
            // CheckRosen_Kernel with one CErrCnt per city, then appends a count row. A city whose
            // folder name is not in the lookup gets one line in the exception log and no checks.
            string[] strDirs;
            string strCityCode = null;
            bool bCancel = false;
            string[] strCityFolder;

            //変数
            string strWork = null;
            System.IO.StreamWriter swCountLogStream = null;
            System.IO.StreamWriter swCheckLogStream = null;
            System.IO.StreamWriter swRepairLogStream = null;
            System.IO.StreamWriter swExceptionLogStream = null;
            //DB
            OleDbConnection objCityConnection;
            OleDbCommand objCityCommand;
            OleDbDataReader objCityReader;
            //ｸﾗｽ
            CLogInfo objLogInfo = null;
            // Set to a new instance for every city folder, known or unknown.
            CErrCnt objErrCnt = null;
            // Dictionary
            Dictionary<string, CLogInfo> objCityDict;
            //
            //
            // チェック対象 
            if (this.rdoJiten1.Checked == true)
            {
                // The radio buttons are read once here. m_Jiten stays fixed for the whole run even
                // if the selection changes while it runs.
                m_Jiten = 1;   //時点1
            }
            else if (this.rdoJiten2.Checked == true)
            {
                m_Jiten = 2;   //時点2
            }
            else
            {
                m_Jiten = 3;   //時点3
            }

            // 都道府県名を取得するためのDictionary作成
            objCityDict = new Dictionary<string, CLogInfo>();
            // RsnCDImage.mdb is read from the program folder, not from m_strBasePath. If opening
            // fails, the exception reaches btnStart_Click before any CSV is created.
            objCityConnection = new OleDbConnection(MDB_PROVIDER
                + System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "RsnCDImage.mdb"));
            objCityConnection.Open();
            objCityCommand = objCityConnection.CreateCommand();
            // Joins each city to its prefecture through the first two characters of the city code
            // converted to a number, so code 12345 joins prefecture code 12. The columns come back
            // as code, prefecture name and short city name.
            objCityCommand.CommandText =
                "select 市区町村コード,都道府県名称,短縮名称 from 都道府県"
                + " inner join" 
                + "(select 市区町村コード,短縮名称,CLng(Left([市区町村コード],2)) as 都道府県コード from 市区町村一覧 ) as T"
                + " on 都道府県.都道府県コード = T.都道府県コード";
            try
            {
                // Reader and connection are released by the nested finally blocks even when a read
                // fails.
                objCityReader = objCityCommand.ExecuteReader();
                try
                {
                    while (objCityReader.Read())
                    {
                        objLogInfo = new CLogInfo();
                        objLogInfo.CityCode = objCityReader[0].ToString();
                        objLogInfo.PrefName = objCityReader[1].ToString();
                        objLogInfo.CityName = objCityReader[2].ToString();
                        // Dictionary.Add throws on a repeated code. That ends the run in
                        // btnStart_Click's catch before any CSV exists, and the finally blocks
                        // still close the reader and connection.
                        objCityDict.Add(objLogInfo.CityCode, objLogInfo);
                    }
                }
                finally
                {
                    objCityReader.Close();
                    objCityReader.Dispose();
                }
            }
            finally
            {
                objCityCommand.Dispose();
                objCityConnection.Close();
                objCityConnection.Dispose();
            }

            //
            // 集計用(CSV)作成
            strWork = System.IO.Path.Combine(m_strCheckPath, "エラー件数.csv");
            // Created with append false, so each run replaces the CSVs of the previous one, in
            // Shift_JIS.
            swCountLogStream = new System.IO.StreamWriter(strWork, false, System.Text.Encoding.GetEncoding("Shift_JIS"));
            //
            // エラーログファイル作成
            strWork = System.IO.Path.Combine(m_strCheckPath, "エラー検出.csv");
            // One row per reported finding, in the column order of the title line written below.
            swCheckLogStream = new System.IO.StreamWriter(strWork, false, System.Text.Encoding.GetEncoding("Shift_JIS"));
            //
            // 自動修正ファイル作成
            strWork = System.IO.Path.Combine(m_strCheckPath, "エラー自動修正.csv");
            // One row per automatic repair, in the same column order with the repair text last.
            swRepairLogStream = new System.IO.StreamWriter(strWork, false, System.Text.Encoding.GetEncoding("Shift_JIS"));
            //
            // 例外用ログファイル作成
            strWork = System.IO.Path.Combine(m_strCheckPath, "エラー例外.csv");
            // This file gets no title row. It receives free-text lines through WriteLineLog.
            swExceptionLogStream = new System.IO.StreamWriter(strWork, false, System.Text.Encoding.GetEncoding("Shift_JIS"));

            //
            // 集計用(CSV)のタイトル行出力
            strWork = "市区町村コード,都道府県名,市区町村名,エラー検出件数,エラー自動修正件数,エラー検出件数(実数),エラー自動修正件数(実数)";
            // Seven columns that match the per-city row built after the layer checks: code,
            // prefecture, city, then the four counters of CErrCnt.
            swCountLogStream.WriteLine(strWork);
            swCountLogStream.Flush();
            //
            // エラーログファイルのタイトル行出力
            strWork =
                "市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容";
            // Nine columns. Every error row built by the *_Kernel checkers follows this order.
            swCheckLogStream.WriteLine(strWork);
            swCheckLogStream.Flush();
            //
            // 自動修正ファイルのタイトル行出力
            strWork =
                "市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容";
            // Same nine columns, with the repair description in the last one.
            swRepairLogStream.WriteLine(strWork);
            swRepairLogStream.Flush();

            // The run begins after the lookup and files are ready. From here only the Cancel
            // button is shown.
            m_bCancel = false;
            chkLogFile.Enabled = false;
            btnStart.Visible = false;
            btnClose.Visible = false;
            cmdCancel.Visible = true;
            //
            //指定ﾌｫﾙﾀﾞの直下ﾌｫﾙﾀﾞを取得 ～ 都道府県単位
            strDirs = Directory.GetDirectories(m_strCheckPath);
            //ｸﾞﾗﾌが進行するﾊﾞｰに設定する値の範囲を設定
            progressBar1.Minimum = 0;
            // The bar advances once per prefecture folder, not per city.
            progressBar1.Value = 0;
            progressBar1.Maximum = strDirs.Length;
            //
            foreach (string pstrDir in strDirs)
            {
                //ｸﾞﾗﾌが進行するﾊﾞｰの値を設定
                progressBar1.Value = progressBar1.Value + 1;
                //
                Application.DoEvents();
                //
                strCityFolder = Directory.GetDirectories(pstrDir);
                // Second level: city folders inside each prefecture folder. Plain files at either
                // level are not listed.
                foreach (string pstrCityDir in strCityFolder)
                {
                    // A fresh counter per city, shared by its seven layer checks so the distinct
                    // counts cover all layers of that city.
                    objErrCnt = new CErrCnt();
                    //フォルダ名を取得
                    strCityCode = System.IO.Path.GetFileName(pstrCityDir);
                    // The folder name has to match a code from the lookup exactly. An unmatched
                    // folder gets one exception line and no count row.
                    if (objCityDict.ContainsKey(strCityCode) != true)
                    {
                        // The exception line names only the folder's code, because no lookup entry
                        // exists for it.
                        WriteLineLog(swExceptionLogStream, string.Format("{0}：不明な市区町村です。", strCityCode));
                    }
                    else
                    {
                        objLogInfo = objCityDict[strCityCode];

                        // Asked before each layer, as in CheckStart. A Yes leaves the city loop,
                        // and the prefecture loop stops below.
                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の路線価線をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // Mode 0 with polylines expected. Findings go to the shared CSV writers
                        // and objErrCnt, not to a per-city log.
                        CheckRosen_Kernel(0, pstrCityDir, "ROSN_LIN", objLogInfo, MapShape.AmConstantKind.shpPolyLine,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の路線価矢印をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // ROSN_SYM is checked with the road-price rules and must contain points.
                        CheckRosen_Kernel(0, pstrCityDir, "ROSN_SYM", objLogInfo, MapShape.AmConstantKind.shpPoint,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の路線価番号をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // ROSN_ANN is checked with the road-price rules and must contain points.
                        CheckRosen_Kernel(0, pstrCityDir, "ROSN_ANN", objLogInfo, MapShape.AmConstantKind.shpPoint,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の標準宅地をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // Mode 1 selects the standard-lot rules for HYOJ_SYM.
                        CheckRosen_Kernel(1, pstrCityDir, "HYOJ_SYM", objLogInfo, MapShape.AmConstantKind.shpPoint,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の標準宅地番号をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // HYOJ_ANN with the standard-lot rules; ANG and POINT are repaired when
                        // bad.
                        CheckRosen_Kernel(1, pstrCityDir, "HYOJ_ANN", objLogInfo, MapShape.AmConstantKind.shpPoint,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の状況類似地域をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // Mode 2 with polygons expected for JYOU_LIN.
                        CheckRosen_Kernel(2, pstrCityDir, "JYOU_LIN", objLogInfo, MapShape.AmConstantKind.shpPolygon,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        bCancel = this.IsCancel();
                        if (bCancel)
                        {
                            break;
                        }
                        strWork = string.Format("{0}の状況類似地域番号をチェック中...", strCityCode);
                        lblInfo1.Text = strWork;
                        Application.DoEvents();
                        // JYOU_ANN with the similar-area rules.
                        CheckRosen_Kernel(2, pstrCityDir, "JYOU_ANN", objLogInfo, MapShape.AmConstantKind.shpPoint,
                            swCheckLogStream, swRepairLogStream, swExceptionLogStream, objErrCnt);

                        // One row per completed city with all four counters. A city cancelled
                        // partway gets no row, because the break skips this.
                        strWork = objLogInfo.CityCode + "," + objLogInfo.PrefName + "," + objLogInfo.CityName + "," + objErrCnt.ErrCnt.ToString() +
                                   "," + objErrCnt.RepairCnt.ToString() + "," + objErrCnt.DistinctErrCnt.ToString() + "," + objErrCnt.DistinctRepairCnt.ToString();
                        // Flushed per city so the counts file is current while the run continues.
                        swCountLogStream.WriteLine(strWork);
                        swCountLogStream.Flush();
                    }
                }

                // Yes at a cancel prompt ends the whole run, not just this prefecture.
                if (bCancel)
                {
                    break;
                }
            }

            // Each writer is closed and disposed so the four CSVs are complete and released for
            // other programs.
            swCountLogStream.Close();
            swCountLogStream.Dispose();
            swCheckLogStream.Close();
            swCheckLogStream.Dispose();
            swRepairLogStream.Close();
            swRepairLogStream.Dispose();
            swExceptionLogStream.Close();
            swExceptionLogStream.Dispose();

            // After a cancel, IsCancel has already brought back the idle buttons.
            if (bCancel)
            {
                MessageBox.Show("中止しました。", APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("終了しました。", APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                //	ウィンドウの編集ボタンを押した時の設定
                chkLogFile.Enabled = true;
                btnStart.Visible = true;
                btnClose.Visible = true;
                cmdCancel.Visible = false;
                // Left raised until the next run clears it.
                m_bCancel = true;
            }
            lblInfo1.Text = "";
            progressBar1.Value = 0;
        }

        /// <summary>
        /// シェープ・属性データのチェック
        /// </summary>
        /// <param name="nMode">0:路線価 1:標準宅地 2:状況類似</param>
        /// <param name="strFolder"></param>
        /// <param name="strName"></param>
        /// <param name="logInfo"></param>
        /// <param name="sType"></param>
        /// <param name="swLogErr"></param>
        /// <param name="swLogRepair"></param>
        /// <param name="swLogException"></param>
        /// <param name="errCnt"></param>
        /// <returns></returns>
        private int CheckRosen_Kernel(int nMode, string strFolder, string strName, CLogInfo logInfo
            , short sType, StreamWriter swLogErr, StreamWriter swLogRepair, StreamWriter swLogException, CErrCnt errCnt)
        {
            // Batch counterpart of CheckRosen. A missing .SHP returns 0 with no log, so a city
            // without that layer is passed over. It opens the shape and the .DBF, tests only the
            // shape type, where a null type ends quietly, and then runs the batch checker for
            // nMode. File problems go to the exception log as free text. Extent and record counts
            // are not compared.
            string strPath;
            string strFile;
            MapShape.AmShape clsShape = null;
            DataTable dt = null;
            int nErrCnt = 0;
            // One CdBase object loads the .DBF and writes it back after repairs, as in CheckRosen.
            dBaseCtrl.CdBase db = new dBaseCtrl.CdBase();
            bool bUpdate = false;
            //
            // SHPファイルが存在するか？
            strPath = string.Format("{0}\\{1}.SHP", strFolder, strName);
            if (!File.Exists(strPath))
            {
                // Only the .SHP is required to exist. The .DBF is needed only when opening it
                // below.
                return 0;
            }
            //
            //ﾌｧｲﾙ名を作る
            strFile = string.Format("{0}.SHP", strName);
            //
            //図形ﾌｧｲﾙのｵｰﾌﾟﾝ
            clsShape = new MapShape.AmShape();
            try
            {
                clsShape.OpenShapeFile(strPath);
            }
            catch
            {
                // Logged to the exception CSV and counted once, and nothing else is checked for
                // this layer.
                WriteLineLog(swLogException, string.Format("{0}ファイルをオープンできません。", strFile));
                nErrCnt++;
                return nErrCnt;
            }

            //DBﾌｧｲﾙを取得
            try
            {
                strPath = string.Format("{0}\\{1}.DBF", strFolder, strName);
                // A failure loading the .DBF is logged the same way and ends the layer.
                dt = db.OpenDatabase(strPath);
            }
            catch
            {
                WriteLineLog(swLogException, string.Format("{0}ファイルの属性を取得できません。", strFile));
                nErrCnt++;
                return nErrCnt;
            }

            // Same expected-type logic as CheckRosen: another non-null type counts and stops, and
            // a null type returns quietly.
            if (sType == MapShape.AmConstantKind.shpPoint)
            {
                if (clsShape.ShapeType != MapShape.AmConstantKind.shpPoint && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
                {
                    WriteLineLog(swLogException, string.Format("{0}ファイルはシェープの種類がポイントではありません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }

                if (clsShape.ShapeType == MapShape.AmConstantKind.shpNull)
                {
                    return nErrCnt;
                }
            }
            else if (sType == MapShape.AmConstantKind.shpPolyLine)
            {
                if (clsShape.ShapeType != MapShape.AmConstantKind.shpPolyLine && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
                {
                    WriteLineLog(swLogException, string.Format("{0}ファイルはシェープの種類がポリラインではありません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }

                if (clsShape.ShapeType == MapShape.AmConstantKind.shpNull)
                {
                    return nErrCnt;
                }
            }
            else if (sType == MapShape.AmConstantKind.shpPolygon)
            {
                if (clsShape.ShapeType != MapShape.AmConstantKind.shpPolygon && clsShape.ShapeType != MapShape.AmConstantKind.shpNull)
                {
                    WriteLineLog(swLogException, string.Format("{0}ファイルはシェープの種類がポリゴンではありません。", strFile));
                    nErrCnt++;
                    return nErrCnt;
                }

                if (clsShape.ShapeType == MapShape.AmConstantKind.shpNull)
                {
                    return nErrCnt;
                }
            }
            // From here messages and CSV rows name the .DBF.
            strFile = string.Format("{0}.DBF", strName);
            switch (nMode)
            {
                case 0:     // 0:路線価
                    nErrCnt += CheckRosenDB_Kernel(dt, strFile, logInfo, swLogErr, swLogRepair, swLogException, errCnt, out bUpdate);
                    break;
                case 1:     // 1:標準宅地
                    nErrCnt += CheckHyojunDB_Kernel(dt, strFile, logInfo, swLogErr, swLogRepair, swLogException, errCnt, out bUpdate);
                    break;
                case 2:     // 2:状況類似
                    nErrCnt += CheckRuijiDB_Kernel(dt, strFile, logInfo, swLogErr, swLogRepair, swLogException, errCnt, out bUpdate);
                    break;
            }
            // Saved whenever a checker changed a value. The batch path has no repair switch to
            // consult.
            if (bUpdate == true)
            {
                // ファイルに書き込む
                strPath = string.Format("{0}\\{1}.DBF", strFolder, strName);
                db.WriteDatabase(strPath);
            }

            return nErrCnt;
        }

        /// <summary>
        /// 路線価の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="logInfo"></param>
        /// <returns></returns>
        private int CheckRosenDB_Kernel(DataTable dt, string strFile, CLogInfo logInfo
            , StreamWriter swLogErr, StreamWriter swLogRepair, StreamWriter swLogException, CErrCnt errCnt, out bool bUpdate)
        {

            // Batch road-price checker. Its rules for ANG, POINT, ROSEN_K, GAIRO_F and YOUTO match
            // CheckRosenDB, but findings become CSV rows in swLogErr or swLogRepair, and bad ANG,
            // POINT, GAIRO_F and YOUTO are always repaired. JITEN rates also accept 99999 and are
            // checked up to the time point in m_Jiten. The return value counts only key problems;
            // field findings are counted in errCnt.
            bool bColumn = false;
            string strFix; // フィールド名
            int i;
            string strID;
            int nValue = 0;
            int nErrCnt = 0;

            double dValue1 = 0;
            double dValue2 = 0;

            string strColNm = null;
            string strWork = null;

            bool bErrFlg = false;

            // ※ 同一内容のログを出力済みか判定する
            Dictionary<string, string> objChkRecord = new Dictionary<string, string>();
            // objChkRecord lives for one file. A CSV line identical to one already written in this
            // call is neither written nor counted again. For example, two rows with ROSEN_N A1 and
            // the same bad GAIRO_F 7 give one repair row and RepairCnt +1, although both rows are
            // changed.
            string strLog = null;

            bUpdate = false;

            //路線コードのﾁｪｯｸ
            bColumn = false;
            strFix = "ROSEN_N";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                // A missing key column is counted but written to no log.
                nErrCnt++;
                return nErrCnt;
            }

            for (i = 0; i < dt.Rows.Count; i++)
            {
                //路線コードのﾁｪｯｸ
                try
                {
                    strID = (string)dt.Rows[i][strFix];
                    if (strID.Length == 0)
                    {
                        // 空があっても無視し続行する
                        nErrCnt++;
                        continue;
                    }
                }
                catch (Exception)
                {
                    nErrCnt++;
                    continue;
                }

                //路線価矢印・路線価番号の角度のﾁｪｯｸ
                if (strFile.ToUpper() == "ROSN_SYM.DBF" || strFile.ToUpper() == "ROSN_ANN.DBF")
                {
                    // Same angle rule as CheckRosenDB, but a bad value is always replaced with 0.
                    strColNm = "ANG";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if (dValue1 < 0 || dValue1 >= 360)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = 0;
                            // The row holds code, prefecture, city, the upper-case file name, data
                            // kind, key label, key value, field label and message, joined with
                            // bare commas and no quoting. The data kind text is the same for all
                            // three ROSN files.
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",文字の回転角度(ANG),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒0)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                // Mode 0 counts each key value once per city in the road-price
                                // repair set, however many of its fields or files are repaired.
                                errCnt.SetDistinctRepairCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }

                            // Set even when the line was a duplicate, because the row itself was
                            // changed.
                            bUpdate = true;
                        }
                    }
                }

                //路線価番号のﾁｪｯｸ
                if (strFile.ToUpper() == "ROSN_ANN.DBF")
                {
                    // POINT on ROSN_ANN: whole numbers 1 to 9, and a bad value is always replaced
                    // with 5.
                    strColNm = "POINT";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (int.TryParse(strWork, out nValue) == true)
                            {
                                if (nValue < 1 || nValue > 9)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = 5;
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",文字の基準位置(POINT),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒5)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }

                            bUpdate = true;

                        }
                    }
                }

                //価格のﾁｪｯｸ
                strColNm = "ROSEN_K";
                // ROSEN_K is reported and never repaired: empty gives one message, and a
                // non-positive or non-integer value gives another.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                        // The field label is written exactly as this text stands, so CSV consumers
                        // must match it as written.
                        strLog = strLog + strID + ",価格(ROSEN K),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(0, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue <= 0)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",価格(ROSEN K),";
                            // The bad text is part of the line, so different bad values for the
                            // same key produce separate rows and counts.
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }
                    }
                }

                //街路区分のﾁｪｯｸ
                strColNm = "GAIRO_F";
                // GAIRO_F: an empty value is reported, and a value other than 1 or 2 is replaced
                // with an empty string and logged as a repair.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                        strLog = strLog + strID + ",主要な街路フラグ(GAIRO_F),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(0, strID);

                            objChkRecord.Add(strLog, strLog); 
                        }
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 1 || nValue > 2)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = "";
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",主要な街路フラグ(GAIRO_F),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                            bUpdate = true;
                        }
                    }
                }

                //用途地区のﾁｪｯｸ（400～419）
                strColNm = "YOUTO";
                // YOUTO: an empty value is reported, and a value outside 400 to 419 is replaced
                // with an empty string and logged as a repair.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                        strLog = strLog + strID + ",用途地区区分(YOUTO),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(0, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 400 || nValue > 419)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = "";
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",用途地区区分(YOUTO),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                            bUpdate = true;
                        }
                    }
                }

                //                                                              複数時点が有る場合のみ
                if (dt.Columns.Contains("JITEN_1") && 
                    dt.Columns.Contains("JITEN_2") &&
                    dt.Columns.Contains("JITEN_3"))
                {
                    // 条件判定
                    bool bNG1 = false;
                    // bNG flags record a failed range test, so the ordering tests below skip any
                    // pair with an out-of-range member.
                    bool bNG2 = false;
                    bool bNG3 = false;

                    // True for every value the radio buttons can set, so JITEN_1 is always tested
                    // when the three columns exist.
                    if (this.m_Jiten == 1 || this.m_Jiten == 2 || this.m_Jiten == 3)
                    {
                        //時点修正率1のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_1";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                // 99999 is accepted as a value outside 0 to 1. For example, 1.2
                                // and -0.1 fail, while 0.85, 99999 and an empty cell pass.
                                if ((dValue1 < 0 || dValue1 > 1) && dValue1 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",時点修正率1(JITEN_1),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        // Carries the result into the ordering test between JITEN_1 and JITEN_2.
                        bNG1 = bErrFlg;
                    }

                    // JITEN_2 is tested only for time points 2 and 3.
                    if (this.m_Jiten == 2 || this.m_Jiten == 3)
                    {
                        //時点修正率2のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_2";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue2) == true)
                            {
                                if ((dValue2 < 0 || dValue2 > 1) && dValue2 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",時点修正率2(JITEN_2),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        // Carries the result into both ordering tests.
                        bNG2 = bErrFlg;
                    }

                    // JITEN_3 is tested only for time point 3.
                    if (this.m_Jiten == 3)
                    {
                        //時点修正率3のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_3";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if ((dValue1 < 0 || dValue1 > 1) && dValue1 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                            strLog = strLog + strID + ",時点修正率3(JITEN_3),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(0, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG3 = bErrFlg;
                    }

                    // 時点修正率1～3の大小チェック
                    // 時点修正率1の値と時点修正率2の値を比較し、時点修正率2の方が大きくならないようにチェックを行います。
                    // 時点修正率2の値と時点修正率3の値を比較し、時点修正率3の方が大きくならないようにチェックを行います。
                    if ((dt.Rows[i].IsNull("JITEN_1") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_1"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       bNG1 == false && bNG2 == false && this.m_Jiten >= 2 &&
                       (double.TryParse(dt.Rows[i]["JITEN_1"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2 && dValue1 != 99999 && dValue2 != 99999)
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        // This point is reached only when all of these hold: JITEN_1 and JITEN_2
                        // are both non-empty and parse, neither failed its range check, m_Jiten is
                        // 2 or 3, neither value is 99999, and JITEN_2 is greater than JITEN_1.
                        // Example: 0.90 and 0.95 log here; 0.95 and 0.95 do not.
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                        strLog = strLog + strID + ",時点修正率2(JITEN_2),";
                        strLog = strLog + "値が時点修正率1より大きいです。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(0, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    if ((dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_3") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_3"].ToString()) == false) &&
                       bNG2 == false && bNG3 == false && this.m_Jiten >= 3 &&
                       (double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_3"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2 && dValue1 != 99999 && dValue2 != 99999)
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        // The same rule applies one step down, and only when m_Jiten is 3. JITEN_3
                        // greater than JITEN_2 is a finding unless either value is 99999 or failed
                        // its range check.
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",路線価線,路線価番号(ROSEN_N),";
                        strLog = strLog + strID + ",時点修正率3(JITEN_3),";
                        strLog = strLog + "値が時点修正率2より大きいです。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(0, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                }


            }

            // Only key problems are in this total.
            return nErrCnt;
        }

        /// <summary>
        /// 標準宅地の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="logInfo"></param>
        /// <returns></returns>
        private int CheckHyojunDB_Kernel(DataTable dt, string strFile, CLogInfo logInfo,
            StreamWriter swLogErr, StreamWriter swLogRepair, StreamWriter swLogException, CErrCnt errCnt, out bool bUpdate)
        {
            // Standard-lot batch checker. It follows the pattern of CheckRosenDB_Kernel with mode
            // 1 for the distinct counts, applies CheckHyojunDB's rules to HYOTA_K, SYOZAI, HYOTK_F
            // and YOUTO, and always repairs bad ANG, POINT, HYOTK_F and YOUTO.
            bool bColumn = false;
            string strFix;
            int i;
            string strID;
            int nValue = 0;
            int nErrCnt = 0;

            double dValue1 = 0;
            double dValue2 = 0;

            string strColNm = null;
            string strWork = null;

            bool bErrFlg = false;

            // ※ 同一内容のログを出力済みか判定する
            Dictionary<string, string> objChkRecord = new Dictionary<string, string>();
            // Dedup set for this file only: an identical CSV line is written and counted once per
            // call.
            string strLog = null;

            bUpdate = false;

            //標準宅地番号のﾁｪｯｸ
            bColumn = false;
            strFix = "HYOTK_N";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                nErrCnt++;
                // A missing HYOTK_N column is counted with no log line.
                return nErrCnt;
            }

            for (i = 0; i < dt.Rows.Count; i++)
            {
                //標準宅地番号のﾁｪｯｸ
                try
                {
                    strID = (string)dt.Rows[i][strFix];
                }
                catch (Exception)
                {
                    nErrCnt++;
                    continue;
                }
                if (strID.Length == 0)
                {
                    // 空があっても無視し続行する
                    nErrCnt++;
                    // An empty key is counted silently and the row skipped, the same as a non-text
                    // key in the catch above.
                    continue;
                }

                //標準宅地矢印・標準宅地番号の角度のﾁｪｯｸ
                if (strFile.ToUpper() == "HYOJ_SYM.DBF" || strFile.ToUpper() == "HYOJ_ANN.DBF")
                {
                    // ANG on HYOJ_SYM and HYOJ_ANN: a value outside 0 to below 360 is replaced
                    // with 0.
                    strColNm = "ANG";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if (dValue1 < 0 || dValue1 >= 360)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = 0;
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",文字の回転角度(ANG),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒0)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                // Mode 1 keeps standard-lot repairs in their own set, so a key
                                // already counted for road price is counted again here.
                                errCnt.SetDistinctRepairCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }

                            bUpdate = true;
                        }
                    }
                }

                //標準宅地番号のﾁｪｯｸ
                if (strFile.ToUpper() == "HYOJ_ANN.DBF")
                {
                    // POINT on HYOJ_ANN: a value outside 1 to 9 is replaced with 5.
                    strColNm = "POINT";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (int.TryParse(strWork, out nValue) == true)
                            {
                                if (nValue < 1 || nValue > 9)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = 5;
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",文字の基準位置(POINT),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒5)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }

                            bUpdate = true;
                        }
                    }
                }

                //標準宅地-価格のﾁｪｯｸ
                strColNm = "HYOTA_K";
                // HYOTA_K is reported and never repaired.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                        strLog = strLog + strID + ",価格(HYOTA K),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(1, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue <= 0)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",価格(HYOTA K),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }
                    }
                }

                //標準宅地-所在のﾁｪｯｸ
                strColNm = "SYOZAI";
                // SYOZAI is reported only when empty. Any non-empty text passes.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                        strLog = strLog + strID + ",所在(SYOZAI),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(1, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                }

                //標準宅地フラグのﾁｪｯｸ
                strColNm = "HYOTK_F";
                // HYOTK_F: an empty value is reported, and a value other than 1 or 2 is replaced
                // with an empty string.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                        strLog = strLog + strID + ",標準宅地フラグ(HYOTK_F),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(1, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 1 || nValue > 2)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = "";
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",標準宅地フラグ(HYOTK_F),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                            bUpdate = true;
                        }
                    }
                }

                //用途地区のﾁｪｯｸ
                strColNm = "YOUTO";
                // YOUTO: an empty value is reported, and a value outside 400 to 419 is replaced
                // with an empty string.
                strWork = null;
                if (dt.Columns.Contains(strColNm))
                {
                    if (dt.Rows[i].IsNull(strColNm) == false)
                    {
                        strWork = dt.Rows[i][strColNm].ToString();
                    }

                    if (string.IsNullOrEmpty(strWork))
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                        strLog = strLog + strID + ",用途地区区分(YOUTO),";
                        strLog = strLog + "値が空です。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(1, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    else
                    {
                        bErrFlg = false;
                        if (int.TryParse(strWork, out nValue) == true)
                        {
                            if (nValue < 400 || nValue > 419)
                            {
                                bErrFlg = true;
                            }
                        }
                        else
                        {
                            bErrFlg = true;
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = "";
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",用途地区区分(YOUTO),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                            bUpdate = true;
                        }
                    }
                }

                //                                                              複数時点が有る場合のみ
                if (dt.Columns.Contains("JITEN_1") && 
                    dt.Columns.Contains("JITEN_2") &&
                    dt.Columns.Contains("JITEN_3"))
                {
                    // 条件判定
                    bool bNG1 = false;
                    // Same flags as in the road-price batch checker, used to keep out-of-range
                    // values out of the ordering tests.
                    bool bNG2 = false;
                    bool bNG3 = false;

                    // True for every m_Jiten the radio buttons can set.
                    if (this.m_Jiten == 1 || this.m_Jiten == 2 || this.m_Jiten == 3)
                    {
                        //時点修正率1のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_1";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                // 99999 passes alongside the 0 to 1 range.
                                if ((dValue1 < 0 || dValue1 > 1) && dValue1 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",時点修正率1(JITEN_1),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG1 = bErrFlg;
                    }

                    // JITEN_2 is tested only for time points 2 and 3.
                    if (this.m_Jiten == 2 || this.m_Jiten == 3)
                    {
                        //時点修正率2のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_2";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue2) == true)
                            {
                                if ((dValue2 < 0 || dValue2 > 1) && dValue2 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",時点修正率2(JITEN_2),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG2 = bErrFlg;
                    }

                    // JITEN_3 is tested only for time point 3.
                    if (this.m_Jiten == 3)
                    {
                        //時点修正率3のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_3";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if ((dValue1 < 0 || dValue1 > 1) && dValue1 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                            strLog = strLog + strID + ",時点修正率3(JITEN_3),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(1, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG3 = bErrFlg;
                    }

                    // 時点修正率1～3の大小チェック
                    // 時点修正率1の値と時点修正率2の値を比較し、時点修正率2の方が大きくならないようにチェックを行います。
                    // 時点修正率2の値と時点修正率3の値を比較し、時点修正率3の方が大きくならないようにチェックを行います。
                    if ((dt.Rows[i].IsNull("JITEN_1") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_1"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       bNG1 == false && bNG2 == false && this.m_Jiten >= 2 &&
                       (double.TryParse(dt.Rows[i]["JITEN_1"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2 && dValue1 != 99999 && dValue2 != 99999)
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                        // Example with m_Jiten 3: rates 0.8, 0.9 and 0.95 give a row here and
                        // another at the next test, while 99999 in JITEN_2 suppresses both.
                        strLog = strLog + strID + ",時点修正率2(JITEN_2),";
                        strLog = strLog + "値が時点修正率1より大きいです。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(1, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    if ((dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_3") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_3"].ToString()) == false) &&
                       bNG2 == false && bNG3 == false && this.m_Jiten >= 3 &&
                       (double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_3"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2 && dValue1 != 99999 && dValue2 != 99999)
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",標準宅地,標準宅地番号(HYOTK_K),";
                        // This row is written only when m_Jiten is 3.
                        strLog = strLog + strID + ",時点修正率3(JITEN_3),";
                        strLog = strLog + "値が時点修正率2より大きいです。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(1, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                }
            }

            // Only key problems are in this total.
            return nErrCnt;
        }

        /// <summary>
        /// 状況類似の属性ﾃﾞｰﾀをﾁｪｯｸする
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="strFile"></param>
        /// <param name="logInfo"></param>
        /// <returns></returns>
        private int CheckRuijiDB_Kernel(DataTable dt, string strFile, CLogInfo logInfo,
            StreamWriter swLogErr, StreamWriter swLogRepair, StreamWriter swLogException, CErrCnt errCnt, out bool bUpdate)
        {
            // Similar-area batch checker. Only JKONO must exist, and YOUTO is not tested here. ANG
            // and POINT apply to JYOU_ANN and are always repaired. The JITEN rules follow m_Jiten
            // as in the other batch checkers, and the distinct counts use mode 2.
            bool bColumn = false;
            string strFix; // フィールド名
            int i;
            string strID;
            int nValue = 0;
            int nErrCnt = 0;

            double dValue1 = 0;
            double dValue2 = 0;

            string strColNm = null;
            string strWork = null;

            bool bErrFlg = false;

            // ※ 同一内容のログを出力済みか判定する
            Dictionary<string, string> objChkRecord = new Dictionary<string, string>();
            // Dedup set for this file only.
            string strLog = null;

            bUpdate = false;

            //状況類似地域番号のﾁｪｯｸ
            bColumn = false;
            strFix = "JKONO";
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == strFix)
                {
                    bColumn = true;
                    break;
                }
            }
            if (!bColumn)
            {
                // A missing JKONO column is counted with no log line.
                nErrCnt++;
                return nErrCnt;
            }

            for (i = 0; i < dt.Rows.Count; i++)
            {
                //状況類似地域番号のﾁｪｯｸ
                try
                {
                    // A non-text or empty key is counted silently and the row skipped.
                    strID = (string)dt.Rows[i][strFix];
                    if (strID.Length == 0)
                    {
                        // 空があっても無視し続行する
                        nErrCnt++;
                        continue;
                    }
                }
                catch (Exception)
                {
                    nErrCnt++;
                    continue;
                }

                //状況類似地域番号の角度のﾁｪｯｸ
                if (strFile.ToUpper() == "JYOU_ANN.DBF")
                {
                    // ANG on JYOU_ANN: a value outside 0 to below 360 is replaced with 0.
                    strColNm = "ANG";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if (dValue1 < 0 || dValue1 >= 360)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = 0;
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                            strLog = strLog + strID + ",文字の回転角度(ANG),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒0)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                // Mode 2 keeps similar-area repairs in their own set.
                                errCnt.SetDistinctRepairCnt(2, strID);

                                objChkRecord.Add(strLog, strLog);
                            }

                            bUpdate = true;
                        }
                    }
                }

                //状況類似地域番号の基準位置のﾁｪｯｸ
                if (strFile.ToUpper() == "JYOU_ANN.DBF")
                {
                    // POINT on JYOU_ANN: a value outside 1 to 9 is replaced with 5.
                    strColNm = "POINT";
                    strWork = "";

                    if (dt.Columns.Contains(strColNm))
                    {
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (int.TryParse(strWork, out nValue) == true)
                            {
                                if (nValue < 1 || nValue > 9)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容
                            // 修正
                            dt.Rows[i][strColNm] = 5;
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                            strLog = strLog + strID + ",文字の基準位置(POINT),";
                            strLog = strLog + String.Format("値を修正しました。({0}⇒5)", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogRepair.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.RepairCnt += 1;
                                errCnt.SetDistinctRepairCnt(2, strID);

                                objChkRecord.Add(strLog, strLog);
                            }

                            bUpdate = true;
                        }
                    }
                }

                //                                                              複数時点が有る場合のみ
                if (dt.Columns.Contains("JITEN_1") && 
                    dt.Columns.Contains("JITEN_2") &&
                    dt.Columns.Contains("JITEN_3"))
                {
                    // 条件判定
                    bool bNG1 = false;
                    // Out-of-range flags for the ordering tests below.
                    bool bNG2 = false;
                    bool bNG3 = false;

                    // True for every m_Jiten the radio buttons can set.
                    if (this.m_Jiten == 1 || this.m_Jiten == 2 || this.m_Jiten == 3)
                    {
                        //時点修正率1のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_1";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                // 99999 passes alongside the 0 to 1 range.
                                if ((dValue1 < 0 || dValue1 > 1) && dValue1 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                            strLog = strLog + strID + ",時点修正率1(JITEN_1),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(2, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG1 = bErrFlg;
                    }

                    // JITEN_2 is tested only for time points 2 and 3.
                    if (this.m_Jiten == 2 || this.m_Jiten == 3)
                    {
                        //時点修正率2のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_2";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue2) == true)
                            {
                                if ((dValue2 < 0 || dValue2 > 1) && dValue2 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                            strLog = strLog + strID + ",時点修正率2(JITEN_2),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(2, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG2 = bErrFlg;
                    }

                    // JITEN_3 is tested only for time point 3.
                    if (this.m_Jiten == 3)
                    {
                        //時点修正率3のﾁｪｯｸ（0～1もしくは99999のみ有効）
                        strColNm = "JITEN_3";
                        strWork = null;
                        if (dt.Rows[i].IsNull(strColNm) == false)
                        {
                            strWork = dt.Rows[i][strColNm].ToString();
                        }

                        bErrFlg = false;
                        if (!string.IsNullOrEmpty(strWork))
                        {
                            if (double.TryParse(strWork, out dValue1) == true)
                            {
                                if ((dValue1 < 0 || dValue1 > 1) && dValue1 != 99999)
                                {
                                    bErrFlg = true;
                                }
                            }
                            else
                            {
                                bErrFlg = true;
                            }
                        }

                        if (bErrFlg)
                        {
                            // 書式
                            // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                            strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                    + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                            strLog = strLog + strID + ",時点修正率3(JITEN_3),";
                            strLog = strLog + String.Format("値が正常範囲外です。({0})", strWork);

                            if (objChkRecord.ContainsKey(strLog) == false)
                            {
                                swLogErr.WriteLine(strLog);

                                // 件数系の加算
                                errCnt.ErrCnt += 1;
                                errCnt.SetDistinctErrCnt(2, strID);

                                objChkRecord.Add(strLog, strLog);
                            }
                        }

                        bNG3 = bErrFlg;
                    }

                    // 時点修正率1～3の大小チェック
                    // 時点修正率1の値と時点修正率2の値を比較し、時点修正率2の方が大きくならないようにチェックを行います。
                    // 時点修正率2の値と時点修正率3の値を比較し、時点修正率3の方が大きくならないようにチェックを行います。
                    if ((dt.Rows[i].IsNull("JITEN_1") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_1"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       bNG1 == false && bNG2 == false && this.m_Jiten >= 2 &&
                       (double.TryParse(dt.Rows[i]["JITEN_1"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2 && dValue1 != 99999 && dValue2 != 99999)
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                        // Written only when both rates passed their range tests, neither is 99999,
                        // and m_Jiten is at least 2.
                        strLog = strLog + strID + ",時点修正率2(JITEN_2),";
                        strLog = strLog + "値が時点修正率1より大きいです。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(2, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                    if ((dt.Rows[i].IsNull("JITEN_2") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_2"].ToString()) == false) &&
                       (dt.Rows[i].IsNull("JITEN_3") == false && string.IsNullOrEmpty(dt.Rows[i]["JITEN_3"].ToString()) == false) &&
                       bNG2 == false && bNG3 == false && this.m_Jiten >= 3 &&
                       (double.TryParse(dt.Rows[i]["JITEN_2"].ToString(), out dValue1) == true && double.TryParse(dt.Rows[i]["JITEN_3"].ToString(), out dValue2) == true) &&
                        dValue1 < dValue2 && dValue1 != 99999 && dValue2 != 99999)
                    {
                        // 書式
                        // 対象市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容
                        strLog = logInfo.CityCode + "," + logInfo.PrefName + "," + logInfo.CityName + ","
                                + strFile.ToUpper() + ",状況類似,状況類似地域番号(JKONO),";
                        // Written only for time point 3, with the same exclusions.
                        strLog = strLog + strID + ",時点修正率3(JITEN_3),";
                        strLog = strLog + "値が時点修正率2より大きいです。";

                        if (objChkRecord.ContainsKey(strLog) == false)
                        {
                            swLogErr.WriteLine(strLog);

                            // 件数系の加算
                            errCnt.ErrCnt += 1;
                            errCnt.SetDistinctErrCnt(2, strID);

                            objChkRecord.Add(strLog, strLog);
                        }
                    }
                }
            }

            // Only key problems are in this total.
            return nErrCnt;
        }

        /// <summary>
        /// ログ出力用の市区町村情報
        /// </summary>
        private class CLogInfo
        {
            /// <summary>
            /// Filled once per city from the lookup query. Every CSV row for that city reads these
            /// three values, which are written unquoted between commas.
            /// </summary>
            private string m_CityCode;
            private string m_PrefName;
            private string m_CityName;

            public CLogInfo()
            {
            }

            /// <summary>
            /// 市区町村コード
            /// </summary>
            public string CityCode
            {
                get
                {
                    return m_CityCode;
                }
                set
                {
                    m_CityCode = value;
                }
            }

            /// <summary>
            /// 都道府県名
            /// </summary>
            public string PrefName
            {
                get
                {
                    return m_PrefName;
                }
                set
                {
                    m_PrefName = value;
                }
            }

            /// <summary>
            /// 市区町村名
            /// </summary>
            public string CityName
            {
                get
                {
                    return m_CityName;
                }
                set
                {
                    m_CityName = value;
                }
            }
        }

        /// <summary>
        /// エラー件数の集計
        /// </summary>
        private class CErrCnt
        {
            /// <summary>
            /// m_ErrCnt and m_RepairCnt count CSV rows written for the city, after the per-file
            /// dedup. The two distinct counters count key values instead.
            /// </summary>
            private int m_ErrCnt;
            private int m_RepairCnt;
            private int m_DistinctErrCnt;
            private int m_DistinctRepairCnt;
            /// <summary>
            /// Dictionaries used as sets, one per mode for errors and one per mode for repairs.
            /// Only ContainsKey and Add are called, with each key stored as its own value.
            /// </summary>
            private Dictionary<string, string> m_HyojunErrList;
            private Dictionary<string, string> m_RosenErrList;
            private Dictionary<string, string> m_RuijiErrList;
            private Dictionary<string, string> m_RosenRepairList;
            private Dictionary<string, string> m_HyojunRepairList;
            private Dictionary<string, string> m_RuijiRepairList;

            /// <summary>
            /// All six sets start empty. One instance serves one city folder, so distinct counts
            /// never carry over between cities.
            /// </summary>
            public CErrCnt()
            {
                m_HyojunErrList = new Dictionary<string, string>();
                m_RosenErrList = new Dictionary<string, string>();
                m_RuijiErrList = new Dictionary<string, string>();
                m_RosenRepairList = new Dictionary<string, string>();
                m_HyojunRepairList = new Dictionary<string, string>();
                m_RuijiRepairList = new Dictionary<string, string>();
            }

            /// <summary>
            /// エラー検出件数
            /// </summary>
            public int ErrCnt
            {
                get
                {
                    return m_ErrCnt;
                }
                // The batch checkers add 1 here only after writing a new, non-duplicate error row.
                set
                {
                    m_ErrCnt = value;
                }
            }

            /// <summary>
            /// エラー自動修正件数
            /// </summary>
            public int RepairCnt
            {
                get
                {
                    return m_RepairCnt;
                }
                // Raised by 1 for each repair row written, after the per-file dedup.
                set
                {
                    m_RepairCnt = value;
                }
            }

            /// <summary>
            /// エラー検出件数(実数)
            /// </summary>
            public int DistinctErrCnt
            {
                get
                {
                    return m_DistinctErrCnt;
                }
                // Normally raised by SetDistinctErrCnt, so it equals the total size of the three
                // error sets.
                set
                {
                    m_DistinctErrCnt = value;
                }
            }

            /// <summary>
            /// エラー自動修正件数(実数)
            /// </summary>
            public int DistinctRepairCnt
            {
                get
                {
                    return m_DistinctRepairCnt;
                }
                // Normally raised by SetDistinctRepairCnt, so it equals the total size of the
                // three repair sets.
                set
                {
                    m_DistinctRepairCnt = value;
                }
            }

            /// <summary>
            /// エラー検出件数(実数)の加算
            /// </summary>
            /// <param name="nMode">0:路線価 1:標準宅地 2:状況類似</param>
            /// <param name="sKey">対象番号</param>
            public void SetDistinctErrCnt(int nMode, string sKey)
            {
                // Keys are kept per mode, so the same number text found in both a road-price file
                // and a standard-lot file counts twice. Any other mode is ignored. Example:
                // ROSEN_N A1 with empty ROSEN_K and empty GAIRO_F in ROSN_LIN adds 2 to ErrCnt and
                // 1 here. The same A1 later in ROSN_SYM adds nothing more here.
                switch (nMode)
                {
                    // Road-price keys, from CheckRosenDB_Kernel.
                    case 0:
                        if (!m_RosenErrList.ContainsKey(sKey))
                        {
                            m_RosenErrList.Add(sKey, sKey);
                            m_DistinctErrCnt++;
                        }
                        break;
                    // Standard-lot keys, from CheckHyojunDB_Kernel.
                    case 1:
                        if (!m_HyojunErrList.ContainsKey(sKey))
                        {
                            m_HyojunErrList.Add(sKey, sKey);
                            m_DistinctErrCnt++;
                        }
                        break;
                    // Similar-area keys, from CheckRuijiDB_Kernel.
                    case 2:
                        if (!m_RuijiErrList.ContainsKey(sKey))
                        {
                            m_RuijiErrList.Add(sKey, sKey);
                            m_DistinctErrCnt++;
                        }
                        break;
                }
            }

            /// <summary>
            /// エラー自動修正件数(実数)の加算
            /// </summary>
            /// <param name="nMode">0:路線価 1:標準宅地 2:状況類似</param>
            /// <param name="sKey">対象番号</param>
            public void SetDistinctRepairCnt(int nMode, string sKey)
            {
                // Repairs use their own sets, one per mode. A number can therefore count once as an
                // error and once as a repair.
                switch (nMode)
                {
                    // Road-price repairs, so a key counted here can also be counted once in the
                    // error sets.
                    case 0:
                        if (!m_RosenRepairList.ContainsKey(sKey))
                        {
                            m_RosenRepairList.Add(sKey, sKey);
                            m_DistinctRepairCnt++;
                        }
                        break;
                    // Standard-lot repairs.
                    case 1:
                        if (!m_HyojunRepairList.ContainsKey(sKey))
                        {
                            m_HyojunRepairList.Add(sKey, sKey);
                            m_DistinctRepairCnt++;
                        }
                        break;
                    // Similar-area repairs.
                    case 2:
                        if (!m_RuijiRepairList.ContainsKey(sKey))
                        {
                            m_RuijiRepairList.Add(sKey, sKey);
                            m_DistinctRepairCnt++;
                        }
                        break;
                }
            }
        }
    }
}
