// Stand-in for the maker's DBF library (dBaseCtrl), handing on to NetTopologySuite.IO.Esri.Shapefile.
// OpenDatabase reads a DBF into a table of text columns, one per field (a blank character field
// reads "", a blank number DBNull); WriteDatabase writes that table back with the same fields and
// encoding. The file is opened as a stream on the path given, so upper-case names are found.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;

namespace dBaseCtrl
{
    public class CdBase
    {
        private DataTable m_dt;
        private DbfField[] m_fields;
        private Encoding m_encoding;

        public DataTable OpenDatabase(string strPath)
        {
            using (FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (DbfReader reader = new DbfReader(fs, null))
            {
                DataTable dt = new DataTable();
                m_encoding = reader.Encoding;
                m_fields = new DbfField[reader.Fields.Count];
                for (int i = 0; i < m_fields.Length; i++)
                {
                    m_fields[i] = reader.Fields[i];
                    dt.Columns.Add(m_fields[i].Name, typeof(string));
                }
                while (reader.Read())
                {
                    DataRow row = dt.NewRow();
                    for (int i = 0; i < m_fields.Length; i++)
                    {
                        object value = m_fields[i].Value;
                        if (m_fields[i] is DbfCharacterField)
                        {
                            row[i] = value ?? "";
                        }
                        else
                        {
                            row[i] = value == null ? DBNull.Value : (object)Convert.ToString(value, CultureInfo.InvariantCulture);
                        }
                    }
                    dt.Rows.Add(row);
                }
                m_dt = dt;
                return dt;
            }
        }

        public void WriteDatabase(string strPath)
        {
            using (FileStream fs = new FileStream(strPath, FileMode.Create, FileAccess.Write))
            using (DbfWriter writer = new DbfWriter(fs, m_fields, m_encoding))
            {
                foreach (DataRow row in m_dt.Rows)
                {
                    for (int i = 0; i < m_fields.Length; i++)
                    {
                        writer.Fields[i].Value = ToFieldValue(writer.Fields[i], row[i]);
                    }
                    writer.Write();
                }
            }
        }

        private static object ToFieldValue(DbfField field, object value)
        {
            string strValue = value == DBNull.Value ? "" : (string)value;
            if (field is DbfCharacterField)
            {
                return strValue;
            }
            if (strValue.Trim().Length == 0)
            {
                return null;
            }
            switch (field.FieldType)
            {
                case DbfType.Date:
                    return DateTime.Parse(strValue, CultureInfo.InvariantCulture);
                case DbfType.Logical:
                    return bool.Parse(strValue);
                default:
                    return decimal.Parse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }
    }
}
