namespace GalleLin.DataProvider.Models.MillenniumNet;

/// <summary>
/// Интервал временного интервала
/// для замка MobileLockOne
/// </summary>
public class MobileLockOneTimePeriodItem
{
    /// <summary>
    /// Наименование временного интервала
    /// </summary>
    public string TimePeriodName { get; set; }

    /// <summary>
    /// Идентификатор временного интервала
    /// </summary>
    public int TimePeriodID { get; set; }
    
    /// <summary>
    /// Идентификатор временного интервала элемента
    /// </summary>
    public int TimePeriodItemID { get; set; }
    
    /// <summary>
    /// Начало временного интервала элемента
    /// </summary>
    public DateTime TimeFrom { get; set; }
    
    /// <summary>
    /// Окончание временного интервала элемента
    /// </summary>
    public DateTime TimeTo { get; set; }
    
    /// <summary>
    /// Дни недели 
    /// 
    /// bit 1 - с понедельника
    /// bit 2 - с вторника
    /// bit 3 - со среды
    /// bit 4 - с четверга
    /// bit 5 - с пятницы
    /// bit 6 - с субботы
    /// bit 7 - с воскресенья
    /// </summary>
    public byte Days { get; set; } 
}
