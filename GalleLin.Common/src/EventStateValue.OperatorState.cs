using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        public class OperatorState : BaseEventValue
        {
            /// <summary>
            /// OperatorLogOff=1 and OperatorLogIn=2. The three ThreatLevelChanged_* codes are
            /// logoff reasons and report a logged-off operator.
            /// </summary>
            public enum ValueIDs
            {
                /// <summary>
                /// Не обходимо использовать в любом Standart Enum
                /// </summary>
                Undefined = 0,
                ///<summary>
                ///Опрератор вышел из системы;
                ///</summary>
                [System.ComponentModel.Description("Operator logged off")]
                OperatorLogOff,
                ///<summary>
                ///Опрератор зашел под УЗ;
                ///</summary>
                [System.ComponentModel.Description("Operator logged on")]
                OperatorLogIn,
                /// <summary>
                /// Операторская сессия завершилась 
                /// </summary>
                [System.ComponentModel.Description("Operator session has expired")]
                OperatorSessionExpired,
                /// <summary>
                /// Оператор залогировал коментарий. если это событие отправляется от имени системного пользователя,
                /// </summary>
                [System.ComponentModel.Description("An operator logged a comment")]
                CommentEvent,
                /// <summary>
                /// Оператор вышел их системы, так как был назначен новый уровень угрозы и его роль была запрещена в этот день.
                /// </summary>
                [System.ComponentModel.Description("Operator logged off. New threat level required logged off all operators")]
                ThreatLevelChanged_LogoffAllOperator,
                /// <summary>
                /// Оператор вышел их системы, так как был назначен новый уровень угрозы требующий новых операторских уровней
                /// </summary>
                [System.ComponentModel.Description("Operator logged off. New threat level requirements")]
                ThreatLevelChanged_OperatorRequirements,

                /// <summary>
                /// Оператор вышел их системы во время технических работ
                /// </summary>
                [System.ComponentModel.Description("Operator logged off. System maintenance requirements")]
                ThreatLevelChanged_SystemMaintenance,
                Online = 8,
            }

            public OperatorState(ValueIDs valueID)
            {
                // The state ID is OperatorLogonStatus although the class is named OperatorState.
                StateID = EventStateIDs.OperatorLogonStatus;
                ValueID = valueID;
            }
        }
    }
}
