/*
 * Checks how frmMain starts, driving it on an STA thread through Ui.Run with a Ui that clicks OK
 * in any message box. With the ROSEN.ini written by Tree, the window opens silently and keeps the
 * base folder. With an empty Path, it shows one error and disposes itself.
 */
using System.IO;
using Xunit;

namespace RsnKChk.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowOpensWithThePathOfRosenIni()
        {
            using (Tree tree = new Tree())
            {
                Ui.Run(() =>
                {
                    using (Ui ui = new Ui(text => "OK"))
                    using (frmMain form = new frmMain())
                    {
                        form.Show();
                        Assert.True(form.Visible);
                        Assert.Empty(ui.Messages);
                        // m_strBasePath is private, so it is read by reflection.
                        Assert.Equal(tree.BasePath, Tree.Field(form, "m_strBasePath"));
                    }
                });
            }
        }

        [Fact]
        public void WithoutPathTheProgramSaysSoAndEnds()
        {
            using (Tree tree = new Tree())
            {
                // Replaces Tree's ROSEN.ini in the current directory so that its Path value is
                // empty.
                File.WriteAllText(Path.Combine(tree.Work, "ROSEN.ini"), "[SET]\nPath=\n");
                Ui.Run(() =>
                {
                    using (Ui ui = new Ui(text => "OK"))
                    {
                        frmMain form = new frmMain();
                        form.Show();
                        Assert.Equal(new[] { "初期化に失敗しました。RsnK.mdbファイルが見つかりません。" }, ui.Messages);
                        Assert.True(form.IsDisposed);
                    }
                });
            }
        }
    }
}
