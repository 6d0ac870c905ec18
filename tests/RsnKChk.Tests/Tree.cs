/*
 * Builds throwaway test data on disk for the program's checks and puts the process back
 * afterwards. The constructor makes a unique folder under the temp path with work, base and root
 * subfolders, writes ROSEN.ini pointing at base, and makes work the current directory. Dispose
 * restores the old directory and deletes the whole tree. Register fills the SQLite RsnK.mdb in
 * base. Layer, Shapes and Dbf write shapefile layers that tests place under Root. ReadDbf and
 * Field let tests read results back. The current directory is process-wide, so it stays changed
 * from construction until Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MapShape;
using Mono.Data.Sqlite;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shp.Writers;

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
            // The "N" format gives the GUID as 32 hex digits without hyphens, so every Tree gets a
            // fresh top folder.
            m_top = Path.Combine(Path.GetTempPath(), "RsnKChk.Tests." + Guid.NewGuid().ToString("N"));
            Work = Directory.CreateDirectory(Path.Combine(m_top, "work")).FullName;
            BasePath = Directory.CreateDirectory(Path.Combine(m_top, "base")).FullName;
            Root = Directory.CreateDirectory(Path.Combine(m_top, "root")).FullName;
            // A [SET] section whose Path key holds the absolute base folder.
            File.WriteAllText(Path.Combine(Work, "ROSEN.ini"), "[SET]\r\nPath=" + BasePath + "\r\n");
            // Saved before switching, so that Dispose can put it back.
            m_oldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Work;
        }

        public static readonly Encoding ShiftJis = Encoding.GetEncoding("Shift_JIS");

        /// <summary>
        /// Registers a city in generation identity of RsnK.mdb, made from stubs/RsnK.sql at first
        /// use. The extent is in centimetres: 0 to 1000000 is 0 to 10000 m, -1000 to 11000 m once
        /// widened.
        /// </summary>
        public void Register(string identity, int code, int merged, int left = 0, int top = 0, int right = 1000000, int bottom = 1000000)
        {
            string strPath = Path.Combine(BasePath, "RsnK.mdb");
            // Checked before Open, because opening the connection creates the file; the schema
            // script then runs only for a new database.
            bool bNew = !File.Exists(strPath);
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + strPath))
            {
                conn.Open();
                if (bNew)
                {
                    Execute(conn, File.ReadAllText(Path.Combine(Repository, "stubs", "RsnK.sql")));
                }
                using (SqliteCommand cmd = new SqliteCommand("SELECT sql FROM sqlite_master WHERE name = 'MAP_VIEW01'", conn))
                {
                    // Copies MAP_VIEW01's CREATE statement from sqlite_master and renames the
                    // table, so identity "02" gets a MAP_VIEW02 table with the same columns. IF
                    // NOT EXISTS lets a second Register of the same identity reuse the table.
                    Execute(conn, ((string)cmd.ExecuteScalar()).Replace("CREATE TABLE MAP_VIEW01", "CREATE TABLE IF NOT EXISTS MAP_VIEW" + identity));
                }
                // @p0 appears twice but is bound once, and the identity row is added only if it is
                // missing.
                Execute(conn, "INSERT INTO AttMdb (Identity) SELECT @p0 WHERE NOT EXISTS (SELECT 1 FROM AttMdb WHERE Identity = @p0)", identity);
                // Each call adds one row: code, merged, the constant 9 and the four extent values.
                // Repeated codes are not checked.
                Execute(conn, "INSERT INTO MAP_VIEW" + identity + " VALUES (@p0, @p1, 9, @p2, @p3, @p4, @p5)",
                    code, merged, left, top, right, bottom);
            }
        }

        /// <summary>Runs sql with values bound to @p0, @p1 and so on.</summary>
        public static void Execute(SqliteConnection conn, string sql, params object[] values)
        {
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                // Binds by position: values[0] to @p0, values[1] to @p1 and so on.
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        public static string Repository
        {
            // Goes five folders above the test assembly's folder, taken as the repository root
            // that holds stubs.
            get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Tree).Assembly.Location), "../../../../..")); }
        }

        /// <summary>
        /// Writes a layer: name.SHP and .SHX with one shape per row, the first at (x, y) and each
        /// next one a metre east, and name.DBF (Shift_JIS). A field ending in '#' is numeric.
        /// </summary>
        public static void Layer(string dir, string name, short type, double x, double y, string[] fields, params string[][] rows)
        {
            // The shape count follows rows.Length, so SHP records and DBF rows pair one to one.
            Shapes(dir, name, type, x, y, rows.Length);
            Dbf(dir, name, fields, rows);
        }

        public static void Shapes(string dir, string name, short type, double x, double y, int count)
        {
            using (Stream shp = File.Create(Path.Combine(dir, name + ".SHP")))
            using (Stream shx = File.Create(Path.Combine(dir, name + ".SHX")))
            {
                GeometryFactory factory = new GeometryFactory();
                // Any type other than point or polyline is written as a polygon.
                if (type == AmConstantKind.shpPoint)
                {
                    using (ShpPointWriter writer = new ShpPointWriter(shp, shx, ShapeType.Point))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // Shape i sits at x + i, so three rows give points at x, x + 1 and x +
                            // 2.
                            writer.Write(factory.CreatePoint(new Coordinate(x + i, y)));
                        }
                    }
                }
                else if (type == AmConstantKind.shpPolyLine)
                {
                    using (ShpPolyLineWriter writer = new ShpPolyLineWriter(shp, shx, ShapeType.PolyLine))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // Each line runs from (x + i, y) to half a unit up and to the right.
                            writer.Write(factory.CreateMultiLineString(new[] { factory.CreateLineString(new[] { new Coordinate(x + i, y), new Coordinate(x + i + 0.5, y + 0.5) }) }));
                        }
                    }
                }
                else
                {
                    using (ShpPolygonWriter writer = new ShpPolygonWriter(shp, shx, ShapeType.Polygon))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // The first point is repeated to close the ring, so the four
                            // coordinates make a triangle.
                            Coordinate[] ring = { new Coordinate(x + i, y), new Coordinate(x + i, y + 0.5), new Coordinate(x + i + 0.5, y + 0.5), new Coordinate(x + i, y) };
                            writer.Write(factory.CreateMultiPolygon(new[] { factory.CreatePolygon(ring) }));
                        }
                    }
                }
            }
        }

        public static void Dbf(string dir, string name, string[] fields, params string[][] rows)
        {
            // A '#' name becomes a numeric field 10 wide with 2 decimals and loses the '#'
            // ("AREA#" gives AREA). Any other name becomes a 20-character text field.
            DbfField[] dbfFields = fields.Select(f => f.EndsWith("#")
                ? (DbfField)new DbfNumericDoubleField(f.TrimEnd('#'), 10, 2)
                : new DbfCharacterField(f, 20)).ToArray();
            using (Stream dbf = File.Create(Path.Combine(dir, name + ".DBF")))
            using (DbfWriter writer = new DbfWriter(dbf, dbfFields, ShiftJis))
            {
                foreach (string[] row in rows)
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        // Text is stored as given. Numbers are parsed with double.Parse under the
                        // current culture, and null stays null.
                        writer.Fields[i].Value = dbfFields[i] is DbfCharacterField ? (object)row[i]
                            : row[i] == null ? null : (object)double.Parse(row[i]);
                    }
                    writer.Write();
                }
            }
        }

        /// <summary>Reads a DBF back: each row's values joined with '|'.</summary>
        public static string[] ReadDbf(string dir, string name)
        {
            using (Stream dbf = File.OpenRead(Path.Combine(dir, name + ".DBF")))
            using (DbfReader reader = new DbfReader(dbf, null))
            {
                var rows = new System.Collections.Generic.List<string>();
                while (reader.Read())
                {
                    // string.Join writes a null value as an empty string, so an empty field shows
                    // as nothing between the bars.
                    rows.Add(string.Join("|", reader.Fields.Select(f => f.Value)));
                }
                return rows.ToArray();
            }
        }

        public static object Field(object form, string name)
        {
            // Reads a non-public instance field, for example a form's private state or a library
            // dialog's internals. A wrong name makes GetField return null, and GetValue then
            // throws.
            return form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public void Dispose()
        {
            // Restored first, so the process is no longer inside work when the tree is deleted
            // recursively.
            Environment.CurrentDirectory = m_oldDirectory;
            Directory.Delete(m_top, true);
        }
    }
}
