/*
 * Models recorded video segments, each with an id, start and end time, URL and size, plus a paged
 * list wrapper; GetArchiveVideoAsync and GetRecords in IMgiHelper return these.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class Records
{
    public Meta meta { get; set; }
    public Record[] objects { get; set; }
}

public class Record
{
    public long id { get; set; }
    public DateTime start { get; set; }
    public DateTime end { get; set; }
    public string url { get; set; }
    public int size { get; set; }
}
