/*
 * Shapes of the JSON configuration: a list of customer entries, each holding a server URL,
 * credentials and the events that trigger a notification. An Event matches a hardware event by
 * object type, object ID, category and type, and names the XML file to send.
 */
using System;
using System.Collections.Generic;

namespace GalleLin.ExTasks.RaveNotification.Models;

public class CustomerConfig
{
  public int CustomerID { get; set; }

  public string UserName { get; set; } = string.Empty;

  public string Password { get; set; } = string.Empty;

  public string ServerUrl { get; set; } = string.Empty;

  public IEnumerable<Event> Events { get; set; } = Array.Empty<Event>();
}

public class Event
{
  public int ObjectType { get; set; }

  public int ObjectID { get; set; }

  public int EventCategoryID { get; set; }

  public int EventTypeID { get; set; }

  public string FileName { get; set; } = string.Empty;
}
