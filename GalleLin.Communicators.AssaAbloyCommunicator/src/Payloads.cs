using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Payload of a SETCONFIGPARAM device-specific command: the configuration items to set, in
    /// order.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    public class CommandPayload
    {
        [System.Xml.Serialization.XmlElementAttribute("configitem", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<ConfigItem> Items = new List<ConfigItem>();
    }

    /// <summary>
    /// Payload of an ALARMCONFIG device-specific command: the alarms and their modes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    public class AlarmPayload
    {
        [System.Xml.Serialization.XmlElementAttribute("alarm", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<Alarm> Items = new List<Alarm>();
    }
}
