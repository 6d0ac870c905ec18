// Plain stand-in for the maker's map engine (ActiveMap.Map.MapObject): only the two conversions
// that frmMain calls. The registered extent times ten is in millimetres of the plane-coordinate
// zone, so the map unit is taken as that millimetre: ConvertMap passes the values through and
// XYtoHEIMEN turns them into metres, the unit of the shape files.
namespace ActiveMap.Map.MapObject
{
    public class CMapConvert
    {
        public void ConvertMap(int nX, int nY, ref int nMapX, ref int nMapY)
        {
            nMapX = nX;
            nMapY = nY;
        }
    }

    public static class CMapCalc
    {
        public static void XYtoHEIMEN(int nMapX, int nMapY, short sKei, ref double dX, ref double dY)
        {
            dX = nMapX / 1000.0;
            dY = nMapY / 1000.0;
        }
    }
}
