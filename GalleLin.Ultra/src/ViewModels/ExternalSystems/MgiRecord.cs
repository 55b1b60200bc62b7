using GalleLin.ExTasks.SoltaVo.Models;

namespace GalleLin.Ultra.ViewModels.ExternalSystems;

/// <summary>
/// One video record of an MGI camera as the records screen lists it (built from the server's
/// record).
/// </summary>
public class MgiRecord
{
    public MgiRecord(Record record)
    {
        ID = record.id;
        Start = record.start;
        End = record.end;
        Url = record.url;
        Size = record.size;
    }

    public long ID { get; }
    public DateTime Start { get; }
    public DateTime End { get; }
    public string Url { get; }
    public int Size { get; }
}
