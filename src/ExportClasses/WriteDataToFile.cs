using WeldeVio.General;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WeldeVio.ExportClasses
{
    /// <summary>
    /// Writes what the export queries read: a result as a CSV file, or a row's image as a file.
    /// </summary>
    static class WriteDataToFile
    {
        /// <summary>
        /// Writes a header line of the column names and a line for each row; nulls are empty, and
        /// numbers and dates are written in the invariant culture.
        /// </summary>
        public static void WriteDataToCSV(IDataReader reader, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                writer.WriteLine(string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(i => CsvField(reader.GetName(i)))));
                while (reader.Read())
                {
                    writer.WriteLine(string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(i => CsvField(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture)))));
                }
            }
        }

        /// <summary>
        /// Saves the row's second column, the image bytes, as a file named by its first column in the
        /// Imports folder.
        /// </summary>
        public static void ReadImageAndSaveImage(IDataReader reader)
        {
            string fileName = ConfigurationsOptions.DataFolder + "Imports\\" + Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture).Trim();
            File.WriteAllBytes(fileName, (byte[])reader.GetValue(1));
        }

        /// <summary>
        /// Quotes a field that holds a comma, a quote or a line break, doubling its quotes.
        /// </summary>
        static string CsvField(string value)
        {
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) > -1)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
}
