/*
 * Pins single check rules through the per-city log that each run writes. The rules covered are
 * missing files, shape type and record count, the extent, which registration of a code decides,
 * and the value rules of the road-price, standard-lot and similar-area layers. Each test registers
 * codes in a fresh tree, lays down a clean city with CheckRunTests.City, then rewrites or adds
 * layers to break one rule. Section cuts the log down to one layer's lines. A clean section holds
 * the NoError line, so asserting it shows that a rule was not hit.
 */
using System.IO;
using System.Linq;
using MapShape;
using Xunit;

namespace RsnKChk.Tests
{
    /// <summary>The rules the check run rests on, read from the logs it writes.</summary>
    public class CheckRuleTests
    {
        private static string[] Section(string dir, string header)
        {
            // Lines after the header, up to the next line that both starts and ends with '-', the
            // form of every section header. An absent header gives an empty array, because
            // SkipWhile consumes every line.
            return CheckRunTests.Log(dir).SkipWhile(line => line != header).Skip(1)
                .TakeWhile(line => !(line.StartsWith("-") && line.EndsWith("-"))).ToArray();
        }

        [Fact]
        public void EachMissingFileIsReported()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                string dir = CheckRunTests.City(tree.Root, "13101", false);
                // Both ROSN_LIN files are expected in SHX-then-DBF order and nothing else in that
                // section, so no value finding is logged for a layer with a missing file.
                File.Delete(Path.Combine(dir, "ROSN_LIN.SHX"));
                File.Delete(Path.Combine(dir, "ROSN_LIN.DBF"));
                File.Delete(Path.Combine(dir, "ROSN_SYM.SHP"));
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[] { "ROSN_LIN.SHXファイルが存在しません。", "ROSN_LIN.DBFファイルが存在しません。" }, Section(dir, "-路線価線-"));
                Assert.Equal(new[] { "ROSN_SYM.SHPファイルが存在しません。" }, Section(dir, "-路線価矢印-"));
            }
        }

        [Fact]
        public void ShapeTypeAndRecordCountMustFit()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                string dir = CheckRunTests.City(tree.Root, "13101", false);
                // Points where polylines belong, polylines where points belong, and points where a
                // polygon belongs: each gives the type message of its own layer.
                Tree.Shapes(dir, "ROSN_LIN", AmConstantKind.shpPoint, 5000, 5000, 1);
                Tree.Shapes(dir, "ROSN_SYM", AmConstantKind.shpPolyLine, 5000, 5000, 1);
                Tree.Shapes(dir, "JYOU_LIN", AmConstantKind.shpPoint, 5000, 5000, 1);
                Tree.Layer(dir, "ROSN_ANN", AmConstantKind.shpPoint, 5000, 5000, new[] { "ROSEN_N", "POINT#" }, new[] { "A1", "0" });
                // Two shapes against the one DBF row laid down before. The row's POINT of 0 is not
                // reported, only the count mismatch.
                Tree.Shapes(dir, "ROSN_ANN", AmConstantKind.shpPoint, 5000, 5000, 2);
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[] { "ROSN_LIN.SHPファイルはシェープの種類がポリラインではありません。" }, Section(dir, "-路線価線-"));
                Assert.Equal(new[] { "ROSN_SYM.SHPファイルはシェープの種類がポイントではありません。" }, Section(dir, "-路線価矢印-"));
                Assert.Equal(new[] { "JYOU_LIN.SHPファイルはシェープの種類がポリゴンではありません。" }, Section(dir, "-状況類似地域-"));
                Assert.Equal(new[] { "ROSN_ANN.SHPファイルは図形と属性のレコード数が一致しません。" }, Section(dir, "-路線価番号-"));
            }
        }

        [Fact]
        public void LayersMustLieInsideTheWidenedExtent()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                string dir = CheckRunTests.City(tree.Root, "13101", false);
                // With the default registration, x 20000 and x -1000 are reported outside the
                // extent while -999.5 is not. The lower x bound therefore falls between -1000 and
                // -999.5.
                Tree.Shapes(dir, "ROSN_LIN", AmConstantKind.shpPolyLine, 20000, 5000, 1);
                Tree.Shapes(dir, "ROSN_SYM", AmConstantKind.shpPoint, -1000, 5000, 1);
                Tree.Shapes(dir, "ROSN_ANN", AmConstantKind.shpPoint, -999.5, 5000, 1);
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[] { "ROSN_LIN.SHPファイルは市町村領域に収まっていません。" }, Section(dir, "-路線価線-"));
                Assert.Equal(new[] { "ROSN_SYM.SHPファイルは市町村領域に収まっていません。" }, Section(dir, "-路線価矢印-"));
                Assert.Equal(new[] { CheckRunTests.NoError }, Section(dir, "-路線価番号-"));
            }
        }

        [Fact]
        public void NewestGenerationDecidesAndMergedCodeIsTheFallback()
        {
            using (Tree tree = new Tree())
            {
                const int Far = 50000000;
                // 13101 is registered far away in generation 01 and at the default in 02, and it
                // passes, so the newer generation decides.
                tree.Register("01", 13101, 0, Far, Far, Far + 1000000, Far + 1000000);
                tree.Register("02", 13101, 0);
                // 13102 has no own entry and is found only as the third argument of 13900, and it
                // passes. 13103 is both the third argument of 13950 and has its own far entry in
                // 02, and it is reported, so its own code comes first.
                tree.Register("01", 13900, 13102);
                tree.Register("02", 13950, 13103);
                tree.Register("02", 13103, 0, Far, Far, Far + 1000000, Far + 1000000);
                string newest = CheckRunTests.City(tree.Root, "13101", false);
                string merged = CheckRunTests.City(tree.Root, "13102", false);
                string codeFirst = CheckRunTests.City(tree.Root, "13103", false);
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[] { CheckRunTests.NoError }, Section(newest, "-路線価線-"));
                Assert.Equal(new[] { CheckRunTests.NoError }, Section(merged, "-路線価線-"));
                Assert.Equal(new[] { "ROSN_LIN.SHPファイルは市町村領域に収まっていません。" }, Section(codeFirst, "-路線価線-"));
            }
        }

        [Fact]
        public void RoadPriceValueRules()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                string dir = CheckRunTests.City(tree.Root, "13101", false);
                // Traced by row. A1 holds the bounds that pass: ANG 359.9, POINT 9, GAIRO_F 2,
                // YOUTO 419, JITEN_1 of 1 and equal rates. A2 fails each range, and its JITEN_3 of
                // 0.95 exceeds its JITEN_2 of 0.9. A3's nulls are reported for ROSEN_K, GAIRO_F
                // and YOUTO only. The row with an empty ROSEN_N gets that single finding. A5's ANG
                // of -1 is only reported, since no repair is asked for.
                Tree.Layer(dir, "ROSN_ANN", AmConstantKind.shpPoint, 5000, 5000,
                    new[] { "ROSEN_N", "ANG#", "POINT#", "ROSEN_K#", "GAIRO_F#", "YOUTO#", "JITEN_1#", "JITEN_2#", "JITEN_3#" },
                    new[] { "A1", "359.9", "9", "12500", "2", "419", "1", "0.95", "0.95" },
                    new[] { "A2", "360", "10", "0", "3", "420", "1.2", "0.9", "0.95" },
                    new[] { "A3", null, null, null, null, null, "0.9", "0.95", null },
                    new[] { "", "400", "0", "0", "0", "0", "5", "5", "5" },
                    new[] { "A5", "-1", "1", "100", "1", "400", null, null, null });
                // With the required ROSEN_N field absent, the layer gets only that message, and
                // its ANG of 400 is not checked.
                Tree.Layer(dir, "ROSN_SYM", AmConstantKind.shpPoint, 5000, 5000, new[] { "ANG#" }, new[] { "400" });
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[]
                {
                    "ROSN_ANN.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
                    "ROSN_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
                    "ROSN_ANN.DBFファイルの行2のROSEN_Kの値が0より大きい数値ではありません。",
                    "ROSN_ANN.DBFファイルの行2のGAIRO_Fの値が1～2の数値ではありません。",
                    "ROSN_ANN.DBFファイルの行2のYOUTOの値が400～419の数値ではありません。",
                    "ROSN_ANN.DBFファイルの行2のJITEN_1の値が0以上1以下の数値ではありません。",
                    "ROSN_ANN.DBFファイルの行2のJITEN_3の値がJITEN_2の値を超えています。",
                    "ROSN_ANN.DBFファイルの行3のROSEN_Kの値が入っていません。",
                    "ROSN_ANN.DBFファイルの行3のGAIRO_Fの値が入っていません。",
                    "ROSN_ANN.DBFファイルの行3のYOUTOの値が入っていません。",
                    "ROSN_ANN.DBFファイルの行3のJITEN_2の値がJITEN_1の値を超えています。",
                    "ROSN_ANN.DBFファイルの行4のROSEN_Nの値が入っていません。",
                    "ROSN_ANN.DBFファイルの行5のANGの値が0以上360未満の数値ではありません。",
                }, Section(dir, "-路線価番号-"));
                Assert.Equal(new[] { "ROSN_SYM.DBFファイルにROSEN_Nフィールドがありません。この項目は必須項目です。" }, Section(dir, "-路線価矢印-"));
            }
        }

        [Fact]
        public void StandardLotValueRules()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                string dir = CheckRunTests.City(tree.Root, "13101", false);
                // In row 2, all three rates are out of range, and JITEN_2's 1.5 exceeding
                // JITEN_1's -0.1 is reported too. JITEN_3 equal to JITEN_2 is not. Row 3 has a
                // null in the numeric HYOTK_N# field: it gives "値が不正です" instead of the no-value
                // message, and nothing else from that row.
                Tree.Layer(dir, "HYOJ_ANN", AmConstantKind.shpPoint, 5000, 5000,
                    new[] { "HYOTK_N#", "ANG#", "POINT#", "HYOTA_K#", "SYOZAI", "HYOTK_F#", "YOUTO#", "JITEN_1#", "JITEN_2#", "JITEN_3#" },
                    new[] { "1", "0", "1", "30000", "本町", "1", "400", "0.9", "0.9", "0.8" },
                    new[] { "2", "360.5", "0", "0", "", "3", "420", "-0.1", "1.5", "1.5" },
                    new[] { null, "400", "0", "0", "", "3", "420", "5", "5", "5" });
                Tree.Layer(dir, "HYOJ_SYM", AmConstantKind.shpPoint, 5000, 5000, new[] { "SYOZAI" }, new[] { "" });
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[]
                {
                    "HYOJ_ANN.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のHYOTA_Kの値が0より大きい数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のSYOZAIの値が入っていません。",
                    "HYOJ_ANN.DBFファイルの行2のHYOTK_Fの値が1～2の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のYOUTOの値が400～419の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のJITEN_1の値が0以上1以下の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のJITEN_2の値が0以上1以下の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のJITEN_3の値が0以上1以下の数値ではありません。",
                    "HYOJ_ANN.DBFファイルの行2のJITEN_2の値がJITEN_1の値を超えています。",
                    "HYOJ_ANN.DBFファイルの行3のHYOTK_Nの値が不正です。",
                }, Section(dir, "-標準宅地番号-"));
                Assert.Equal(new[] { "HYOJ_SYM.DBFファイルにHYOTK_Nフィールドがありません。この項目は必須項目です。" }, Section(dir, "-標準宅地シンボル-"));
            }
        }

        [Fact]
        public void SimilarAreaValueRules()
        {
            using (Tree tree = new Tree())
            {
                tree.Register("01", 13101, 0);
                tree.Register("01", 13102, 0);
                string dir = CheckRunTests.City(tree.Root, "13101", false);
                // J2's null in the numeric YOUTO# gives the invalid message, while its null rates
                // give none. J4's YOUTO of 420 uses the land-use code wording. Its JITEN_3 of 2 is
                // both out of range and above JITEN_2, and both findings are listed.
                Tree.Layer(dir, "JYOU_ANN", AmConstantKind.shpPoint, 5000, 5000,
                    new[] { "JKONO", "YOUTO#", "ANG#", "POINT#", "JITEN_1#", "JITEN_2#", "JITEN_3#" },
                    new[] { "J1", "401", "0", "5", "1", "1", "1" },
                    new[] { "J2", null, "400", "0", null, null, null },
                    new[] { "", "0", "400", "0", "5", "5", "5" },
                    new[] { "J4", "420", "0", "5", "0.8", "0.9", "2" });
                // Text YOUTO values: '4O1' with a letter O and '99999' are both expected with the
                // non-digit message, and the empty value with the no-value message. J1's 401
                // passes.
                Tree.Layer(dir, "JYOU_LIN", AmConstantKind.shpPolygon, 5000, 5000, new[] { "JKONO", "YOUTO" },
                    new[] { "J1", "401" }, new[] { "J2", "4O1" }, new[] { "J3", "" }, new[] { "J4", "99999" });
                string other = CheckRunTests.City(tree.Root, "13102", false);
                // The second city's layers each lack one required field. Each section then holds
                // only the required-field message.
                Tree.Layer(other, "JYOU_LIN", AmConstantKind.shpPolygon, 5000, 5000, new[] { "JKONO" }, new[] { "J1" });
                Tree.Layer(other, "JYOU_ANN", AmConstantKind.shpPoint, 5000, 5000, new[] { "YOUTO" }, new[] { "401" });
                Ui.CheckRun(tree.Root);
                Assert.Equal(new[]
                {
                    "JYOU_ANN.DBFファイルの行2のYOUTOの値が不正です。",
                    "JYOU_ANN.DBFファイルの行2のANGの値が0以上360未満の数値ではありません。",
                    "JYOU_ANN.DBFファイルの行2のPOINTの値が1～9の数値ではありません。",
                    "JYOU_ANN.DBFファイルの行3のJKONOの値が入っていません。",
                    "JYOU_ANN.DBFファイルの行4のYOUTOの値が用途地区コード400～419ではありません。",
                    "JYOU_ANN.DBFファイルの行4のJITEN_3の値が0以上1以下の数値ではありません。",
                    "JYOU_ANN.DBFファイルの行4のJITEN_2の値がJITEN_1の値を超えています。",
                    "JYOU_ANN.DBFファイルの行4のJITEN_3の値がJITEN_2の値を超えています。",
                }, Section(dir, "-状況類似地域番号-"));
                Assert.Equal(new[]
                {
                    "JYOU_LIN.DBFファイルの行2のYOUTOの値に数字以外の文字が入っています。",
                    "JYOU_LIN.DBFファイルの行3のYOUTOの値が入っていません。",
                    "JYOU_LIN.DBFファイルの行4のYOUTOの値に数字以外の文字が入っています。",
                }, Section(dir, "-状況類似地域-"));
                Assert.Equal(new[] { "JYOU_LIN.DBFファイルにYOUTOフィールドがありません。この項目は必須項目です。" }, Section(other, "-状況類似地域-"));
                Assert.Equal(new[] { "JYOU_ANN.DBFファイルにJKONOフィールドがありません。この項目は必須項目です。" }, Section(other, "-状況類似地域番号-"));
            }
        }
    }
}
