using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Operator account together with its login, permission, notification and two-factor settings.
/// </summary>
public class Operator
{
    /// <summary>
    /// Starts ID at int.MaxValue instead of 0, so an unsaved operator is not mistaken for one with
    /// ID 0.
    /// </summary>
    public Operator()
    {
        // The identity column replaces this on insert. MidName allows only 5 characters, while the
        // first and last names allow 100 each. TFA_Secret is raw bytes with no length limit.
        // DisableAlways and Status are separate fields.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор оператора
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя оператора
    /// </summary>
    [MaxLength(50)]
    [Required]
    public string Login { get; set; }

    /// <summary>
    /// Пароль
    /// </summary>
    [MaxLength(50)]
    public string Password { get; set; }

    /// <summary>
    /// Состояние оператора
    /// </summary>
    public bool Status { get; set; }

    /// <summary>
    /// Идентификатор группы
    /// </summary>
    public int OperatorLevelID { get; set; }

    /// <summary>
    /// Имя оператора
    /// </summary>
    [MaxLength(100)]
    public string FirstName { get; set; }

    /// <summary>
    /// Фамилия оператора 
    /// </summary>
    [MaxLength(100)]
    public string LastName { get; set; }

    /// <summary>
    /// Отчество оператора 
    /// </summary>
    [MaxLength(5)]
    public string MidName { get; set; }
    
    /// <summary>
    /// Основной адрес электронной почты 
    /// </summary>
    [MaxLength(100)]
    public string PrimaryEmail {get; set; }

    /// <summary>
    /// Вторичный адрес электронной почты 
    /// </summary>
    [MaxLength(100)]
    public string SecondaryEmail { get; set; }

    /// <summary>
    /// Признак, что надо сменить пароль 
    /// </summary>
    public bool NeedChangePassword { get; set; }

    /// <summary>
    /// Признак, что данный оператор является глобальным администратором
    /// </summary>
    public bool IsGlobalAdmin { get; set; }

    /// <summary>
    /// Идентификатор уровня угрозы
    /// </summary>
    public ThreatLevel MaxThreatLevelID { get; set; }

    /// <summary>
    /// Идентификатор фильтра событий
    /// </summary>
    public int EventFilterID { get; set; }
    public int OperatorFilterID { get; set; }
    public ThreatLevel MaxThreatLevel { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Признак принадлежности операторской учетной записи домену 
    /// </summary>
    public bool IsDomainAccount { get; set; }
    
    /// <summary>
    /// Признак, что у оператора не прописан таймаут неактивности в сессии 
    /// </summary>
    public bool NoSessionTimeOut { get; set; }
    
    /// <summary>
    /// Признак, что оператору запрещена работа
    /// </summary>
    public bool DisableAlways { get; set; }

    /// <summary>
    /// Признак включения двух-факторной аутентификации 
    /// </summary>
    public bool TFA_Enabled { get; set; }

    /// <summary>
    /// Секрет для двух-факторной аутентификации 
    /// </summary>
    public byte[] TFA_Secret { get; set; }
    
    /// <summary>
    /// Идентификатор цветовой схемы событий
    /// </summary>
    public int EventColorSchemeID { get; set; }

    /// <summary>
    /// Признак включения push-уведомлений
    /// </summary>
    public bool EnablePushNotifications { get; set; }
}
