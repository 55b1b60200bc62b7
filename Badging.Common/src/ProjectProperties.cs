using System;
using System.IO;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Badging.Common
{
    /// <summary>
    /// Badge settings kept in the badge archive's properties file. BackgroundImage is the image's
    /// file name in the archive; BackgroundImagePath is rebuilt on load and not stored.
    /// </summary>
    [Serializable]
    public class ProjectProperties
    {
        public bool TwoSided { get; set; }

        public CardSize CardSize { get; set; }

        public Color BackgroundColor { get; set; } = Colors.White;

        public string BackgroundImage { get; set; } = string.Empty;

        [XmlIgnore]
        public string BackgroundImagePath { get; set; } = string.Empty;

        public Stretch BackgroundStretch { get; set; } = Stretch.Fill;

        /// <summary>
        /// Percent, 0 to 100.
        /// </summary>
        public int BackgroundImageOpacity { get; set; } = 100;

        public MagstripeProperties Magstripe { get; set; } = new MagstripeProperties();

        public static ProjectProperties Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return (ProjectProperties)new XmlSerializer(typeof(ProjectProperties)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// Card size in WPF units (1/96 inch); a CR80 card is 324 by 204.
    /// </summary>
    [Serializable]
    public class CardSize
    {
        [XmlAttribute]
        public double WidthInPixeles { get; set; }

        [XmlAttribute]
        public double HeightInPixeles { get; set; }
    }
}
