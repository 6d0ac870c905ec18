using System;
using System.IO;
using System.Reflection;

namespace RsnKChk.Tests
{
    /// <summary>
    /// A folder tree of test data: the working directory with ROSEN.ini (the program reads it by
    /// its bare name), the folder its Path names, and the root folder to check.
    /// </summary>
    internal sealed class Tree : IDisposable
    {
        public readonly string Work;
        public readonly string BasePath;
        public readonly string Root;
        private readonly string m_top;
        private readonly string m_oldDirectory;

        public Tree()
        {
            m_top = Path.Combine(Path.GetTempPath(), "RsnKChk.Tests." + Guid.NewGuid().ToString("N"));
            Work = Directory.CreateDirectory(Path.Combine(m_top, "work")).FullName;
            BasePath = Directory.CreateDirectory(Path.Combine(m_top, "base")).FullName;
            Root = Directory.CreateDirectory(Path.Combine(m_top, "root")).FullName;
            File.WriteAllText(Path.Combine(Work, "ROSEN.ini"), "[SET]\r\nPath=" + BasePath + "\r\n");
            m_oldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Work;
        }

        public static object Field(object form, string name)
        {
            return form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_oldDirectory;
            Directory.Delete(m_top, true);
        }
    }
}
