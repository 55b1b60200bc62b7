using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Mercury - Технология считывания
/// </summary>
public class MercuryReaderTechnology
{
    /// <summary>
    /// Конструктор по умолчанию
    /// </summary>
    public MercuryReaderTechnology()
    {
        // An unsaved technology starts at int.MaxValue rather than 0. The identity column assigns
        // the stored key. ZTRIM, T2FMT, NRTHRN and CASIF2F describe the D1D0 protocol only. BIDIR
        // applies to protocol "C". All the flags are stored independently, so nothing here stops a
        // D1D0 option from being set while D1D0 is false.
        ID = int.MaxValue;
    }

    /// <summary>
    /// Идентификатор
    /// </summary>
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public int ID { get; set; }

    /// <summary>
    /// Имя
    /// </summary>
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }

    /// <summary>
    /// Дополнительное описание
    /// </summary>
    [MaxLength(150)]
    public string Description { get; set; }

    /// <summary>
    /// Протокол обмена считывателя "D1D0"
    /// </summary>
    public bool D1D0 { get; set; }

    /// <summary>
    /// В протоколе "D1D0" удалять нули
    /// </summary>
    public bool ZTRIM { get; set; }


    /// <summary>
    /// В протоколе "D1D0" формат посылки: "CSN,DATA"
    /// </summary>
    public bool T2FMT { get; set; }

    /// <summary>
    /// В протоколе "C" изменить направление обмена - устройство ведет передачу, а считыватель принимает данные
    /// </summary>
    public bool BIDIR { get; set; }

    /// <summary>
    /// В протоколе "D1D0" номер считывателя принимается с сотой десятичной цифры
    /// </summary>
    public bool NRTHRN { get; set; }

    /// <summary>
    /// В протоколе "D1D0" номер считывателя передается как строка символов в кодировке ASCII 
    /// </summary>
    public bool CASIF2F { get; set; }

}
