// Stand-in for the maker's shape-file library (MapShape), handing on to
// NetTopologySuite.IO.Esri.Shapefile. OpenShapeFile reads the shapes of one .SHP; ShapeType is the
// file's own type code; ShapeDb is the attribute table of the set (the .DBF beside it).
using System.Collections.Generic;
using System.Data;
using System.IO;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri.Shp;
using NetTopologySuite.IO.Esri.Shp.Readers;

namespace MapShape
{
    public static class AmConstantKind
    {
        public const short shpNull = 0;
        public const short shpPoint = 1;
        public const short shpPolyLine = 3;
        public const short shpPolygon = 5;
    }

    public class ShapePoints
    {
        public List<Geometry> ShapePointsData = new List<Geometry>();
    }

    public class ShapePolyLines
    {
        public List<Geometry> ShapePolyLinesData = new List<Geometry>();
    }

    public class ShapePolygons
    {
        public List<Geometry> PolygonsData = new List<Geometry>();
    }

    public class AmShape
    {
        private string m_strPath;

        public short ShapeType;
        public ShapePoints ShapePoints = new ShapePoints();
        public ShapePolyLines ShapePolyLines = new ShapePolyLines();
        public ShapePolygons ShapePolygones = new ShapePolygons();

        /// <summary>
        /// Reads the .SHP at strPath; throws when it can't be read. A file of null shapes
        /// (type 0) holds no shapes.
        /// </summary>
        public void OpenShapeFile(string strPath)
        {
            m_strPath = strPath;
            using (FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] header = new byte[36];
                if (fs.Read(header, 0, header.Length) != header.Length)
                {
                    throw new IOException(strPath + " has no shape-file header.");
                }
                ShapeType = (short)System.BitConverter.ToInt32(header, 32);
                if (ShapeType == AmConstantKind.shpNull)
                {
                    return;
                }
                fs.Position = 0;
                using (ShpReader reader = Shp.OpenRead(fs, null))
                {
                    while (reader.Read())
                    {
                        switch (ShapeType % 10)
                        {
                            case AmConstantKind.shpPoint:
                                ShapePoints.ShapePointsData.Add(reader.Geometry);
                                break;
                            case AmConstantKind.shpPolyLine:
                                ShapePolyLines.ShapePolyLinesData.Add(reader.Geometry);
                                break;
                            case AmConstantKind.shpPolygon:
                                ShapePolygones.PolygonsData.Add(reader.Geometry);
                                break;
                        }
                    }
                }
            }
        }

        public DataTable ShapeDb
        {
            get { return new dBaseCtrl.CdBase().OpenDatabase(Path.ChangeExtension(m_strPath, ".DBF")); }
        }
    }
}
