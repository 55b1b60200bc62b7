using System;
using System.Xml.Serialization;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Alarm
    {
        [System.Xml.Serialization.XmlElementAttribute("alarmid", typeof(int), Order = 0)]
        public int ID;

        [System.Xml.Serialization.XmlElementAttribute("alarmmode", Order = 1)]
        public string Value;
    }
}
