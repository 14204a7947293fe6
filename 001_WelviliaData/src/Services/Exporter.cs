/*
 * Writes ML.NET data views to text files under a base folder, one line per row. Feature rows are
 * joined with '|' and label rows with ',', and each method returns the full path it wrote.
 */
using System.Linq;
using Microsoft.ML;
using Welvilia.Data.Model;

namespace Welvilia.Data.Services
{
    public class Exporter
    {
        MLContext _mlContext;
        string _path;

        public Exporter(string path )
        {
            _mlContext = new MLContext();
            _path = path;
        }


        public string ExportData(IDataView data, string filename)
        {

            var path = _path + "/" + filename;

            // File.WriteAllLines overwrites any existing file at path.
            System.IO.File.WriteAllLines(path, _mlContext.Data.CreateEnumerable<IntermediateFeatures>(data, false).Select(t => string.Join<int>('|', t.Features)));
            return path;
        }



        public string ExportLabels(IDataView data, string filename)
        {

            var path = _path + "/" + filename;

            System.IO.File.WriteAllLines(path, _mlContext.Data.CreateEnumerable<OutputScores>(data, false).Select(t => string.Join<int>(',', t.Prediction)));
            return path;
        }

    }



}
