/*
 * Serializable settings for three magnetic stripe tracks, each stored as an XML element whose
 * enabled flag and Field, Prefix and Suffix strings are XML attributes.
 */
namespace Badging.Common
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class MagstripeProperties
    {
        /// <summary>
        /// Creating all three tracks up front means XML that lacks a track element still yields a
        /// default track rather than null.
        /// </summary>
        public MagstripeProperties()
        {
            Track1 = new MagstripeTrackProperties();
            Track2 = new MagstripeTrackProperties();
            Track3 = new MagstripeTrackProperties();
        }

        [XmlElement]
        public MagstripeTrackProperties Track1 { get; set; }

        [XmlElement]
        public MagstripeTrackProperties Track2 { get; set; }

        [XmlElement]
        public MagstripeTrackProperties Track3 { get; set; }
    }

    [Serializable]
    public class MagstripeTrackProperties
    {
        public MagstripeTrackProperties()
        {
        }

        [XmlAttribute]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// The empty-string defaults keep unset attributes non-null after construction.
        /// </summary>
        [XmlAttribute]
        public string Field { get; set; } = string.Empty;

        [XmlAttribute]
        public string Prefix { get; set; } = string.Empty;

        [XmlAttribute]
        public string Suffix { get; set; } = string.Empty;
    }
}
