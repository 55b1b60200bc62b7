/*
 * Defines Tableau client events under a Tableau container that holds only an empty public
 * constructor; TableauEvent stores the TableauEvent category with one of four problem members.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {        
        [Serializable]
        public class Tableau
        {
            public Tableau()
            {
            }
            
            [Serializable]
            public class TableauEvent : BaseEventValue
            {
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    [System.ComponentModel.Description("Tableau client not configured")]
                    NotConfigured,
                    [System.ComponentModel.Description("Tableau client login failed")]
                    WrongConfigured,
                    /// <summary>
                    /// This Description and the one for ProjectNotFound contain a {0} placeholder,
                    /// so their text is a composite-format template needing one argument: the
                    /// Tableau response or the project name.
                    /// </summary>
                    [System.ComponentModel.Description("Tableau client has bad configuration. Tableau response:{0}")]
                    BadConfigured,
                    [System.ComponentModel.Description("Tableau project {0} not found")]
                    ProjectNotFound
                }

                public TableauEvent(ValueIDs valueID)
                {
                    StateID = EventStateIDs.TableauEvent;
                    ValueID = valueID;
                }
                
            }
        }
    }
}
