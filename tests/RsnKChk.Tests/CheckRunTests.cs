/*
 * Drives the main window through picking the folder, the check run, cancel and close, and reads
 * the per-city logs a run writes. It also holds the fixtures the other test classes share. City
 * writes the seven layers, Log reads a city's log, and Findings lists what the rule-breaking rows
 * produce. Start and NoError are the exact start prompt and clean-section line the expectations
 * compare against, including their half-width kana.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapShape;
using Xunit;

namespace RsnKChk.Tests
{
    /// <summary>The window's jobs: pick the folder, the check run (開始), cancel and close.</summary>
    public class CheckRunTests
    {
        internal const string Start = "ﾁｪｯｸﾌﾟﾛｸﾞﾗﾑを開始します。よろしいですか(Y/N)";
        internal const string NoError = "ｴﾗｰはありませんでした。";

        /// <summary>
        /// All seven layers of a city. Each first row is valid; with findings, each layer gets a
        /// second row that breaks its rules.
        /// </summary>
        internal static string City(string parent, string code, bool findings)
        {
            // The folder is named by the code, and Log looks for a log file of that same name
            // inside it.
            string dir = Directory.CreateDirectory(Path.Combine(parent, code)).FullName;
            Layer(dir, "ROSN_LIN", AmConstantKind.shpPolyLine, findings, new[] { "ROSEN_N", "ROSEN_K#", "GAIRO_F#", "YOUTO#" },
                new[] { "A1", "12500", "1", "401" }, new[] { "A2", "0", "3", "420" });
            Layer(dir, "ROSN_SYM", AmConstantKind.shpPoint, findings, new[] { "ROSEN_N", "ANG#" },
                new[] { "A1", "45" }, new[] { "A2", "400" });
            Layer(dir, "ROSN_ANN", AmConstantKind.shpPoint, findings, new[] { "ROSEN_N", "ANG#", "POINT#" },
                new[] { "A1", "0", "5" }, new[] { "A2", "10", "0" });
            Layer(dir, "HYOJ_SYM", AmConstantKind.shpPoint, findings, new[] { "HYOTK_N", "ANG#", "HYOTA_K#", "SYOZAI", "HYOTK_F#", "YOUTO#" },
                new[] { "H1", "0", "30000", "本町一丁目", "1", "405" }, new[] { "H2", "0", null, "", "3", "405" });
            Layer(dir, "HYOJ_ANN", AmConstantKind.shpPoint, findings, new[] { "HYOTK_N", "ANG#", "POINT#" },
                new[] { "H1", "0", "1" }, new[] { "H2", "0", "10" });
            Layer(dir, "JYOU_LIN", AmConstantKind.shpPolygon, findings, new[] { "JKONO", "YOUTO" },
                new[] { "J1", "401" }, new[] { "J2", "abc" });
            Layer(dir, "JYOU_ANN", AmConstantKind.shpPoint, findings, new[] { "JKONO", "YOUTO", "ANG#", "POINT#" },
                new[] { "J1", "401", "0", "5" }, new[] { "J2", "401", "-1", "5" });
            return dir;
        }

        private static void Layer(string dir, string name, short type, bool findings, string[] fields, string[] good, string[] bad)
        {
            // Without findings, only the valid row is written, so every section of the log holds
            // NoError.
            Tree.Layer(dir, name, type, 5000, 5000, fields, findings ? new[] { good, bad } : new[] { good });
        }

        internal static string[] Log(string dir)
        {
            return File.ReadAllLines(Path.Combine(dir, Path.GetFileName(dir) + ".log"), Tree.ShiftJis);
        }

        /// <summary>
        /// Sections come in a fixed layer order. In HYOJ_SYM, H2's null HYOTA_K and empty SYOZAI
        /// both give the no-value message, while its ANG of 0 and YOUTO of 405 pass.
        /// </summary>
        private static readonly string[] Findings =
        {
            "-路線価線-",
            "ROSN_LIN.DBFファイルの行2のROSEN_Kの値が0より大きい数値ではありません。",
            "ROSN_LIN.DBFファイルの行2のGAIRO_Fの値が1～2の数値ではありません。",
            "ROSN_LIN.DBFファイルの行2のYOUTOの値が400～419の数値ではありません。",
            "-路線価矢印-",
            "ROSN_SYM.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
            "-路線価番号-",
            "ROSN_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
            "-標準宅地シンボル-",
            "HYOJ_SYM.DBFファイルの行2のHYOTA_Kの値が入っていません。",
            "HYOJ_SYM.DBFファイルの行2のSYOZAIの値が入っていません。",
            "HYOJ_SYM.DBFファイルの行2のHYOTK_Fの値が1～2の数値ではありません。",
            "-標準宅地番号-",
            "HYOJ_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
            "-状況類似地域-",
            "JYOU_LIN.DBFファイルの行2のYOUTOの値に数字以外の文字が入っています。",
            "-状況類似地域番号-",
            "JYOU_ANN.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
        };

        [Fact]
        public void CheckRunWritesEachCityLogAndHonoursBothOptions()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                tree.Register("02", 13102, 0);
                string bad = City(tree.Root, "13101", true);
                string good = City(tree.Root, "13102", false);
                // 13199 has no registration, and its log holds only the not-found line. 'data1', a
                // name that is not a code, gets no file at all.
                string unknown = Directory.CreateDirectory(Path.Combine(tree.Root, "13199")).FullName;
                string other = Directory.CreateDirectory(Path.Combine(tree.Root, "data1")).FullName;

                Assert.Equal(new[] { Start, "終了しました。" }, Ui.CheckRun(tree.Root));
                Assert.Equal(Findings, Log(bad));
                Assert.Equal(new[] { "-路線価線-", NoError, "-路線価矢印-", NoError, "-路線価番号-", NoError, "-標準宅地シンボル-", NoError,
                    "-標準宅地番号-", NoError, "-状況類似地域-", NoError, "-状況類似地域番号-", NoError }, Log(good));
                Assert.Equal(new[] { "地図の登録情報が見つかりません。地図がｲﾝｽﾄｰﾙされているか確認して下さい。" }, Log(unknown));
                Assert.Empty(Directory.GetFiles(other));

                // No log when nothing was found: no headers, and the clean city keeps no log.
                Ui.CheckRun(tree.Root, null, form => Ui.Tick(form, "chkLogFile"));
                Assert.Equal(Findings.Where(line => !line.StartsWith("-")), Log(bad));
                Assert.False(File.Exists(Path.Combine(good, "13102.log")));
                // The not-found line is still written with the log option ticked.
                Assert.Single(Log(unknown));

                // Repairs are logged and written back into the DBF files.
                Ui.CheckRun(tree.Root, null, form => Ui.Tick(form, "chkRepair"));
                // Repairs replace the findings for GAIRO_F, YOUTO, ANG, POINT and HYOTK_F. ROSEN_K
                // 0, the empty HYOTA_K and SYOZAI, and 'abc' stay as findings.
                Assert.Equal(new[]
                {
                    "-路線価線-",
                    "ROSN_LIN.DBFファイルの行2のROSEN_Kの値が0より大きい数値ではありません。",
                    "ROSN_LIN.DBFファイルの行2のGAIRO_Fの値を修正しました。(3⇒)",
                    "ROSN_LIN.DBFファイルの行2のYOUTOの値を修正しました。(420⇒)",
                    "-路線価矢印-",
                    "ROSN_SYM.DBFファイルの行2のANGの値を修正しました。(400⇒0)",
                    "-路線価番号-",
                    "ROSN_ANN.DBFファイルの行2のPOINTの値を修正しました。(0⇒5)",
                    "-標準宅地シンボル-",
                    "HYOJ_SYM.DBFファイルの行2のHYOTA_Kの値が入っていません。",
                    "HYOJ_SYM.DBFファイルの行2のSYOZAIの値が入っていません。",
                    "HYOJ_SYM.DBFファイルの行2のHYOTK_Fの値を修正しました。(3⇒)",
                    "-標準宅地番号-",
                    "HYOJ_ANN.DBFファイルの行2のPOINTの値を修正しました。(10⇒5)",
                    "-状況類似地域-",
                    "JYOU_LIN.DBFファイルの行2のYOUTOの値に数字以外の文字が入っています。",
                    "-状況類似地域番号-",
                    "JYOU_ANN.DBFファイルの行2のANGの値を修正しました。(-1⇒0)",
                }, Log(bad));
                // The files hold the repaired values: blanks for GAIRO_F, YOUTO and HYOTK_F, 0 for
                // ANG. JYOU_LIN's 'abc' is left as it was.
                Assert.Equal(new[] { "A1|12500|1|401", "A2|0||" }, Tree.ReadDbf(bad, "ROSN_LIN"));
                Assert.Equal(new[] { "A1|45", "A2|0" }, Tree.ReadDbf(bad, "ROSN_SYM"));
                Assert.Equal(new[] { "H1|0|30000|本町一丁目|1|405", "H2|0||||405" }, Tree.ReadDbf(bad, "HYOJ_SYM"));
                Assert.Equal(new[] { "J1|401", "J2|abc" }, Tree.ReadDbf(bad, "JYOU_LIN"));
            }
        }

        [Fact]
        public void MissingRsnKMdbStopsBeforeTheRun()
        {
            using (Tree tree = new Tree())
            {
                // No tree.Register call is made, and the run is expected to stop right after the
                // start prompt with the RosenH12.mdb message, leaving no log.
                string bad = City(tree.Root, "13101", true);
                Assert.Equal(new[] { Start, "選択されたドライブにはファイル「RosenH12.mdb」が存在しません。" }, Ui.CheckRun(tree.Root));
                Assert.False(File.Exists(Path.Combine(bad, "13101.log")));
            }
        }

        [Fact]
        public void AnErrorInTheRunBringsBackStartAndClose()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                // Deleting the root from the callback makes the run fail. Only the count of two
                // messages is pinned, and Idle checks the buttons afterwards.
                var messages = Ui.CheckRun(tree.Root, null, form => Directory.Delete(tree.Root), false, Idle);
                Assert.Equal(2, messages.Count);
            }
        }

        [Fact]
        public void FolderDialogOkSetsTheFolderAndCancelKeepsIt()
        {
            using (Tree tree = new Tree())
            {
                Ui.Run(() =>
                {
                    using (Ui ui = new Ui(text => "OK"))
                    using (frmMain form = new frmMain())
                    {
                        form.Show();
                        ui.PickFolder = tree.Root;
                        Ui.Click(form, "btnSelectRootFolder");
                        Assert.Equal(tree.Root, Ui.Get<TextBox>(form, "txtFolder").Text);
                        // The private m_strCheckPath, read by name, must match the text box.
                        Assert.Equal(tree.Root, Tree.Field(form, "m_strCheckPath"));

                        // With null, the second click must leave both values at the folder picked
                        // before.
                        ui.PickFolder = null;
                        Ui.Click(form, "btnSelectRootFolder");
                        Assert.Equal(tree.Root, Ui.Get<TextBox>(form, "txtFolder").Text);
                        Assert.Equal(tree.Root, Tree.Field(form, "m_strCheckPath"));
                    }
                });
            }
        }

        /// <summary>The window is back at rest: 開始 and 閉じる shown, 中止 hidden.</summary>
        private static void Idle(frmMain form)
        {
            Assert.True(Ui.Get<Button>(form, "btnStart").Visible);
            Assert.True(Ui.Get<Button>(form, "btnClose").Visible);
            Assert.False(Ui.Get<Button>(form, "cmdCancel").Visible);
        }

        /// <summary>Presses 中止 while the first layer is being checked.</summary>
        internal static void CancelAtFirstLayer(frmMain form)
        {
            Label info = Ui.Get<Label>(form, "lblInfo1");
            // Every text ending in this phrase clicks 中止, so the hook fires at the first
            // road-price layer of each city it reaches.
            info.TextChanged += (sender, e) =>
            {
                if (info.Text.EndsWith("路線価線をチェック中..."))
                {
                    Ui.Click(form, "cmdCancel");
                }
            };
        }

        [Fact]
        public void CancelAnsweredYesEndsTheRunAndNoGoesOn()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                string bad = City(tree.Root, "13101", true);
                Assert.Equal(new[] { Start, "中止しますか？", "中止しました。" }, Ui.CheckRun(tree.Root, null, CancelAtFirstLayer, false, Idle));
                // Take(4) is the 路線価線 header and its three findings. The layer being checked is
                // finished and logged before the cancel takes effect.
                Assert.Equal(Findings.Take(4), Log(bad));

                // Answering No to the cancel question gives one prompt and the full log, and the
                // run ends normally.
                var messages = Ui.CheckRun(tree.Root, text => text == "中止しますか？" ? "No" : "Yes", CancelAtFirstLayer);
                Assert.Equal(Start, messages.First());
                Assert.Single(messages, "中止しますか？");
                Assert.Equal("終了しました。", messages.Last());
                Assert.Equal(Findings, Log(bad));
            }
        }

        [Theory]
        [InlineData("Yes", true)]
        [InlineData("No", false)]
        public void CloseAsksAndEndsOnYes(string answer, bool ends)
        {
            using (Tree tree = new Tree())
            {
                Ui.Run(() =>
                {
                    using (Ui ui = new Ui(text => answer))
                    {
                        // The form is not in a using block because Yes disposes it. The Dispose at
                        // the end cleans up after No.
                        frmMain form = new frmMain();
                        form.Show();
                        Ui.Click(form, "btnClose");
                        Assert.Equal(new[] { "終了しますか？" }, ui.Messages);
                        Assert.Equal(ends, form.IsDisposed);
                        form.Dispose();
                    }
                });
            }
        }
    }
}
