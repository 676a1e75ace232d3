/*
 * Shapes for parsed JSON: a named root holds subjects, and each subject holds named entries with a
 * url.
 */
using System.Collections.Generic;

namespace TelraVex.Models.JsonParserModel
{
    public class Mod
    {
        public string Name { get; set; }
        public string url { get; set; }
    }

    public class Subjects
    {
        public string sub { get; set; }
        public List<Mod> Mod { get; set; }
    }

    public class JsonModel
    {
        public string Name { get; set; }
        public List<Subjects> Subject { get; set; }
    }
}
