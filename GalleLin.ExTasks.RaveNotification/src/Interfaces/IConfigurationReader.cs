/*
 * Contract for locating the notification configuration file and loading one customer's entry from
 * it.
 */
using System.Threading.Tasks;
using GalleLin.ExTasks.RaveNotification.Models;

namespace GalleLin.ExTasks.RaveNotification.Interfaces;

public interface IConfigurationReader
{
  Task<CustomerConfig> ReadConfiguration(string FileName, int CustomerID);

  string GetConfigFileName();
}
