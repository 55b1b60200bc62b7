using System;
using System.Xml.Serialization;
using GalleLin.Communicators.AssaAbloyCommunicator;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    public class SpecificCommandType
    {
        public const string Config = "SETCONFIGPARAM";
        public const string Alarm = "ALARMCONFIG";
        public const string Filter = "FILTERS";
    }
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConfigItem
    {

        [System.Xml.Serialization.XmlElementAttribute("paramname", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public int Command;

        [System.Xml.Serialization.XmlElementAttribute("paramvalue", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public ParamValue Param = new ParamValue();
    }

    // <paramvalue paramtype="U8">3</paramvalue>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParamValue
    {
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "paramtype")]
        public String Type;

        [System.Xml.Serialization.XmlTextAttribute()]
        public String Value;
    }

    internal class SpecificCommand
    {

        public static ConfigItem GetAjar(int sec)
        {
            return new ConfigItem
            {
                Command = 104, // PARAM_AJAR_DURATION
                Param = { Type = "U8", Value = sec.ToString() }
            };
        }

        public static ConfigItem GetDoorUnlockDuration(int sec)
        {
            return new ConfigItem
            {
                Command = 102, // PARAM_DOOR_DURATION
                Param = { Type = "U8", Value = sec.ToString() }
            };
        }

        public static ConfigItem GetExtendedDoorUnlockDuration(int sec)
        {
            return new ConfigItem
            {
                Command = 103, // PARAM_EXT_DOOR_DURATION
                Param = { Type = "U8", Value = sec.ToString() }
            };
        }
    }
}
