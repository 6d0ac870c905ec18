/*
 * Exercises the batch form of the check run, where every Ui.CheckRun call passes true as its last
 * argument, against a tree of prefecture folders that hold city folders. Each test reads back the
 * four CSV files written at the tree's root, and the DBF files in the city folders. The
 * constructor copies the build's RsnCDImage.mdb next to the program and adds three cities to its
 * 市区町村一覧 table. Dispose deletes that copy and the tree, so every test starts from the build's file
 * plus those cities. City layers and the cancel hook come from CheckRunTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapShape;
using Mono.Data.Sqlite;
using Xunit;

namespace RsnKChk.Tests
{
    /// <summary>The batch check of the window started with /kernel.</summary>
    public class BatchTests : IDisposable
    {
        /// <summary>
        /// Every Chiyoda row in the CSV files starts with this code, prefecture and name, followed
        /// by the comma before the next column, so expected rows only append the rest.
        /// </summary>
        private const string Tokyo = "13101,東京都,千代田区,";
        /// <summary>
        /// xUnit builds the class once per test, so each test gets its own tree, and Dispose
        /// removes it.
        /// </summary>
        private readonly Tree m_tree = new Tree();
        private readonly string m_cityDb;

        /// <summary>
        /// The program reads RsnCDImage.mdb from its own folder, which under the test host is the
        /// host's: the one the build made is put there, with the cities of these tests added.
        /// </summary>
        public BatchTests()
        {
            // Overwriting with true replaces a copy left by an earlier run, so the inserts below
            // always go into the build's file.
            m_cityDb = Path.Combine(Application.StartupPath, "RsnCDImage.mdb");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Tree).Assembly.Location), "RsnCDImage.mdb"), m_cityDb, true);
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + m_cityDb))
            {
                conn.Open();
                // Only these three codes are inserted. The folder 13999 that BatchCheck builds is
                // therefore expected in エラー例外.csv as an unknown city.
                foreach (string[] city in new[] { new[] { "13101", "千代田区" }, new[] { "13102", "中央区" }, new[] { "01202", "函館市" } })
                {
                    Tree.Execute(conn, "INSERT INTO 市区町村一覧 (市区町村コード, 短縮名称) VALUES (@p0, @p1)", city[0], city[1]);
                }
            }
        }

        public void Dispose()
        {
            File.Delete(m_cityDb);
            m_tree.Dispose();
        }

        private string[] Csv(string name)
        {
            return File.ReadAllLines(Path.Combine(m_tree.Root, name), Tree.ShiftJis);
        }

        /// <summary>The header row, then the other rows in order (cities come in folder order).</summary>
        private string[] SortedCsv(string name)
        {
            string[] lines = Csv(name);
            // Take(1) keeps the header in place. The other rows begin with the city code, so an
            // ordinal sort groups them by code: 01202 before 13101 before 13102.
            return lines.Take(1).Concat(lines.Skip(1).OrderBy(line => line, StringComparer.Ordinal)).ToArray();
        }

        private static void Layer(string dir, params string[][] rows)
        {
            // The '#' on the field names does not show in the reported item; JITEN_1# comes back
            // as (JITEN_1).
            Tree.Layer(dir, "ROSN_LIN", AmConstantKind.shpPolyLine, 5000, 5000, new[] { "ROSEN_N", "JITEN_1#", "JITEN_2#", "JITEN_3#" }, rows);
        }

        [Fact]
        public void BatchCheckWritesTheFourCsvFilesAndRepairs()
        {
            string tokyo = Path.Combine(m_tree.Root, "東京都");
            // Chiyoda gets rule-breaking second rows. Chuo stays clean except for ROSN_SYM,
            // rewritten with polyline shapes, and a missing JYOU_ANN.SHP. Neither of those changes
            // Chuo's 0,0,0,0 count row. Only the shape type reaches エラー例外.csv.
            string chiyoda = CheckRunTests.City(tokyo, "13101", true);
            string chuo = CheckRunTests.City(tokyo, "13102", false);
            Tree.Shapes(chuo, "ROSN_SYM", AmConstantKind.shpPolyLine, 5000, 5000, 1);
            File.Delete(Path.Combine(chuo, "JYOU_ANN.SHP"));
            CheckRunTests.City(tokyo, "13999", false);
            string hakodate = Directory.CreateDirectory(Path.Combine(m_tree.Root, "北海道", "01202")).FullName;
            // Two identical A1 rows, each with ANG 400 and POINT 0. The repair CSV lists each
            // repair once, and the count row says 2 repairs over 1 number. Both rows are still
            // repaired in the file, as the ReadDbf assertion at the end shows.
            Tree.Layer(hakodate, "ROSN_ANN", AmConstantKind.shpPoint, 5000, 5000, new[] { "ROSEN_N", "ANG#", "POINT#" },
                new[] { "A1", "400", "0" }, new[] { "A1", "400", "0" });

            // The callback expects the JITEN group to be shown and both option boxes hidden when
            // the last argument is true.
            var messages = Ui.CheckRun(m_tree.Root, null, form =>
            {
                Assert.True(Ui.Get<GroupBox>(form, "grpJiten").Visible);
                Assert.False(Ui.Get<CheckBox>(form, "chkLogFile").Visible);
                Assert.False(Ui.Get<CheckBox>(form, "chkRepair").Visible);
            }, true);

            Assert.Equal(new[] { CheckRunTests.Start, "終了しました。" }, messages);
            // The last two columns count distinct numbers. For Chiyoda, three detection rows over
            // H2 and A2 give 3 and 2, and seven repair rows over H2, J2 and A2 give 7 and 3.
            Assert.Equal(new[]
            {
                "市区町村コード,都道府県名,市区町村名,エラー検出件数,エラー自動修正件数,エラー検出件数(実数),エラー自動修正件数(実数)",
                "01202,北海道,函館市,0,2,0,1",
                Tokyo + "3,7,2,3",
                "13102,東京都,中央区,0,0,0,0",
            }, SortedCsv("エラー件数.csv"));
            // Only three of Chiyoda's findings are detections. The repairable ones appear in
            // エラー自動修正.csv, because repairs happen here even though chkRepair is hidden. The
            // JYOU_LIN 'abc' row, which the log reports, is not listed.
            Assert.Equal(new[]
            {
                "市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,エラーの内容",
                Tokyo + "HYOJ_SYM.DBF,標準宅地,標準宅地番号(HYOTK_K),H2,価格(HYOTA K),値が空です。",
                Tokyo + "HYOJ_SYM.DBF,標準宅地,標準宅地番号(HYOTK_K),H2,所在(SYOZAI),値が空です。",
                Tokyo + "ROSN_LIN.DBF,路線価線,路線価番号(ROSEN_N),A2,価格(ROSEN K),値が正常範囲外です。(0)",
            }, SortedCsv("エラー検出.csv"));
            Assert.Equal(new[]
            {
                "市区町村コード,都道府県名,市区町村名,対象ファイル,データ種別,対象番号項目,対象番号,対象項目,自動修正の内容",
                "01202,北海道,函館市,ROSN_ANN.DBF,路線価線,路線価番号(ROSEN_N),A1,文字の回転角度(ANG),値を修正しました。(400⇒0)",
                "01202,北海道,函館市,ROSN_ANN.DBF,路線価線,路線価番号(ROSEN_N),A1,文字の基準位置(POINT),値を修正しました。(0⇒5)",
                Tokyo + "HYOJ_ANN.DBF,標準宅地,標準宅地番号(HYOTK_K),H2,文字の基準位置(POINT),値を修正しました。(10⇒5)",
                Tokyo + "HYOJ_SYM.DBF,標準宅地,標準宅地番号(HYOTK_K),H2,標準宅地フラグ(HYOTK_F),値を修正しました。(3⇒)",
                Tokyo + "JYOU_ANN.DBF,状況類似,状況類似地域番号(JKONO),J2,文字の回転角度(ANG),値を修正しました。(-1⇒0)",
                Tokyo + "ROSN_ANN.DBF,路線価線,路線価番号(ROSEN_N),A2,文字の基準位置(POINT),値を修正しました。(0⇒5)",
                Tokyo + "ROSN_LIN.DBF,路線価線,路線価番号(ROSEN_N),A2,主要な街路フラグ(GAIRO_F),値を修正しました。(3⇒)",
                Tokyo + "ROSN_LIN.DBF,路線価線,路線価番号(ROSEN_N),A2,用途地区区分(YOUTO),値を修正しました。(420⇒)",
                Tokyo + "ROSN_SYM.DBF,路線価線,路線価番号(ROSEN_N),A2,文字の回転角度(ANG),値を修正しました。(400⇒0)",
            }, SortedCsv("エラー自動修正.csv"));
            // This file has no header row, so all its lines are sorted rather than SortedCsv being
            // used.
            Assert.Equal(new[] { "13999：不明な市区町村です。", "ROSN_SYM.SHPファイルはシェープの種類がポイントではありません。" },
                Csv("エラー例外.csv").OrderBy(line => line, StringComparer.Ordinal));
            Assert.Equal(new[] { "A1|0|5", "A1|0|5" }, Tree.ReadDbf(hakodate, "ROSN_ANN"));
            // A2 keeps its ROSEN_K of 0, which is only reported, while GAIRO_F and YOUTO are
            // blanked by the repair.
            Assert.Equal(new[] { "A1|12500|1|401", "A2|0||" }, Tree.ReadDbf(chiyoda, "ROSN_LIN"));
        }

        [Fact]
        public void TimePointChoosesTheJitenFieldsChecked()
        {
            string dir = Directory.CreateDirectory(Path.Combine(m_tree.Root, "東京都", "13101")).FullName;
            // Traced per radio button. With 1, only A2's JITEN_1 of 1.5 is out of range. With 2,
            // A1's JITEN_2 of 0.95 exceeds its 0.9. With 3, A1's JITEN_3 of 1.2 is out of range,
            // and A4's 0.9 exceeds its 0.8. Rows holding 99999 give no row in any run.
            Layer(dir,
                new[] { "A1", "0.9", "0.95", "1.2" },
                new[] { "A2", "1.5", "0.5", "0.4" },
                new[] { "A3", "99999", "99999", "99999" },
                new[] { "A4", "0.9", "0.8", "0.9" },
                new[] { "A5", "0.5", "99999", "0.9" });
            const string Row = Tokyo + "ROSN_LIN.DBF,路線価線,路線価番号(ROSEN_N),";
            string[][] expected =
            {
                new[] { Row + "A2,時点修正率1(JITEN_1),値が正常範囲外です。(1.5)" },
                new[]
                {
                    Row + "A1,時点修正率2(JITEN_2),値が時点修正率1より大きいです。",
                    Row + "A2,時点修正率1(JITEN_1),値が正常範囲外です。(1.5)",
                },
                new[]
                {
                    Row + "A1,時点修正率3(JITEN_3),値が正常範囲外です。(1.2)",
                    Row + "A1,時点修正率2(JITEN_2),値が時点修正率1より大きいです。",
                    Row + "A2,時点修正率1(JITEN_1),値が正常範囲外です。(1.5)",
                    Row + "A4,時点修正率3(JITEN_3),値が時点修正率2より大きいです。",
                },
            };
            // The third run has four rows over A1, A2 and A4, so the counts are 4 and 3.
            string[] counts = { "1,0,1,0", "2,0,2,0", "4,0,3,0" };
            for (int jiten = 1; jiten <= 3; jiten++)
            {
                string button = "rdoJiten" + jiten;
                Ui.CheckRun(m_tree.Root, null, form => Ui.Get<RadioButton>(form, button).Checked = true, true);
                // Csv is not sorted here, so the order of the detection rows is pinned as well.
                Assert.Equal(expected[jiten - 1], Csv("エラー検出.csv").Skip(1));
                Assert.Equal(new[] { Tokyo + counts[jiten - 1] }, Csv("エラー件数.csv").Skip(1));
            }
        }

        [Fact]
        public void CancelAnsweredYesEndsTheWholeRun()
        {
            Layer(Directory.CreateDirectory(Path.Combine(m_tree.Root, "東京都", "13101")).FullName, new[] { "A1", "1", "1", "1" });
            Layer(Directory.CreateDirectory(Path.Combine(m_tree.Root, "北海道", "01202")).FullName, new[] { "A1", "1", "1", "1" });
            var messages = Ui.CheckRun(m_tree.Root, null, CheckRunTests.CancelAtFirstLayer, true);
            Assert.Equal(new[] { CheckRunTests.Start, "中止しますか？", "中止しました。" }, messages);
            // Only the header remains, so cancelling writes no count row for any city, not even
            // the one being checked.
            Assert.Single(Csv("エラー件数.csv"));
        }
    }
}
