using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FilterPayload
    {

        [System.Xml.Serialization.XmlElementAttribute("FiltersSetting")]
        public FilterSettings Settings = new FilterSettings();
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://xml.assaabloy.com/dsr/2.0")]
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FilterSettings
    {
        [System.Xml.Serialization.XmlElementAttribute("target", Order = 0)]
        public string Target;

        [System.Xml.Serialization.XmlArrayItemAttribute("filter", typeof(string), Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayAttribute("filters", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public List<String> Items = new List<string>();
    }
}
